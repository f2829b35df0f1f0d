using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The party room: Frigg, the three who play the card stack game with her (Sue, Beth, Jalrivo) and the
    /// PartyGameLauncher that the dialogue's LaunchGelkStack and LaunchAfterlives commands find by its name.
    /// </summary>
    public static class PartyScene
    {
        [Scene("Party")]
        public static void Build()
        {
            var root = Go("PartyScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);
            var room = Go("Party", root.transform);
            Add<ObjectLocation>(room, o => Set(o, "_myLocation", "Party"));

            Characters.Npc("Frigg", root.transform, Vector3.zero, true);
            Characters.Npc("Sue", room.transform, new Vector3(-2, 1), false, "Party");
            Characters.Npc("Beth", room.transform, new Vector3(0, 2), false, "Party");
            Characters.Npc("Jalrivo", room.transform, new Vector3(2, 1), false, "Party");
            Add<PartyGameLauncher>("PartyGameLauncher", root.transform);
        }
    }
}
