namespace Host
{
    /// <summary>The controls jobs' snapshot: a room with input prompts and the debug camera.</summary>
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
        };
    }
}
