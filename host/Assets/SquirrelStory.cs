namespace Host
{
    /// <summary>The squirrel trap (M5) and the moment after it, which squeezing the seal advances to.</summary>
    static class SquirrelStory
    {
        [StoryPart("Chapter 5", 500)]
        static Snapshot[] SquirrelTrap() => new[]
        {
            Story.Snap("SquirrelTrap", s =>
            {
                s.scene = "SquirrelTrap";
                s.textAssets = new[] { HostAssets.Programs["Squirrel"] };
            }),
        };

        [StoryPart("Chapter 5", 501)]
        static Snapshot[] AfterSquirrelTrap() => new[] { Story.Snap("AfterSquirrelTrap") };
    }
}
