namespace Host
{
    /// <summary>The faces on the balloon (M17) and the cave after it, whose drawings show the faces made.</summary>
    static class FacesStory
    {
        [StoryPart("Chapter 6", 660)]
        static Snapshot[] Faces() => new[]
        {
            Story.Snap("Faces", s =>
            {
                s.scene = "Faces";
                s.textAssets = new[] { HostAssets.Programs["Faces"] };
            }),
        };

        [StoryPart("Chapter 6", 661)]
        static Snapshot[] AfterFaces() => new[] { Story.Snap("AfterFaces", s => s.scene = "FacesCave") };
    }
}
