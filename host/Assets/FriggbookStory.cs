namespace Host
{
    /// <summary>Frigg at home: her computer (M22), and after it the pinball screen (M21), both loaded by dialogue.</summary>
    static class FriggbookStory
    {
        [StoryPart("Chapter 5", 510)]
        static Snapshot[] Friggbook() => new[]
        {
            Story.Snap("Friggbook", s =>
            {
                s.startDialogueNode = "Home Friggbook";
                s.textAssets = new[] { HostAssets.Programs["Friggbook"] };
            }),
        };
    }
}
