// Stand-in for Cinemachine 2.x: the brain picks the live virtual camera each frame (after LateUpdate) and puts its camera there, blending over m_DefaultBlend.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear, Custom }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; }

        internal bool IsCut => m_Style == Style.Cut || m_Time <= 0;

        internal float Ease(float t)
        {
            t = Mathf.Clamp01(t);
            switch (m_Style)
            {
                case Style.Linear: return t;
                case Style.EaseIn: return t * t;
                case Style.EaseOut: return 1 - (1 - t) * (1 - t);
                case Style.HardIn: return t * t * t;
                case Style.HardOut: return 1 - (1 - t) * (1 - t) * (1 - t);
                // Custom has no curve in this stub and gets the smoothstep ease, unlike
                // Cinemachine, which blends along the definition's custom curve.
                default: return t * t * (3 - 2 * t);
            }
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        /// <summary>How a change of live camera moves the real one (Cinemachine's default: ease in and out over 2 s).</summary>
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

        CinemachineVirtualCameraBase _live;
        CameraState _blendFrom;
        float _blendTime, _blendDuration;
        bool _blending;

        public Camera OutputCamera => GetComponent<Camera>();

        /// <summary>The live virtual camera (as of the last frame, or the one that would be live now if that one is gone).</summary>
        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                if (Usable(_live)) return _live;
                var top = CinemachineCore.Top();
                return top;
            }
        }

        public bool IsBlending => _blending && Usable(_live);

        static bool Usable(CinemachineVirtualCameraBase v) => v != null && v.isActiveAndEnabled;

        void OnEnable() => CinemachineCore.Enabled(this);
        void OnDisable() => CinemachineCore.Disabled(this);

        CameraState Current()
        {
            var cam = OutputCamera;
            return new CameraState
            {
                position = transform.position,
                rotation = transform.rotation,
                lens = cam != null ? new LensSettings(cam.fieldOfView, cam.orthographicSize, 0.1f, 5000f) : LensSettings.Default,
            };
        }

        internal void ProcessFrame(float deltaTime)
        {
            var live = CinemachineCore.Top();
            if (live != _live)
            {
                bool blend = _live != null && live != null && !m_DefaultBlend.IsCut;
                if (blend)
                {
                    _blendFrom = Current();
                    _blendTime = 0;
                    _blendDuration = m_DefaultBlend.m_Time;
                }
                _blending = blend;
                _live = live;
            }
            if (live == null) { _blending = false; return; }

            var state = live.State;
            if (_blending)
            {
                _blendTime += deltaTime;
                if (_blendTime >= _blendDuration) _blending = false;
                else state = CameraState.Lerp(_blendFrom, state, m_DefaultBlend.Ease(_blendTime / _blendDuration));
            }

            var p = state.FinalPosition;
            // Only x and y follow the state and the brain keeps its own z here, unlike
            // Cinemachine, which moves the camera to the state's full position.
            transform.position = new Vector3(p.x, p.y, transform.position.z);
            transform.rotation = state.rotation;
            var cam = OutputCamera;
            if (cam != null)
            {
                // Only the size and field of view are copied here, unlike Cinemachine, which also
                // sets the near and far clip planes from the lens.
                cam.orthographicSize = state.lens.OrthographicSize;
                cam.fieldOfView = state.lens.FieldOfView;
            }
        }
    }

    /// <summary>The enabled virtual cameras, groups and brains, and the frame step (after LateUpdate): groups, then cameras, then brains.</summary>
    internal static class CinemachineCore
    {
        static readonly List<CinemachineVirtualCameraBase> cameras = new List<CinemachineVirtualCameraBase>();
        static readonly List<CinemachineTargetGroup> groups = new List<CinemachineTargetGroup>();
        static readonly List<CinemachineBrain> brains = new List<CinemachineBrain>();

        static CinemachineCore()
        {
            Engine.onLateUpdate += Step;
            Engine.onReset += () => { cameras.Clear(); groups.Clear(); brains.Clear(); };
        }

        static void Add<T>(List<T> list, T item) { list.Remove(item); list.Add(item); }

        internal static void Enabled(CinemachineVirtualCameraBase v) => Add(cameras, v);
        internal static void Disabled(CinemachineVirtualCameraBase v) => cameras.Remove(v);
        internal static void Enabled(CinemachineTargetGroup g) => Add(groups, g);
        internal static void Disabled(CinemachineTargetGroup g) => groups.Remove(g);
        internal static void Enabled(CinemachineBrain b) => Add(brains, b);
        internal static void Disabled(CinemachineBrain b) => brains.Remove(b);

        /// <summary>The highest priority; on a tie, the one enabled last.</summary>
        internal static CinemachineVirtualCameraBase Top()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var v in cameras)
                if (v != null && v.isActiveAndEnabled && (best == null || v.Priority >= best.Priority)) best = v;
            return best;
        }

        static void Step()
        {
            cameras.RemoveAll(v => v == null);
            groups.RemoveAll(g => g == null);
            brains.RemoveAll(b => b == null);
            float dt = Time.deltaTime;

            foreach (var g in groups.ToArray())
                if (g.isActiveAndEnabled) g.UpdateGroup();

            Camera output = null;
            foreach (var b in brains)
                if (b.isActiveAndEnabled && (output = b.OutputCamera) != null) break;
            float aspect = output != null ? output.aspect : (float)Screen.width / Screen.height;

            foreach (var v in cameras.ToArray())
                if (v.isActiveAndEnabled) v.UpdateCameraState(aspect, dt);

            foreach (var b in brains.ToArray())
                if (b.isActiveAndEnabled) b.ProcessFrame(dt);
        }
    }
}
