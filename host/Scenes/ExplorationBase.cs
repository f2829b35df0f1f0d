using Cinemachine;
using TMPro;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The base of every exploration snapshot: the root SceneObjects that loads it, the managers the exploration code
    /// reaches through their instances, and the cameras (the main camera with its brain, the outdoor, indoor and
    /// dialogue virtual cameras).
    /// </summary>
    public static class ExplorationBase
    {
        [Scene("ExplorationBase")]
        public static void Build()
        {
            Add<SceneObjects>("SceneObjects");
            Add<PlayerCharacterManager>("PlayerCharacterManager");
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
            BuildCameras();
        }

        /// <summary>The missions MissionManager knows; each asset is named by its id, as the manager finds them.</summary>
        public static MissionSO[] Missions => _missions ??= new[] { Mission("Find_Pinball") };

        static MissionSO[] _missions;

        static MissionSO Mission(string id) => Asset<MissionSO>(id, m => { m.id = id; m.internalDescription = id.Replace('_', ' '); });

        static void BuildMissionToast()
        {
            var canvas = Canvas("MissionDebugCanvas", null, 80);
            var background = Image("MissionBackground", canvas.transform, "MissionBackground");
            var id = Text("MissionId", canvas.transform, "");
            var description = Text("MissionDescription", canvas.transform, "");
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

        static void BuildCameras()
        {
            var main = Go("Main Camera");
            main.tag = "MainCamera";
            main.transform.position = new Vector3(0, 0, -10);
            main.AddComponent<Camera>().orthographicSize = 5f;
            Add<CinemachineBrain>(main, b => b.m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 0.5f));
            Add<CameraManager>(main, c =>
            {
                c.gameAspectRatio = 16f / 9f;
                c.speedThreshold = 0.5f;
                c.zoomSpeedThreshold = 0.01f;
                c.distanceThreshold = 0.2f;
                c.noiseProfile = Asset<NoiseSettings>("Shake");
            });

            var cameras = Go("ExplorationCameras");
            var outdoor = VirtualCamera("CM Outdoor", cameras.transform, 6f, 10);
            var indoor = VirtualCamera("CM Indoor", cameras.transform, 4f, 10);
            var dialogue = VirtualCamera("CM Dialogue", cameras.transform, 3.5f, 20);
            var group = Add<CinemachineTargetGroup>("DialogueTargetGroup", cameras.transform);
            dialogue.Follow = group.transform;
            Add<DialogueCamera>(cameras, d =>
            {
                d.objectRadii = 1.5f;
                d.targetGroup = group;
                d.virtualCamera = dialogue;
            });
            Add<ExplorationCameraManager>(cameras, m =>
            {
                m.camOutdoor = outdoor;
                m.camIndoor = indoor;
                m.camDialogue = dialogue;
            });
        }

        /// <summary>A virtual camera that keeps its follow target centred; off until the code turns it on.</summary>
        static CinemachineVirtualCamera VirtualCamera(string name, Transform parent, float size, int priority)
        {
            var go = Go(name, parent);
            go.transform.position = new Vector3(0, 0, -10);
            go.AddComponent<CinemachineFramingTransposer>();
            return Add<CinemachineVirtualCamera>(go, v =>
            {
                v.m_Lens = new LensSettings(40f, size, 0.1f, 5000f);
                v.m_Priority = priority;
                v.enabled = false;
            });
        }
    }
}
