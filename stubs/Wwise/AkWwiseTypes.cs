// Stand-in for the Wwise Unity integration's AK.Wwise types: named events and banks as serialized fields hold them, posting and loading through AkSoundEngine.
using System;
using UnityEngine;

namespace AK.Wwise
{
    /// <summary>A named Wwise object. Name is settable so the host can build one in code; valid when it has a name.</summary>
    [Serializable]
    public abstract class BaseType
    {
        public string Name { get; set; }

        /// <summary>The Wwise ID of the name (0 when there is none).</summary>
        public uint Id => AkSoundEngine.GetIDFromString(Name);

        protected BaseType() { }
        protected BaseType(string name) { Name = name; }

        public virtual bool IsValid() => !string.IsNullOrEmpty(Name);

        public override string ToString() => Name;
    }

    [Serializable]
    public class Event : BaseType
    {
        public Event() { }
        public Event(string name) : base(name) { }

        /// <summary>Posts the event on the game object; 0 if the event has no name.</summary>
        public uint Post(GameObject gameObject) => IsValid() ? AkSoundEngine.PostEvent(Name, gameObject) : 0;
    }

    [Serializable]
    public class Bank : BaseType
    {
        public Bank() { }
        public Bank(string name) : base(name) { }

        public void Load(bool decodeBank = false, bool saveDecodedBank = false)
        {
            if (IsValid()) AkSoundEngine.BankLoaded(Name, true);
        }

        public void Unload()
        {
            if (IsValid()) AkSoundEngine.BankLoaded(Name, false);
        }
    }
}
