namespace Host
{
    /// <summary>The comics (M12), one after another, and the moment after the last, which its end advances to.</summary>
    static class ComicsStory
    {
        [StoryPart("Chapter 7", 750)]
        static Snapshot[] Comics() => new[]
        {
            Comic("MrBoComic"), Comic("MomComic"), Comic("JalrivoComic"), Comic("SailingComic"),
            Story.Snap("AfterComics", s =>
            {
                s.startDialogueNode = "AfterComics";
                s.textAssets = new[] { HostAssets.Programs["Comics"] };
            }),
        };

        static Snapshot Comic(string name) => Story.Snap(name, s =>
        {
            s.scene = name;
            s.textAssets = new[] { HostAssets.Programs["Comics"] };
        });
    }
}
