/// <summary>
/// While enabled, pushes this component's drunkenness settings into the static InputModifier and
/// blacks out the sprites of the named dialogue characters; on disable it zeroes the amount,
/// stumble amount and compensation, writes the frequencies back, and restores those sprites to
/// white. The enable path assumes every named character is in DialogueAgent.activeDialogueAgents,
/// while the disable path skips a null dictionary, missing keys and destroyed agents.
/// </summary>
public class JudgementGame : SceneRunner
{
    public float drunknessAmount = 130f;
    public float drunknessFrequency = 0.5f;
    public float drunknessStumbleAmount = -0.8f;
    public float drunknessStumbleFrequency = 1;
    public float inputAmountCompensation = 0.4f;
    public string[] greyscaledCharacters;

    protected override void OnEnable()
    {
        InputModifier.drunknessAmount = drunknessAmount;
        InputModifier.drunknessFrequency = drunknessFrequency;
        InputModifier.drunknessStumbleAmount = drunknessStumbleAmount;
        InputModifier.drunknessStumbleFrequency = drunknessStumbleFrequency;
        InputModifier.inputAmountCompensation = inputAmountCompensation;

        foreach (string character in greyscaledCharacters)
        {
            SpriteColorGroup spriteColorGroup = DialogueAgent.activeDialogueAgents[character].GetComponentInChildren<SpriteColorGroup>();
            // UpdateColor is called after each assignment to apply the new color to the group.
            spriteColorGroup.color = UnityEngine.Color.black;
            spriteColorGroup.UpdateColor();
        }
    }

    protected override void OnDisable()
    {
        InputModifier.drunknessAmount = 0;
        InputModifier.drunknessFrequency = drunknessFrequency;
        InputModifier.drunknessStumbleAmount = 0f;
        InputModifier.drunknessStumbleFrequency = drunknessStumbleFrequency;
        InputModifier.inputAmountCompensation = 0;

        if (DialogueAgent.activeDialogueAgents == null)
            return;

        foreach (string character in greyscaledCharacters)
        {
            if (!DialogueAgent.activeDialogueAgents.ContainsKey(character) || !DialogueAgent.activeDialogueAgents[character])
                continue;

            SpriteColorGroup spriteColorGroup = DialogueAgent.activeDialogueAgents[character].GetComponentInChildren<SpriteColorGroup>();
            spriteColorGroup.color = UnityEngine.Color.white;
            spriteColorGroup.UpdateColor();
        }
    }
}
