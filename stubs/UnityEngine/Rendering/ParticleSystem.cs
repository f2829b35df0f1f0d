// Stand-in for the Unity engine: ParticleSystem counts its particles (emitted by Emit and by its rate while playing, each living startLifetime); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tracks particles only as a list of remaining lifetimes. Update steps Simulate by scaled game
    /// time, which ages and drops particles, emits rateOverTime per second while carrying the
    /// fraction forward, and ends emission after duration unless looping. Play, Emit, Clear and
    /// OnDisable change that list and the play flags.
    /// </summary>
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        /// <summary>A constant, or a random value between two constants.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = 0; constantMax = constant; }

            /// <summary>
            /// Curve and TwoCurves modes give constantMax here, unlike Unity, which samples their
            /// curves.
            /// </summary>
            internal float Sample(System.Random rng) => mode == ParticleSystemCurveMode.TwoConstants ? constantMin + (float)rng.NextDouble() * (constantMax - constantMin) : constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // settings (read and written through the modules)
        internal float duration = 5f, simulationSpeed = 1f;
        internal bool loop = true, prewarm, playOnAwake = true, emissionEnabled = true;
        internal MinMaxCurve startLifetime = 5f, startSpeed = 5f, rateOverTime = 10f;
        internal int maxParticles = 1000;

        // state
        List<float> _remaining = new List<float>();
        float _time, _emitDebt;
        bool _playing, _emitting, _paused;
        System.Random _rng;   // its own seeded random, as Unity's systems have (the game's Random is left alone)

        /// <summary>
        /// The seed is fixed, so every system draws the same sequence, unlike Unity, whose systems
        /// pick a new random seed each play by default.
        /// </summary>
        System.Random Rng => _rng ??= new System.Random(12345);

        /// <summary>Writes through to its system, like Unity's module structs.</summary>
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps.duration; set => _ps.duration = Math.Max(0.05f, value); }
            public bool loop { get => _ps.loop; set => _ps.loop = value; }
            public bool prewarm { get => _ps.prewarm; set => _ps.prewarm = value; }
            public bool playOnAwake { get => _ps.playOnAwake; set => _ps.playOnAwake = value; }
            public MinMaxCurve startSpeed { get => _ps.startSpeed; set => _ps.startSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }
            /// <summary>Particles per second while the system plays.</summary>
            public MinMaxCurve rateOverTime { get => _ps.rateOverTime; set => _ps.rateOverTime = value; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public int particleCount => _remaining.Count;

        List<ParticleSystem> Systems(bool withChildren)
            => withChildren ? new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>()) : new List<ParticleSystem> { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.PlaySelf(); }

        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var ps in Systems(withChildren)) ps._remaining.Clear(); }

        /// <summary>Emits count particles now, playing or not.</summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && _remaining.Count < maxParticles; i++)
                _remaining.Add(Math.Max(0.0001f, startLifetime.Sample(Rng)));
            if (count > 0 && !_paused) _playing = true;
        }

        void PlaySelf()
        {
            if (_paused) { _paused = false; return; }
            if (_playing && _emitting) return;
            _playing = true; _emitting = true; _time = 0; _emitDebt = 0;
            if (prewarm && loop)
            {
                // starts as if it had already run one full cycle
                for (float t = 0; t < duration; t += Engine.FrameTime) Simulate(Engine.FrameTime);
                _time = 0;
            }
        }

        void Simulate(float dt)
        {
            for (int i = _remaining.Count - 1; i >= 0; i--)
                if ((_remaining[i] -= dt) <= 0) _remaining.RemoveAt(i);
            if (_playing && _emitting)
            {
                float step = dt;
                if (!loop && _time + step > duration) step = Math.Max(0, duration - _time);
                _time += dt;
                if (emissionEnabled)
                {
                    _emitDebt += Math.Max(0, rateOverTime.Sample(Rng)) * step;
                    int n = (int)_emitDebt;
                    _emitDebt -= n;
                    Emit(n);
                }
                if (_time >= duration)
                {
                    if (loop) _time -= duration;
                    else { _emitting = false; _time = duration; }
                }
            }
            if (_playing && !_emitting && _remaining.Count == 0) _playing = false;
        }

        void Update()
        {
            if (!_paused) Simulate(Time.deltaTime * simulationSpeed);
        }

        void OnEnable()
        {
            if (playOnAwake) PlaySelf();
        }

        void OnDisable()
        {
            _remaining.Clear();
            _playing = _emitting = _paused = false;
            _time = 0;
        }

        internal override void OnCloned(Component source)
        {
            _remaining = new List<float>(_remaining);
            _rng = null;
        }
    }
}
