namespace Host
{
    /// <summary>Kill the enemy (M6) and the moment after it, which its end advances to; its node tells what was chosen.</summary>
    static class KillStory
    {
        [StoryPart("Chapter 6", 600)]
        static Snapshot[] KillKlumben() => new[]
        {
            Story.Snap("KillKlumben", s =>
            {
                s.scene = "KillKlumben";
                s.textAssets = new[] { HostAssets.Programs["Kill"] };
            }),
        };

        [StoryPart("Chapter 6", 609)]
        static Snapshot[] AfterKlumben() => new[]
        {
            Story.Snap("AfterKlumben", s =>
            {
                s.startDialogueNode = "AfterKlumben";
                s.textAssets = new[] { HostAssets.Programs["Kill"] };
            }),
        };
    }
}
