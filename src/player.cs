/*
 * Keeps one shared instance that links the player's subsystem components and saves or loads the
 * whole player state as a single JSON string in ObscuredPrefs. Save builds a fresh document,
 * invokes Refresher.Save and then adds version, save time and share state. Load reads the stored
 * string, migrates it with player_refiner.Refine and refuses saves from a newer build. It then
 * invokes the Refresher load, UI, skin and initiate events in that order. Saving runs
 * automatically on quit and on pause changes.
 */
using UnityEngine;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

public class player : MonoBehaviour
{
    private const string EMAIL_FOR_PAYMENTWALL = "emailForPaymentwall";

    /// <summary>
    /// Set by the first Awake; any later instance destroys its own component.
    /// </summary>
    public static player ins;

    public player_dimension dimension;
    public player_time time;
    public player_character character;
    public player_pet pet;
    public player_inven inven;
    public player_ship ship;
    public player_turret[] turret;
    public player_skin skin;
    public player_skill skill;
    public player_currency currency;
    public player_place place;
    public player_fish fish;
    public player_record record;
    public player_setting setting;
    public player_mastery mastery;
    public player_relic relic;
    public player_enhance enhance;
    public player_quest quest;
    public player_quest_group quest_group;
    public player_www www;
    public player_iap iap;
    public player_mail mail;
    public player_hidden hidden;
    public player_farm farm;
    public player_craft craft;
    public player_cutscene cutscene;

    public player_status status = new player_status();

    /// <summary>
    /// Save and Load each replace this with a fresh object before invoking their Refresher events.
    /// </summary>
    public JSONNode json = new JSONClass();

    public enum share_state { before_share, share_cancelled, shared };
    public share_state sharestate;

    public ObscuredBool isCheated;
    void Awake()
    {
        Awake_Ins();

        // Keys are set once in Awake. ObscuredPrefs encrypts with CryptoKey, so changing it keeps
        // earlier saves from being read back.
        ObscuredInt.SetNewCryptoKey(1568);
        ObscuredFloat.SetNewCryptoKey(37872);
        ObscuredBool.SetNewCryptoKey(127);
        ObscuredDouble.SetNewCryptoKey(4564282844865544);
        ObscuredVector2.SetNewCryptoKey(848264826);
        ObscuredString.SetNewCryptoKey("CRYPTO_KEY_PLACEHOLDER");
        ObscuredPrefs.CryptoKey = "CRYPTO_KEY_PLACEHOLDER";
    }

    void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// The pause flag is ignored, so saving happens both when pausing and when resuming.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Save();
    }

    void Awake_Ins()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    string player_data
    {
        get
        {
            // Tester builds use their own key, so test progress and normal progress stay apart.
            if (Main.ins.BuildOptions.TesterMod)
            {
                return "player_data_tester";
            }
            else
            {
                return "player_data";
            }
        }
    }

    public void Save()
    {
        // Blocks saving before a load, or after a save from a newer build was refused, which would
        // otherwise overwrite stored data with an empty json.
        if (isLoaded == false || isNewerVersion)
        {
            return;
        }

        if (isCheated)
        {
            return;
        }

        // The document is rebuilt from empty so keys from an earlier save do not linger. The fixed
        // keys below are written after the handlers, so their values win over any the handlers
        // set.
        json = new JSONClass();

        Refresher.Save.Invoke();

        json["version"].AsFloat = Main.ins.BuildOptions.Version;

        json["savetime"] = System.DateTime.Now.ToString();

        json["share_state"].AsInt = (int)sharestate;

        ObscuredPrefs.SetString(player_data, json.ToString());
        ObscuredPrefs.Save();
    }

    public static bool isLoaded { get; protected set; }
    bool isNewerVersion;

    public void Load()
    {
        json = new JSONClass();
        isNewerVersion = false;
        // An absent or empty save leaves json empty, so the handlers run on an empty document and
        // start fresh.
        string data_now = ObscuredPrefs.GetString(player_data);

        if (string.IsNullOrEmpty(data_now) == false)
        {
            json = player_refiner.Refine(data_now);

            // A save from a newer build is not loaded and not saved over, and the player is warned
            // instead of loading it.
            if (json["version"].AsFloat > Main.ins.BuildOptions.Version)
            {
                isNewerVersion = true;
                json = new JSONClass();
                Debug.Log("Version Error!");
                ui.ins.alert.alert("alert_version_error", true);
            }
        }

        // Saves without share_state fall back to before_share.
        if (json["share_state"] == null)
        {
            sharestate = share_state.before_share;
        }
        else
        {
            sharestate = (share_state)json["share_state"].AsInt;
        }

        // isLoaded is set only after the load handlers, so a Save triggered inside them returns
        // early. It is set before the UI and later events, which can therefore save.
        Refresher.Load.Invoke();

        isLoaded = true;

        Refresher.UI.Invoke();

        Refresher.Skin.Invoke();

        Refresher.Initiate.Invoke();

        if (ins.character.base_rank >= 2)
        {
            addon.ins.igaworks.Popup();
        }
    }

    public void Reset()
    {
        // Both keys are deleted whatever the build mode, and then the state is reloaded from
        // empty.
        ObscuredPrefs.DeleteKey("player_data");
        ObscuredPrefs.DeleteKey("player_data_tester");
        ObscuredPrefs.Save();
        Load();
        game.ins.Start_Game(false);
    }

    /// <summary>
    /// The string is stored before Load checks its version, so a rejected newer save remains
    /// stored, and the save guard keeps it from being overwritten.
    /// </summary>
    public void LoadCloud(string data)
    {
        ObscuredPrefs.SetString(player_data, data);
        ObscuredPrefs.Save();
        Load();
        game.ins.Start_Game(false);
    }

    public string loadEmail()
    {
        // Uses plain PlayerPrefs, not the encrypted store; an empty or missing value is returned
        // as null.
        string strEmail = PlayerPrefs.GetString(EMAIL_FOR_PAYMENTWALL, string.Empty);
        if (string.IsNullOrEmpty(strEmail))
        {
            return null;
        }

        return strEmail;
    }

    public void saveEmail(string strEmail)
    {
        PlayerPrefs.SetString(EMAIL_FOR_PAYMENTWALL, strEmail);
    }
}
