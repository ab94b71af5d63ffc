/*
 * Holds the player's stored flags and social id, loading and saving them under "setting" in the
 * player JSON and hiding the ad on Initiate, all through Refresher events. Each Set_ method flips
 * its flag once and runs its side effect only on that first change, so later calls do nothing.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class player_setting : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
        Refresher.Initiate.AddListener(Refresh_Init);
    }

    public ObscuredString gpgs_id { get; private set; }
    public ObscuredBool removeAd { get; private set; }
    public ObscuredBool reviewed { get; private set; }
    public ObscuredBool godmod { get; private set; }

    private void Load()
    {
        // Each field is reset to its default before it is read, so a missing key gives an empty id
        // or false.
        gpgs_id = string.Empty;
        if (player.ins.json["setting"]["gpgs_id"] != null)
            gpgs_id = player.ins.json["setting"]["gpgs_id"].Value;
        removeAd = false;
        if (player.ins.json["setting"]["removeAd"] != null)
            removeAd = player.ins.json["setting"]["removeAd"].AsBool;
        reviewed = false;
        if (player.ins.json["setting"]["reviewed"] != null)
            reviewed = player.ins.json["setting"]["reviewed"].AsBool;
        godmod = false;
        if (player.ins.json["setting"]["godmod"] != null)
            godmod = player.ins.json["setting"]["godmod"].AsBool;

        reward_twitter = false;
        if (player.ins.json["setting"]["reward_twitter"] != null)
            reward_twitter = player.ins.json["setting"]["reward_twitter"].AsBool;
        reward_facebook = false;
        if (player.ins.json["setting"]["reward_facebook"] != null)
            reward_facebook = player.ins.json["setting"]["reward_facebook"].AsBool;
    }

    private void Save()
    {
        // The id is written only when it is non-empty; the flags are written every time.
        if (!string.IsNullOrEmpty(gpgs_id))
            player.ins.json["setting"]["gpgs_id"] = gpgs_id.ToString();

        player.ins.json["setting"]["removeAd"].AsBool = removeAd;
        player.ins.json["setting"]["reviewed"].AsBool = reviewed;
        player.ins.json["setting"]["godmod"].AsBool = godmod;
        player.ins.json["setting"]["reward_facebook"].AsBool = reward_facebook;
        player.ins.json["setting"]["reward_twitter"].AsBool = reward_twitter;
    }

    private void Refresh_Init()
    {
        Set_Admob();
    }

    /// <summary>
    /// Hides the banner through the admob addon; it runs on Initiate and when removeAd is first
    /// set.
    /// </summary>
    public void Set_Admob()
    {
        addon.ins.admob.Hide();
    }

    public bool Check_GPGS_id(string id)
    {
        // When no id is stored, the current social id is taken and kept, so the first check binds
        // it and later checks compare against that stored value.
        if (string.IsNullOrEmpty(gpgs_id))
            gpgs_id = addon.ins.social.id;

        return id == gpgs_id;

    }

    public void Set_RemoveAD()
    {

        if (!removeAd)
        {
            removeAd = true;
            Set_Admob();
        }
    }

    public void Set_Reviewed()
    {
        if (!reviewed)
        {
            reviewed = true;
            // The market page opens only on the first call, when reviewed turns true.
            addon.ins.url.Open_Market();
        }
    }

    public void Set_Godmod()
    {
        if (!godmod)
        {
            godmod = true;
            ui.ins.alert.alert("alert_godmod", true);
        }
    }

    /// <summary>
    /// These public fields are set from outside and are saved with the other flags.
    /// </summary>
    public ObscuredBool reward_twitter;
    public ObscuredBool reward_facebook;

}
