using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The judgement (M10): drunk Frigg before George, Leeroy and Beth in the hall, each doll under a SpriteColorGroup;
    /// the JudgementGame (built after them, as it finds their dialogue agents when enabled) blackens George and Leeroy.
    /// </summary>
    public static class JudgementScene
    {
        [Scene("Judgement")]
        public static void Build()
        {
            var root = Go("JudgementScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);
            Characters.Npc("Frigg", root.transform, Vector3.zero, true);

            var hall = Village.Location("Hall", root.transform);
            Village.Wall("HallBack", hall, new Vector2(0, 5f), new Vector2(12, 1));
            Village.Wall("HallFront", hall, new Vector2(0, -4f), new Vector2(12, 1));
            foreach (var (name, x) in new[] { ("George", -2f), ("Leeroy", 0f), ("Beth", 2f) })
            {
                var npc = Characters.Npc(name, hall, new Vector3(x, 3), false, "Hall");
                npc.transform.Find("Doll").gameObject.AddComponent<SpriteColorGroup>();
            }
            Add<JudgementGame>("Judgement", root.transform, g => g.greyscaledCharacters = new[] { "George", "Leeroy" });
        }
    }
}
