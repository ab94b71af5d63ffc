// The host: does the engine's part for the game — builds the scene, runs frames, reads commands one a line from
// standard input (see README.md): wait S | down PATH | up PATH | call PATH Class.Method [ARG ...] | key NAME |
// show [PATH] | pause | resume | quit. PlayerPrefs are kept in GAME_PREFS_DIR (default: ./prefs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Index into Engine.Errors of the first error not yet looked at. It only grows, so
        /// PrintErrors checks each error once.
        /// </summary>
        static int errorsShown;

        public static void Main(string[] args)
        {
            // The default folder is put into the environment before Engine.Reset and Scene.Load
            // run, so everything started after this reads the same folder. CreateDirectory does
            // nothing when the folder already exists.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PREFS_DIR")))
                Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.Combine(Directory.GetCurrentDirectory(), "prefs"));
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_PREFS_DIR"));
            Engine.Reset();
            Scene.Load();
            // One frame runs before the first command, so the scene's start-up code has already
            // run, and any errors it raised are printed right after "started".
            Engine.Step();
            Console.WriteLine("started (prefs in " + Environment.GetEnvironmentVariable("GAME_PREFS_DIR") + ")");
            PrintErrors();

            string line;
            // ReadLine gives null at the end of input, so closed input ends the loop like quit
            // does, and both still reach Engine.Quit.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # run no command and no frame.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                string output;
                // Any exception from a command becomes a single "error:" line and the loop goes
                // on. Examples are a bad number, a missing argument that raises an index
                // exception, or a refused call. Errors from game scripts are reported separately,
                // through Engine.Errors.
                try { output = Execute(line); }
                catch (Exception e) { output = "error: " + e.Message; }
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
                PrintErrors();
                // The game can ask to quit on its own. The loop then stops after this command's
                // output and errors are printed.
                if (Engine.QuitRequested) break;
            }
            Engine.Quit();
            PrintErrors();
            Console.WriteLine("bye");
        }

        // Engine.Errors not shown yet: exceptions thrown by the game's scripts (one that repeats each frame, once).
        static void PrintErrors()
        {
            // Errors are deduplicated by their text: type, message and the first stack line. A
            // NullReferenceException thrown from the same spot on 60 frames prints once.
            for (; errorsShown < Engine.Errors.Count; errorsShown++)
            {
                var e = Engine.Errors[errorsShown];
                // StackTrace can be null. The ?? "" keeps Split working, and the line then holds
                // only the type and message.
                string text = "error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim();
                if (errorsSeen.Add(text)) Console.WriteLine(text);
            }
        }
        /// <summary>
        /// The set lives as long as the process, so an error text seen once is never printed again,
        /// even after other errors.
        /// </summary>
        static readonly HashSet<string> errorsSeen = new HashSet<string>();

        /// <summary>Runs one command (all but quit) and at least one frame; returns what it prints.</summary>
        public static string Execute(string line)
        {
            // Repeated spaces are dropped, so no argument can contain a space.
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0], result = null;
            switch (cmd)
            {
                case "wait":
                    // The invariant culture makes "0.5" parse the same way under any system
                    // locale.
                    Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "down":
                    Engine.PointerDown(Need(parts[1]));
                    break;
                case "up":
                    Engine.PointerUp(Need(parts[1]));
                    break;
                case "call":
                    // Invoke returns null for void methods, so those calls print nothing.
                    var r = Call(Need(parts[1]), parts[2], parts.Skip(3).ToArray());
                    result = r == null ? null : "= " + r;
                    break;
                case "key":
                    // Key names match without regard to case, so "escape" gives KeyCode.Escape.
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                    break;
                case "network":
                    // Only none, carrier and wifi are accepted. Any other word throws with this
                    // usage text.
                    Application.internetReachability = parts[1] == "none" ? NetworkReachability.NotReachable : parts[1] == "carrier"
                        ? NetworkReachability.ReachableViaCarrierDataNetwork : parts[1] == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork
                        : throw new ArgumentException("network none|wifi|carrier");
                    break;
                case "show":
                    // show returns before Engine.Step, so it prints the tree as it is and advances
                    // no frame.
                    return Show(parts.Length > 1 ? Need(parts[1]) : null);
                case "pause":
                case "resume":
                    Engine.Pause(cmd == "pause");
                    break;
                default:
                    return "unknown command: " + cmd;
            }
            // A frame runs after each state-changing command, so the game reacts before the next
            // command is read. For wait, this frame comes after the Run.
            Engine.Step();
            return result;
        }

        static GameObject Need(string path)
        {
            var g = Engine.Find(path);
            if (g == null) throw new ArgumentException("no object " + path);
            return g;
        }

        /// <summary>Calls public method Class.Method of the script of that class on g, as a button wired to it would, or
        /// Class.list[i].Method of an entry of that script's list; args are converted to the parameter types (an asset
        /// parameter by the asset's name, Class.list[i] an entry of a list of g's script, x,y,z a Vector3). Returns the result.
        /// Only the store calls its listener's methods and Set_RemoveAD: they are refused.</summary>
        public static object Call(GameObject g, string classDotMethod, params string[] args)
        {
            // The last dot splits off the method, so "quests.list[3].Claim" gives cls
            // "quests.list[3]" and name "Claim".
            int dot = classDotMethod.LastIndexOf('.');
            string cls = classDotMethod.Substring(0, dot), name = classDotMethod.Substring(dot + 1);
            object script = cls.EndsWith("]") ? Entry(g, cls) : Script(g, cls);
            if (script is UnityEngine.Purchasing.IStoreListener || (script is player_setting && name == "Set_RemoveAD"))
                throw new ArgumentException(classDotMethod + " is refused: only the store's answer grants a purchase");
            // The first pass wants an exact argument count. The second accepts a method whose
            // required parameters the arguments cover. For example, Foo(int a, bool b = false)
            // called with one argument matches there, and b takes its default on the next lines.
            var m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m == null) throw new ArgumentException(cls + " has no public method " + name + " with " + args.Length + " arguments");
            var ps = m.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType, g) : ps[i].DefaultValue;
            // Static methods get a null target. The inner exception is rethrown so the game's own
            // message reaches the "error:" line.
            try { return m.Invoke(m.IsStatic ? null : script, values); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static Component Script(GameObject g, string cls)
        {
            // Either the short or the full type name matches. The first matching component in
            // GetComponents order is used.
            var script = g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == cls || c.GetType().FullName == cls);
            if (script == null) throw new ArgumentException(g.name + " has no script " + cls);
            return script;
        }

        // "Class.list[i]": entry i of the list (field or property) list of g's script Class.
        static object Entry(GameObject g, string s)
        {
            // Example "quests.list[3]": open is 11 and dot is 6. That gives script "quests",
            // member "list" and index "3".
            int open = s.IndexOf('['), dot = s.LastIndexOf('.', open);
            var script = Script(g, s.Substring(0, dot));
            string member = s.Substring(dot + 1, open - dot - 1);
            // Only public members are found, and a field is preferred over a property. Arrays and
            // List<T> both satisfy IList, and an index past the end throws.
            var f = script.GetType().GetField(member);
            var p = script.GetType().GetProperty(member);
            var list = (f != null ? f.GetValue(script) : p != null ? p.GetValue(script) : null) as System.Collections.IList;
            if (list == null) throw new ArgumentException(script.GetType().Name + " has no list " + member);
            return list[int.Parse(s.Substring(open + 1, s.Length - open - 2))];
        }

        /// <summary>
        /// The order of checks matters. Strings come first, so "null" or "a[1]" stay literal for
        /// string parameters. "null" means null only for reference or Nullable types, and int? is
        /// then parsed as int.
        /// </summary>
        static object Convert(string s, Type t, GameObject g)
        {
            if (t == typeof(string)) return s;
            if (s == "null" && (!t.IsValueType || Nullable.GetUnderlyingType(t) != null)) return null;
            if (s.EndsWith("]") && s.Contains("[")) return Entry(g, s);
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(Vector3))
            {
                // "1,2.5,0" gives (1, 2.5, 0). Fewer than three parts throws.
                var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(v[0], v[1], v[2]);
            }
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                // Assets are matched among all loaded objects of that type, by exact name.
                var asset = Resources.FindObjectsOfTypeAll(t).FirstOrDefault(o => o.name == s);
                if (asset == null) throw new ArgumentException("no asset " + s + " of " + t.Name);
                return asset;
            }
            // Obscured* and other types with an implicit conversion from a plain value
            var conv = t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == "op_Implicit" && x.ReturnType == t && x.GetParameters()[0].ParameterType.IsPrimitive);
            // The text is first converted to the operator's primitive parameter type, then
            // wrapped. "5" for a type with an implicit conversion from int becomes int 5, then
            // that type.
            if (conv != null) return conv.Invoke(null, new[] { Convert(s, conv.GetParameters()[0].ParameterType, g) });
            // Remaining primitives parse with the invariant culture; bool accepts "true" or
            // "True".
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>The tree under g (all roots when null): active objects, their scripts, texts and values of UI components.</summary>
        public static string Show(GameObject g)
        {
            var sb = new StringBuilder();
            if (g == null) foreach (var r in Engine.Roots()) Show(r, 0, sb);
            else Show(g, 0, sb);
            // TrimEnd drops the last newline. An empty tree gives "", which Main does not print.
            return sb.ToString().TrimEnd();
        }

        static void Show(GameObject g, int depth, StringBuilder sb)
        {
            // An inactive object hides its whole subtree, such as templates and closed windows.
            if (!g.activeSelf) return;
            // Each level indents by two spaces.
            sb.Append(' ', depth * 2).Append(g.name);
            // Transform is left out because every object has one.
            var scripts = g.GetComponents<Component>().Where(c => !(c is Transform)).Select(Describe).ToList();
            if (scripts.Count > 0) sb.Append("  [").Append(string.Join(", ", scripts)).Append(']');
            sb.Append('\n');
            foreach (Transform c in g.transform) Show(c.gameObject, depth + 1, sb);
        }

        static string Describe(Component c)
        {
            string n = c.GetType().Name;
            // The first matching type wins. An AudioSource shows its group only when one is set.
            if (c is Text t) return n + " \"" + t.text + "\"";
            if (c is InputField f) return n + " \"" + f.text + "\"";
            if (c is Image i) return n + " fill=" + i.fillAmount.ToString(CultureInfo.InvariantCulture);
            if (c is Slider s) return n + " value=" + s.value.ToString(CultureInfo.InvariantCulture);
            if (c is Toggle o) return n + " isOn=" + o.isOn;
            if (c is AudioSource a && a.outputAudioMixerGroup != null) return n + " group=" + a.outputAudioMixerGroup.name;
            return n;
        }
    }
}
