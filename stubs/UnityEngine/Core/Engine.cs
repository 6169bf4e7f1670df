// Stand-in for Unity's player loop: object registry, messages, scene builds and loads, frames, coroutines, destroys, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> SceneBuilder;
        public static int FrameCount { get; private set; }

        internal static bool inEndOfFrame;
        internal static string pendingScene;
        static int building;
        static long nextSeq;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();   // sorted by execution order, then creation
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        // ---- the loop API ----

        public static void BeginSceneBuild() => building++;

        public static void EndSceneBuild()
        {
            if (building > 0 && --building > 0) return;
            foreach (var mb in behaviours.ToArray())
                if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
        }

        /// <summary>
        /// Each step is one frame of exactly 1/60 s passed to Time.Advance, running only Start,
        /// Update, coroutines, LateUpdate, end-of-frame coroutines and destroys, unlike Unity's
        /// player loop, where frame time varies and FixedUpdate, physics and rendering also run.
        /// </summary>
        public static void Step()
        {
            Input.NewFrame();
            FrameCount++;
            Time.Advance(1f / 60f);
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Runs(mb))
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator e) StartRoutine(mb, e, null);
                }
            Each("Update");
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            RunDestroys();
            if (pendingScene != null) LoadScene();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 60f - 1e-3f); n > 0; n--) Step();
        }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            foreach (var r in routines) r.done = true;
            objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear();
            pendingScene = null;
            building = 0;
            FrameCount = 0;
            inEndOfFrame = false;
            Time.Reset();
            Input.ResetState();
        }

        public static void SendToAll(string message, object arg = null)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, message, arg);
        }

        // ---- messages ----

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) Send(mb, message);
        }

        // Finds a method by name on the type or its bases, any access, the most derived first.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        static object Send(MonoBehaviour mb, string message, object arg = null)
        {
            var m = FindMethod(mb.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); return null; }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            Refresh(mb);
        }

        // Sends OnEnable or OnDisable when the behaviour's enabled-and-active state has changed.
        internal static void Refresh(MonoBehaviour mb)
        {
            bool on = mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;
            if (on == mb.enableSent) return;
            mb.enableSent = on;
            Send(mb, on ? "OnEnable" : "OnDisable");
        }

        // The transform and all its descendants, depth first.
        internal static List<Transform> Subtree(Transform t, List<Transform> list = null)
        {
            list ??= new List<Transform>();
            list.Add(t);
            foreach (var c in t.children) Subtree(c, list);
            return list;
        }

        internal static void ActivationChanged(GameObject g)
        {
            foreach (var t in Subtree(g.transform))
                foreach (var mb in t.go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.go.activeInHierarchy) StopRoutines(r => r.owner == mb);
                    if (mb.go.activeInHierarchy && building == 0) Wake(mb);
                    else Refresh(mb);
                }
        }

        // ---- registry ----

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            c.seq = nextSeq++;
            g.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                // Only DefaultExecutionOrder sets the order here, and behaviours with equal order
                // keep the order they were attached in, whereas Unity also reads the project's
                // Script Execution Order settings and leaves equal orders unspecified.
                mb.order = mb.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                int i = behaviours.Count;
                while (i > 0 && behaviours[i - 1].order > mb.order) i--;
                behaviours.Insert(i, mb);
            }
        }

        internal static void Added(Component c)
        {
            if (building == 0 && c is MonoBehaviour mb && c.go.activeInHierarchy) Wake(mb);
        }

        internal static void ReplaceTransform(GameObject g)
        {
            Transform old = g.transform;
            var rt = new RectTransform { go = g, seq = old.seq, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.m_Parent = old.m_Parent;
            if (!(old.m_Parent is null)) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.m_Parent = rt; rt.children.Add(c); }
            g.components[0] = rt;
            old.destroyed = true;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && g.activeInHierarchy);

        internal static IEnumerable<Component> LiveComponents(Type type)
            => LiveObjects().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!mb || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, methodName = name };
            routines.Add(c);
            c.Resume();
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (var r in routines)
                if (match(r)) r.done = true;
            routines.RemoveAll(r => r.done);
        }

        static void RunRoutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (var c in routines.ToArray())
                if (c.Ready(endOfFrame)) c.Resume();
            routines.RemoveAll(r => r.done);
            inEndOfFrame = false;
        }

        // ---- destruction and scene loads ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < doomed.Count;)
            {
                if (doomed[i].at > Time.time) { i++; continue; }
                var obj = doomed[i].obj;
                doomed.RemoveAt(i);
                DestroyNow(obj);
                i = 0;
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is GameObject g)
            {
                var all = Subtree(g.transform);
                Kill(all.SelectMany(t => t.go.components).ToList());
                foreach (var t in all) t.go.destroyed = true;
                objects.RemoveAll(o => o.destroyed);
                g.transform.m_Parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                Kill(new List<Component> { c });
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(List<Component> comps)
        {
            var mbs = comps.OfType<MonoBehaviour>().ToList();
            foreach (var mb in mbs)
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
            foreach (var mb in mbs)
                if (mb.awoken) Send(mb, "OnDestroy");
            foreach (var c in comps) c.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
            StopRoutines(r => r.owner.destroyed);
        }

        static void LoadScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (var g in objects.Where(o => o.transform.m_Parent is null && !o.persistent).ToList()) DestroyNow(g);
            BeginSceneBuild();
            try { SceneBuilder?.Invoke(scene); }
            finally { EndSceneBuild(); }
            RunDestroys();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool world, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.m_Name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from)
                    foreach (var f in Fields(from.GetType()))
                        f.SetValue(pair.Value, Map(f.GetValue(from), f.GetValue(pair.Value), map));
            Transform t = root.transform;
            if (!(parent is null)) { t.m_Parent = parent; parent.children.Add(t); }
            if (world) { t.position = position; t.rotation = rotation; }
            if (building == 0 && root.activeInHierarchy) ActivationChanged(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = src.tag;
            g.layer = src.layer;
            g.SetActiveQuiet(src.activeSelf);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                Transform ct = CloneTree(child.go, map).transform;
                ct.m_Parent = g.transform;
                g.transform.children.Add(ct);
            }
            return g;
        }

        // Every instance field of the type and its bases, except [NonSerialized] ones (the engine's own bookkeeping).
        static FieldInfo[] Fields(Type type)
        {
            // Unlike Unity's serializer, this also copies private fields without [SerializeField],
            // readonly fields and the hidden backing fields of auto-properties, so Instantiate
            // carries over state that Unity would leave at the clone's defaults.
            if (fields.TryGetValue(type, out var list)) return list;
            var all = new List<FieldInfo>();
            for (Type t = type; t != typeof(Object); t = t.BaseType)
                all.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsNotSerialized));
            return fields[type] = all.ToArray();
        }

        // The clone's value for a field: references into the cloned hierarchy are remapped, arrays and lists are copied,
        // objects with a CloneForInstantiate() method are copied by it, containers the clone built itself are kept.
        static object Map(object value, object fresh, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            var hook = FindMethod(type, "CloneForInstantiate");
            if (hook != null && hook.GetParameters().Length == 0) return hook.Invoke(value, null);
            if (value is Object) return value;
            if (value is Delegate) return fresh;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), null, map), i);
                return copy;
            }
            if (value is IList l && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in l) copy.Add(Map(item, null, map));
                return copy;
            }
            // A plain class instance is never deep copied here: the clone keeps the value its own
            // constructor set, or shares the original's object when that value is null, whereas
            // Unity deep copies instances of [Serializable] classes.
            return fresh ?? value;
        }
    }
}
