// Stand-in for Unity's Resources: reads the Resources folder beside the build output (AppContext.BaseDirectory/Resources).
// ScriptableObject asset = <path>.json of field values; prefab = <path>.json with "components"/"children";
// art (Sprite, AudioClip, Material, ...) = an empty placeholder file (<name>.png/.wav/.mat ...). Paths match case-insensitively.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, List<string>> index;          // lower-case path without extension -> files
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, WeakReference<Object>> unloaded = new Dictionary<string, WeakReference<Object>>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { cache.Clear(); unloaded.Clear(); index = null; }

        static Dictionary<string, List<string>> Index()
        {
            if (index != null) return index;
            index = new Dictionary<string, List<string>>();
            if (!Directory.Exists(Root)) return index;
            foreach (var f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                var key = (Path.GetDirectoryName(rel).Replace('\\', '/') + "/" + Path.GetFileNameWithoutExtension(rel)).TrimStart('/').ToLowerInvariant();
                if (!index.TryGetValue(key, out var list)) index[key] = list = new List<string>();
                list.Add(f);
            }
            return index;
        }

        static readonly Dictionary<Type, string[]> extensions = new Dictionary<Type, string[]>
        {
            { typeof(Sprite), new[] { ".png", ".jpg", ".jpeg", ".psd", ".tga" } },
            { typeof(Texture), new[] { ".png", ".jpg", ".jpeg", ".psd", ".tga" } },
            { typeof(AudioClip), new[] { ".wav", ".mp3", ".ogg" } },
            { typeof(Material), new[] { ".mat" } },
            { typeof(Font), new[] { ".ttf", ".otf", ".fontsettings" } },
            { typeof(TextAsset), new[] { ".txt", ".json", ".bytes", ".csv", ".xml" } },
        };

        static bool IsJsonAsset(Type t)
        {
            return t == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        // The file at path that can give an object of type t, or null.
        static string FileFor(string key, Type t)
        {
            if (!Index().TryGetValue(key, out var files)) return null;
            foreach (var f in files)
            {
                var ext = Path.GetExtension(f).ToLowerInvariant();
                var kind = extensions.FirstOrDefault(e => e.Key.IsAssignableFrom(t) || t.IsAssignableFrom(e.Key));
                if (kind.Key != null ? kind.Value.Contains(ext) && !(ext == ".json" && IsJsonAsset(t)) : (ext == ".json") == IsJsonAsset(t)) return f;
                if (t == typeof(Object)) return f;
            }
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance) { return Load(path, systemTypeInstance, false); }

        // inFolder: for LoadAll, a file that names no class and has fields the type lacks is another type's asset: passed over.
        static Object Load(string path, Type systemTypeInstance, bool inFolder)
        {
            var t = systemTypeInstance;
            string key = path.Trim('/').ToLowerInvariant();
            var file = FileFor(key, t);
            if (file == null) return null;
            string ck = file + "|" + (IsJsonAsset(t) && file.EndsWith(".json") ? "json" : t.FullName);
            if (!cache.TryGetValue(ck, out var obj) && unloaded.TryGetValue(ck, out var weak) && weak.TryGetTarget(out obj) && obj)
                cache[ck] = obj;
            if (obj == null)
            {
                obj = Read(file, t, ck, inFolder);
                if (obj == null) return null;
            }
            if (t.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            return null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // Every asset of the type in the folder and its sub-folders.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            // Only keys below a folder match, so a path that names one asset file gives an empty
            // array here, while Unity's LoadAll returns that asset.
            string dir = path.Trim('/').ToLowerInvariant();
            return Index().Keys.Where(k => dir.Length == 0 || k.StartsWith(dir + "/"))
                .Select(k => Load(k, systemTypeInstance, true)).Where(o => o != null).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        // Assets no longer referenced are freed; those still in use keep their identity when loaded again.
        public static void UnloadUnusedAssets()
        {
            // Runs at once and returns nothing, while Unity's UnloadUnusedAssets returns an
            // AsyncOperation that completes later.
            foreach (var kv in cache) unloaded[kv.Key] = new WeakReference<Object>(kv.Value);
            cache.Clear();
            GC.Collect();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var assets = cache.Values.Concat(unloaded.Values.Select(w => w.TryGetTarget(out var o) ? o : null)).Where(o => o != null);
            var scene = Engine.SceneObjects().SelectMany(g => new Object[] { g }.Concat(g.components));
            return assets.Concat(scene).Where(o => o && type.IsInstanceOfType(o)).Distinct().ToArray();
        }

        // ---------- reading files ----------

        static Object Read(string file, Type t, string ck, bool inFolder)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) || !IsJsonAsset(t))
            {
                // Asking for Object or an abstract type gives a TextAsset here, while Unity gives
                // the file's own asset type, such as a Texture2D for an image. Only the name comes
                // from the file, plus the text for a TextAsset, and no image or sound data is
                // read.
                var art = (Object)Activator.CreateInstance(t == typeof(Object) || t.IsAbstract ? typeof(TextAsset) : t, true);
                art.name = name;
                if (art is TextAsset ta) ta.text = File.ReadAllText(file);
                return cache[ck] = art;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var json = doc.RootElement;
                if (json.TryGetProperty("components", out _) || json.TryGetProperty("children", out _))
                    return ReadPrefab(json, name, file, ck);
                var st = ClassOf(json, typeof(ScriptableObject).IsAssignableFrom(t) ? t : typeof(ScriptableObject), file);
                if (st == null || st == typeof(ScriptableObject)) return null;   // no class named and none asked for
                if (inFolder && !json.TryGetProperty("class", out _)
                    && json.EnumerateObject().Any(p => FieldsOf(st).All(f => f.Name != p.Name) && st.GetProperty(p.Name) == null)) return null;
                var so = (ScriptableObject)Activator.CreateInstance(st, true);
                so.name = name;
                cache[ck] = so;
                SetFields(so, json, null, file);
                Engine.SendIfPresent(so, "Awake");
                Engine.SendIfPresent(so, "OnEnable");
                return so;
            }
        }

        static GameObject ReadPrefab(JsonElement json, string name, string file, string ck)
        {
            var pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root;
            bool was = Engine.makingAssets;
            Engine.makingAssets = true;
            try
            {
                root = Build(json, name, null, pending, file);
                cache[ck] = root;
                foreach (var p in pending) SetFields(p.Key, p.Value, root, file);
                Engine.FillPrefab(root);
            }
            finally { Engine.makingAssets = was; }
            return root;
        }

        static GameObject Build(JsonElement json, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string file)
        {
            if (json.TryGetProperty("name", out var n)) name = n.GetString();
            var g = new GameObject(name);
            if (parent != null) { g.transform._parent = parent; parent.children.Add(g.transform); }
            if (json.TryGetProperty("active", out var a) && a.ValueKind == JsonValueKind.False) g.SetActive(false);
            if (json.TryGetProperty("tag", out var tag)) g.tag = tag.GetString();
            if (json.TryGetProperty("layer", out var layer)) g.layer = layer.GetInt32();
            if (json.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var ct = ClassOf(c, typeof(Component), file);
                    if (ct != null) pending.Add(new KeyValuePair<Component, JsonElement>(g.AddComponent(ct), c));
                }
            if (json.TryGetProperty("children", out var children))
                foreach (var c in children.EnumerateArray()) Build(c, "GameObject", g.transform, pending, file);
            return g;
        }

        static void Fail(string file, string what)
        {
            var e = new InvalidDataException(file + ": " + what);
            Engine.Errors.Add(e);
            Debug.LogError(e.Message);
        }

        internal static Type TypeNamed(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            LoadReferences();
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(y => y != null); } });
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && x.Namespace == null)
                ?? all.FirstOrDefault(x => x.Name == name && x.Namespace != null && x.Namespace.StartsWith("UnityEngine"))
                ?? all.FirstOrDefault(x => x.Name == name);
            if (t != null) types[name] = t;
            return t;
        }

        // The game's classes are named in the files before code may have touched them: load what the program references.
        static bool referencesLoaded;
        static void LoadReferences()
        {
            if (referencesLoaded) return;
            referencesLoaded = true;
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (todo.Count > 0)
                foreach (var r in todo.Dequeue().GetReferencedAssemblies())
                    if (!r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && seen.Add(r.Name))
                        try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
        }

        static Type ClassOf(JsonElement json, Type baseType, string file)
        {
            if (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty("class", out var c)) return baseType.IsAbstract ? null : baseType;
            var t = TypeNamed(c.GetString());
            if (t == null || !baseType.IsAssignableFrom(t)) { Fail(file, "no class " + c.GetString() + " of " + baseType.Name); return null; }
            return t;
        }

        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Engine.Serialized(f) || (f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsStatic && !f.IsInitOnly)) yield return f;
        }

        // Sets target's fields from json; fields left out get an empty list/array/[Serializable] object, as Unity's serializer gives.
        // root: the prefab being read ("./a/b" references point into it).
        static void SetFields(object target, JsonElement json, GameObject root, string file)
        {
            var type = target.GetType();
            var fields = FieldsOf(type).ToList();
            foreach (var p in json.EnumerateObject())
            {
                if (p.Name == "class") continue;
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                try
                {
                    if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, f.GetValue(target), root, file)); continue; }
                    var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (prop != null && prop.CanWrite && prop.DeclaringType.Assembly == typeof(Object).Assembly) prop.SetValue(target, Convert(p.Value, prop.PropertyType, null, root, file));
                    else Fail(file, type.Name + " has no serialized field " + p.Name);
                }
                catch (Exception e) when (!(e is InvalidDataException)) { Fail(file, type.Name + "." + p.Name + ": " + e.Message); }
            }
            foreach (var f in fields)
                if (Engine.Serialized(f) && f.GetValue(target) == null && !json.TryGetProperty(f.Name, out _))
                {
                    var empty = Empty(f.FieldType);
                    if (empty != null) f.SetValue(target, empty);
                }
        }

        static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && Engine.Ser(t) && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
                return Activator.CreateInstance(t);
            return null;
        }

        static object Convert(JsonElement v, Type t, object current, GameObject root, string file)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var under = Nullable.GetUnderlyingType(t);
            if (under != null) t = under;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return v.ValueKind == JsonValueKind.String ? System.Convert.ChangeType(v.GetString(), t, System.Globalization.CultureInfo.InvariantCulture)
                    : t == typeof(decimal) ? v.GetDecimal() : System.Convert.ChangeType(v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root, file);

            // a type with an implicit conversion from a plain value (the Obscured* types)
            bool isStr = v.ValueKind == JsonValueKind.String, isBool = v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False;
            var implicitOp = t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Where(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters().Length == 1)
                .Select(m => m.GetParameters()[0].ParameterType)
                .FirstOrDefault(p => isStr ? p == typeof(string) : isBool ? p == typeof(bool)
                    : v.ValueKind == JsonValueKind.Number && (p == typeof(decimal) || p.IsPrimitive && p != typeof(bool) && p != typeof(char)));
            // (or from a struct, for a JSON object/array: ObscuredVector2 from Vector2)
            if (implicitOp == null && (v.ValueKind == JsonValueKind.Object || v.ValueKind == JsonValueKind.Array))
                implicitOp = t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                    .Where(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters().Length == 1)
                    .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault(p => p.IsValueType && !p.IsPrimitive && p != t);
            if (implicitOp != null)
                return t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                    .First(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType == implicitOp)
                    .Invoke(null, new[] { Convert(v, implicitOp, null, root, file) });

            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.EnumerateArray().Select(x => Convert(x, et, null, root, file)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (typeof(UnityEvent).IsAssignableFrom(t)) return Event(v, t, current, root, file);
            if (t.IsValueType)
            {
                object s = Activator.CreateInstance(t);
                var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                if (v.ValueKind == JsonValueKind.Array)
                {
                    int i = 0;
                    foreach (var x in v.EnumerateArray()) { fs[i].SetValue(s, Convert(x, fs[i].FieldType, null, root, file)); i++; }
                }
                else
                    foreach (var p in v.EnumerateObject())
                    {
                        var f = fs.FirstOrDefault(x => x.Name == p.Name);
                        if (f == null) Fail(file, t.Name + " has no field " + p.Name); else f.SetValue(s, Convert(p.Value, f.FieldType, null, root, file));
                    }
                return s;
            }
            var ct = ClassOf(v, t, file);
            if (ct == null) return null;
            var o = current != null && current.GetType() == ct ? current : Activator.CreateInstance(ct, true);
            SetFields(o, v, root, file);
            return o;
        }

        // "./a/b": an object inside the prefab being read; anything else: a Resources path.
        static Object Reference(string path, Type t, GameObject root, string file)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Object found;
            if (path == "." || path.StartsWith("./"))
            {
                var tr = root == null ? null : path == "." ? root.transform : root.transform.Find(path.Substring(2));
                found = tr == null ? null : t == typeof(GameObject) ? (Object)tr.gameObject : typeof(Component).IsAssignableFrom(t) ? tr.gameObject.GetComponent(t) : null;
            }
            else found = Load(path, t);
            if (found == null) Fail(file, "nothing at " + path + " for " + t.Name);
            return found;
        }

        // A UnityEvent's persistent calls: [{"target":"./path", "method":"Class.Method"}], "arg": the method's one argument.
        static object Event(JsonElement v, Type t, object current, GameObject root, string file)
        {
            var ev = (UnityEvent)(current ?? Activator.CreateInstance(t, true));
            foreach (var call in v.EnumerateArray())
            {
                var target = Reference(call.GetProperty("target").GetString(), typeof(GameObject), root, file) as GameObject;
                var parts = call.GetProperty("method").GetString().Split('.');
                var ct = parts.Length > 1 ? TypeNamed(parts[0]) : null;
                var comp = target != null && ct != null ? target.GetComponent(ct) : null;
                bool hasArg = call.TryGetProperty("arg", out var arg);
                var m = comp == null ? null : ct.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (hasArg ? 1 : 0));
                if (m == null) { Fail(file, "no method " + call.GetProperty("method").GetString() + " on " + call.GetProperty("target").GetString()); continue; }
                // Persistent calls are added here as ordinary listeners through AddListener. Unity
                // keeps persistent calls apart from runtime listeners, so its RemoveAllListeners
                // leaves them in place.
                ev.AddListener(hasArg ? new ArgumentCall { target = comp, method = m, arg = Convert(arg, m.GetParameters()[0].ParameterType, null, root, file) }.Invoke
                    : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), comp, m));
            }
            return ev;
        }

        // A persistent call with its argument; Instantiate copies it with the target pointed at the clone's counterpart.
        sealed class ArgumentCall
        {
            public Component target;
            public MethodInfo method;
            public object arg;
            public void Invoke() { method.Invoke(target, new[] { arg }); }
        }
    }
}
