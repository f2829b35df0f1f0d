// Stand-in for the Unity engine: Animator keeps its parameters and a current state (the last state played or trigger set, 1 s long); there are no state machines or clips, only the animation events the host gives a looping clip and the rest pose it gives an idle clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        internal float time;

        public bool IsName(string name) => this.name == name;
        /// <summary>Time in the state over its length (1 s); it goes past 1 as the state loops.</summary>
        public float normalizedTime => time / length;
        public float length => Animator.StateLength;
    }

    public sealed class Animator : Behaviour
    {
        internal const float StateLength = 1f;

        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, int> _ints = new Dictionary<string, int>();
        HashSet<string> _triggers = new HashSet<string>();
        string _state = "";
        float _stateTime;

        public float speed { get; set; } = 1f;

        /// <summary>Not Unity's: the current state's name (last Play'd state or set trigger), for the host to show.</summary>
        public string currentState => _state;

        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => _ints[name] = value;
        public int GetInteger(string name) => _ints.TryGetValue(name, out var v) ? v : 0;

        /// <summary>Sets the trigger (read as a bool) and makes it the current state; it is consumed at the end of the frame.</summary>
        public void SetTrigger(string name)
        {
            _bools[name] = true;
            _triggers.Add(name);
            EnterState(name, 0f);
        }

        public void ResetTrigger(string name)
        {
            _bools[name] = false;
            _triggers.Remove(name);
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        /// <summary>Makes the state current at normalizedTime (negative infinity: from its start, or where it is if already current).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (_state == stateName) return;
                normalizedTime = 0f;
            }
            EnterState(stateName, normalizedTime * StateLength);
        }

        void EnterState(string name, float time)
        {
            _state = name ?? "";
            _stateTime = time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = _state, time = _stateTime };

        /// <summary>
        /// Not Unity's (the host stands for an idle clip's data): the part's local position now is its rest pose, which
        /// the animator writes each frame before the scripts' LateUpdate, as an idle clip does.
        /// </summary>
        public void AddRestPose(Transform part) { _poseParts.Add(part); _pose.Add(part.localPosition); }

        List<Transform> _poseParts = new List<Transform>();
        List<Vector3> _pose = new List<Vector3>();

        // The idle clip's pose, written in Update, before any LateUpdate.
        void Update()
        {
            for (int i = 0; i < _poseParts.Count; i++) _poseParts[i].localPosition = _pose[i];
        }

        // The animator's own step, after the scripts' Update (only while enabled and active, as Unity's).
        void LateUpdate()
        {
            _stateTime += Time.deltaTime * speed;
            foreach (var e in _events) e.Step(this, Time.deltaTime * speed);
            if (_triggers.Count == 0) return;
            foreach (var t in _triggers) _bools[t] = false;
            _triggers.Clear();
        }

        internal override void OnCloned(Component source)
        {
            _bools = new Dictionary<string, bool>(_bools);
            _floats = new Dictionary<string, float>(_floats);
            _ints = new Dictionary<string, int>(_ints);
            _triggers = new HashSet<string>(_triggers);
            _events = _events.ConvertAll(e => e.Clone());
        }

        List<ClipEvent> _events = new List<ClipEvent>();

        /// <summary>
        /// Not Unity's (the host stands for a clip's data): while the bool parameter is on, a clip of the length
        /// loops and at the time in each loop the function is sent to the scripts on this object, as an animation event.
        /// </summary>
        public void AddClipEvent(string whileBool, float clipLength, float time, string function)
            => _events.Add(new ClipEvent { whileBool = whileBool, length = clipLength, time = time, function = function });

        class ClipEvent
        {
            public string whileBool, function;
            public float length, time, clock;

            public ClipEvent Clone() => (ClipEvent)MemberwiseClone();

            public void Step(Animator animator, float dt)
            {
                if (!animator.GetBool(whileBool)) { clock = 0; return; }
                float before = clock;
                clock += dt;
                if (before < time && clock >= time)
                    foreach (var mb in animator.GetComponents<MonoBehaviour>()) Messages.Invoke(mb, function);
                if (clock >= length) clock -= length;
            }
        }
    }
}
