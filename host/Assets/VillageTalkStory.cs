namespace Host
{
    /// <summary>
    /// The village square: talk to its people (W4), their staging (W5), narration (W10), a sign's label and the Yarn
    /// variables saved with the progress (W11), the talking closet (W12) and Sigrid's props (W13). Ylva's talk ends the
    /// day: the next snapshot, the evening, is a save point.
    /// </summary>
    public static class VillageTalkStory
    {
        [StoryPart("Chapter 1", 20)]
        static Snapshot[] Parts() => new[] { Square("Village Talk"), Square("Village Evening") };

        static Snapshot Square(string name) => Story.Snap(name, s =>
        {
            s.explorationScene = "VillageSquare";
            s.location = "Village";
            s.playerCharacter = "Frigg";
            s.textAssets = new[] { HostAssets.Programs["VillageTalk"] };
        });
    }
}
