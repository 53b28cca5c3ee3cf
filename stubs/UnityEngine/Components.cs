// Stand-in for the Unity engine's rendering, animation, audio, camera and platform classes (UnityEngine): plain state, no drawing and no sound output.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>A blank image of a given size in world units (the scene gives the size).</summary>
    public class Sprite : Object
    {
        /// <summary>
        /// Unity has no public Sprite constructor, and its sprites come from assets or
        /// Sprite.Create.
        /// </summary>
        public Sprite(float width, float height, string spriteName = "sprite")
        {
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
            name = spriteName;
        }

        public Bounds bounds { get; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";

        /// <summary>
        /// This is a zero-size box at the position, so a MeshRenderer has no extent here, unlike
        /// Unity, whose bounds enclose the rendered mesh.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                // The box is centred on the position and ignores rotation and the sprite's pivot,
                // which Unity's bounds take into account.
                var size = sprite == null ? Vector3.zero : sprite.bounds.size;
                var scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var o in Lifecycle.AllObjects())
                {
                    if (o is Camera c && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Every camera projects here as an unrotated orthographic one on the fixed 1920 by 1080
        /// screen, while Unity also handles rotation and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float height = orthographicSize * 2f, width = height * Screen.width / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (screen.x / Screen.width - 0.5f) * width, p.y + (screen.y / Screen.height - 0.5f) * height, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float height = orthographicSize * 2f, width = height * Screen.width / Screen.height;
            var p = transform.position;
            return new Vector3(((world.x - p.x) / width + 0.5f) * Screen.width, ((world.y - p.y) / height + 0.5f) * Screen.height, world.z - p.z);
        }
    }

    /// <summary>With a world camera the canvas stays in front of it, as a camera-space canvas does.</summary>
    public class Canvas : Behaviour, ITickable
    {
        public Camera worldCamera;
        public float planeDistance = 10f;

        /// <summary>
        /// This is empty here, whereas Unity rebuilds canvas layouts at this call.
        /// </summary>
        public static void ForceUpdateCanvases() { }

        void ITickable.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (worldCamera != null)
                transform.position = worldCamera.transform.position + new Vector3(0, 0, planeDistance);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Piecewise linear curve through its keys.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Values run in straight lines between keys, while Unity's curves interpolate with the
        /// keys' tangents, so values between keys can differ.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / Math.Max(b.time - a.time, 1e-6f));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class LegacyAnimationState
    {
        public WrapMode wrapMode;
    }

    /// <summary>Legacy animation: plays one clip at a time.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private readonly Dictionary<string, LegacyAnimationState> _states = new Dictionary<string, LegacyAnimationState>();

        public LegacyAnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out var state))
                    _states[name] = state = new LegacyAnimationState();
                return state;
            }
        }

        /// <summary>
        /// This ignores the name and plays nothing, only reporting whether a clip is set, while
        /// Unity starts the named state and returns false when none exists.
        /// </summary>
        public bool Play(string animation) => clip != null;
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime
    }

    /// <summary>Plays its clip from the start each time it is enabled and calls the clip's events by name on its game object.</summary>
    public class Animator : Behaviour, ITickable
    {
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public AnimationClip clip;
        [NonSerialized] private float _time;
        [NonSerialized] private int _lastFrame = -2;

        void ITickable.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (_lastFrame != Time.frameCount - 1)
                _time = 0;
            _lastFrame = Time.frameCount;
            if (clip == null || _time > clip.length)
                return;
            float before = _time;
            _time += (updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDeltaTime : deltaTime) * speed;
            foreach (var e in clip.events)
            {
                if (e.time > before && e.time <= _time || before == 0 && e.time == 0)
                    Lifecycle.SendToObject(gameObject, e.functionName, null);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
        public bool enableEmission = true;
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing;
        /// <summary>
        /// Play only sets a flag and no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() => _playing = true;
        public void Stop() => _playing = false;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Only the name and length are kept, and channels, stream and sample data are ignored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays in real time; a clip that is not looped stops at its end.</summary>
    public class AudioSource : Behaviour, ITickable
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _time;

        /// <summary>The clip of every non-looping play (the sound effects), newest last.</summary>
        public static readonly List<string> PlayedEffects = new List<string>();

        public bool isPlaying => _playing && !_paused;

        public void Play()
        {
            if (!loop)
                PlayedEffects.Add(clip?.name);
            _time = 0;
            _playing = true;
            _paused = false;
        }

        public void Stop() => _playing = _paused = false;
        public void Pause() => _paused = _playing;
        public void UnPause() => _paused = false;

        void ITickable.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!isPlaying)
                return;
            _time += unscaledDeltaTime * pitch;
            if (clip == null || _time >= clip.length)
            {
                if (loop && clip != null)
                    _time %= clip.length;
                else
                    _playing = false;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The sizes are fixed, whereas Unity reports the actual screen or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        /// <summary>Every address the game asked the system to open, newest last.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool isShowingSplashScreen => false;

        /// <summary>
        /// The address is recorded instead of being opened.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);
    }

    /// <summary>Saved settings, kept in a file in the folder that GAME_PREFS_DIR names (default .prefs in the working folder).</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _values;

        private static string Folder => Environment.GetEnvironmentVariable("GAME_PREFS_DIR") is string dir && dir.Length > 0
            ? dir : Path.Combine(Directory.GetCurrentDirectory(), ".prefs");

        private static string FilePath => Path.Combine(Folder, "playerprefs.txt");

        private static Dictionary<string, int> Values
        {
            get
            {
                if (_values != null)
                    return _values;
                _values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0 && int.TryParse(line.Substring(tab + 1), out var value))
                            _values[line.Substring(0, tab)] = value;
                    }
                }
                return _values;
            }
        }

        /// <summary>Forgets the values read so far, so the next access reads the file of the current folder.</summary>
        internal static void Reload() => _values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>Each change is written to the file at once.</summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Folder);
            var lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>Platform social services: nobody is signed in.</summary>
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated => false;
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        /// <summary>
        /// This is empty here, whereas Unity shows the platform's achievements screen.
        /// </summary>
        public static void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}
