namespace Host
{
    /// <summary>What the Golf (M11) and the moment after it, which its end advances to.</summary>
    static class GolfStory
    {
        [StoryPart("Chapter 6", 650)]
        static Snapshot[] Golf() => new[]
        {
            Story.Snap("Golf", s =>
            {
                s.scene = "WhatTheGolf";
                s.textAssets = new[] { HostAssets.Programs["Golf"] };
            }),
        };

        [StoryPart("Chapter 6", 659)]
        static Snapshot[] AfterGolf() => new[]
        {
            Story.Snap("AfterGolf", s =>
            {
                s.startDialogueNode = "AfterGolf";
                s.textAssets = new[] { HostAssets.Programs["Golf"] };
            }),
        };
    }
}
