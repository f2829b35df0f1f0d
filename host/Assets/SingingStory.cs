namespace Host
{
    /// <summary>The singing games (M2 karaoke, M3 dream, M4 flashback), each followed by the moment its end advances to.</summary>
    static class SingingStory
    {
        static Snapshot Game(string name) => Story.Snap(name, s =>
        {
            s.scene = name;
            s.textAssets = new[] { HostAssets.Programs["Singing"] };
        });

        [StoryPart("Chapter 4", 400)]
        static Snapshot[] Karaoke() => new[] { Game("KaraokeSinging"), Story.Snap("AfterKaraoke") };

        [StoryPart("Chapter 4", 410)]
        static Snapshot[] Dream() => new[] { Game("DreamSinging"), Story.Snap("AfterDreamSinging") };

        [StoryPart("Chapter 4", 420)]
        static Snapshot[] Flashback() => new[] { Game("FlashbackSinging"), Story.Snap("AfterFlashbackSinging") };
    }
}
