namespace Host
{
    /// <summary>The first exploration snapshot: Frigg in the village, to walk (W2) and interact with things (W3).</summary>
    public static class VillageStory
    {
        [StoryPart("Chapter 1", 10)]
        static Snapshot[] Parts() => new[]
        {
            Story.Snap("Village", s =>
            {
                s.explorationScene = "Village";
                s.location = "Village";
                s.playerCharacter = "Frigg";
                s.textAssets = new[] { HostAssets.Programs["Village"] };
            }),
        };
    }
}
