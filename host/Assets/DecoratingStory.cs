/*
 * Builds two Chapter 3 snapshots that share the Home location, Frigg and the Decorating program,
 * and differ only in exploration scene and start node.
 */
namespace Host
{
    /// <summary>Frigg decorates her new home (M15), and the home later on, the things as she chose them.</summary>
    static class DecoratingStory
    {
        /// <summary>
        /// Order 340 places these two after the drinking parts (300 and 310) in Chapter 3's
        /// snapshot list, since Chapters sorts every part by this number.
        /// </summary>
        [StoryPart("Chapter 3", 340)]
        static Snapshot[] Decorating() => new[]
        {
            Story.Snap("Decorating", s =>
            {
                s.explorationScene = "Decorating";
                s.location = "Home";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "Decorating";
                s.textAssets = new[] { HostAssets.Programs["Decorating"] };
            }),
            Story.Snap("Decorated", s =>
            {
                s.explorationScene = "Home";
                s.location = "Home";
                s.playerCharacter = "Frigg";
                s.startDialogueNode = "Decorated";
                s.textAssets = new[] { HostAssets.Programs["Decorating"] };
            }),
        };
    }
}
