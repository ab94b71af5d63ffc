// The stand-in for the game's Unity scene file: creates the scene's root objects and their scripts, and sets only
// what the engine's load rule (see DESIGN.md "Loading the scene") can't know: array lengths, windows opened by
// name, template objects' components and inspector values a job needs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Host
{
    public static class Scene
    {
        /// <summary>Loads the scene: after Engine.Reset, the host and the tests call this.</summary>
        public static void Load()
        {
            Engine.LoadScene(Build, Wire);
        }

        // The root objects and their scripts; the load rule then fills their fields.
        static void Build()
        {
            var main = Root<Main>("Main");
            main.BuildOptions = Resources.Load<BuildHelper_Asset>("BuildOptions");

            Root<addon>("addon");

            var d = Root<data>("data");
            d.setting = Resources.Load<data_setting>("SO/setting/data_setting");
            d.farm = Resources.Load<data_farm>("SO/setting/data_farm");
            d.sprite.list = new List<Sprite>(Resources.LoadAll<Sprite>("Sprite"));

            var p = Root<player>("player");
            p.turret = new player_turret[4];
            for (int i = 0; i < 4; i++) p.turret[i] = Add<player_turret>(p.gameObject, "turret_" + i);

            var g = Root<game>("game");
            g.turret = new game_turret[4];
            for (int i = 0; i < 4; i++)
            {
                g.turret[i] = Add<game_turret>(g.gameObject, "turret_" + i);
                Set(g.turret[i], "no", (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)i);
            }
            Add<game_input_esc>(g.gameObject, "input_esc");

            var a = Root<anim>("anim");
            a.turret = new anim_turret[4];
            for (int i = 0; i < 4; i++) { a.turret[i] = Add<anim_turret>(a.gameObject, "turret_" + i); a.turret[i].no = i; }

            var s = Root<sound>("sound");
            s.mixer = new AudioMixer();

            var c = Root<cam>("cam");
            Root<map>("map");
            Root<godmod>("godmod");
            Root<Ambient_Controller>("Ambient_Controller");

            var u = Root<ui>("ui");
            c.canvas_ui = u.gameObject.AddComponent<CanvasGroup>();
            Add<game_input_touch>(u.gameObject, "touch");
        }

        // What the load rule can't know, set on the objects it made.
        static void Wire()
        {
            // windows: closed at start; those the code opens by name (ui_win.Open) under their names
            var win = Engine.Find("ui/window");
            Add<ui_win_base>(win, "win_parallel");
            var skinrank = Add<ui_win_skinrank>(win, "win_skinrank");
            Add<ui_win_daerisave>(win, "win_ralvarenSave");
            Add<ui_win_daerisave_testerLoad>(win, "win_ralvarenSave_testerLoad");
            foreach (Transform w in win.transform) w.gameObject.SetActive(false);

            // popups: closed at start
            foreach (Transform pop in Engine.Find("ui/popup").transform) pop.gameObject.SetActive(false);

            // template objects (cloned by the code) carry their cell scripts
            Template<ui_popup_infinite_reward_cell>("ui/popup/infinite/pool_prefab");
            Template<ui_win_rewards_rank_cell_icon>("ui/popup/rank/icons_prefab");
            Template<ui_win_mastery_cell>("ui/window/mastery/cell_prefab");
            Template<ui_center_sonar_cell>("ui/center/sonar/prefab_cell");
            Template<ui_effect_cell>("ui/effect/prefab");
            Template<ui_fishDmg_cell>("ui/fishDmg/prefab");
            Template<map_place>("map/prefab_map_place");
            Template<map_hidden>("map/prefab_map_hidden");
            var cell = Add<ui_win_skinrank_cell>(skinrank.gameObject, "cell_prefab");
            cell.gameObject.SetActive(false);
            skinrank.cell_prefab = cell.gameObject;
            cell.icon_rank = new[] { Add<Image>(cell.gameObject, "rank_0"), Add<Image>(cell.gameObject, "rank_1"), Add<Image>(cell.gameObject, "rank_2") };

            var popupSkin = Get<ui_popup_skin>("ui/popup/skin");
            popupSkin.icon_rank = new[] { Add<Image>(popupSkin.gameObject, "rank_0"), Add<Image>(popupSkin.gameObject, "rank_1"), Add<Image>(popupSkin.gameObject, "rank_2") };

            // the skin stat of each skin type (bonus per rank; the rank that opens the type)
            var skin = Get<player_skin>("player/skin");
            skin.stats = new List<player_skin_stat>();
            foreach (data_skin.Type type in System.Enum.GetValues(typeof(data_skin.Type)))
                skin.stats.Add(new player_skin_stat(type, 0.05f));

            // particle prefabs in anim_particle.type order; balloon icons in its State order (gold, mana)
            var particle = Get<anim_particle>("anim/particle");
            foreach (var name in System.Enum.GetNames(typeof(anim_particle.type)))
                particle.prefabs.Add(Template<ParticleSystem>(particle.gameObject, name).gameObject);
            var balloon = Get<game_balloon>("game/balloon");
            balloon.icons = new[] { new GameObject("icon_gold"), new GameObject("icon_mana") };
            foreach (var icon in balloon.icons) icon.transform.SetParent(balloon.transform, false);

            // tips: a routine tip now and then
            var alert = Get<ui_alert>("ui/alert");
            alert.routine_time = 30f;
            alert.routine_codes = new[] { "alert_tip_fish_charge", "alert_tip_fish_idle" };

            if (System.Environment.GetEnvironmentVariable("H8DUMP") != null) Dump();
        }

        // The script T on the object at path.
        static T Get<T>(string path) where T : Component
        {
            return Engine.Find(path).GetComponent<T>();
        }

        // A new template under parent: inactive, holding script T.
        static T Template<T>(GameObject parent, string name) where T : Component
        {
            var t = Add<T>(parent, name);
            t.gameObject.SetActive(false);
            return t;
        }

        // The object at path made a template: inactive, holding script T.
        static T Template<T>(string path) where T : Component
        {
            var g = Engine.Find(path);
            g.SetActive(false);
            return g.AddComponent<T>();
        }

        static void Dump()
        {
            foreach (var r in Engine.Roots()) Dump(r.transform, "");
        }
        static void Dump(Transform t, string ind)
        {
            System.Console.Error.WriteLine("DUMP " + ind + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", System.Linq.Enumerable.Select(t.gameObject.GetComponents<Component>(), c => c.GetType().Name)) + "]");
            foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) is System.Collections.ICollection col && col.Count == 0)
                        System.Console.Error.WriteLine("EMPTY " + t.name + " " + c.GetType().Name + "." + f.Name + " : " + f.FieldType.Name);
            foreach (Transform c in t) Dump(c, ind + "  ");
        }

        /// <summary>A new root object holding script T.</summary>
        public static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>A new child object of parent holding script T.</summary>
        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // An inspector value of a private serialized field.
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
