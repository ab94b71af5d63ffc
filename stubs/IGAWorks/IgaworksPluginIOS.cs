// Stand-in for the IGAWorks iOS plug-ins (IgaworksCorePluginIOS, LiveOpsPluginIOS): settings and requests are kept here, no network.

public static class IgaworksCorePluginIOS
{
    public static string appKey { get; private set; }
    public static string callbackHandler { get; private set; }
    public static int logLevel { get; private set; }
    public static bool delegateSet { get; private set; }
    public static string userId { get; private set; }

    /// <summary>
    /// hashKey is ignored here; the IGAWorks plug-in hands both keys to its native SDK.
    /// </summary>
    public static void IgaworksCoreWithAppKey(string appKey, string hashKey)
    {
        IgaworksCorePluginIOS.appKey = appKey;
    }

    public static void SetCallbackHandler(string gameObjectName)
    {
        callbackHandler = gameObjectName;
    }

    public static void SetLogLevel(int level)
    {
        logLevel = level;
    }

    public static void SetIgaworksCoreDelegate()
    {
        delegateSet = true;
    }

    public static void SetUserId(string id)
    {
        userId = id;
    }
}

public static class LiveOpsPluginIOS
{
    public static string callbackHandler { get; private set; }
    public static bool pushInitialized { get; private set; }
    public static bool remotePushEnabled { get; private set; }
    public static string lastPopup { get; private set; }

    public static void LiveOpsSetCallbackHandler(string gameObjectName)
    {
        callbackHandler = gameObjectName;
    }

    public static void LiveOpsInitPush()
    {
        pushInitialized = true;
    }

    public static void LiveOpsSetRemotePushEnable(bool enable)
    {
        remotePushEnabled = enable;
    }

    public static int popupRequests { get; private set; }

    public static void LiveOpsPopupGetPopups()
    {
        popupRequests++;
    }

    /// <summary>
    /// Only records the space key; unlike the plug-in, no popup appears.
    /// </summary>
    public static void LiveOpsPopupShowPopups(string spaceKey)
    {
        lastPopup = spaceKey;
    }
}
