// Stand-in for Cinemachine 2.x: virtual cameras with priority, follow, look-at and lens; body (framing transposer, tracked dolly on a smooth path) and noise components; target groups.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        GameObject VirtualCameraGameObject { get; }
    }

    [Serializable]
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings(40f, 10f, 0.1f, 5000f);

        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;

        public LensSettings(float verticalFOV, float orthographicSize, float nearClip, float farClip)
        {
            FieldOfView = verticalFOV; OrthographicSize = orthographicSize; NearClipPlane = nearClip; FarClipPlane = farClip;
        }
    }

    /// <summary>What a virtual camera asks of the real one this frame.</summary>
    internal struct CameraState
    {
        public Vector3 position;      // without noise
        public Quaternion rotation;
        public LensSettings lens;
        public Vector3 noise;         // offset added on the real camera only

        public Vector3 FinalPosition => position + noise;

        public static CameraState Lerp(CameraState a, CameraState b, float t) => new CameraState
        {
            position = Vector3.LerpUnclamped(a.FinalPosition, b.FinalPosition, t),
            rotation = Quaternion.Slerp(a.rotation, b.rotation, t),
            lens = new LensSettings(Mathf.LerpUnclamped(a.lens.FieldOfView, b.lens.FieldOfView, t),
                Mathf.LerpUnclamped(a.lens.OrthographicSize, b.lens.OrthographicSize, t),
                Mathf.LerpUnclamped(a.lens.NearClipPlane, b.lens.NearClipPlane, t),
                Mathf.LerpUnclamped(a.lens.FarClipPlane, b.lens.FarClipPlane, t)),
        };
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        /// <summary>The enabled camera of highest priority is live (the latest enabled wins a tie).</summary>
        public int m_Priority = 10;

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public abstract Transform Follow { get; set; }

        internal CameraState State;

        /// <summary>Works out this frame's state (and moves its own transform with its body).</summary>
        internal abstract void UpdateCameraState(float aspect, float deltaTime);

        void OnEnable() => CinemachineCore.Enabled(this);
        void OnDisable() => CinemachineCore.Disabled(this);
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        public override Transform Follow { get => m_Follow; set => m_Follow = value; }

        // Its pipeline components sit on its own GameObject.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();

        /// <summary>Adds the component, replacing the one of the same stage (body or noise).</summary>
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var added = gameObject.AddComponent<T>();
            foreach (var c in GetComponents<CinemachineComponentBase>())
                if (c != added && c.Stage == added.Stage) DestroyImmediate(c);
            return added;
        }

        internal override void UpdateCameraState(float aspect, float deltaTime)
        {
            var state = new CameraState { position = transform.position, rotation = transform.rotation, lens = m_Lens };
            var parts = new List<CinemachineComponentBase>(GetComponents<CinemachineComponentBase>());
            parts.Sort((a, b) => a.Stage.CompareTo(b.Stage));
            bool moved = false;
            foreach (var c in parts)
                if (c.enabled) moved |= c.MutateCameraState(ref state, aspect, deltaTime);
            if (moved) transform.position = state.position;
            State = state;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        internal enum Stages { Body = 0, Aim = 1, Noise = 2 }
        internal abstract Stages Stage { get; }

        public CinemachineVirtualCameraBase VirtualCamera => GetComponent<CinemachineVirtualCameraBase>();
        public Transform FollowTarget { get { var v = VirtualCamera; return v != null ? v.Follow : null; } }

        /// <summary>Changes the state; true if it placed the camera (the virtual camera's transform then follows).</summary>
        internal abstract bool MutateCameraState(ref CameraState state, float aspect, float deltaTime);
    }

    /// <summary>Body: keeps the follow target (plus the offset) at the centre of the view, z kept; a target group is also framed by zoom.</summary>
    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        const float MinimumOrthoSize = 1f, MaximumOrthoSize = 5000f;

        public Vector3 m_TrackedObjectOffset;
        /// <summary>The part of the screen height (or width) that a target group's bounds fill.</summary>
        public float m_GroupFramingSize = 0.8f;

        internal override Stages Stage => Stages.Body;

        internal override bool MutateCameraState(ref CameraState state, float aspect, float deltaTime)
        {
            var target = FollowTarget;
            if (target == null) return false;
            var p = target.position + m_TrackedObjectOffset;
            state.position = new Vector3(p.x, p.y, state.position.z);
            var group = target.GetComponent<CinemachineTargetGroup>();
            if (group != null && !group.IsEmpty && m_GroupFramingSize > 0)
            {
                var size = group.BoundingBox.size;
                float half = Mathf.Max(size.y, size.x / Mathf.Max(0.01f, aspect)) * 0.5f / m_GroupFramingSize;
                state.lens.OrthographicSize = Mathf.Clamp(half, MinimumOrthoSize, MaximumOrthoSize);
            }
            return true;
        }
    }

    /// <summary>Body: places the camera on its path at m_PathPosition (path units: waypoint indices), z kept.</summary>
    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public CinemachinePathBase m_Path;
        public float m_PathPosition;

        internal override Stages Stage => Stages.Body;

        internal override bool MutateCameraState(ref CameraState state, float aspect, float deltaTime)
        {
            if (m_Path == null) return false;
            var p = m_Path.EvaluatePosition(m_PathPosition);
            state.position = new Vector3(p.x, p.y, state.position.z);
            return true;
        }
    }

    /// <summary>Noise: with a profile, shakes the real camera by a smooth noise of up to 0.1 units per amplitude gain.</summary>
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        const float UnitsPerGain = 0.1f, CyclesPerSecond = 8f;

        public NoiseSettings m_NoiseProfile;
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;

        float _noiseTime;

        internal override Stages Stage => Stages.Noise;

        internal override bool MutateCameraState(ref CameraState state, float aspect, float deltaTime)
        {
            _noiseTime += deltaTime * m_FrequencyGain * CyclesPerSecond;
            if (m_NoiseProfile == null || m_AmplitudeGain == 0) return false;
            float x = Mathf.PerlinNoise(_noiseTime, 0.37f) * 2 - 1, y = Mathf.PerlinNoise(0.71f, _noiseTime) * 2 - 1;
            state.noise = new Vector3(x, y, 0) * (m_AmplitudeGain * UnitsPerGain);
            return false;
        }
    }

    /// <summary>A noise profile asset; its presence turns the noise on.</summary>
    public class NoiseSettings : ScriptableObject { }

    public abstract class CinemachinePathBase : MonoBehaviour
    {
        /// <summary>World position at a path position in path units (0 = first waypoint, 1 = second...).</summary>
        public abstract Vector3 EvaluatePosition(float pos);
    }

    /// <summary>A path through its waypoints (local to its transform), smoothed between them (Catmull-Rom).</summary>
    public class CinemachineSmoothPath : CinemachinePathBase
    {
        [Serializable]
        public struct Waypoint
        {
            public Vector3 position;
        }

        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];

        public override Vector3 EvaluatePosition(float pos)
        {
            int n = m_Waypoints?.Length ?? 0;
            if (n == 0) return transform.position;
            if (n == 1) return transform.TransformPoint(m_Waypoints[0].position);
            float max = m_Looped ? n : n - 1;
            pos = m_Looped ? Mathf.Repeat(pos, max) : Mathf.Clamp(pos, 0, max);
            int i = Mathf.Min((int)pos, (int)max - 1);
            float t = pos - i;
            Vector3 P(int k) => m_Waypoints[m_Looped ? ((k % n) + n) % n : Mathf.Clamp(k, 0, n - 1)].position;
            Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
            float t2 = t * t, t3 = t2 * t;
            var local = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            return transform.TransformPoint(local);
        }
    }

    /// <summary>Its transform sits at the weighted average of its members' positions; its bounds enclose them with their radii.</summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        internal bool IsEmpty { get; private set; } = true;
        internal Bounds BoundingBox { get; private set; }

        void OnEnable() => CinemachineCore.Enabled(this);
        void OnDisable() => CinemachineCore.Disabled(this);

        internal void UpdateGroup()
        {
            Vector3 sum = Vector3.zero;
            float total = 0;
            bool any = false;
            var box = new Bounds();
            foreach (var m in m_Targets ?? new Target[0])
            {
                if (m.target == null || m.weight <= 0) continue;
                var p = m.target.position;
                sum += p * m.weight;
                total += m.weight;
                var b = new Bounds(p, Vector3.one * (2 * Mathf.Max(0, m.radius)));
                if (!any) box = b; else box.Encapsulate(b);
                any = true;
            }
            IsEmpty = !any;
            if (!any) return;
            transform.position = sum / total;
            BoundingBox = box;
        }
    }
}
