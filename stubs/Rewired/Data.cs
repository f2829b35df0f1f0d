// Stand-in for Rewired: the user data store base (a component that saves and loads the player's input data) and the constant-class attributes.
using System;
using UnityEngine;

namespace Rewired
{
    /// <summary>Inspector drawer: shows an int field as a choice of the action ids of the given constants class.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : PropertyAttribute
    {
        public Type Type { get; }
        public ActionIdPropertyAttribute(Type type) { Type = type; }
    }
}

namespace Rewired.Data
{
    /// <summary>
    /// Base of a store that saves and loads input data. It becomes ReInput.userDataStore in Awake (a subclass that
    /// declares its own Awake must call base.Awake()).
    /// </summary>
    public abstract class UserDataStore : MonoBehaviour
    {
        protected virtual void Awake()
        {
            ReInput.Core.userDataStore = this;
        }

        public abstract void Save();
        public abstract void Load();
    }
}

namespace Rewired.Dev
{
    /// <summary>Marks a constant of the generated action-id class with its category and friendly name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName { get; set; }
        public string friendlyName { get; set; }
    }

    /// <summary>Marks a constant of the generated player-id class with its friendly name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName { get; set; }
    }
}
