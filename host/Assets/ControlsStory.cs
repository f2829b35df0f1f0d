namespace Host
{
    /// <summary>The controls jobs' snapshots: a room with input prompts and the debug camera, and a controls menu.</summary>
    public static class ControlsStory
    {
        [StoryPart("Chapter 8", 800)]
        static Snapshot[] Controls() => new[]
        {
            Story.Snap("ControlsRoom", s =>
            {
                s.scene = "ControlsRoom";
                s.startDialogueNode = "ControlsRoom";
                s.textAssets = new[] { HostAssets.Programs["Controls"] };
            }),
            Story.Snap("ControlsMenu", s =>
            {
                s.scene = "Controls Menu";
                s.textAssets = new[] { HostAssets.Programs["Controls"] };
            }),
        };
    }
}
