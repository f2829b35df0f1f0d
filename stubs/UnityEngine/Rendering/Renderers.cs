// Stand-in for the Unity engine: renderers (sprite, mask, line) and sorting groups hold what the code sets and reads; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    /// <summary>Sorting layer names and ids, as the project settings would hold them: "Default" is 0, each new name gets the next id.</summary>
    internal static class SortingLayers
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }

        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    /// <summary>Unity's Renderer is a Component (not a Behaviour) with its own enabled flag.</summary>
    public class Renderer : Component
    {
        static Material _defaultMaterial;
        Material _sharedMaterial;
        Material _instance;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayers.IDToName(sortingLayerID); set => sortingLayerID = SortingLayers.NameToID(value); }

        /// <summary>The material as assigned (Unity's sprite default when none was).</summary>
        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null)
                {
                    if (_defaultMaterial == null) _defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
                    return _defaultMaterial;
                }
                return _sharedMaterial;
            }
            set => _sharedMaterial = value;
        }

        /// <summary>Reading gives this renderer's own copy of the shared material (made on first read, as Unity does).</summary>
        public Material material
        {
            get
            {
                var shared = sharedMaterial;
                if (_instance != null && ReferenceEquals(_instance, shared)) return _instance;
                _instance = new Material(shared) { name = shared.name + " (Instance)" };
                _sharedMaterial = _instance;
                return _instance;
            }
            set => _sharedMaterial = value;
        }

        /// <summary>A copy shares the material the original had; its own instance is made when it reads material.</summary>
        internal override void OnCloned(Component source) => _instance = null;
    }

    public class SpriteRenderer : Renderer
    {
        Vector2? _size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>The drawn size: the sprite's size until set.</summary>
        public Vector2 size
        {
            get => _size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
            set => _size = value;
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Holds its points (two by default, as Unity's).</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] _positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                value = Math.Max(0, value);
                if (value == _positions.Length) return;
                var p = new Vector3[value];
                Array.Copy(_positions, p, Math.Min(value, _positions.Length));
                _positions = p;
            }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];

        /// <summary>Sets the first positionCount points from the array (as many as it has).</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        /// <summary>Copies the points into the array (as many as fit); returns how many points there are.</summary>
        public int GetPositions(Vector3[] positions)
        {
            if (positions != null) Array.Copy(_positions, positions, Math.Min(positions.Length, _positions.Length));
            return _positions.Length;
        }

        internal override void OnCloned(Component source)
        {
            base.OnCloned(source);
            _positions = (Vector3[])_positions.Clone();
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
