using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Chapter 2's shore at night: Beth as the player (her lantern comes out in the dark), MrBo singing to the music cues,
    /// the world map, and the water with the Ynglet swimming
    /// in it, a subscene.
    /// </summary>
    public static class Shore
    {
        [Scene("Shore")]
        public static void Build()
        {
            var root = Go("ShoreScene");
            var subscenes = Add<LoadSubscenes>(root, l => l.subscenes = new[] { "Shore Water" });
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; s.loadSubscenes = subscenes; });
            Add<ExplorationScene>(root);

            Farm.Lantern(Characters.Npc("Beth", root.transform, Vector3.zero, true));

            var shore = Village.Location("Shore", root.transform);
            Village.Wall("ShoreEastWall", shore, new Vector2(4, 0), new Vector2(1, 12));
            Village.Wall("ShoreWestWall", shore, new Vector2(-12, 0), new Vector2(1, 12));
            Characters.Npc("MrBo", shore, new Vector3(-3, 1.5f), false, "Shore");
            Add<MrBoSings>("MrBoSinging", root.transform, m =>
            {
                m.uhFaces = new[] { "singDown", "singLeft" };
                m.ahFaces = new[] { "singUp", "singRight" };
            });

            Farm.WorldMap(root.transform);
        }

        /// <summary>The water by the shore with the Ynglet swimming in it: a subscene the shore's SceneObjects loads.</summary>
        [Scene("Shore Water")]
        public static void BuildWater()
        {
            var root = Go("ShoreWaterScene");
            Add<SceneObjects>(root);
            var water = Go("Water", Village.Location("Shore", root.transform));
            water.transform.localPosition = new Vector3(-4, -4);
            var ynglet = Go("Ynglet", water.transform);
            Add<Rigidbody2D>(ynglet, r => { r.gravityScale = 0; r.drag = 2; r.angularDrag = 2; });
            var head = Sprite2D("YngletHead", ynglet.transform, "Ynglet");
            Add<Ynglet>(ynglet, y =>
            {
                y.headSprite = head.transform;
                y.swimForce = 0.5f;
                y.randomTorque = 1f;
                y.waitToSwim = 2f;
                y.waitRandom = 0.5f;
                y.mins = new Vector2(-3, -1);
                y.maxs = new Vector2(3, 1);
                y.transformMins = new Vector2(-0.5f, -0.5f);
                y.transformMaxs = new Vector2(0.5f, 0.5f);
            });
        }
    }
}
