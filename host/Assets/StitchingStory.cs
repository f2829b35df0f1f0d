namespace Host
{
    /// <summary>The stitching (M13) and the moment after it, which its end advances to.</summary>
    static class StitchingStory
    {
        [StoryPart("Chapter 5", 530)]
        static Snapshot[] Stitching() => new[]
        {
            Story.Snap("Stitching", s =>
            {
                s.scene = "Stitching";
                s.textAssets = new[] { HostAssets.Programs["Stitching"] };
            }),
        };

        [StoryPart("Chapter 5", 531)]
        static Snapshot[] AfterStitching() => new[] { Story.Snap("AfterStitching") };
    }
}
