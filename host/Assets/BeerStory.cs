namespace Host
{
    /// <summary>Pouring beer (M16) and the moment after it, which its end advances to.</summary>
    static class BeerStory
    {
        [StoryPart("Chapter 6", 620)]
        static Snapshot[] BeerGame() => new[]
        {
            Story.Snap("BeerGame", s =>
            {
                s.scene = "BeerGame";
                s.textAssets = new[] { HostAssets.Programs["Beer"] };
            }),
        };

        [StoryPart("Chapter 6", 625)]
        static Snapshot[] AfterBeer() => new[] { Story.Snap("AfterBeer") };
    }
}
