/*
 * Builds the ExplorationBase scene: a SceneObjects root, the exploration cameras from Persistence,
 * and one object per manager, each given its settings in a setup callback. Missions come from a
 * lazily built static array, so MissionManager and every other reader share the same MissionSO
 * assets. Last, a debug canvas holds a background image and two texts for MissionDebugDisplay.
 */
using TMPro;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The base of every exploration snapshot: the root SceneObjects that loads it and the managers the exploration code
    /// reaches through their instances (the cameras are in Persistence).
    /// </summary>
    public static class ExplorationBase
    {
        [Scene("ExplorationBase")]
        public static void Build()
        {
            Add<SceneObjects>("SceneObjects");
            Persistence.BuildExplorationCameras();
            Add<LocationManager>("LocationManager", null, l => l.locationChangeCooldown = 0.5f);
            Add<NearestLookAt>("NearestLookAt");
            Add<GotoManager>("GotoManager");
            Add<TeleportationManager>("TeleportationManager");
            Add<MaterialHolder>("MaterialHolder", null, m =>
            {
                m.spriteDefault = new Material((Shader)null) { name = "SpriteDefault" };
                m.spriteLighten = new Material((Shader)null) { name = "SpriteLighten" };
                m.spriteGreyscalable = new Material((Shader)null) { name = "SpriteGreyscalable" };
                m.spriteBlackWhite = new Material((Shader)null) { name = "SpriteBlackWhite" };
            });
            Add<MissionManager>("MissionManager", null, m => m.missionsSO = Missions);
            BuildMissionToast();
        }

        /// <summary>The missions MissionManager knows (found by their id).</summary>
        public static MissionSO[] Missions => _missions ??= new[] { Mission("Find_Pinball"), Mission("Find_Signpost"), Mission("Find_Boat"), Mission("Reach_Shore"), Mission("Find_PukeButton") };

        /// <summary>
        /// Null until Missions is first read; after that every read returns this same array, so
        /// Mission runs only once per id.
        /// </summary>
        static MissionSO[] _missions;

        /// <summary>
        /// Each asset gets its id and a description with every underscore turned into a space:
        /// "Reach_Shore" becomes "Reach Shore", and "Find_PukeButton" becomes "Find PukeButton".
        /// </summary>
        static MissionSO Mission(string id) => Asset<MissionSO>(id, m => { m.id = id; m.internalDescription = id.Replace('_', ' '); });

        static void BuildMissionToast()
        {
            var canvas = Canvas("MissionDebugCanvas", null, 80);
            var background = Image("MissionBackground", canvas.transform, "MissionBackground");
            var id = Text("MissionId", canvas.transform, "");
            var description = Text("MissionDescription", canvas.transform, "");
            // The display goes on the canvas object and points at the image and texts made just
            // above, so they must exist before this setup runs.
            Add<MissionDebugDisplay>(canvas.gameObject, d =>
            {
                d.displayTime = 3f;
                d.displayNewlyCompleted = d.displayAlreadyCompleted = d.displayNotFound = true;
                d.canvas = canvas;
                d.idText = id;
                d.internalDescriptionText = description;
                d.missionBgImage = background;
            });
        }
    }
}
