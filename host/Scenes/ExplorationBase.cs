using static Host.SceneKit;

namespace Host
{
    /// <summary>The base of every exploration snapshot: the root SceneObjects that loads it.</summary>
    public static class ExplorationBase
    {
        [Scene("ExplorationBase")]
        public static void Build()
        {
            Add<SceneObjects>("SceneObjects");
        }
    }
}
