using static Host.SceneKit;

namespace Host
{
    /// <summary>The pinball machine's screen, loaded over the exploration scene: any button unloads it (Pinball).</summary>
    public static class PinballScene
    {
        [Scene("Pinball")]
        public static void Build()
        {
            var root = Go("PinballScene");
            Add<SceneObjects>(root);
            var canvas = Canvas("PinballCanvas", root.transform, 70);
            Image("Screen", canvas.transform, "PinballScreen");
            Add<Pinball>(root);
        }
    }
}
