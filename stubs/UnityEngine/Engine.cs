// Stand-in for the UnityEngine services the scripts call: Time, Input/Touch, Screen, PlayerPrefs
// (kept in a file), Application, Resources, Debug, GUI, Canvas/Camera, assets, RectTransformUtility
// and the Android Java bridge (it answers every pay call with a failed result).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float unscaledDeltaTime = 0.05f;
        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
        /// <summary>
        /// Each frame moves on by the fixed unscaledDeltaTime rather than by measured time as in
        /// Unity: with the default 0.05 and timeScale 0.5, deltaTime is 0.025 and time grows by
        /// that much.
        /// </summary>
        internal static void Advance() { deltaTime = unscaledDeltaTime * timeScale; time += deltaTime; }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
        public float deltaTime;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static Touch[] touches = new Touch[0];
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Unity reads the real mouse here; this stub gives the first touch's position, or zero
        /// when there is no touch.
        /// </summary>
        public static Vector3 mousePosition { get { return touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero; } }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Set by the host before each frame.</summary>
        public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }
        public static void SetKeysDown(params KeyCode[] keys) { keysDown.Clear(); foreach (KeyCode k in keys) keysDown.Add(k); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable sizes, while Unity's Screen.width and height are read-only and
        /// report the real display.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum TouchScreenKeyboardType { Default, NumbersAndPunctuation, NumberPad }

    public static class Application
    {
        private static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        /// <summary>
        /// Unity's persistentDataPath is read-only; here it can be set, and each read creates the
        /// folder.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(dataPath); return dataPath; } set { dataPath = value; } }
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Console.WriteLine("OpenURL " + url); }
        public static void Quit() { Player.quitRequested = true; }
    }

    /// <summary>Kept in a file in the data folder, like the player keeps them between runs.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        // Beside the data folder, not in it: the app lists that folder's files as its saved models.
        private static string FilePath { get { return Application.persistentDataPath.TrimEnd('/', '\\') + ".playerprefs"; } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        /// <summary>Forgets what was read, so the next read comes from the file again (a new run).</summary>
        public static void Reload() { values = null; }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }
        /// <summary>
        /// Every write is saved to the file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        private static void Set(string key, string v) { Values[key] = v; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static void SetInt(string key, int v) { Set(key, v.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float v) { Set(key, v.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out string v) ? v : def; }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : def; }
        public static float GetFloat(string key, float def = 0) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : def; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }
    public class Texture : Object { public virtual int width { get; set; } = 1; public virtual int height { get; set; } = 1; }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class Material : Object { }
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture?.name ?? "" }; }
    }

    /// <summary>Text files come from the Resources folder beside the program; pictures are blank
    /// placeholders; prefabs are those the host registered under their path.</summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset)) return asset;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
                    if (File.Exists(Path.Combine(folder, path + ext)))
                        return new TextAsset(File.ReadAllText(Path.Combine(folder, path + ext))) { name = Path.GetFileName(path) };
            }
            // A missing picture still gives a blank 1x1 texture named after the path, where
            // Unity's Resources.Load returns null.
            if (type == typeof(Object) || type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1) { name = Path.GetFileName(path) }, new Rect(0, 0, 1, 1), Vector2.zero);
            return null;
        }
    }

    public static class Debug
    {
        public static readonly List<string> errors = new List<string>();
        public static bool quiet;
        public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { errors.Add(message?.ToString()); Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { errors.Add(e.ToString()); Console.Error.WriteLine("Exception: " + e); }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, BoldAndItalic }

    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); public TextAnchor alignment; }
    public class GUISkin { public GUIStyle label = new GUIStyle(); }

    /// <summary>Immediate-mode GUI: records what the frame drew, so the host can print it.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static readonly List<KeyValuePair<Rect, string>> labels = new List<KeyValuePair<Rect, string>>();
        internal static void BeginFrame() { labels.Clear(); }
        public static void Label(Rect position, string text) { labels.Add(new KeyValuePair<Rect, string>(position, text)); }
        /// <summary>
        /// Never reports a click, unlike Unity, whose GUI.Button returns true on the frame it is
        /// pressed.
        /// </summary>
        public static bool Button(Rect position, string text) { labels.Add(new KeyValuePair<Rect, string>(position, "[" + text + "]")); return false; }
    }

    public class Camera : Behaviour { }
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // A screen-space canvas: world coordinates are screen pixels.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            // Only the rect's position is subtracted, while Unity also takes the camera, pivot,
            // scale and rotation into account.
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
    }

    /// <summary>The Android Java bridge: no Java runtime here. A pay call is answered, on the next
    /// frame, with a failed result sent to the TrPayAgencyGo object, as the pay SDK does when
    /// nothing is paid.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args)
        {
            if (!method.EndsWith("Pay") || method == "InitTryPay") return;
            string msg = args[1] + "|Fail|" + args[2] + "|" + args[0];
            Player.After(0, () => GameObject.Find("TrPayAgencyGo")?.SendMessage("OnPayResult", msg));
        }
    }
}
