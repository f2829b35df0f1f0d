/*
 * Keeps a static registry of enabled off-screen bubble anchors, added in OnEnable and removed in
 * OnDisable, and maps a character name to one of them.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SpeechBubbleOffScreenAnchor : SpeechBubbleAnchor
{
    public string[] charactersUsingThisBubble;
    public bool isRightAligned;
    public bool overrideDirection;
    [ShowIf("overrideDirection", true)]
    public TurnDirection lookDirection;

    private static List<SpeechBubbleOffScreenAnchor> speechBubblesOffScreen = new List<SpeechBubbleOffScreenAnchor>();

    public static SpeechBubbleOffScreenAnchor GetBubbleForCharacter(string characterName)
    {
        // Searches from the most recently registered anchor backwards, comparing names
        // case-insensitively. If no anchor lists the name, it returns the oldest still-enabled
        // anchor, and null only when none is enabled.
        for (var index = speechBubblesOffScreen.Count - 1; index >= 0; index--)
        {
            SpeechBubbleOffScreenAnchor bubble = speechBubblesOffScreen[index];
            foreach (var characterNameInBubble in bubble.charactersUsingThisBubble)
            {
                if (characterNameInBubble.Equals(characterName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return bubble;
                }
            }
        }

        if (speechBubblesOffScreen.Count > 0)
        {
            return speechBubblesOffScreen[0];
        }

        return null;
    }

    private void OnEnable()
    {
        speechBubblesOffScreen.Add(this);
    }

    private void OnDisable()
    {
        speechBubblesOffScreen.Remove(this);
    }
}
