// The host's part of the engine stand-in (Unity is not on this machine): the hooks through which
// a host program plays Unity's part. It registers how each scene is built and the assets under
// Resources, steps frames (Awake/OnEnable at activation, Start, FixedUpdate with the physics,
// Update, coroutines, Invoke, LateUpdate, Destroy, LoadLevel at the end of the frame), feeds the
// input, and receives the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        internal static bool buildingAssets, loading;
        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static List<Component> sceneComponents = new List<Component>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static List<Object> destroyQueue = new List<Object>();
        static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingScene;
        static float fixedTime;

        /// <summary>Where everything the game logs goes (print, Debug.Log, scene loads, stand-ins' calls).</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Exceptions thrown by the game's scripts; Unity logs them and goes on, and so does this.</summary>
        public static List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        public static IEnumerable<GameObject> SceneObjects => sceneObjects.Where(g => !g.destroyed);

        /// <summary>Makes a prefab or other asset: objects made inside are not in the scene and get no messages.</summary>
        public static T Asset<T>(Func<T> make)
        {
            bool was = buildingAssets;
            buildingAssets = true;
            try { return make(); } finally { buildingAssets = was; }
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            sceneObjects.Clear();
            sceneComponents.Clear();
            Application.loadedLevelName = name;
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            Log("[scene] " + name);
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && g.activeSelf).ToArray()) ActivationChanged(go, true);
        }
        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' is not in the build"); return; }
            pendingScene = name;
        }

        /// <summary>One frame of 1/60 s of real time.</summary>
        public static void Step()
        {
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            fixedTime += Time.deltaTime;
            for (int steps = 0; Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime; steps++)
            {
                if (steps == 10) { fixedTime = 0; break; }
                fixedTime -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate();
                Time.deltaTime = frameDelta;
            }
            Broadcast("Update");
            foreach (Component c in sceneComponents.ToArray())
                if (c is IFrameUpdate u && !c.destroyed && c.gameObject.live) u.FrameUpdate(Time.deltaTime);
            RunRoutines();
            RunInvocations();
            Broadcast("LateUpdate");
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !QuitRequested; i++) Step();
        }

        // ---- input, as the host feeds it; each holds for the next frame ----
        public static void MouseTo(Vector3 position) => Input.mousePosition = position;
        public static void MouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void Key(KeyCode key, bool down) => Input.SetKey(key, down);
        public static void Touch(Vector2 position, TouchPhase phase) => Input.AddTouch(position, phase);

        /// <summary>The centre on screen of a GUITexture, where a click hits it.</summary>
        public static Vector3 CentreOf(GUITexture t) => t.ScreenRect().center;

        // ---- the player loop ----
        static IEnumerable<MonoBehaviour> Behaviours => sceneComponents.OfType<MonoBehaviour>().ToArray();

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours.Where(Startable).ToArray();
                if (pending.Length == 0) return;
                foreach (MonoBehaviour mb in pending)
                    if (Startable(mb)) { mb.started = true; Send(mb, "Start"); }
            }
        }
        static bool Startable(MonoBehaviour mb) => !mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.live;
        static bool Running(MonoBehaviour mb) => mb.started && mb.enabled && !mb.destroyed && mb.gameObject.live;

        /// <summary>Only what was running when the phase began; what a script switches on gets the message from the next frame.</summary>
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.Where(Running).ToArray())
                if (Running(mb)) Send(mb, message);
        }

        internal static void Added(Component c, bool wake = true)
        {
            if (c.gameObject.isAsset) return;
            sceneComponents.Add(c);
            if (wake && !loading && c is MonoBehaviour mb && c.gameObject.live) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.gameObject.live) { mb.onEnabled = true; Send(mb, "OnEnable"); }
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
        }

        /// <summary>Awake and OnEnable for what became active, OnDisable (and no more coroutines) for what did not.</summary>
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset || loading) return;
            var list = new List<MonoBehaviour>();
            Collect(go, list);
            if (active) foreach (NavMeshAgent agent in go.GetComponentsInChildren(typeof(NavMeshAgent))) agent.Reactivate();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed) continue;
                if (active && mb.gameObject.live) Wake(mb);
                else if (!active && !mb.gameObject.activeInHierarchy) { mb.routines.Clear(); Disable(mb); }
            }
        }
        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            list.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Collect(child.gameObject, list);
        }

        internal static void DestroyLater(Object o) { if (o) destroyQueue.Add(o); }
        /// <summary>
        /// Scripts get OnDisable here but never an OnDestroy message, unlike Unity, which also
        /// calls OnDestroy on a script when it or its GameObject is destroyed.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) { if (c is MonoBehaviour mb) Disable(mb); c.destroyed = true; }
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                sceneObjects.Remove(go);
                sceneComponents.RemoveAll(c => c.gameObject == go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                sceneComponents.Remove(c);
            }
            else o.destroyed = true;
        }

        // ---- messages by name ----
        internal static void SendMessage(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && Find(mb.GetType(), method).Length > 0)
                {
                    received = true;
                    Send(mb, method, value == null ? new object[0] : new[] { value });
                }
            if (!received) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo[] found = Find(mb.GetType(), message);
            MethodInfo m = found.FirstOrDefault(f => f.GetParameters().Length == args.Length) ?? found.FirstOrDefault(f => f.GetParameters().Length == 0);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Log("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo[] Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition())));
            return methods[(type, name)] = list.ToArray();
        }

        // ---- coroutines and Invoke (scaled time) ----
        internal static void Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { r.owner.routines.Remove(r); return; }
            }
            catch (Exception e) { r.owner.routines.Remove(r); Report(e); return; }
            r.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds delays a coroutine by time here; every other yielded value,
            // including a coroutine started with StartCoroutine, resumes it on the next frame,
            // unlike Unity, which waits for a yielded coroutine to finish before going on.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunRoutines()
        {
            foreach (MonoBehaviour mb in Behaviours)
                foreach (Routine r in mb.routines.ToArray())
                    if (!mb.destroyed && mb.routines.Contains(r) && Time.frameCount >= r.resumeFrame && Time.time >= r.resumeAt) Advance(r);
        }

        static void RunInvocations()
        {
            foreach (MonoBehaviour mb in Behaviours)
                foreach (Invocation i in mb.invocations.ToArray())
                {
                    if (mb.destroyed || !mb.invocations.Contains(i) || Time.time < i.due) continue;
                    if (i.repeat > 0) i.due += i.repeat; else mb.invocations.Remove(i);
                    Send(mb, i.method);
                }
        }
    }

    /// <summary>Engine components that move on by themselves each frame (animations, agents).</summary>
    internal interface IFrameUpdate { void FrameUpdate(float deltaTime); }
}
