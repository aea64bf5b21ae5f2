// Stand-in for the Unity engine (UnityEngine): the player's frame loop, driven by the host (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static (string name, AsyncOperation op)? pendingScene;

        /// <summary>Seconds per frame (scaled by Time.timeScale).</summary>
        public static float FrameDeltaTime = 1f / 60f;
        /// <summary>Exceptions thrown by scripts' messages, logged and swallowed as Unity does.</summary>
        public static IReadOnlyList<Exception> Exceptions => exceptions;

        internal static event Action BeforeUpdate;
        internal static event Action AfterUpdate;
        internal static event Action OnReset;

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        public static void RegisterAsset(string path, Object asset)
        {
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null)
            {
                go = go.transform.root.gameObject;
                go.isAsset = true;
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
            }
            assets[path] = asset;
        }

        /// <summary>Fresh state: destroys every object, clears scenes, assets, time and the stand-ins' statics.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); sceneBuilders.Clear(); assets.Clear();
            exceptions.Clear(); pendingScene = null;
            Time.Reset();
            SceneManager.Reset();
            if (persistentDataPath != null) Application.persistentDataPathValue = persistentDataPath;
            PlayerPrefs.Reload();
            Resources.Clear();
            OnReset?.Invoke();
        }

        public static void LoadFirstScene(string name)
        {
            pendingScene = (name, null);
            ProcessSceneLoad();
        }

        public static void Run(float seconds) => Step(Mathf.Max(1, Mathf.CeilToInt(seconds / FrameDeltaTime - 0.0001f)));
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.Advance(FrameDeltaTime);
            Guard(BeforeUpdate);
            RunStarts();
            foreach (var b in behaviours.ToArray()) if (Live(b) && b.started) Call(b, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            Guard(AfterUpdate);
            RunStarts();
            foreach (var b in behaviours.ToArray()) if (Live(b) && b.started) Call(b, "LateUpdate");
            ResumeCoroutines(true);
            foreach (var d in pendingDestroy.ToArray())
                if (d.time <= Time.time) { pendingDestroy.Remove(d); if (d.obj) DestroyNow(d.obj); }
            ProcessSceneLoad();
        }

        static void Guard(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
                try { h(); } catch (Exception e) { Report(e); }
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in behaviours.ToArray())
                    if (!b.started && b.awoken && Live(b)) { b.started = true; any = true; Call(b, "Start"); }
            }
        }

        internal static void ProcessSceneLoad()
        {
            if (pendingScene == null) return;
            var (name, op) = pendingScene.Value;
            if (op != null && !op.allowSceneActivation) { op.progressValue = 0.9f; return; }
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && go.sceneHandle != Scene.DontDestroyHandle) DestroyNow(go);
            SceneManager.SetActive(name);
            Time.levelLoadTime = Time.time;
            Debug.Log("[Scene] loaded " + name);
            if (sceneBuilders.TryGetValue(name, out var build)) Build(build);
            if (op != null) op.Finish();
        }

        // ---- lifecycle ----
        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
        {
            var d = new Dictionary<GameObject, bool>();
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) d[t.gameObject] = t.gameObject.activeInHierarchy;
            return d;
        }

        static bool cloning;
        internal static int building;

        /// <summary>
        /// Builds objects as a loaded scene holds them: the objects made inside <paramref name="build"/> get their fields
        /// set first, then Awake and OnEnable run, parents before children, once it returns.
        /// </summary>
        public static void Build(Action build)
        {
            var known = new HashSet<GameObject>(objects);
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            foreach (var go in objects.Where(g => !known.Contains(g) && (g.transform.parent == null || known.Contains(g.transform.parent.gameObject))).ToArray())
                ApplyActiveChanges(ActiveStates(go).ToDictionary(kv => kv.Key, kv => false));
        }

        internal static void ApplyActiveChanges(Dictionary<GameObject, bool> before)
        {
            if (cloning || building > 0) return;
            foreach (var kv in before)
            {
                var go = kv.Key;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (now) Activate(c);
                    else { Deactivate(c); if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToArray()) co.Stop(); }
                    if (!go.activeInHierarchy == now) break;
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed || building > 0) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledValue && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            if (c is MonoBehaviour b && b.awoken && b.enabledValue) Call(b, "OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.GetComponentsInChildren<Transform>(true).Reverse())
                {
                    var g = t.gameObject;
                    bool active = g.activeInHierarchy;
                    foreach (var c in g.components.ToArray()) DestroyComponent(c, active);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                if (active) Deactivate(b);
                foreach (var co in b.coroutines.ToArray()) co.Stop();
                b.invokes.Clear();
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void ScheduleDestroy(Object obj, float time) => pendingDestroy.Add((obj, time));

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, object arg, bool anyArity = false)
        {
            int key = arg == null ? -1 : arg.GetType().GetHashCode();
            if (methodCache.TryGetValue((type, name, key), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                    ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                    ?? (arg == null ? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsValueType) : null);
            }
            methodCache[(type, name, key)] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message method here that returns an IEnumerator is run as a coroutine,
                // Update and LateUpdate included; Unity does this only for messages such as Start
                // and reports an error for an Update written as a coroutine.
                if (result is IEnumerator e && !b.destroyed) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine("[Exception] " + e);
        }

        internal static bool Deliver(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) any |= Call(b, name, arg);
            return any;
        }

        // ---- invokes and coroutines ----
        internal sealed class Invocation
        {
            public readonly string method; public float time; public readonly float repeat;
            public Invocation(string method, float time, float repeat) { this.method = method; this.time = time; this.repeat = repeat; }
        }

        static void RunInvokes()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                foreach (var inv in b.invokes.ToArray())
                {
                    if (inv.time > Time.time || b.destroyed) continue;
                    if (inv.repeat > 0) inv.time += inv.repeat; else b.invokes.Remove(inv);
                    Call(b, inv.method);
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(co);
            co.Advance();
            return co;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var b in behaviours.ToArray())
                foreach (var co in b.coroutines.ToArray())
                    if (!co.done && co.Ready(endOfFrame)) co.Advance();
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)CopyPlain(original, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copyRoot = CloneTree(srcGo.transform, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            copyRoot.name = srcGo.name + "(Clone)";
            var all = copyRoot.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var g in all) { objects.Add(g); foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb); }
            var tr = copyRoot.transform;
            var before = all.ToDictionary(g => g, g => false);
            var srcT = srcGo.transform;
            cloning = true;
            try
            {
                if (parent != null) tr.SetParent(parent, false);
                if (parent == null || worldStays) { tr.position = srcT.position; tr.rotation = srcT.rotation; }
                copyRoot.isAsset = false;
                if (pos.HasValue) tr.position = pos.Value;
                if (rot.HasValue) tr.rotation = rot.Value;
            }
            finally { cloning = false; }
            ApplyActiveChanges(before);
            return original is GameObject ? copyRoot : map[original] as Object;
        }

        static GameObject CloneTree(Transform src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.gameObject.name, true) { tag = src.gameObject.tag, layer = src.gameObject.layer };
            go.activeSelfValue = src.gameObject.activeSelfValue;
            if (src is RectTransform) go.AddComponent<RectTransform>();
            var t = go.transform;
            map[src.gameObject] = go; map[src] = t;
            CopyFields(src, t, map);
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectRef = go;
                go.components.Add(nc);
                map[c] = nc;
                if (c is Behaviour sb) ((Behaviour)nc).enabledValue = sb.enabledValue;
            }
            foreach (var child in src.children)
            {
                var cg = CloneTree(child, map);
                cloning = true;
                cg.transform.SetParent(t, false);
                cloning = false;
                cg.isAsset = false;
            }
            return go;
        }

        static bool IsStubType(Type t) => t.Assembly == typeof(Player).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = IsStubType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (t == typeof(Transform) && (f.Name == "children" || f.Name == "parentRef")) continue;
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (f.IsInitOnly) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var item in (IList)v) nl.Add(CopyValue(item, map));
                return nl;
            }
            if (v is Delegate d) return d.Target is Object dt && map.TryGetValue(dt, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
            if (type.IsValueType) return v;
            if (type.IsDefined(typeof(SerializableAttribute)) || typeof(Events.UnityEventBase).IsAssignableFrom(type))
                return CopyPlain(v, map);
            // A reference to any other class instance, such as one whose class lacks
            // [Serializable], is handed to the clone as the very same instance, so original and
            // clone share it; Unity does not serialize such a field, so its clone keeps whatever
            // value its own construction gives it.
            return v;
        }

        static object CopyPlain(object v, Dictionary<object, object> map)
        {
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = copy;
            for (var t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map));
            (copy as Object)?.NewId();
            return copy;
        }
    }
}
