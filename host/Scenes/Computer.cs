using static Host.SceneKit;

namespace Host
{
    /// <summary>Frigg's computer screen (M22), loaded over the snapshot: B collapses the screen and unloads the scene.</summary>
    public static class ComputerScene
    {
        [Scene("Computer")]
        public static void Build()
        {
            var canvas = Canvas("ComputerCanvas", null, 70);
            var os = Image("OS", canvas.transform, "Friggbook");
            Text("Title", os.transform, "Friggbook");
            Add<MiniGames.Computer.Computer>(canvas.gameObject, c => c.oS = os.transform);
        }
    }
}
