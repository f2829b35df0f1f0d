using System;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Marks a static method that builds the named scene's objects.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SceneAttribute : Attribute
    {
        public readonly string name;
        public SceneAttribute(string name) { this.name = name; }
    }

    /// <summary>Every scene the code loads or a snapshot names, by name, with its builder.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            foreach (var method in typeof(Scenes).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var scene = method.GetCustomAttribute<SceneAttribute>();
                if (scene != null) SceneManager.RegisterBuilder(scene.name, () => method.Invoke(null, null));
            }
        }
    }
}
