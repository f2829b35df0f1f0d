namespace Host
{
    /// <summary>The party: Frigg and friends, where the dialogue launches the card stack game (M7) and the block-building game (M18).</summary>
    static class PartyStory
    {
        [StoryPart("Chapter 7", 700)]
        static Snapshot[] Party() => new[]
        {
            Story.Snap("Party", s =>
            {
                s.explorationScene = "Party";
                s.location = "Party";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "Party";
                s.textAssets = new[] { HostAssets.Programs["Party"] };
            }),
        };
    }
}
