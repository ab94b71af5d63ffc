// Shared test helper: starts the game as the host does (scene from Host.Scene, frames from Engine) in a PlayerPrefs
// folder of its own, and drives it. Use:
//   using (var g = new GameHost())            // new temp prefs folder, scene loaded, frames run until player.isLoaded
//   {
//       g.Run(5);                             // 5 s of game time
//       g.Click("ui/window/win_skinrank/...");// pointer down + up (Button.onClick, Toggle, IPointerClickHandler)
//       g.Call("player", "player.Save");      // a public method of a script at a path, args as text (as the host's call)
//       Assert.Equal("…", g.Text("ui/alert/myText"));
//       g.Restart();                          // quit (saves) and start again on the same prefs, as a new process
//   }
// Tests run one at a time (the game's singletons are static). Engine.Errors holds what scripts threw; NoErrors() checks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class GameHost : IDisposable
    {
        /// <summary>This game's PlayerPrefs folder (GAME_PREFS_DIR).</summary>
        public readonly string PrefsDir;

        /// <summary>Starts the game in a new empty prefs folder. before: runs after the engine reset and before the scene
        /// loads (e.g. write PlayerPrefs, or Resources.Load&lt;BuildHelper_Asset&gt;("BuildOptions").TesterMod = true).</summary>
        public GameHost(Action<GameHost> before = null)
        {
            PrefsDir = Path.Combine(Path.GetTempPath(), "game_tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PrefsDir);
            Start(before);
        }

        void Start(Action<GameHost> before)
        {
            Environment.SetEnvironmentVariable("GAME_PREFS_DIR", PrefsDir);
            Engine.Reset();
            ResetGameStatics();
            UnityEngine.Purchasing.StandinStore.Reset();
            if (before != null) before(this);
            Host.Scene.Load();
            RunUntil(() => player.isLoaded, 30);
            Run(0.5f);
        }

        /// <summary>Quits the game (OnApplicationQuit saves, PlayerPrefs written) and starts it again on the same prefs.
        /// quit: false ends it as a killed process does (only what was saved before stays).</summary>
        public void Restart(Action<GameHost> before = null, bool quit = true)
        {
            if (quit) Engine.Quit();
            Start(before);
        }

        // A new process starts with the game's static fields at their first values (Refresher's events without
        // listeners, player.isLoaded false, no cached settings): they are noted before the first start and put back.
        static Dictionary<FieldInfo, object> firstStatics;

        static void ResetGameStatics()
        {
            if (firstStatics == null)
            {
                firstStatics = new Dictionary<FieldInfo, object>();
                foreach (var t in typeof(player).Assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters || t.Name.Contains("<")) continue;
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral) firstStatics[f] = f.GetValue(null);
                }
            }
            foreach (var kv in firstStatics)
            {
                if (kv.Value is UnityEngine.Events.UnityEvent e) e.RemoveAllListeners();
                else if (!kv.Key.IsInitOnly) kv.Key.SetValue(null, kv.Value);
            }
        }

        // ---------- frames ----------

        /// <summary>Runs seconds of game time (30 frames a second).</summary>
        public void Run(float seconds) { Engine.Run(seconds); }

        public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }

        /// <summary>Runs frames until cond holds (true) or maxSeconds passed (false).</summary>
        public bool RunUntil(Func<bool> cond, float maxSeconds = 30)
        {
            for (int i = 0; i < maxSeconds * 30; i++)
            {
                if (cond()) return true;
                Engine.Step();
            }
            return cond();
        }

        /// <summary>Runs frames a few ms of real time apart until cond holds (a server's answer comes on its own thread).</summary>
        public bool RunUntilAnswered(Func<bool> cond, double realSeconds = 20)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!cond() && sw.Elapsed.TotalSeconds < realSeconds) { Engine.Step(); System.Threading.Thread.Sleep(5); }
            return cond();
        }

        // ---------- input (each runs one frame after) ----------

        /// <summary>The scene object at "root/child/..." (active or not); fails the test if none.</summary>
        public GameObject Find(string path)
        {
            var g = Engine.Find(path);
            Assert.True(g != null, "no object " + path);
            return g;
        }

        public T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

        public void Click(string path) { Engine.Click(Find(path)); Engine.Step(); }
        public void Down(string path) { Engine.PointerDown(Find(path)); Engine.Step(); }
        public void Up(string path) { Engine.PointerUp(Find(path)); Engine.Step(); }
        public void Key(KeyCode key) { Engine.PressKey(key); Engine.Step(); }

        /// <summary>As the host's "call PATH Class.Method ARG...": args converted to the parameter types, an asset by name.</summary>
        public object Call(string path, string classDotMethod, params string[] args)
        {
            var r = Host.Program.Call(Find(path), classDotMethod, args);
            Engine.Step();
            return r;
        }

        // ---------- reading ----------

        /// <summary>The text of the Text (HyperText) or InputField at path.</summary>
        public string Text(string path)
        {
            var g = Find(path);
            var t = g.GetComponent<Text>();
            if (t != null) return t.text;
            var f = g.GetComponent<InputField>();
            Assert.True(f != null, path + " has no Text or InputField");
            return f.text;
        }

        public bool Active(string path) { var g = Engine.Find(path); return g != null && g.activeInHierarchy; }

        /// <summary>The host's "show": the active tree under path with scripts and UI values.</summary>
        public string Show(string path = null) { return Host.Program.Show(path == null ? null : Find(path)); }

        /// <summary>Saved PlayerPrefs string (what ObscuredPrefs/PlayerPrefs hold now).</summary>
        public static string Pref(string key) { return PlayerPrefs.GetString(key); }

        public static List<Exception> Errors { get { return Engine.Errors; } }

        /// <summary>Fails with the first script exception, if any.</summary>
        public void NoErrors()
        {
            Assert.True(Engine.Errors.Count == 0, Engine.Errors.Count == 0 ? "" : Engine.Errors.Count + " errors, first: " + Engine.Errors[0]);
        }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(PrefsDir, true); } catch (IOException) { }
        }
    }
}
