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
            // the title: a touch on the start button starts the game
            var start = Add<Button>(Engine.Find("ui"), "button_start");
            start.onClick.AddListener(() => game.ins.Start_Game(true));

            // the EU consent window (shown by addon_eu_gdpr until accepted)
            var gdpr = Get<ui_gdpr>("ui/gdpr");
            Add<Button>(gdpr.gameObject, "button_accept").onClick.AddListener(gdpr.OnClick_Accept);
            Add<Button>(gdpr.gameObject, "button_policy").onClick.AddListener(gdpr.OnClick_Policy);
            gdpr.gameObject.SetActive(false);

            // windows: closed at start; those the code opens by name (ui_win.Open) under their names
            var win = Engine.Find("ui/window");
            Add<ui_win_base>(win, "win_parallel");
            var skinrank = Add<ui_win_skinrank>(win, "win_skinrank");
            var cloud = Add<ui_win_daerisave>(win, "win_ralvarenSave");   // cloud save: its save and load buttons
            Children(cloud);
            cloud.save_button.onClick.AddListener(cloud.cloud_save_clicked);
            cloud.load_button.onClick.AddListener(cloud.cloud_load_clicked);
            var coupon = Add<ui_win_coupon>(win, "win_coupon");               // the coupon input and its submit button
            Add<Button>(coupon.gameObject, "button_submit").onClick.AddListener(coupon.Submit);
            var testerLoad = Add<ui_win_daerisave_testerLoad>(win, "win_ralvarenSave_testerLoad");   // loads the user id typed
            Add<Button>(testerLoad.gameObject, "button_submit").onClick.AddListener(testerLoad.Submit);
            WireShop(win);
            foreach (Transform w in win.transform) w.gameObject.SetActive(false);

            // popups: closed at start; a tap on one closes it (the tutorial's turns its page), the skin popup buys, wears and
            // previews its skin, the journal turns its pages, the legend's button plays the ad for amber
            var popup = Get<ui_popup>("ui/popup");
            foreach (Transform pop in popup.transform)
            {
                pop.gameObject.SetActive(false);
                if (pop.gameObject != popup.tutorial.gameObject) pop.gameObject.AddComponent<Button>().onClick.AddListener(popup.Next);
            }
            popup.tutorial.gameObject.AddComponent<Button>().onClick.AddListener(popup.tutorial.Click_Next);
            popup.skin.button_buy.AddComponent<Button>().onClick.AddListener(popup.skin.Click_Buy);
            popup.skin.button_select.AddComponent<Button>().onClick.AddListener(popup.skin.Click_Select);
            Add<Button>(popup.skin.gameObject, "button_preview").onClick.AddListener(popup.skin.Click_Preview);
            popup.journal.prev.onClick.AddListener(popup.journal.Prev);
            popup.journal.next.onClick.AddListener(popup.journal.Next);
            Add<Button>(popup.legend.gameObject, "button_ads").onClick.AddListener(popup.legend.Click);

            // template objects (cloned by the code) carry their cell scripts
            Template<ui_popup_infinite_reward_cell>("ui/popup/infinite/pool_prefab");
            Template<ui_win_rewards_rank_cell_icon>("ui/popup/rank/icons_prefab");
            var masteryCell = Template<ui_win_mastery_cell>("ui/window/mastery/cell_prefab");
            masteryCell.button_buy = Add<ui_button_pressing>(masteryCell.gameObject, "button_buy");
            masteryCell.button_buy.OnClick = new UnityEngine.Events.UnityEvent();
            masteryCell.button_buy.OnClick.AddListener(masteryCell.Click_Buy);   // a clone's button buys its own mastery
            var held = (ui_button_pressing)masteryCell.button_buy;   // held, it buys again (with fast upgrade on)
            held.OnPressing = new UnityEngine.Events.UnityEvent();
            held.OnPressing.AddListener(masteryCell.Click_Buy);
            Template<ui_center_sonar_cell>("ui/center/sonar/prefab_cell");
            Template<ui_effect_cell>("ui/effect/prefab");
            Template<ui_fishDmg_cell>("ui/fishDmg/prefab");
            var marker = Template<map_place>("map/prefab_map_place");
            marker.button = Add<Button>(marker.gameObject, "button");
            marker.button.onClick.AddListener(marker.OnClick);   // a clone's button sails to its own place
            Template<map_hidden>("map/prefab_map_hidden");
            var cell = Add<ui_win_skinrank_cell>(skinrank.gameObject, "cell_prefab");
            cell.gameObject.SetActive(false);
            Add<Button>(cell.gameObject, "button_upgrade").onClick.AddListener(cell.Click_Upgrade);   // a clone's buttons act on its own skin
            Add<Button>(cell.gameObject, "button_info").onClick.AddListener(cell.Click_Info);
            Add<Button>(skinrank.gameObject, "button_tutorial").onClick.AddListener(skinrank.OnClick_Tutorial);
            skinrank.cell_prefab = cell.gameObject;
            cell.icon_rank = new[] { Add<Image>(cell.gameObject, "rank_0"), Add<Image>(cell.gameObject, "rank_1"), Add<Image>(cell.gameObject, "rank_2") };

            var popupSkin = Get<ui_popup_skin>("ui/popup/skin");
            popupSkin.icon_rank = new[] { Add<Image>(popupSkin.gameObject, "rank_0"), Add<Image>(popupSkin.gameObject, "rank_1"), Add<Image>(popupSkin.gameObject, "rank_2") };

            // the skin stat of each skin type (bonus per rank; the rank that opens the type)
            var skin = Get<player_skin>("player/skin");
            skin.stats = new List<player_skin_stat>();
            foreach (data_skin.Type type in System.Enum.GetValues(typeof(data_skin.Type)))
                skin.stats.Add(new player_skin_stat(type, 0.05f));
            // a turret's skins open at the rank that opens the turret
            var turrets = Resources.Load<data_setting>("SO/setting/data_setting").turret;
            foreach (var stat in skin.stats)
                if (stat.type >= data_skin.Type.turret_00) stat.rank = turrets[stat.type - data_skin.Type.turret_00].need_rank;

            // particle prefabs in anim_particle.type order; balloon icons in its State order (gold, mana)
            var particle = Get<anim_particle>("anim/particle");
            foreach (var name in System.Enum.GetNames(typeof(anim_particle.type)))
                particle.prefabs.Add(Template<ParticleSystem>(particle.gameObject, name).gameObject);
            var balloon = Get<game_balloon>("game/balloon");
            balloon.icons = new[] { new GameObject("icon_gold"), new GameObject("icon_mana") };
            foreach (var icon in balloon.icons) { icon.transform.SetParent(balloon.transform, false); icon.SetActive(false); }   // off while disabled
            balloon.pos_start = -10; balloon.pos_end = 10; balloon.pos_roam_min = -5; balloon.pos_roam_max = 5;   // in from the left, roams, out to the right

            // the character's meshes: materials 0 (base), 1 (hair), 2 (body)
            var character = Get<anim_character>("anim/character");
            foreach (var r in new Renderer[] { character.body_front, character.body_back })
                r.materials = new[] { new Material { name = "base" }, new Material { name = "hair" }, new Material { name = "body" } };
            // a skill's effect on the character: its particle shows while the skill is on and skill effects are set on
            foreach (var sk in Resources.LoadAll<data_skill_element>("SO/skill"))
            {
                var effect = Add<anim_character_skillEffect>(character.gameObject, sk.name);
                effect.skill = sk;
                effect.particle = Add<ParticleSystem>(effect.gameObject, "particle").gameObject;
            }

            // inspector references to assets (the load rule gave blank ones); no preview at start
            Get<player_skin>("player/skin").preview = null;
            var helper = Get<game_helper>("game/helper");
            helper.tuto_needMove = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_move");
            helper.tuto_charge_low = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_charge_low");
            helper.tuto_hard = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_hard");
            helper.tuto_autoFail = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_autofail");
            // the alchemy window: the slider picks the potions, play asks to use them, its help shows the tutorial
            var alchemy = Get<ui_win_alchemy>("ui/window/alchemy");
            alchemy.tutorial = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_special_alchemy");
            alchemy.slider_potion.onValueChanged.AddListener(v => alchemy.OnSlider_potion());
            alchemy.button_play.onClick.AddListener(alchemy.OnClick_play);
            Add<Button>(alchemy.gameObject, "button_tutorial").onClick.AddListener(alchemy.OnClick_Tutorial);

            // tips: a routine tip now and then
            var alert = Get<ui_alert>("ui/alert");
            alert.routine_time = 30f;
            alert.routine_codes = new[] { "alert_tip_fish_charge", "alert_tip_fish_idle" };

            // the world: the map panel, the top bar's place, the place shown beside the ship, the map's ship and backgrounds
            // (the map panel holds its portal buttons and icons; the place button enters map mode)
            var uiMap = Add<ui_map>(Engine.Find("ui"), "map");
            Children(uiMap);
            Under(uiMap.Panel, uiMap.icon_left, uiMap.icon_right, uiMap.img_portal_farm, uiMap.img_portal_farm_glow, uiMap.text_portal_farm_time,
                uiMap.img_portal, uiMap.img_portal_glow, uiMap.button_portal_farm, uiMap.button_portal);
            uiMap.button_portal_farm.onClick.AddListener(uiMap.Click_Portal_Farm);
            uiMap.button_portal.onClick.AddListener(uiMap.Click_Portal);
            Add<ui_top_place>(Engine.Find("ui"), "top_place").gameObject.AddComponent<Button>().onClick.AddListener(() => cam.ins.Set_Mod(cam.mode.map));
            var shown = Add<anim_place>(Engine.Find("anim"), "place");
            shown.pos_start = new Vector3(-10, 0, 0); shown.pos_end = new Vector3(10, 0, 0);
            shown.speed_move = 20; shown.speed_scale = 4;
            var mapShip = new GameObject("player");
            mapShip.transform.SetParent(Engine.Find("map").transform, false);
            mapShip.AddComponent<LineRenderer>(); mapShip.AddComponent<map_player>();
            foreach (var dim in new[] { Dimension_Type.Base, Dimension_Type.Parallel })
            {
                var back = new GameObject("background_" + dim);
                back.transform.SetParent(Engine.Find("map").transform, false);
                ((RectTransform)back.transform).sizeDelta = new Vector2(50, 30);
                back.transform.position = new Vector3(dim == Dimension_Type.Base ? 430 : 480, 176, 0);
                back.AddComponent<RawImage>();
                var backMap = back.AddComponent<map_background>();
                backMap.target_Dimension = dim;
                backMap.place = Resources.Load<data_place_element>("SO/place/place_field_000");   // the sea shown with its first field
            }
            // the world's windows: auto-move (its start and autosell buttons), tutorials (group and cell templates)
            var autoMove = Add<ui_win_autoMove>(win, "win_autoMove");
            Children(autoMove);
            Under(autoMove.obj_autoSell, autoMove.toggle_autoSell, autoMove.button_autosell_add, autoMove.text_autosell_num);   // auto-sell's parts show only when unlocked
            autoMove.button_autosell_add.onClick.AddListener(autoMove.OnClick_Add_Autosell);
            Add<Button>(autoMove.gameObject, "button_start").onClick.AddListener(autoMove.OnClick_Start);
            autoMove.gameObject.SetActive(false);
            var tutorials = Add<ui_win_tutorial>(win, "win_tutorial");
            var group = Add<ui_win_tutorial_group>(tutorials.gameObject, "prefab_group");
            tutorials.prefab_group = group.gameObject;
            var tutorialCell = Add<ui_win_tutorial_cell>(group.gameObject, "prefab");
            group.prefab = tutorialCell.gameObject;
            group.prefab.AddComponent<Button>().onClick.AddListener(tutorialCell.OnClick);   // a clone's button shows its own tutorial
            group.prefab.SetActive(false); group.gameObject.SetActive(false); tutorials.gameObject.SetActive(false);
            // the bottom tab's pages (closed until their tab opens them): quests, whose cell's button claims its reward
            // and whose group panel's button claims the group's (what the wallet can't hold by mail); what each rank unlocks;
            // records, whose cell claims the next tier
            var pages = Get<ui_global_tab>("ui/tab_bottom").parent_page.gameObject;
            var quests = Add<ui_win_rewards_quest>(pages, "win_quest");
            var questCell = Add<ui_win_rewards_quest_cell>(quests.gameObject, "cell_prefab");
            quests.cell_prefab = questCell.gameObject;
            Children(questCell); OnClick(questCell.button_reward, questCell.Click_Reward);
            Children(quests); Under(quests.Panel_group, quests.text_group, quests.text_group_reward, quests.button_group);
            OnClick(quests.button_group, quests.Click_Group_Reward);
            quests.cell_prefab.SetActive(false); quests.gameObject.SetActive(false);
            var ranks = Add<ui_win_rewards_rank>(pages, "win_rank");
            var rankCell = Add<ui_win_rewards_rank_cell>(ranks.gameObject, "cell_prefab");
            ranks.cell_prefab = rankCell.gameObject;
            rankCell.icons_prefab = Add<ui_win_rewards_rank_cell_icon>(rankCell.gameObject, "icons_prefab").gameObject;
            rankCell.canvasGroup = rankCell.gameObject.AddComponent<CanvasGroup>();
            rankCell.icons_prefab.SetActive(false); rankCell.gameObject.SetActive(false); ranks.gameObject.SetActive(false);
            var records = Add<ui_win_rewards_record>(pages, "win_record");
            var recordCell = Add<ui_win_rewards_record_cell>(records.gameObject, "cell_prefab");
            records.cell_prefab = recordCell.gameObject;
            Children(recordCell); OnClick(recordCell.button_reward, recordCell.Add_Reward);
            records.cell_prefab.SetActive(false); records.gameObject.SetActive(false);
            // the parallel world: difficulty d opens at base rank d-1; the portal opens once the first main quest is done
            var dimension = Get<player_dimension>("player/dimension");
            dimension.portal_quest_need = Resources.Load<data_quest_element>("SO/quest/quest_main_000");
            dimension.difficulty_unlock_conditions = new List<Dimension_Difficulty_Unlock_Pair>();
            for (int d = 1; d <= player_dimension.MAX_DIFFICULTY; d++)
            {
                var pair = new Dimension_Difficulty_Unlock_Pair { difficulty = d, conditionChecker = new DimensionalConditionChecker() };
                pair.conditionChecker.check_mode = DimensionalConditionChecker.Check_Mode.Check_Conditions;
                pair.conditionChecker.Add_Condition(DimensionalConditionChecker.Condition.Condition_Type.Rank_Base_Over, d - 1);
                dimension.difficulty_unlock_conditions.Add(pair);
            }

            WireScreens();
            WireAddons();
        }

        // The HUD, the side bar, the cutscene fader and the godmod panel: the scripts nothing else holds, their buttons.
        static void WireScreens()
        {
            var u = Engine.Find("ui");
            Add<ui_character>(u, "character");
            Add<ui_top_character>(u, "top_character");
            var saver = Add<ui_top_screensaver>(u, "top_screensaver");
            saver.gameObject.AddComponent<Button>().onClick.AddListener(saver.OnClick);
            var center = Engine.Find("ui/center");
            Add<ui_center_placeState>(center, "placeState");
            var rampage = Add<ui_center_rampage>(center, "rampage");
            Children(rampage);
            Under(rampage.panel, rampage.img_rampage, rampage.text_rampage);
            Add<ui_center_gameState>(center, "gameState");
            Add<ui_fish>(u, "fish");   // the fight HUD: a panel per kind of fight
            Add<ui_center_skill_buff>(center, "skill_buff");
            foreach (var skill in Resources.LoadAll<data_skill_element>("SO/skill")) Add<ui_center_skill>(center, skill.name).skill = skill;
            var top = new GameObject("top");   // the top of the screen: a counter per currency
            top.transform.SetParent(u.transform, false);
            foreach (var cur in Resources.LoadAll<data_currency_element>("SO/currency")) Add<ui_currency>(top, cur.name).currency = cur;

            // the side bar: a button per notice, the legend, mastery and record badges, the skin and auto-move windows, the fold,
            // sonar and place 003
            var side = new GameObject("side");
            side.transform.SetParent(u.transform, false);
            var notice = Add<ui_side_notice>(side, "notice");
            notice.button_connect = Add<Button>(notice.gameObject, "button_connect");
            notice.button_connect.onClick.AddListener(notice.Click_Connect);
            notice.button_version = Add<Button>(notice.gameObject, "button_version").gameObject;
            notice.button_version.GetComponent<Button>().onClick.AddListener(notice.Need_Version);
            notice.button_parallel = Add<Button>(notice.gameObject, "button_parallel").gameObject;
            notice.button_parallel.GetComponent<Button>().onClick.AddListener(notice.Click_parallel);
            var scroll = Add<ScrollRect>(notice.gameObject, "scrollrect");
            notice.scrollrect = scroll;
            scroll.viewport = Add<RectTransform>(scroll.gameObject, "viewport");
            scroll.content = Add<RectTransform>(scroll.viewport.gameObject, "content");
            var legend = Add<ui_side_legend>(side, "legend");
            legend.gameObject.AddComponent<Button>().onClick.AddListener(legend.Click);
            var mastery = Add<ui_side_mastery>(side, "mastery");   // its panel opens the mastery window
            Children(mastery);
            mastery.Panel.AddComponent<Button>().onClick.AddListener(() => ui.ins.window.Open("mastery"));
            var record = Add<ui_side_record>(side, "record");
            // the notices the bar shows by its rules: the legend, shop and record buttons; quest, event and share open theirs
            var tabs = Get<ui_global_tab>("ui/tab_bottom");   // its pages: 0 quests, 1 ranks, 2 records
            record.gameObject.AddComponent<Button>().onClick.AddListener(() => tabs.Open_Page(2));
            notice.button_legend = legend.gameObject;
            notice.button_shop = Engine.Find("ui/side_shop");
            notice.button_record = record.gameObject;
            notice.button_quest = Add<Button>(notice.gameObject, "button_quest").gameObject;
            notice.button_quest.GetComponent<Button>().onClick.AddListener(() => tabs.Open_Page(0));
            notice.button_event = Add<Button>(notice.gameObject, "button_event").gameObject;
            notice.button_event.GetComponent<Button>().onClick.AddListener(() => ui.ins.window.Open("events"));
            notice.button_share = Add<Button>(notice.gameObject, "button_share").gameObject;
            notice.button_share.GetComponent<Button>().onClick.AddListener(() => ui.ins.window.Open("share"));
            Add<Button>(side, "button_skin").onClick.AddListener(() => ui.ins.window.Open("win_skin"));
            Add<Button>(side, "button_autoMove").onClick.AddListener(() => ui.ins.window.Open("win_autoMove"));
            var right = Add<ui_side_right>(side, "right");
            right.gameObject.AddComponent<Button>().onClick.AddListener(right.OnOff);
            var sonar = Add<ui_side_sonar>(side, "sonar");
            sonar.button = Add<ui_button>(sonar.gameObject, "button");
            sonar.button.OnClick = new UnityEngine.Events.UnityEvent();
            sonar.button.OnClick.AddListener(sonar.OnClick);
            sonar.canvasGroup = sonar.gameObject.AddComponent<CanvasGroup>();
            Add<ui_side_special_003>(side, "special_003").place_special_003 = Resources.Load<data_place_element>("SO/place/place_special_003");
            Add<ui_side_questgroup_temp>(side, "questgroup");
            var help = Add<ui_tutorial>(side, "tutorial");
            help.tutorial = Resources.Load<data_tutorial_element>("SO/tutorial/tutorial_move");
            help.gameObject.AddComponent<Button>().onClick.AddListener(help.OnClick);

            // the warning's text and buttons on its panel: yes runs its action, no closes it
            var warning = Get<ui_warning>("ui/warning");
            var yes = Add<Button>(warning.Panel, "button_yes");
            yes.onClick.AddListener(warning.Click_Yes);
            warning.button_no.AddComponent<Button>().onClick.AddListener(warning.Close);
            Under(warning.Panel, warning.text_info, warning.button_no);
            Under(yes.gameObject, warning.text_yes);
            Under(warning.button_no, warning.text_no);

            // the alert and the infinite popup's reward cells fade their own canvas groups, not the whole UI's
            var alert = Get<ui_alert>("ui/alert");
            alert.myCanvas = alert.gameObject.AddComponent<CanvasGroup>();
            var rewardCell = Get<ui_popup_infinite_reward_cell>("ui/popup/infinite/pool_prefab");
            rewardCell.canvasGroup = rewardCell.gameObject.AddComponent<CanvasGroup>();

            // reward icons fly from a pool to their counters; damage numbers drift up and fade
            var effect = Get<ui_effect>("ui/effect");
            effect.pool_max = 10; effect.play_max = 5;
            effect.pos_gem.position = new Vector3(300, 600, 0);
            effect.pos_gold.position = new Vector3(200, 600, 0);
            var dmg = Get<ui_fishDmg>("ui/fishDmg");
            dmg.max = 10; dmg.time = 1f; dmg.power_ver = 2; dmg.power_ver_max = 1; dmg.power_hor = 1;

            // the cutscene's fade panel; the credit window's roll of credit images (P plays it)
            Engine.Find("ui/loading/Panel_Fader").AddComponent<Image>();
            Engine.Find("ui/loading/Panel_Fader").SetActive(false);
            var roll = Add<GarlicCreditController>(Engine.Find("ui/window/credit"), "roll");
            roll.creditImages = new RawImage[2];
            for (int i = 0; i < roll.creditImages.Length; i++)
            {
                roll.creditImages[i] = Add<RawImage>(roll.gameObject, "image_" + i);
                roll.creditImages[i].gameObject.AddComponent<GarlicUIImageFader>();
                roll.creditImages[i].gameObject.SetActive(false);
            }

            // the godmod panel (it removes itself outside god mode): sliders, the rank input, the simulator's level inputs
            var god = Add<ui_godmod>(u, "godmod");
            god.obj_parent = new GameObject("obj_parent");
            god.obj_parent.transform.SetParent(god.transform, false);
            god.slider_time = Add<Slider>(god.obj_parent, "slider_time");
            god.slider_time.onValueChanged.AddListener(v => god.Slider_Time());
            god.slider_speed = Add<Slider>(god.obj_parent, "slider_speed");
            god.slider_speed.onValueChanged.AddListener(v => god.Slider_Speed());
            god.slider_haste = Add<Slider>(god.obj_parent, "slider_haste");
            god.slider_haste.onValueChanged.AddListener(v => god.Slider_Haste());
            var simulator = Add<ui_godmod_simulator>(god.obj_parent, "simulator");
            var inputs = new List<string> { "input_lv", "input_rod", "input_pet", "input_turret_0", "input_turret_1", "input_turret_2", "input_turret_3" };
            foreach (var e in Resources.LoadAll<data_enhance_element>("SO/enhance")) inputs.Add("input_" + e.name);
            foreach (var pl in Resources.LoadAll<data_place_element>("SO/place")) if (pl.type == data_place.Type.monument) inputs.Add("input_" + pl.name);
            foreach (var name in inputs) Add<InputField>(simulator.gameObject, name);
            simulator.gameObject.AddComponent<Button>().onClick.AddListener(simulator.Click_Submit);
        }

        // Settings, chat and the other add-ons: the settings window and its controls, the fonts, the mixer's groups,
        // the chat preview, the chat window's room buttons and cells, the block list, the bottom tabs; GC saves.
        static void WireAddons()
        {
            var u = Engine.Find("ui");
            var s = Get<addon_setting>("addon/setting");
            var w = Add<ui_win_setting>(Engine.Find("ui/window"), "win_setting");
            Children(w);
            Add<Button>(u, "button_setting").onClick.AddListener(() => w.gameObject.SetActive(true));
            Add<Button>(w.gameObject, "button_coupon").onClick.AddListener(() => ui.ins.window.Open("win_coupon"));
            Add<Button>(w.gameObject, "button_tutorial").onClick.AddListener(() => ui.ins.window.Open("win_tutorial"));
            Add<Button>(w.gameObject, "button_credit").onClick.AddListener(() => ui.ins.window.Open("credit"));
            var savedata = Add<ui_button_savedata>(w.gameObject, "button_savedata");   // the cloud-save window (the tester's in tester builds)
            savedata.gameObject.AddComponent<Button>().onClick.AddListener(savedata.OnClick);
            System.Action<Button, UnityEngine.Events.UnityAction> on = (b, a) => { b.onClick.AddListener(a); b.onClick.AddListener(w.Refreshser); };
            on(w.button_fps_min, () => s.fps = 15); on(w.button_fps_mid, () => s.fps = 30); on(w.button_fps_max, () => s.fps = 60);
            on(w.button_res_min, () => s.resolution = 2); on(w.button_res_mid, () => s.resolution = 1); on(w.button_res_max, () => s.resolution = 0);
            on(w.button_quality_low, () => s.Set_Water((int)anim_water.Quality.low)); on(w.button_quality_high, () => s.Set_Water((int)anim_water.Quality.high));
            var langs = new[] { w.button_lang_en, w.button_lang_kr, w.button_lang_jp, w.button_lang_ch, w.button_lang_tw };
            var popups = new[] { w.button_popup_0, w.button_popup_1, w.button_popup_2 };
            var tips = new[] { w.button_tip_0, w.button_tip_1, w.button_tip_2 };
            for (int i = 0; i < langs.Length; i++)
            {
                int n = i;
                on(langs[n], () => s.Set_Language(n));
                if (n < 3) { on(popups[n], () => s.Set_Popup(n)); on(tips[n], () => s.tip = n); }
            }
            var toggles = new Dictionary<Toggle, UnityEngine.Events.UnityAction> {
                { w.toggle_itemeffect, w.toggle_changed_itemeffect }, { w.toggle_skilleffect, w.toggle_changed_skilleffect },
                { w.toggle_vibrate, w.toggle_changed_vibrate }, { w.toggle_push, w.toggle_changed_push }, { w.toggle_mute, w.toggle_changed_mute },
                { w.toggle_sound_sonar, w.toggle_changed_sound_sonar }, { w.toggle_damage, w.toggle_changed_damage },
                { w.toggle_fastupgrade, w.toggle_changed_fastupgrade }, { w.toggle_autosave, w.toggle_changed_autosave } };
            foreach (var t in toggles) { var a = t.Value; t.Key.onValueChanged.AddListener(v => a()); }
            var sliders = new[] { w.slider_volume_ambient, w.slider_volume_bgm, w.slider_volume_sfx };
            for (int i = 0; i < sliders.Length; i++)
            {
                var volume = sliders[i].gameObject.AddComponent<ui_win_setting_volume>();
                volume.group = (sound.group_type)i;
                sliders[i].onValueChanged.AddListener(v => volume.Change_volume());
            }
            w.gameObject.SetActive(false);
            var fonts = Get<addon_fontchanger>("addon/font_changer");
            fonts.arial = Resources.Load<Font>("Font/arial");
            fonts.nanumgothic = Resources.Load<Font>("Font/nanumgothic");
            var snd = Get<sound>("sound");
            snd.group_ambient = new AudioMixerGroup { name = "ambient" };
            snd.group_bgm = new AudioMixerGroup { name = "bgm" };
            snd.group_sfx = new AudioMixerGroup { name = "sfx" };
            snd.ambient.outputAudioMixerGroup = snd.ambient_move.outputAudioMixerGroup = snd.group_ambient;
            snd.sfx.outputAudioMixerGroup = snd.group_sfx;
            snd.ambient.clip = Resources.Load<AudioClip>("Res/sound/ambient");
            snd.ambient_move.clip = Resources.Load<AudioClip>("Res/sound/ambient_move");
            Get<addon_gc>("addon/gc").memoryLogger = null;

            // chat: the preview opens the window; room buttons; message and blocked-user cells
            Get<addon_sendbird>("addon/sendbird").list_message_max = 50;
            var preview = Add<ui_sendbird>(u, "sendbird");
            preview.gameObject.AddComponent<Button>().onClick.AddListener(preview.Open_Window);
            var chat = Get<ui_win_sendbird>("ui/window/sendbird_global");
            chat.button_qna.OnClick.AddListener(() => chat.Submit_Login("#QNA"));
            chat.button_default.OnClick.AddListener(() => chat.Submit_Login("default"));
            chat.button_anime.OnClick.AddListener(() => chat.Submit_Login("anime"));
            Add<Button>(chat.gameObject, "button_send").onClick.AddListener(chat.Submit_Message);
            var chatCell = Template<ui_win_sendbird_cell>("ui/window/sendbird_global/cell_prefab");
            chatCell.button_ban = Add<Button>(chatCell.gameObject, "button_ban").gameObject;
            chatCell.button_ban.GetComponent<Button>().onClick.AddListener(chatCell.Click_Ban);   // a clone's button bans its own sender
            var block = Add<ui_win_sendbird_block>(chat.gameObject, "block");
            var blockCell = Template<ui_win_sendbird_block_cell>(block.gameObject, "cell_prefab");
            block.cell_prefab = blockCell.gameObject;
            blockCell.button_ban = Add<Button>(blockCell.gameObject, "button_ban").gameObject;
            blockCell.button_ban.GetComponent<Button>().onClick.AddListener(blockCell.Click_UnBan);

            // the bottom tabs: a button per page (quests, ranks, records) opens and closes it
            var tabs = Get<ui_global_tab>("ui/tab_bottom");
            tabs.allowSwitchOff = true;
            foreach (Transform page in tabs.parent_page)
            {
                int n = page.GetSiblingIndex();
                OnClick(Add<ui_button_selectable>(tabs.parent_button.gameObject, page.name.Replace("win_", "tab_")), () => tabs.Open_Page(n));
            }
        }

        // A child for each of script c's own object fields, as the load rule makes them, made now so their events can be wired.
        static void Children(MonoBehaviour c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                {
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(c.transform, false);
                    f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)go : go.AddComponent(f.FieldType));
                }
        }

        // A ui_button's event (the load rule leaves it empty), calling a.
        static void OnClick(ui_button b, UnityEngine.Events.UnityAction a)
        {
            b.OnClick = new UnityEngine.Events.UnityEvent();
            b.OnClick.AddListener(a);
        }

        // Parts (objects or components) moved under the panel that shows and hides them.
        static void Under(GameObject panel, params object[] parts)
        {
            foreach (var p in parts) (p is GameObject g ? g.transform : ((Component)p).transform).SetParent(panel.transform, false);
        }

        // The script T on the object at path.
        static T Get<T>(string path) where T : Component
        {
            return Engine.Find(path).GetComponent<T>();
        }

        // Skins, shop, events, share: the windows the side buttons open, their tabs, cells and inspector values.
        static void WireShop(GameObject win)
        {
            // the skin window: a tab per skin type (Set_Type), cells cloned from its template
            var skinWin = Add<ui_win_skin>(win, "win_skin");
            foreach (data_skin.Type type in System.Enum.GetValues(typeof(data_skin.Type)))
            {
                var tab = Add<Button>(skinWin.gameObject, "button_" + type);
                tab.gameObject.AddComponent<CanvasGroup>();
                int n = (int)type;
                tab.onClick.AddListener(() => skinWin.Set_Type(n));
                skinWin.buttons.Add(tab);
            }
            var skinCell = Template<ui_win_skin_cell>(skinWin.gameObject, "cell_prefab");
            skinWin.cell_prefab = skinCell.gameObject;
            skinCell.canvasGroup = skinCell.gameObject.AddComponent<CanvasGroup>();
            skinCell.gameObject.AddComponent<Button>().onClick.AddListener(skinCell.OnClick);   // a clone's button shows its own skin
            skinWin.cell_parent_canvas = Add<CanvasGroup>(skinWin.gameObject, "cell_parent");
            skinWin.cell_parent = skinWin.cell_parent_canvas.transform;
            skinCell.icon_rank = new[] { Add<Image>(skinCell.gameObject, "rank_0"), Add<Image>(skinCell.gameObject, "rank_1"), Add<Image>(skinCell.gameObject, "rank_2") };
            // the skin rank window's filter: off lists the cheapest skin of each type
            var skinrank = Engine.Find("ui/window/win_skinrank").GetComponent<ui_win_skinrank>();
            skinrank.toggle_filter = Add<Toggle>(skinrank.gameObject, "toggle_filter");
            skinrank.toggle_filter.isOn = false;
            skinrank.toggle_filter.onValueChanged.AddListener(on => skinrank.Click_toggle_filter());

            // the shop (opened by the side button): a cell per product on sale, the special shop, the ads offer, a buff;
            // the starter and potion products were replaced in 1.30 (player_refiner mails for them) and are kept for old saves only
            var shop = Engine.Find("ui/window/shop");
            foreach (var product in Resources.LoadAll<data_iap_element>("SO/iap"))
            {
                if (product.name.StartsWith("iap_starter_") || product.name.StartsWith("iap_potion_")) continue;
                var go = Add<ui_button>(shop, "cell_" + product.name).gameObject;
                var shopCell = go.AddComponent<ui_win_shop_cell>();
                shopCell.product = product;
                shopCell.rewards = new List<ui_win_shop_cell.Reward_UI> { new ui_win_shop_cell.Reward_UI { img = Add<Image>(go, "reward_img"), text = Add<Text>(go, "reward_text") } };
            }
            var special = Add<ui_win_shop_special>(shop, "special");
            special.button_store_skins = new List<ui_win_shop_special_skin>();
            // the store block (hidden with nothing to offer): its cells, the diamonds owned and the refill time
            special.obj_store = new GameObject("obj_store");
            special.obj_store.transform.SetParent(special.transform, false);
            special.text_diamond = Add<Text>(special.obj_store, "text_diamond");
            special.text_store_refill = Add<Text>(special.obj_store, "text_store_refill");
            for (int i = 0; i < player_www.STORE_NUM; i++)
            {
                var storeSkin = Add<ui_win_shop_special_skin>(special.obj_store, "store_" + i);
                storeSkin.list_img_ranks = new List<Image> { Add<Image>(storeSkin.gameObject, "rank_0"), Add<Image>(storeSkin.gameObject, "rank_1"), Add<Image>(storeSkin.gameObject, "rank_2") };
                storeSkin.button = Add<ui_button>(storeSkin.gameObject, "button");
                storeSkin.button.OnClick = new UnityEngine.Events.UnityEvent();
                storeSkin.button.OnClick.AddListener(storeSkin.Click);
                special.button_store_skins.Add(storeSkin);
            }
            special.button_daily = Add<ui_button>(special.gameObject, "button_daily");
            special.button_daily.OnClick = new UnityEngine.Events.UnityEvent();
            special.button_daily.OnClick.AddListener(special.Click_Daily_Reward);
            special.button_daily_vip = Add<ui_button>(special.gameObject, "button_daily_vip");
            special.button_daily_vip.OnClick = new UnityEngine.Events.UnityEvent();
            special.button_daily_vip.OnClick.AddListener(special.Click_Daily_Reward_Vip);
            // the VIP skins: the next one is taken from its panel once enough daily VIP rewards were claimed
            var vip = Add<ui_win_shop_special_vip_skin>(special.gameObject, "vip_skin");
            vip.button = Add<Button>(vip.gameObject, "panel");
            vip.button.onClick.AddListener(vip.Click);
            vip.panel = vip.button.gameObject;
            vip.text_daily_done = Add<Text>(vip.panel, "text_daily_done");
            vip.img_skin = Add<Image>(vip.panel, "img_skin");
            vip.obj_own = new GameObject("obj_own");
            vip.obj_own.transform.SetParent(vip.panel.transform, false);
            vip.obj_need = new GameObject("obj_need");
            vip.obj_need.transform.SetParent(vip.panel.transform, false);
            vip.text_needDate = Add<Text>(vip.obj_need, "text_needDate");
            vip.skins = new List<ui_win_shop_special_vip_skin.vip_skin> {
                new ui_win_shop_special_vip_skin.vip_skin { need_days = 1, skin = Resources.Load<data_skin_element>("SO/skin/skin_inven_001") },
                new ui_win_shop_special_vip_skin.vip_skin { need_days = 2, skin = Resources.Load<data_skin_element>("SO/skin/skin_rod_001") } };
            OnClick(Add<ui_button>(special.gameObject, "button_vip"), special.Click_Iap_Vip);   // buys VIP through the store
            Add<ui_win_shop_removeAds>(shop, "removeAds");
            var buff = Add<ui_win_shop_special_buff>(shop, "buff");
            buff.time_buff = 3600d;
            buff.price = new CurNumPair(Resources.Load<data_currency_element>("SO/currency/cur_diamond"), 10d);
            var sideShop = Add<ui_side_shop>(Engine.Find("ui"), "side_shop");
            sideShop.gameObject.AddComponent<Button>().onClick.AddListener(sideShop.OnClick);

            // the daily rewards of the special shop
            var www = Get<player_www>("player/www");
            www.reward_daily = new List<CurNumPair> { new CurNumPair(Resources.Load<data_currency_element>("SO/currency/cur_diamond"), 5d) };
            www.reward_daily_vip = new List<CurNumPair> { new CurNumPair(Resources.Load<data_currency_element>("SO/currency/cur_gem"), 20d) };

            Add<ui_win_events>(win, "events");
            var share = Add<ui_win_share>(win, "share");   // share and credit: their twitter and facebook buttons
            Children(share);
            OnClick(share.button_twitter, share.Onclick_Twitter);
            OnClick(share.button_facebook, share.Onclick_Facebook);
            var credit = Add<ui_win_credit>(win, "credit");
            Children(credit);
            OnClick(credit.button_twitter, credit.OnClick_Twitter);
            OnClick(credit.button_facebook, credit.OnClick_Facebook);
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
