namespace Host
{
    /// <summary>The drinking card game (M1) and the moment after it, which its end advances to.</summary>
    static class DrinkingStory
    {
        [StoryPart("Chapter 3", 300)]
        static Snapshot[] DrinkingGame() => new[]
        {
            Story.Snap("DrinkingGame", s =>
            {
                s.scene = "DrinkingGame";
                s.textAssets = new[] { HostAssets.Programs["Drinking"] };
            }),
        };

        [StoryPart("Chapter 3", 310)]
        static Snapshot[] AfterDrinking() => new[] { Story.Snap("AfterDrinking") };
    }
}
