// Stand-in for the game engine's runtime (UnityEngine): the scene's life cycle and the frame loop,
// time, keyboard input fed by the host, the log, PlayerPrefs kept in a file, and Resources.
// The host (play/, tests/) builds a scene, calls Engine.Load, then Engine.Step once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool Loaded { get; private set; }
        public static bool QuitRequested { get; private set; }
        internal static IEnumerable<GameObject> Objects => objects;
        /// <summary>Every live component, in creation order, for the host to look into.</summary>
        public static IEnumerable<Component> Components => components;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void ComponentAdded(Component c, bool wake = true)
        {
            components.Add(c);
            if (wake && c is MonoBehaviour mb && Loaded && mb.gameObject.InScene && mb.gameObject.activeInHierarchy) Awaken(mb);
        }

        /// <summary>Marks an object and its children as a prefab: outside the scene until cloned.</summary>
        public static void MakePrefab(GameObject go) => go.prefab = true;

        /// <summary>Loads the scene: Awake then OnEnable on every active object, in creation order.</summary>
        public static void Load()
        {
            Loaded = true;
            QuitRequested = false;
            foreach (GameObject go in objects.ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken && go.InScene && go.activeInHierarchy) Awaken(mb);
        }

        /// <summary>Destroys every object and resets the engine's statics, so a new scene starts clean.</summary>
        public static void Unload()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            destroys.Clear();
            Time.Reset();
            Input.Reset();
            Loaded = false;
            QuitRequested = false;
        }

        /// <summary>One frame of dt seconds: input edges, Start and Update, coroutines, animators, destroys.</summary>
        public static void Step(float dt)
        {
            // Only Start and Update are sent each frame. Unity also sends FixedUpdate, LateUpdate
            // and other per-frame messages, which this stub never calls.
            Time.Advance(dt);
            Input.BeginFrame();
            var live = components.OfType<MonoBehaviour>().Where(Runs).ToList();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in live)
                if (Runs(mb)) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Animator a in components.OfType<Animator>().ToList())
                if (!a.destroyed && a.enabled && a.gameObject.InScene && a.gameObject.activeInHierarchy) a.Tick(Time.deltaTime);
            foreach (var d in destroys.ToList())
                if (d.at <= Time.time) { destroys.Remove(d); if (!d.obj.destroyed) DestroyNow(d.obj); }
            // Changed values reach the file at the end of every frame in which they changed. Unity
            // writes them on PlayerPrefs.Save and on quit.
            PlayerPrefs.Flush();
        }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
        public static void Pause(bool paused) => Send("OnApplicationPause", paused);

        internal static void Quit()
        {
            Send("OnApplicationQuit");
            PlayerPrefs.Flush();
            QuitRequested = true;
        }

        static void Send(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, method, args);
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.InScene && mb.gameObject.activeInHierarchy;

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!Loaded || !go.InScene) return;
            foreach (GameObject g in Tree(go).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive && g.activeInHierarchy)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (!nowActive && mb.awoken)
                    {
                        if (mb.enabled) Call(mb, "OnDisable");
                        foreach (Coroutine co in coroutines.Where(c => c.owner == mb)) co.done = true;
                    }
                }
        }

        /// <summary>Awakens a freshly cloned hierarchy as the engine does on Instantiate.</summary>
        internal static void Instantiated(GameObject root)
        {
            if (!Loaded || !root.InScene) return;
            foreach (GameObject g in Tree(root).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken && g.activeInHierarchy) Awaken(mb);
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go).ToList();
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
                co.resumeFrame = Time.frameCount + 1;
                // Any yielded value other than WaitForSeconds resumes on the next frame, and that
                // includes a yielded Coroutine. Unity instead waits for a yielded Coroutine to
                // finish.
                co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
        }

        /// <summary>Finds a method by name on the type or its bases, private ones too, as the engine does.</summary>
        internal static MethodInfo Find(Type type, string name, Type arg)
        {
            var key = (type, name + "/" + arg);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            Type[] sig = arg == null ? Type.EmptyTypes : new[] { arg };
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
            return methods[key] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length == 1 ? args[0].GetType() : null);
            if (m != null) Invoke(m, mb, args);
        }

        internal static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only these keys exist, numbered from 0 in this order, so their values differ from Unity's
    /// KeyCode numbers (in Unity, Escape is 27 and Space is 32).
    /// </summary>
    public enum KeyCode { Escape, F1, H, J, K, T, U, X, Space, RightArrow, RightShift, Keypad0, Keypad1, Keypad2, Keypad4, Keypad5 }

    /// <summary>Keyboard state; the host feeds it with Press and Release, which take effect next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressing = new HashSet<KeyCode>(), releasing = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key) => pressing.Add(key);
        public static void Release(KeyCode key) => releasing.Add(key);

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in pressing) if (held.Add(k)) down.Add(k);
            foreach (KeyCode k in releasing) if (held.Remove(k)) up.Add(k);
            pressing.Clear(); releasing.Clear();
        }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressing.Clear(); releasing.Clear(); }
    }

    /// <summary>The log: each line is kept for tests and handed to the host's sink to print.</summary>
    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();
        public static Action<string> Sink;

        static void Write(string line) { Lines.Add(line); Sink?.Invoke(line); }
        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("[warning] " + message);
        public static void LogException(Exception e) => Write("[exception] " + e);
        /// <summary>
        /// Draws nothing in this stub. Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed in this stub, where Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, so Android-only paths never run. Unity reports the platform the
        /// player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Sends OnApplicationQuit to every behaviour and asks the host to stop.</summary>
        public static void Quit() => Engine.Quit();
    }

    /// <summary>Saved values, kept in a JSON file (UseFile) so the next run sees them; in memory without one.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        static string file;
        static bool dirty;

        public static void UseFile(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path))
                : new Dictionary<string, string[]>();
        }

        static string Get(string key, string type) => values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;
        static void Set(string key, string type, string value) { values[key] = new[] { type, value }; dirty = true; }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Get(key, "f") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString());
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value);
        public static void DeleteAll() { values.Clear(); dirty = true; }
        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty || file == null) return;
            dirty = false;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values));
        }
    }

    /// <summary>A TextAsset reads Resources/&lt;path&gt;.json beside the game; sprites and clips are blank placeholders.</summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

        /// <summary>
        /// In this stub, a Sprite or AudioClip path with no asset still gives a blank placeholder,
        /// where Unity returns null. Any other type gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((typeof(T), path), out Object o)) return (T)o;
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                o = File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
            }
            else if (typeof(T) == typeof(Sprite)) o = new Sprite { name = path };
            else if (typeof(T) == typeof(AudioClip)) o = new AudioClip { name = path };
            return (T)(cache[(typeof(T), path)] = o);
        }
    }
}
