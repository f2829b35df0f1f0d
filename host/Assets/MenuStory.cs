namespace Host
{
    /// <summary>The prologue's next moments: a narrated walk home that moves the story on, so save files get progress.</summary>
    public static class MenuStory
    {
        [StoryPart("Chapter 1", 1)]
        static Snapshot[] PrologueWalk() => new[]
        {
            Story.Snap("Prologue Road", s =>
            {
                s.startDialogueNode = "Prologue_Road";
                s.textAssets = new[] { HostAssets.Programs["MenuStory"] };
            }),
            Story.Snap("Prologue Home"),
        };
    }
}
