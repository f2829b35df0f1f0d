namespace Host
{
    /// <summary>The video (M19), the frozen statue (M20) and the moment after it, which its end advances to.</summary>
    static class VideoFrozenStory
    {
        [StoryPart("Chapter 6", 630)]
        static Snapshot[] Video() => new[]
        {
            Story.Snap("Video", s =>
            {
                s.scene = "ObrorioVideo";
                s.textAssets = new[] { HostAssets.Programs["Video"] };
            }),
        };

        [StoryPart("Chapter 6", 635)]
        static Snapshot[] FrozenStatue() => new[]
        {
            Story.Snap("FrozenStatue", s =>
            {
                s.scene = "FrozenObvalor";
                s.textAssets = new[] { HostAssets.Programs["FrozenObvalor"] };
            }),
            Story.Snap("AfterFrozenStatue"),
        };
    }
}
