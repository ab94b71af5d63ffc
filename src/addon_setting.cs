/*
 * Stores user settings as one JSON object cached in a static field and persisted to PlayerPrefs
 * under a single key. Each property reads its key with a default when absent and writes it back
 * through its setter, and most setters also apply the value at once to the screen, frame rate,
 * audio, font or water quality. Start assigns every applied setting to itself so stored or default
 * values take effect on launch, and only then allows Save on pause or quit. A UI refresh listener
 * lowers the frame rate while the camera is in its hide-all screensaver mode.
 */
using SimpleJSON_Ex;
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class addon_setting : MonoBehaviour {
    private const string PRF_KEY = "addon_setting";

    // PlayerPrefs에 넣으면됨.
    private static JSONNode _json;

    /// <summary>
    /// Creates and saves a new GUID the first time it is read and returns the stored one after
    /// that.
    /// </summary>
    public string GUID_ID {
        get {
            if ( string.IsNullOrEmpty(PlayerPrefs.GetString("GUID_ID")) == true ) {
                string guid_id = System.Guid.NewGuid().ToString();
                PlayerPrefs.SetString("GUID_ID", guid_id);
                PlayerPrefs.Save();
                return guid_id;
            } else {
                return PlayerPrefs.GetString("GUID_ID");
            }
        }
    }

    public enum PopupType {
        off,
        all,
        half,
    }

    /// <summary>
    /// Parsed once from PlayerPrefs on first use and then shared by every instance; an empty or
    /// missing string starts an empty object.
    /// </summary>
    private static JSONNode json {
        get {
            if (_json == null) {
                string str = PlayerPrefs.GetString(PRF_KEY, string.Empty);
                _json = new JSONClass();
                if (string.IsNullOrEmpty(str) == false) {
                    _json = JSONNode.Parse(str);
                }
            }

            return _json;
        }
    }
    private bool isLoaded = false;
    private Rect default_resolution = new Rect();

    private void Awake() {
        // -1 keeps the screen from dimming while the app runs.
        Screen.sleepTimeout = -1;

        // The screen size at wake-up is the base that the resolution setter divides, so later
        // changes scale from it rather than from an already reduced size.
        default_resolution.width = Screen.width;
        default_resolution.height = Screen.height;

        Refresher.UI.AddListener(Refresh_UI);
    }

    private void Start() {
        // Each self-assignment runs the setter, which applies the stored value, or the default if
        // none is stored, and writes it into the JSON.
        language = language;
        resolution = resolution;
        fps = fps;
        vibrate = vibrate;
        mute = mute;
        tip = tip;
        water = water;        
        popup = popup;
        damage = damage;
        sound_sonar = sound_sonar;
        Set_volume(sound.group_type.ambient, Get_volume(sound.group_type.ambient));
        Set_volume(sound.group_type.bgm, Get_volume(sound.group_type.bgm));
        Set_volume(sound.group_type.sfx, Get_volume(sound.group_type.sfx));

        // Save runs only after this point, so a pause during startup does not store a half-applied
        // state.
        isLoaded = true;
    }

    private void Refresh_UI() {
        if ( cam.ins.mode_now == cam.mode.screensaver_hideAll ) {
            // In screensaver mode the rate is capped at 10, so a 30 fps setting runs at 10 while
            // 15 stays at 10 too.
            Application.targetFrameRate = Mathf.Min(10, fps);
        } else {
            Application.targetFrameRate = fps;
        }
    }

    private void OnApplicationQuit() {
        if (isLoaded == true) {
            Save();
        }
    }
    private void OnApplicationPause() {
        if (isLoaded == true) {
            Save();
        }
    }

    /// <summary>
    /// With nothing stored, the default follows the system language, with both Chinese and
    /// ChineseSimplified mapping to ch and anything unlisted to en.
    /// </summary>
    public static stringFormat.lang_type language {
        get {
            if (json["language"] != null) {
                return (stringFormat.lang_type)json["language"].AsInt;
            } else {
                switch (Application.systemLanguage) {
                    case SystemLanguage.Korean: return stringFormat.lang_type.kr;
                    case SystemLanguage.Japanese: return stringFormat.lang_type.jp;
                    case SystemLanguage.Chinese:
                    case SystemLanguage.ChineseSimplified: return stringFormat.lang_type.ch;
                    case SystemLanguage.ChineseTraditional: return stringFormat.lang_type.tw;
                    default: return stringFormat.lang_type.en;
                }
            }
        }

        set {
            json["language"].AsInt = (int)value;
            addon.ins.font_changer.set_font(value);
        }
    }
    public static string lang_type_string { get { return language.ToString(); } }
    /// <summary>
    /// Changing the language also drops any open chat session.
    /// </summary>
    public void Set_Language(int lang) {
        language = (stringFormat.lang_type)lang;

        if (addon.ins.sendbird.isConnected) {
            addon.ins.sendbird.Disconnect();
        }
    }

    public anim_water.Quality water {
        get {
            if (json["water"] != null) {
                return (anim_water.Quality)json["water"].AsInt;
            } else {
                // OpenGLES2 devices default to low water quality, every other graphics API to
                // high.
                switch ( SystemInfo.graphicsDeviceType ) {
                    case GraphicsDeviceType.OpenGLES2:
                        return anim_water.Quality.low;
                    default:
                        return anim_water.Quality.high;
                }
            }
        }

        set {
            anim.ins.water.Set_Quality(value);
            json["water"].AsInt = (int)value;
        }
    }
    public void Set_Water(int water) {
        this.water = (anim_water.Quality)water;
    }

    public int resolution {
        get {
            if (json["resolution"] != null) {
                return json["resolution"].AsInt;
            } else {
                return 0;
            }
        }

        // Level 0 to 2 halves the size per step, so a 1920x1080 base gives 960x540 at 1 and
        // 480x270 at 2, always fullscreen.
        set {
            int tmp = Mathf.Clamp(value, 0, 2);
            Screen.SetResolution(Mathf.FloorToInt(default_resolution.width / Mathf.Pow(2, tmp)), Mathf.FloorToInt(default_resolution.height / Mathf.Pow(2, tmp)), true);
            json["resolution"].AsInt = tmp;
        }
    }
    public int fps {
        get {
            if (json["fps"] != null) {
                // Stored values are clamped on read as well, so a stored 120 is returned as 60;
                // the default is 30.
                return Mathf.Clamp(json["fps"].AsInt, 15, 60);
            } else {
                return 30;
            }
        }
        set {
            int tmp = Mathf.Clamp(value, 15, 60);
            json["fps"].AsInt = tmp;

            Application.targetFrameRate = tmp;
        }
    }

    public bool item_effect {
        get {
            return json["item_effect"] != null ? json["item_effect"].AsBool : true;
        }
        set {
            json["item_effect"].AsBool = value;
        }
    }
    public bool skill_effect {
        get {
            return json["skill_effect"] != null ? json["skill_effect"].AsBool : true;
        }
        set {
            json["skill_effect"].AsBool = value;
        }
    }

    public bool vibrate {
        get {
            return json["vibrate"] != null ? json["vibrate"].AsBool : true;
        }
        set {
            json["vibrate"].AsBool = value;
        }
    }

    public bool mute {
        get {
            return json["mute"] != null ? json["mute"].AsBool : false;
        }
        set {
            json["mute"].AsBool = value;
            // Muting sets the global listener volume to 0 and unmuting restores it to 1.
            AudioListener.volume = value ? 0 : 1;
        }
    }

    public bool autosave {
        get {
            return json["autosave"] != null ? json["autosave"].AsBool : true;
        }
        set {
            json["autosave"].AsBool = value;
        }
    }
    public bool fast_upgrade {
        get {
            return json["fast_upgrade"] != null ? json["fast_upgrade"].AsBool : false;
        }
        set {
            json["fast_upgrade"].AsBool = value;
        }
    }
    public int tip {
        get {
            if (json["tip"] != null) {
                return json["tip"].AsInt;
            } else {
                return 1;
            }
        }
        set {
            // The value is kept between 0 and 2; the default when absent is 1.
            json["tip"].AsInt = Mathf.Clamp(value, 0, 2);
        }
    }
    public PopupType popup {
        get {
            if ( json["popup"] != null ) {
                bool tmp;
                // A stored value that parses as a boolean maps true to all and false to half;
                // otherwise it is read as the enum's int. The setter always writes an int.
                if ( bool.TryParse(json["popup"].Value, out tmp)) {
                    return json["popup"].AsBool ? PopupType.all : PopupType.half;
                } else {
                    return (PopupType)json["popup"].AsInt;
                }
            } else {
                return PopupType.all;
            }
        }
        set {
            json["popup"].AsInt = (int)value;
        }
    }
    public void Set_Popup(int no) {
        popup = (PopupType)no;
    }

    public bool damage {
        get {
            return json["damage"] != null ? json["damage"].AsBool : true;
        }
        set {
            json["damage"].AsBool = value;
        }
    }
    public bool sound_sonar {
        get {
            return json["sound_sonar"] != null ? json["sound_sonar"].AsBool : true;
        }
        set {
            json["sound_sonar"].AsBool = value;
        }
    }

    public float Get_volume(sound.group_type type) {
        // Volumes sit in an array under "volume" indexed by the group type's int, defaulting to 1
        // when absent.
        return (json["volume"][(int)type] != null) ? json["volume"][(int)type].AsFloat : 1f;
    }
    public void Set_volume(sound.group_type type, float volume) {
        // Clamped to 0 to 1 before it is stored and passed to the sound group.
        volume = Mathf.Clamp01(volume);
        json["volume"][(int)type].AsFloat = volume;

        sound.ins.Set_Group_Volume(type, volume);
    }

    public void Vibrate_Play() {
        if (vibrate) {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Writes the whole cached object as one string and flushes PlayerPrefs to disk.
    /// </summary>
    private void Save() {
        string str = json.ToString();

        PlayerPrefs.SetString(PRF_KEY, str);
        PlayerPrefs.Save();
    }
}
