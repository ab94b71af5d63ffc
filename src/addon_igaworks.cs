/*
 * Wraps the IGAWorks plugin: the MonoBehaviour forwards Awake, Initialize, pause changes, push
 * toggling and popup requests to a platform worker. addon_igaworks_base supplies no-op virtuals,
 * so each platform class overrides only what it supports. Worker is created as the Android
 * implementation. The push setting is kept in PlayerPrefs and also sent to the worker whenever it
 * changes.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class addon_igaworks : MonoBehaviour {

    public const string POPUP_KEY = "test_adrift";
    const string PUSH_ENABLED_PRF = "addon_igaworks_push";

    /// <summary>
    /// Pause events are forwarded only after Initialize, so session calls never come before the
    /// plugin has been started.
    /// </summary>
    bool initialized;

    addon_igaworks_base Worker = new addon_igaworks_android();

    private void Awake()
    {
        Worker.Awake();
    }

    public void Initialize()
    {
        Worker.Initialize(push_enabled);
        initialized = true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!initialized) return;

        Worker.OnApplicationPause(pauseStatus);
    }

    public void LiveOpsPopupGetPopupsResponded()
    {
        if (Worker is addon_igaworks_ios)
            ((addon_igaworks_ios)Worker).LiveOpsPopupGetPopupsResponded();
    }

    public void Set_Push()
    {
        push_enabled = !push_enabled;
    }

    /// <summary>
    /// Stored inverted, where 0 means enabled and 1 disabled; a missing key is written as 0, so
    /// push defaults to on.
    /// </summary>
    public bool push_enabled
    {
        get
        {
            if (!PlayerPrefs.HasKey(PUSH_ENABLED_PRF))
            {
                PlayerPrefs.SetInt(PUSH_ENABLED_PRF, 0);
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetInt(PUSH_ENABLED_PRF) == 0 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(PUSH_ENABLED_PRF, value ? 0 : 1);
            PlayerPrefs.Save();

            Worker.Set_PushState(value);
        }
    }

    public void Popup()
    {
        Worker.Show_Popup();
    }

    public void Godmod_Popup()
    {
        Popup();
    }
}

public class addon_igaworks_base
{
    public virtual void Awake() { }
    public virtual void Initialize(bool push_enabled) { }
    public virtual void OnApplicationPause(bool pauseStatus) { }
    public virtual void Set_PushState(bool push_enabled) { }
    public virtual void Show_Popup() { }
}

public class addon_igaworks_android : addon_igaworks_base
{
    public override void Awake()
    {
        IgaworksUnityPluginAOS.InitPlugin();
    }


    /// <summary>
    /// Starts the application, sets the user id and initializes LiveOps before the session starts
    /// and push is set; the popup handler shows POPUP_KEY whatever the success flag is.
    /// </summary>
    public override void Initialize(bool push_enabled)
    {
        IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityPluginAOS.Common.setUserId(addon.ins.setting.GUID_ID);

        IgaworksUnityPluginAOS.LiveOps.initialize();
        IgaworksUnityPluginAOS.LiveOps.setNotificationIconName("ic_white");
        IgaworksUnityPluginAOS.OnRequestPopupResource += (success) =>
        {
            IgaworksUnityPluginAOS.LiveOps.showPopUp(addon_igaworks.POPUP_KEY);
        };

        IgaworksUnityPluginAOS.Common.startSession();
        IgaworksUnityPluginAOS.LiveOps.enableService(push_enabled);
    }

    /// <summary>
    /// Pausing ends the analytics session; resuming starts a new one and resumes LiveOps.
    /// </summary>
    public override void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            MyDebug.Log("endSession");
            IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            MyDebug.Log("startSession");
            IgaworksUnityPluginAOS.Common.startSession();
            IgaworksUnityPluginAOS.LiveOps.resume();
        }
    }

    public override void Set_PushState(bool push_enabled)
    {
        IgaworksUnityPluginAOS.LiveOps.enableService(push_enabled);
    }

    /// <summary>
    /// Only requests the popup resource; the popup appears when the OnRequestPopupResource handler
    /// set in Initialize fires.
    /// </summary>
    public override void Show_Popup()
    {
        IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
    }
}

public class addon_igaworks_ios : addon_igaworks_base
{
    /// <summary>
    /// Sets up the core and LiveOps plugins with the callback handler name Addon, then applies the
    /// stored push state.
    /// </summary>
    public override void Initialize(bool push_enabled)
    {
        MyDebug.Log("IGAW:Initialize");

        IgaworksCorePluginIOS.IgaworksCoreWithAppKey("YOUR_APP_KEY", "YOUR_HASH_KEY");
        IgaworksCorePluginIOS.SetCallbackHandler("Addon");
        IgaworksCorePluginIOS.SetLogLevel(2);
        IgaworksCorePluginIOS.SetIgaworksCoreDelegate();
        IgaworksCorePluginIOS.SetUserId(addon.ins.setting.GUID_ID);

        LiveOpsPluginIOS.LiveOpsSetCallbackHandler("Addon");
        LiveOpsPluginIOS.LiveOpsInitPush();
        Set_PushState(push_enabled);
    }

    public override void Set_PushState(bool push_enabled)
    {
        MyDebug.Log("IGAW:Set_PushState" + push_enabled);
        LiveOpsPluginIOS.LiveOpsSetRemotePushEnable(push_enabled);
    }

    public override void Show_Popup()
    {
        LiveOpsPluginIOS.LiveOpsPopupGetPopups();
    }

    /// <summary>
    /// Runs when the popup list response arrives and shows the popup under the same key as
    /// POPUP_KEY.
    /// </summary>
    public void LiveOpsPopupGetPopupsResponded()
    {
        MyDebug.Log("IGAW:LiveOpsPopupGetPopupsRespondedtest_adrift");
        LiveOpsPluginIOS.LiveOpsPopupShowPopups("test_adrift");
    }
}
