/*
 * Declares two Chapter 3 story parts, each returning one snapshot that puts Frigg in an
 * exploration scene and opens it at a named dialogue node.
 */
namespace Host
{
    /// <summary>The drunk walk home (M14) and the judgement (M10), both with Frigg as the drunk player.</summary>
    static class WalkingHomeStory
    {
        [StoryPart("Chapter 3", 320)]
        static Snapshot[] WalkingHome() => new[]
        {
            Story.Snap("WalkingHome", s =>
            {
                s.explorationScene = "WalkingHome";
                s.location = "Road";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "WalkingHome";
                s.textAssets = new[] { HostAssets.Programs["WalkingHome"] };
            }),
        };

        [StoryPart("Chapter 3", 330)]
        static Snapshot[] Judgement() => new[]
        {
            Story.Snap("Judgement", s =>
            {
                s.explorationScene = "Judgement";
                s.location = "Hall";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "Judgement";
                // The judgement reads the same WalkingHome program as the walk home; only its
                // scene, location and start node differ.
                s.textAssets = new[] { HostAssets.Programs["WalkingHome"] };
            }),
        };
    }
}
