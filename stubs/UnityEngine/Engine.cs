// Stand-in for the Unity engine (not Unity itself): the frame loop, scenes, time, input, settings and the
// application, plainly. Engine is the host's side: it registers and loads scenes and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static int pendingScene = -1;
        private static AsyncOperation pendingLoad;
        private static bool loading;

        public static bool QuitRequested { get; set; }
        public static IEnumerable<GameObject> Objects { get { return objects; } }

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        // Unloads every scene object, builds the scene anew, then wakes its active objects.
        public static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            loading = true;
            scenes[index]();
            loading = false;
            foreach (GameObject go in objects.ToArray()) Wake(go);
        }

        // Takes a built object out of the scene to serve as a prefab.
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            go.inScene = false;
            return go;
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Step();
        }

        // One frame: Start, physics, Update, coroutines, LateUpdate, end of frame, destruction, scene loads.
        public static void Step()
        {
            Time.frameCount++;
            // Every frame here lasts one fixed step of 0.02 s times timeScale, and physics runs
            // once with that step. In Unity, frame time follows the real clock and physics runs on
            // its own fixed steps.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && Running(b))
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            if (Time.deltaTime > 0) Physics.Simulate(Time.deltaTime);
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            Resume(true);
            Input.keysDown.Clear();
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                AsyncOperation op = pendingLoad;
                pendingScene = -1;
                pendingLoad = null;
                LoadScene(scene);
                if (op != null) op.isDone = true;
                // the new scene's first frame
                Step();
            }
        }

        internal static AsyncOperation RequestScene(int index)
        {
            pendingScene = index;
            return pendingLoad = new AsyncOperation();
        }

        private static List<MonoBehaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Running(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && Running(b)) b.Call(message);
            }
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (MonoBehaviour b in Live())
            {
                foreach (Routine r in b.routines.ToArray())
                {
                    if (!r.stopped && !b.destroyed && b.gameObject.activeInHierarchy && r.Ready(endOfFrame)) r.Step(b);
                }
            }
        }

        // Awake for the behaviours of an active object and its children, once each.
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                objects.Remove(go);
                go.transform.SetParent(null);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) b.Call("OnDisable");
                    b.Call("OnDestroy");
                    b.routines.Clear();
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
        }
    }

    public static class Time
    {
        public const float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Always 0.02 here; in Unity it is the real time of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        internal static int frameCount;
    }

    /// <summary>
    /// Only these four keys exist here, unlike Unity's full KeyCode set.
    /// </summary>
    public enum KeyCode { A, D, Space, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    public static class Application
    {
        public static void Quit()
        {
            Console.WriteLine("Application quit");
            Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only prints the address here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    // Settings kept in a small file beside the program, so they survive a restart.
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read()
        {
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }
        public static string GetString(string key) { return Read().TryGetValue(key, out string v) ? v : string.Empty; }
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll() { File.Delete(file); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
        /// <summary>
        /// DrawLine and DrawRay draw nothing here, where Unity draws in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return min < max ? random.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }
}

namespace UnityEngine.SceneManagement
{
    // Loads happen at the end of the frame, as in Unity.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestScene(sceneBuildIndex); }
    }
}
