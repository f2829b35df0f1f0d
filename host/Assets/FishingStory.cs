namespace Host
{
    /// <summary>The fishing game (M9) and the moment after it, which its end advances to.</summary>
    static class FishingStory
    {
        [StoryPart("Chapter 6", 640)]
        static Snapshot[] Fishing() => new[]
        {
            Story.Snap("Fishing", s =>
            {
                s.scene = "Fishing";
                s.textAssets = new[] { HostAssets.Programs["Fishing"] };
            }),
            Story.Snap("AfterFishing"),
        };
    }
}
