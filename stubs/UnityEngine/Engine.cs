// Stand-in for the Unity player as the host drives it: the frame loop, scenes by name, touches,
// and the phone's storage (Application, Screen, PlayerPrefs, Input, SceneManagement).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building, drawing;
        // The phone's storage: cache folder and PlayerPrefs file.
        public static string Storage = Path.Combine(Path.GetTempPath(), "phone");
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool Quit { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.ToArray();
        internal static IEnumerable<Component> components => objects.SelectMany(o => o.components);

        // Calls a script as Unity does: an exception is logged and the player goes on.
        internal static void Run(Action call)
        {
            try { call(); }
            catch (Exception e) { Console.Error.WriteLine((e is TargetInvocationException t ? t.InnerException : e).ToString()); }
        }

        static int Order(Behaviour b) => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        static Behaviour[] Live() => components.OfType<Behaviour>().Where(b => b.live).OrderBy(Order).ToArray();

        public static void Frame()
        {
            Time.frameCount++;
            // deltaTime is a fixed 1/targetFrameRate, or 1/30 when none is set; for example, 60
            // gives about 0.0167 s. Unity measures it from real frame time.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.time += Time.deltaTime;
            foreach (var b in Live()) if (!b.started && b.live) { b.started = true; b.Send("Start"); }
            foreach (var b in Live()) if (b.live) b.Send("Update");
            foreach (var m in components.OfType<MonoBehaviour>().ToArray()) if (!m.destroyed) m.Tick();
            foreach (var b in Live()) if (b.live) b.Send("LateUpdate");
            // The frame is drawn: coroutines waiting for its end run now.
            drawing = true;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray()) if (!m.destroyed) m.EndOfFrame();
            drawing = false;
        }

        // One finger on the screen, in pixels, as Input reports it.
        public static void Touch(float x, float y) { Input.pressFrame = Time.frameCount + 1; Input.pressed = true; Move(x, y); }
        public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void Release() => Input.pressed = false;

        // A new run of the player: every object gone, the clock reset, PlayerPrefs read from disk again.
        public static void Reset()
        {
            foreach (var o in objects.ToArray()) if (o.transform.parent == null) Object.Destroy(o);
            Time.time = 0;
            Time.frameCount = 0;
            Input.pressed = false;
            Quit = false;
            PlayerPrefs.loadedFrom = null;
            Application.targetFrameRate = -1;
        }
    }

    public static class Input
    {
        internal static bool pressed;
        internal static int pressFrame;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The button argument is ignored: every button reports the one simulated press.
        /// </summary>
        public static bool GetMouseButton(int button) => pressed;
        public static bool GetMouseButtonDown(int button) => pressed && pressFrame == Time.frameCount;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// PlayerPrefs holds only ints here, kept in a key=value file under Engine.Storage.
        /// </summary>
        static Dictionary<string, int> values;
        internal static string loadedFrom;
        static string File => Path.Combine(Engine.Storage, "prefs");

        static Dictionary<string, int> Values()
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static int GetInt(string key) => Values().TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => Values()[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Engine.Storage);
            System.IO.File.WriteAllLines(File, Values().Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android, where Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        public static string temporaryCachePath => Path.Combine(Engine.Storage, "cache");
        public static void Quit() => Engine.Quit = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080×1920, where Unity reports the device's screen.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static int sleepTimeout = -2;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// The scene is built and activated before this returns, while Unity completes a
        /// single-mode load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var o in Engine.objects.ToArray()) if (o.transform.parent == null && !o.kept) Object.Destroy(o);
            active = new Scene { name = sceneName };
            int first = Engine.objects.Count;
            Engine.building = true;
            try { Engine.Scenes[sceneName](); }
            finally { Engine.building = false; }
            foreach (var o in Engine.objects.Skip(first).ToArray()) if (o.transform.parent == null && o.activeSelf) o.Activate(true);
        }
    }
}
