namespace Host
{
    /// <summary>The bottle stories (M8): Frigg in the village comes to the shelf of bottles; its end starts AfterBottles there.</summary>
    static class BottlesStory
    {
        [StoryPart("Chapter 5", 520)]
        static Snapshot[] Bottles() => new[]
        {
            Story.Snap("Bottles", s =>
            {
                s.explorationScene = "Village";
                s.location = "Village";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "Bottles";
                s.textAssets = new[] { HostAssets.Programs["Village"], HostAssets.Programs["Bottles"] };
            }),
        };
    }
}
