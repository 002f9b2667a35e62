// Stand-in for the Unity engine's runtime services: time, input, screen, application, player prefs,
// camera, renderers, audio, GUI and the Android bridge types, as far as the game's scripts use them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => EngineHost.time;
        public static float deltaTime => EngineHost.deltaTime;
        public static float unscaledDeltaTime => EngineHost.unscaledDeltaTime;
        public static float timeSinceLevelLoad => EngineHost.time - EngineHost.levelLoadTime;
        public static float timeScale { get => EngineHost.timeScale; set => EngineHost.timeScale = value; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum KeyCode { Escape }

    public struct Touch
    {
        internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.deltaTime = deltaTime;
            this.phase = phase;
        }

        public int fingerId { get; }
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public float deltaTime { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        public static Touch[] touches => (Touch[])EngineHost.touches.Clone();
        public static int touchCount => EngineHost.touches.Length;
        public static Touch GetTouch(int index) => EngineHost.touches[index];
        public static bool GetKeyDown(KeyCode key) => EngineHost.keyDown == key;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, while Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum SystemLanguage { Catalan, Chinese, Dutch, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish, Turkish, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always English here, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// Only logs the URL, where Unity hands it to the operating system.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Write("url opened: " + url);
        /// <summary>
        /// Only logs, where Unity closes the player.
        /// </summary>
        public static void Quit() => EngineHost.Write("application quit");
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>Orthographic: the screen's centre is the camera's position, orthographicSize half its height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
        public Material sharedMaterial;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Does nothing, where Unity stores the line's vertex.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class AudioClip : Object { }

    /// <summary>Plays are kept as state: nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        /// <summary>Stand-in only: the clips played on this source, with their volumes.</summary>
        public readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();

        public void Play() { isPlaying = true; played.Add((clip, volume)); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { isPlaying = true; played.Add((oneShot, volumeScale)); }
        /// <summary>
        /// Does nothing, where Unity creates a temporary audio source at the position to play the
        /// clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float volumeScale) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the triggers set, in order.</summary>
        public List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);

        internal override Component Clone()
        {
            var clone = (Animator)base.Clone();
            clone.triggers = new List<string>();
            return clone;
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Stand-in only: the last text drawn with Label.</summary>
        public static string lastLabel;
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    /// <summary>The Android bridge: nothing to call here.</summary>
    public class AndroidJavaObject { }
    public class AndroidJavaClass : AndroidJavaObject { }
}
