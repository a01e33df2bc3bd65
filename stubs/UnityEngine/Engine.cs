// Stand-in for the Unity player loop (not part of Unity's API): the scene's objects, the frame
// (Start, Update, coroutines, LateUpdate, animations, end-of-frame destroys and scene
// loads), messages by method name and the lifecycle calls. The example drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static string s_pendingLevel;
        private static AsyncOperation s_pendingOperation;

        /// <summary>Builds the scene of that name; set by the example, which plays Unity's part.</summary>
        public static Action<string> SceneBuilder;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Clears the scene, the queues, time and input: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_pendingLevel = null;
            s_pendingOperation = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Debug.ErrorCount = 0;
            Camera.s_main = null;
            Application.loadedLevelName = string.Empty;
        }

        internal static void Register(GameObject go) { if (!s_objects.Contains(go)) s_objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed).ToArray(); }

        public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }

        /// <summary>A GameObject kept out of the running scene until it is instantiated.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, false); }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            return go.m_components.OfType<MonoBehaviour>().Where(b => !b.m_destroyed).ToArray();
        }

        private static MonoBehaviour[] LiveBehaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(Behaviours).ToArray();
        }

        // ----- Messages ---------------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument = false)
        {
            string key = type.FullName + "." + name + "/" + withArgument;
            if (s_methods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            s_methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour target, string name, object value = null, bool withArgument = false)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArgument);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? new object[0] : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (MonoBehaviour b in Behaviours(go))
                received |= Call(b, name, value, value != null);
            return received;
        }

        /// <summary>What the player sends every behaviour, e.g. OnApplicationPause or OnApplicationQuit.</summary>
        public static void SendToAll(string name, object value = null)
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, name, value, value != null);
        }

        // ----- Lifecycle -------------------------------------------------------------------------

        internal static void Wake(MonoBehaviour b)
        {
            if (b.m_awoken) { if (b.enabled) Call(b, "OnEnable"); return; }
            b.m_awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour b in Behaviours(t.gameObject))
                    if (t.gameObject.activeInHierarchy) Wake(b);
            }
        }

        internal static void Deactivating(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour b in Behaviours(t.gameObject))
                {
                    b.StopAllCoroutines();
                    if (b.enabled && b.m_awoken) Call(b, "OnDisable");
                }
            }
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            Transform parent = go.transform.parent;
            bool inScene = parent == null ? go.m_inScene : parent.gameObject.m_inScene;
            if (inScene != go.m_inScene)
            {
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    t.gameObject.m_inScene = inScene;
                    if (inScene) Register(t.gameObject); else s_objects.Remove(t.gameObject);
                }
                if (inScene && go.activeInHierarchy) Activated(go);
                return;
            }
            if (!go.m_inScene) return;
            bool nowActive = go.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                foreach (Transform t in go.transform.SelfAndDescendants())
                    foreach (MonoBehaviour b in Behaviours(t.gameObject))
                    {
                        b.StopAllCoroutines();
                        if (b.enabled && b.m_awoken) Call(b, "OnDisable");
                    }
            }
            else if (!wasActive && nowActive) Activated(go);
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed || obj.m_pendingDestroy) return;
            obj.m_pendingDestroy = true;
            s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy && go.m_inScene;
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse())
                {
                    foreach (MonoBehaviour b in Behaviours(t.gameObject))
                    {
                        b.StopAllCoroutines();
                        if (active && b.enabled && b.m_awoken) Call(b, "OnDisable");
                        if (b.m_awoken) Call(b, "OnDestroy");
                    }
                    foreach (Component c in t.gameObject.m_components) c.m_destroyed = true;
                    t.gameObject.m_destroyed = true;
                    s_objects.Remove(t.gameObject);
                }
                if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    if (c.gameObject.activeInHierarchy && b.enabled && b.m_awoken) Call(b, "OnDisable");
                    if (b.m_awoken) Call(b, "OnDestroy");
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        internal static void RequestLoad(string level, AsyncOperation operation)
        {
            s_pendingLevel = level;
            s_pendingOperation = operation;
        }

        /// <summary>Loads a scene now: destroys what DontDestroyOnLoad did not keep, then builds it.</summary>
        public static void LoadLevelNow(string level)
        {
            foreach (GameObject root in Roots().ToArray())
                if (!root.m_keepOnLoad) DestroyNow(root);
            Application.loadedLevelName = level;
            Camera.s_main = null;
            if (SceneBuilder == null) Debug.LogError("No builder for scene " + level);
            else SceneBuilder(level);
        }

        // ----- The frame -------------------------------------------------------------------------

        /// <summary>Runs one frame of Time.deltaTime; in real time while a WWW is on its way, as on a phone.</summary>
        public static void Frame()
        {
            if (WWW.s_inFlight > 0) System.Threading.Thread.Sleep(1000 / 60);
            Time.Advance();
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour b in LiveBehaviours())
                {
                    if (b.m_started || !b.m_awoken || !b.enabled || b.m_destroyed || !b.gameObject.activeInHierarchy) continue;
                    b.m_started = true;
                    startedAny = true;
                    Call(b, "Start");
                }
            }
            MonoBehaviour[] live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
                if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (MonoBehaviour b in live)
            {
                if (b.m_destroyed || !b.gameObject.activeInHierarchy) continue;
                b.StepCoroutines();
            }
            foreach (MonoBehaviour b in live)
                if (b.m_started && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) Call(b, "LateUpdate");
            // Animations advance here, after LateUpdate. In Unity's player they are evaluated
            // between Update and LateUpdate, so here a LateUpdate sees the pose from before this
            // frame's animation step rather than after it.
            foreach (Animation a in FindAll(typeof(Animation)).Cast<Animation>().ToArray())
                if (a.enabled) a.Advance(Time.deltaTime);
            EndOfFrame();
            Input.EndFrame();
        }

        private static void EndOfFrame()
        {
            foreach (Object obj in s_destroyQueue.ToArray())
            {
                s_destroyQueue.Remove(obj);
                DestroyNow(obj);
            }
            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                AsyncOperation op = s_pendingOperation;
                s_pendingLevel = null;
                s_pendingOperation = null;
                LoadLevelNow(level);
                if (op != null) op.Finish();
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>What the player does as it closes: OnApplicationQuit to every behaviour, prefs saved.</summary>
        public static void Shutdown()
        {
            // Only OnApplicationQuit goes out before prefs are saved. Unity's player, when it
            // quits, also goes on to call OnDisable and OnDestroy on the scene's behaviours; this
            // does not.
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
