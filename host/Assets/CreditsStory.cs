using static Host.Story;

namespace Host
{
    /// <summary>The title and audio scenes at the start of Chapter 1; the end title and the credits at the end of the timeline.</summary>
    public static class CreditsStory
    {
        [StoryPart("Chapter 1", 5)]
        static Snapshot[] Titles() => new[]
        {
            Snap("Start Title", s => s.scene = "GDC StartTitle"),
            Snap("Chapter 1 Title", s => s.scene = "Chapter1Title"),
            Snap("Robin Audio", s =>
            {
                s.scene = "TemporaryAudioScene";
                s.textAssets = new[] { HostAssets.Programs["Titles"] };
            }),
        };

        [StoryPart("Chapter 9", 990)]
        static Snapshot[] End() => new[]
        {
            Snap("End Title", s => s.scene = "End Title Movable"),
            Snap("Credits", s => s.scene = "Credits"),
        };
    }
}
