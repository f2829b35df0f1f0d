using MiniGames.WalkingHome;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The drunk walk home (M14): Frigg on a road between hedges (y = ±1.5) that runs west from x = 2.5 to her cottage door at x = -12, and
    /// the WalkingHomeGame (found by its object name "WalkingHome" by the map commands) with its map canvas: the Y-button
    /// hint, a dimming underlay and the map.
    /// </summary>
    public static class WalkingHomeScene
    {
        [Scene("WalkingHome")]
        public static void Build()
        {
            var root = Go("WalkingHomeScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);
            Characters.Npc("Frigg", root.transform, Vector3.zero, true);

            var road = Village.Location("Road", root.transform);
            Village.Wall("RoadEnd", road, new Vector2(3f, 0), new Vector2(1, 12));
            Village.Wall("NorthHedge", road, new Vector2(-6f, 2f), new Vector2(20, 1));
            Village.Wall("SouthHedge", road, new Vector2(-6f, -2f), new Vector2(20, 1));
            Village.Wall("Cottage", road, new Vector2(-14f, 0), new Vector2(1, 4));
            var door = Village.Interactable<SimpleI>("CottageDoor", road, new Vector2(-12, 0));
            Village.Configure(door, s => { s.dialogueModule = true; s.talkToType = SimpleI.TalkToType.before; });

            var canvas = Canvas("MapCanvas", root.transform, 50);
            var underlay = Image("MapUnderlay", canvas.transform, "MapUnderlay");
            underlay.color = new Color(0, 0, 0, 0);
            var map = Image("Map", canvas.transform, "WalkingHomeMap");
            var button = Image("MapButton", canvas.transform, "MapButtonY");
            Add<WalkingHomeGame>("WalkingHome", root.transform, g =>
            {
                g.buttonImage = button;
                g.mapImage = map;
                g.mapUnderlayImage = underlay;
            });
        }
    }
}
