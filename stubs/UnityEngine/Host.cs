// Stand-in for the Unity engine (UnityEngine): the player loop on a simulated clock, scene loading and
// the small driver surface that only the console host (and the tests) use. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives every object on a fixed clock instead of real frames: each call to Frame1 is one
    /// 0.02-second step that runs Start, FixedUpdate, mouse-down, Update, due Invokes, coroutines,
    /// queued callbacks and pending destroys in that order, then loads any requested scene. Advance
    /// only repeats that step, so one second is 50 frames.
    /// </summary>
    public static class Host
    {
        public const float Step = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> doomed = new List<Object>();
        static List<Action> later = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static string pendingScene;
        internal static float time, realtime;
        internal static Vector3 mouse;
        internal static bool held, pressed, released;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static string DataPath = ".";
        public static bool QuitRequested;
        internal static int Frame;

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public int frame;
            public float until;
            public bool realtime, endOfFrame;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A fresh launch: ends every object, clears the clock and the ad SDK, reads the saved prefs in dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            routines.Clear(); invokes.Clear(); doomed.Clear(); Log.Clear(); OpenedUrls.Clear();
            time = realtime = 0; Frame = 0; Time.timeScale = 1; QuitRequested = false; pendingScene = null;
            held = pressed = released = false;
            RenderSettings.skybox = null;
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
            DataPath = dataPath;
            PlayerPrefs.Load();
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects.Where(g => !g.kept && g.transform.parent == null).ToList()) DestroyNow(g);
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject g in objects.ToList()) RefreshOwn(g);
            // Start runs before the first frame, so no input reaches a scene that has not started.
            StartPending();
        }

        /// <summary>Takes an object built for the scene out of it, as an asset that only Instantiate uses.</summary>
        public static GameObject MakePrefab(GameObject g)
        {
            g.prefab = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) MakePrefab(child.gameObject);
            return g;
        }

        public static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        public static void SetPointer(Vector2 position, bool down)
        {
            mouse = position;
            if (down && !held) pressed = true;
            if (!down && held) released = true;
            held = down;
        }

        public static void Advance(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / Step); i < n && !QuitRequested; i++) Frame1();
        }

        public static void Frame1()
        {
            Time.deltaTime = Step * Time.timeScale;
            StartPending();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here, before Update and with the same
                // scaled step, whereas Unity runs it on its own fixed timestep, zero or several
                // times per rendered frame.
                foreach (Behaviour b in Running()) Send(b, "FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            if (pressed)
            {
                RaycastHit hit;
                if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(mouse), out hit)) SendAll(hit.collider.gameObject, "OnMouseDown");
            }
            StartPending();
            foreach (Behaviour b in Running()) Send(b, "Update");
            foreach (Animator a in Running().OfType<Animator>()) a.Tick();
            foreach (var i in invokes.Where(i => i.at <= time).OrderBy(i => i.at).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Send(i.owner, i.method);
            }
            Resume(false);
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action a in due) Guard(a);
            Resume(true);
            foreach (Object o in doomed.ToList()) DestroyNow(o);
            doomed.Clear();
            pressed = released = false;
            time += Time.deltaTime;
            realtime += Step;
            Frame++;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>SDK callbacks are raised here from the player loop, never inside the caller's call.</summary>
        internal static void Later(Action action) => later.Add(action);

        static List<Behaviour> Running() => Live().SelectMany(g => g.components.OfType<Behaviour>().ToList()).Where(b => b.onEnabled && !b.destroyed).ToList();

        static void StartPending()
        {
            foreach (Behaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Keep(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        internal static void Refresh(GameObject g)
        {
            if (g == null) return;
            RefreshOwn(g);
            foreach (Transform child in g.transform.children.ToList()) Refresh(child.gameObject);
        }

        static void RefreshOwn(GameObject g)
        {
            if (building || g.prefab || g.destroyed) return;
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
            {
                bool active = g.activeInHierarchy;
                if (active && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
                bool on = active && b.isEnabled && !b.destroyed;
                if (on && !b.onEnabled) { b.onEnabled = true; Send(b, "OnEnable"); }
                else if (!on && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
            }
        }

        /// <summary>Serialization defaults: strings "", arrays and lists empty, [Serializable] classes built.</summary>
        internal static void Defaults(object o)
        {
            foreach (FieldInfo f in Fields(o.GetType()).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                if (f.GetValue(o) != null || f.IsInitOnly) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(t);
                    Defaults(inner);
                    f.SetValue(o, inner);
                }
            }
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static void SendAll(GameObject g, string method, object arg = null)
        {
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) Send(b, method, arg);
        }

        internal static void Send(object target, string method, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[(type, method)] = m;
            }
            if (m == null) return;
            Guard(() => m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null));
        }

        /// <summary>As in Unity, an exception in a callback is logged and the loop goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Only the exception's type name and message reach the log, through Debug.Log,
                // whereas Unity reports an uncaught exception as an error with its stack trace.
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            var r = new Routine { owner = owner, name = name };
            r.stack.Push(routine);
            if (MoveOn(r)) routines.Add(r);
            // The returned Coroutine is a new empty object with no link to the routine, unlike
            // Unity's handle, which StopCoroutine accepts; here only routines started by method
            // name can be stopped.
            return new Coroutine();
        }

        /// <summary>A stopped routine runs no further; it is dropped when next due.</summary>
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.Where(r => r.owner == owner && r.name == name)) r.stack.Clear();
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.endOfFrame != endOfFrame || r.frame > Frame || (r.realtime ? realtime : time) < r.until) continue;
                if (!MoveOn(r)) routines.Remove(r);
            }
        }

        static bool MoveOn(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.frame = Frame + 1;
                r.endOfFrame = y is WaitForEndOfFrame;
                r.realtime = y is WaitForSecondsRealtime;
                r.until = y is WaitForSeconds w ? time + w.seconds : y is WaitForSecondsRealtime wr ? realtime + wr.seconds : 0;
                if (r.endOfFrame) r.frame = Frame;
                return true;
            }
            return false;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static void Destroy(Object o)
        {
            if (o) doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.onEnabled)) { b.onEnabled = false; Send(b, "OnDisable"); }
                foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>Clones a GameObject with its children and components; references inside the original point inside the clone.</summary>
        internal static Object Instantiate(Object original, Transform parent, bool unused)
        {
            // Anything that is neither a GameObject nor a Component, such as a ScriptableObject,
            // comes back through Copy, by default a shallow memberwise copy that shares its
            // arrays, lists and nested objects with the original, whereas Unity copies the
            // serialized data.
            if (!(original is GameObject) && !(original is Component)) return original.Copy();
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject clone = CloneTree(root, map);
            clone.name = root.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            building = wasBuilding;
            Refresh(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = g;
            foreach (Component c in source.components)
            {
                if (c is Transform t)
                {
                    g.transform.localPosition = t.localPosition; g.transform.localEulerAngles = t.localEulerAngles; g.transform.localScale = t.localScale;
                    map[t] = g.transform;
                    continue;
                }
                var copy = (Component)c.Copy();
                copy.go = g;
                if (copy is Behaviour b) b.awoken = b.started = b.onEnabled = false;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields holding an Object, an array of Object or a generic list of Object are
            // rewritten, and only those arrays and lists are copied; other arrays, lists and
            // [Serializable] class instances stay shared between the clone and the original, where
            // Unity gives the clone its own copies.
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                {
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                    f.SetValue(c, copy);
                }
                else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                    f.SetValue(c, copy);
                }
            }
        }
    }
}
