// Stand-in only (Unity has no such class): does the engine's part for the host and the tests — loads a scene,
// runs frames (Start, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy), sends messages and pointer events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();      // creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        sealed class Pending { public Object target; public string method; public float at; }
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> pendingDestroy = new List<Pending>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;        // while true, components get no messages (scene load, cloning)
        internal static bool makingAssets;   // new GameObjects are prefab assets (Resources)
        static GameObject pressed;   // the object a pointer down went to

        /// <summary>Set by Application.Quit; the host reads it.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by scripts' messages and coroutines (logged and passed over, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Addresses given to Application.OpenURL.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        // ---------- reset, scene load and frames ----------

        /// <summary>Destroys everything (no messages), resets time, input, the Resources cache, and reads PlayerPrefs again from GAME_PREFS_DIR.</summary>
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            loading = false; makingAssets = false; pressed = null;
            Time.now = 0; Time.deltaTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
            Input.Clear(); Screen.Reset(); Application.targetFrameRate = -1; Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; AudioListener.volume = 1f;
            Resources.ClearCache();
            PlayerPrefs.Reload();
            QuitRequested = false;
            Errors.Clear(); OpenedURLs.Clear();
        }

        /// <summary>Runs build (which creates root objects and scripts without any message), fills the serialized
        /// fields still null, then runs wire if given (it sets what the fill can't know, on the filled objects;
        /// what it adds is filled in turn), then sends Awake and OnEnable to all active objects in creation order.</summary>
        public static void LoadScene(Action build, Action wire = null)
        {
            int first = objects.Count;
            loading = true;
            try
            {
                build();
                var filled = new HashSet<Component>();
                FillScene(first, filled);
                if (wire != null) { wire(); FillScene(first, filled); }
            }
            finally { loading = false; }
            foreach (var g in objects.Skip(first).ToList())
                if (!g.isAsset && g.activeInHierarchy) WakeObject(g);
        }

        // Fills the fields of scene scripts from first on, each script once.
        static void FillScene(int first, HashSet<Component> filled)
        {
            for (int i = first; i < objects.Count; i++)
            {
                var g = objects[i];
                if (g.isAsset || g.destroyed) continue;
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour && filled.Add(c)) FillFields(c, c, g, new List<Type>());
            }
        }

        /// <summary>One frame: time advances by FrameTime * Time.timeScale.</summary>
        public static void Step()
        {
            // The frame length here is always FrameTime (1/30 s) times timeScale, unlike Unity,
            // where deltaTime is the measured time of the last frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();

            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && Live(b)) { b.started = true; Send(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, "Update");
            // An Invoke whose method the script lacks is dropped silently here (Send returns
            // false), while Unity logs an error that the method couldn't be called.
            foreach (var inv in invokes.ToArray())
                if (inv.at <= Time.time && invokes.Remove(inv) && inv.target) Send(inv.target, inv.method);
            ResumeCoroutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, "LateUpdate");
            ResumeCoroutines(true);

            foreach (var p in pendingDestroy.ToArray())
                if (p.at <= Time.time && pendingDestroy.Remove(p)) DestroyNow(p.target);
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds (seconds * 30 frames).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>OnApplicationQuit to every script, then PlayerPrefs are saved, as Unity does on exit.</summary>
        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (b.go.activeInHierarchy) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>OnApplicationPause(paused) to every script.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.go.activeInHierarchy) Send(b, "OnApplicationPause", paused, true);
        }

        /// <summary>Presses a key for the next frame (Input.GetKeyDown).</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        // ---------- pointer events (as the EventSystem delivers them after a raycast hit on the object) ----------

        public static void PointerDown(GameObject target)
        {
            Input.Touch();
            // For a touch, Unity also sends pointer enter to the object before pointer down; this
            // stub sends no enter, though PointerUp sends the exit.
            pressed = Execute<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d)) ?? Handler<IPointerClickHandler>(target);
        }

        /// <summary>Pointer up on target; a click when the press was on the same object; then pointer exit, as a released touch gives.</summary>
        public static void PointerUp(GameObject target)
        {
            var press = pressed;
            pressed = null;
            Input.Release();
            Execute<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d));
            if (press != null && press == Handler<IPointerClickHandler>(target))
                Execute<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
            Execute<IPointerExitHandler>(target, (h, d) => h.OnPointerExit(d));
        }

        public static void Click(GameObject target) { PointerDown(target); PointerUp(target); }

        // Whether a raycast can hit g: not under an enabled CanvasGroup with blocksRaycasts off.
        static bool Hittable(GameObject g)
        {
            // Only CanvasGroups are checked, all the way up to the root; Unity's raycast also
            // needs a Graphic with raycastTarget on, and its walk up stops at a group with
            // ignoreParentGroups set.
            for (var t = g.transform; t != null; t = t.parent)
            {
                var cg = t.go.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && !cg.blocksRaycasts) return false;
            }
            return true;
        }

        // The first object from target up its parents with an enabled handler of type T.
        static GameObject Handler<T>(GameObject target)
        {
            for (var t = target != null && target.activeInHierarchy && Hittable(target) ? target.transform : null; t != null; t = t.parent)
                if (t.go.components.Any(c => c is T && !c.destroyed && !(c is Behaviour b && !b.enabled))) return t.go;
            return null;
        }

        static GameObject Execute<T>(GameObject target, Action<T, PointerEventData> call)
        {
            var g = Handler<T>(target);
            if (g == null) return null;
            var data = new PointerEventData(EventSystem.current);
            foreach (var c in g.components.ToList())
                if (c is T h && !c.destroyed && !(c is Behaviour b && !b.enabled)) Guard(() => call(h, data));
            return g;
        }

        // ---------- objects and components ----------

        /// <summary>The scene's root objects (active or not), in creation order.</summary>
        public static GameObject[] Roots() { return SceneObjects().Where(g => g.transform.parent == null).ToArray(); }

        /// <summary>The scene object at "root/child/..." (active or not), or null. "name#N" is the N-th (from 0) of
        /// the siblings so named, e.g. one of several clones.</summary>
        public static GameObject Find(string path)
        {
            GameObject g = null;
            foreach (var part in path.Trim('/').Split('/'))
            {
                int hash = part.LastIndexOf('#'), n = 0;
                string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
                var from = g == null ? Roots() : g.transform.children.Select(t => t.gameObject);
                g = from.Where(x => x.name == name).Skip(n).FirstOrDefault();
                if (g == null) return null;
            }
            return g;
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset); }

        internal static void Register(GameObject g)
        {
            g.isAsset = makingAssets;
            objects.Add(g);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && g.GetComponent(r.m_Type0) == null) AddComponent(g, r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (!loading && g.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnableSent && !b.destroyed && b.go.activeInHierarchy) { b.onEnableSent = true; Send(b, "OnEnable"); }
        }

        static void WakeObject(GameObject g)
        {
            foreach (var c in g.components.ToList())
                if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy) Wake(b);
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var x in Subtree(c.go)) yield return x;
        }

        // After g's activeSelf or parent changed: Awake/OnEnable to what became active, OnDisable to what became inactive.
        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (loading || g.isAsset || g.activeInHierarchy == wasActive) return;
            if (!wasActive)
            {
                foreach (var x in Subtree(g).ToList()) if (x.activeInHierarchy) WakeObject(x);
            }
            else
            {
                foreach (var x in Subtree(g).ToList())
                    foreach (var c in x.components.ToList())
                        if (c is MonoBehaviour b) { Sleep(b); StopCoroutines(b, null); }
            }
        }

        internal static void EnabledChanged(Behaviour beh)
        {
            if (loading || !(beh is MonoBehaviour b) || b.go == null || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        internal static void ScheduleDestroy(Object obj, float t) { pendingDestroy.Add(new Pending { target = obj, at = Time.time + t }); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = Subtree(g).ToList();
                foreach (var x in all)
                    foreach (var c in x.components.ToList()) if (c is MonoBehaviour b) Sleep(b);
                foreach (var x in all)
                    foreach (var c in x.components.ToList()) if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.transform._parent = null;
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) Forget(c);
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of " + obj.name);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) { Sleep(b); if (b.awoken) Send(b, "OnDestroy"); }
                c.go.components.Remove(c);
                Forget(c);
            }
            else
            {
                SendIfPresent(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                behaviours.Remove(b);
                StopCoroutines(b, null);
                invokes.RemoveAll(i => i.target == (object)b);
            }
        }

        // ---------- messages ----------

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
            methods[key] = m;
            return m;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogError(e);
            }
        }

        // Calls the method by name (with the value if it takes one); returns false if the script has none.
        static bool Send(object target, string name, object value = null, bool withValue = false)
        {
            var m = withValue ? Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 0);
            if (m == null) return false;
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            Guard(() =>
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour b) StartCoroutine(b, e);
            });
            return true;
        }

        internal static void SendIfPresent(object target, string name) { Send(target, name); }

        internal static void SendMessage(GameObject g, string name, object value, bool withValue)
        {
            bool any = false;
            foreach (var c in g.components.ToList())
                if (c is MonoBehaviour b && !b.destroyed) any |= Send(b, name, value, withValue);
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver on " + g.name);
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float delay)
        {
            invokes.Add(new Pending { target = b, method = name, at = Time.time + delay });
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive");
                return null;
            }
            var co = new Coroutine(b, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)b && (routine == null || c.root == routine))) co.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved = false;
                Guard(() => moved = top.MoveNext());
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator inner) { co.stack.Push(inner); continue; }
                if (cur is Coroutine other && other.done) continue;
                co.wait = cur;
                if (cur is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) continue;
                // a coroutine goes on at the earliest in the next frame, but for WaitForEndOfFrame
                bool ready;
                if (co.wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || co.frame == Time.frameCount) ready = false;
                else if (co.wait is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else if (co.wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Advance(co);
            }
        }

        // ---------- Instantiate ----------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is GameObject g) return CloneObject(g, position, rotation, parent);
            if (original is Component c) return CloneObject(c.gameObject, position, rotation, parent, c);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = o;
            CopyFields(original, o, map);
            o.name = original.name + "(Clone)";
            return o;
        }

        // Clones g and its children; returns the clone (or the clone of component 'want').
        static Object CloneObject(GameObject g, Vector3? position, Quaternion? rotation, Transform parent, Component want = null)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading, wasAssets = makingAssets;
            loading = true; makingAssets = false;
            GameObject root;
            try
            {
                root = CloneTree(g, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
                root.name = g.name + "(Clone)";
                if (parent != null) { root.transform._parent = parent; parent.children.Add(root.transform); }
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { loading = wasLoading; makingAssets = wasAssets; }
            if (!loading && root.activeInHierarchy)
                foreach (var x in Subtree(root).ToList()) if (x.activeInHierarchy) WakeObject(x);
            return want != null ? (Object)map[want] : root;
        }

        static GameObject CloneTree(GameObject g, Dictionary<object, object> map)
        {
            var n = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            n.SetActive(g.activeSelf);
            map[g] = n;
            Transform st = g.transform, nt = n.transform;
            map[st] = nt;
            nt.localPosition = st.localPosition; nt.localRotation = st.localRotation; nt.localScale = st.localScale;
            ((RectTransform)nt).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (var c in g.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = n;
                n.components.Add(nc);
                if (nc is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (var child in st.children)
            {
                var cc = CloneTree(child.go, map);
                cc.transform._parent = nt;
                nt.children.Add(cc.transform);
            }
            return n;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;

        internal static bool Ser(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }
        static bool NonSer(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !NonSer(f)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        // Fields of obj's class and its bases below the engine's own base classes.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // A script copies its serialized fields; the engine's own components (same assembly) all but [NonSerialized] ones.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (var f in Fields(from.GetType()))
            {
                if (f.IsStatic || NonSer(f) || (f.DeclaringType.Assembly != engineAssembly && !Serialized(f))) continue;
                f.SetValue(to, CloneValue(f.GetValue(from), map));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            var t = v.GetType();
            if (v is Object || v is string || t.IsValueType || v is Type) return v;
            // Delegates are copied here, with targets inside the original mapped to their clones;
            // Unity's serializer doesn't keep plain C# delegates, so a Unity clone's field keeps
            // its initial value instead.
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                {
                    var nt = CloneValue(part.Target, map);   // a target inside the original: the clone's counterpart
                    result = Delegate.Combine(result, nt != part.Target ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                }
                return result;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in list) nl.Add(CloneValue(x, map));
                return nl;
            }
            // Dictionaries are copied entry by entry here; Unity doesn't serialize them, so a
            // Unity clone's dictionary field keeps its initial value instead.
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[e.Key] = CloneValue(e.Value, map);
                return nd;
            }
            if (t.Assembly == typeof(object).Assembly || !(Ser(t) || t.Assembly == engineAssembly)) return v;
            // Each [Serializable] object is copied once through map, so shared and cyclic
            // references stay shared in the clone; Unity's serializer gives every field its own
            // copy.
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }

        // ---------- the load step's field filling ----------

        static bool IsSingleton(Type t)
        {
            var f = t.GetField("ins", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.FieldType == t;
            var p = t.GetProperty("ins", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            return p != null && p.PropertyType == t;
        }

        static bool CanCreate(Type t) { return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters; }

        // Fills target's serialized fields that are null. owner: the component whose GameObject new children go under
        // (null for a ScriptableObject: its new GameObjects are prefab assets). chain: types being filled (recursion guard).
        static void FillFields(object target, Component owner, GameObject where, List<Type> chain)
        {
            var type = target.GetType();
            if (chain.Contains(type)) return;
            chain.Add(type);
            foreach (var f in Fields(type))
            {
                if (!Serialized(f)) continue;
                var ft = f.FieldType;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (v is Object || v is string || ft.IsValueType || v is IEnumerable || v is Delegate) continue;
                    if (Ser(ft) && ft.Assembly != typeof(object).Assembly) FillFields(v, owner, where, chain);
                    continue;
                }
                object nv = null;
                // Only the string, array, List and [Serializable] class cases match Unity's load;
                // Unity leaves null component, GameObject and ScriptableObject fields null, while
                // this stub finds or creates objects for them.
                if (ft == typeof(string)) nv = "";
                else if (ft.IsArray) nv = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) nv = Activator.CreateInstance(ft);
                else if (typeof(Component).IsAssignableFrom(ft)) nv = FillComponent(ft, f.Name, where, chain);
                else if (ft == typeof(GameObject)) nv = NewChild(f.Name, where);
                else if (typeof(ScriptableObject).IsAssignableFrom(ft))
                {
                    if (CanCreate(ft) && !chain.Contains(ft))
                    {
                        var so = (ScriptableObject)Activator.CreateInstance(ft, true);
                        so.name = f.Name;
                        FillFields(so, null, null, chain);
                        nv = so;
                    }
                }
                else if (!typeof(Object).IsAssignableFrom(ft) && ft.IsClass && Ser(ft) && CanCreate(ft)
                         && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null && !chain.Contains(ft))
                {
                    nv = Activator.CreateInstance(ft);
                    FillFields(nv, owner, where, chain);
                }
                if (nv != null) f.SetValue(target, nv);
            }
            chain.Remove(type);
        }

        // The load rule for a prefab read by Resources.
        internal static void FillPrefab(GameObject root)
        {
            foreach (var g in Subtree(root).ToList())
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour) FillFields(c, c, g, new List<Type>());
        }

        static GameObject NewChild(string name, GameObject where)
        {
            bool wasAssets = makingAssets;
            makingAssets = where == null || where.isAsset;
            var g = new GameObject(name);
            makingAssets = wasAssets;
            if (where != null) { g.transform._parent = where.transform; where.transform.children.Add(g.transform); }
            return g;
        }

        static Component FillComponent(Type ft, string name, GameObject where, List<Type> chain)
        {
            if (IsSingleton(ft))
                return SceneObjects().SelectMany(g => g.components).FirstOrDefault(c => ft.IsInstanceOfType(c) && !c.destroyed);
            for (var t = where != null && !typeof(Transform).IsAssignableFrom(ft) ? where.transform : null; t != null; t = t.parent)
            {
                var held = t.go.GetComponent(ft);
                if (held != null) return held;
            }
            if (!CanCreate(ft) || chain.Contains(ft)) return null;
            var child = NewChild(name, where);
            var comp = child.AddComponent(ft);
            // components of a new prefab asset are filled here; scene objects are filled by LoadScene's loop
            if (child.isAsset)
                foreach (var c in child.components.ToList()) if (c is MonoBehaviour) FillFields(c, c, child, chain);
            return comp;
        }
    }
}
