// Stand-in for the Unity engine: VideoPlayer plays its clip for the clip's length on game time and raises loopPointReached; audio sources, asset bundles and sprite atlases as the code uses them.
using System;
using System.IO;

namespace UnityEngine.Video
{
    /// <summary>A clip's only content here is its length, which the host sets.</summary>
    public class VideoClip : Object
    {
        public double length { get; set; }
        public VideoClip() { }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Raised when playback reaches the end of the clip.</summary>
        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        /// <summary>Seconds into the clip.</summary>
        public double time { get; set; }
        public double length => clip != null ? clip.length : 0;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        /// <summary>Starts (or resumes) the clip; without a clip nothing plays.</summary>
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            isPlaying = isPaused = false;
            time = 0;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable() => Stop();

        void Update()
        {
            if (!isPlaying) return;
            // The video runs on the audio clock (as a player's default DSP time), so a paused game time does not stop it.
            time += Time.unscaledDeltaTime * playbackSpeed;
            if (time < length) return;
            if (isLooping) time = length > 0 ? time % length : 0;
            else { time = length; isPlaying = false; }
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>An atlas as a bundle would hold it (none can be read here).</summary>
    public class SpriteAtlas : Object { }

    public static class SpriteAtlasManager
    {
        static SpriteAtlasManager() { Engine.onReset += () => atlasRequested = null; }

        /// <summary>Raised by Unity for a late-bound atlas tag; no sprite here is bound late, so nothing raises it.</summary>
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
    }
}

namespace UnityEngine
{
    /// <summary>The game only fetches it; audio goes through Wwise.</summary>
    public class AudioSource : Behaviour { }

    /// <summary>A bundle file's contents cannot be read here: a bundle loads (when its data exists) but holds no assets.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
            => File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;

        public static AssetBundle LoadFromMemory(byte[] binary)
            => binary != null && binary.Length > 0 ? new AssetBundle() : null;

        public T LoadAsset<T>(string name) where T : Object => null;
    }
}
