// Stand-in for the Facebook SDK (Facebook.Unity): Init completes at once and app events are recorded, nothing is sent.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public class AppEvent
    {
        public string name;
        public float? valueToSum;
        public string currency;
        public Dictionary<string, object> parameters;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static readonly List<AppEvent> events = new List<AppEvent>();
        public static IList<AppEvent> LoggedEvents { get { return events.AsReadOnly(); } }

        /// <summary>
        /// onHideUnity is never called here, whereas the SDK calls it when its dialogs cover or
        /// uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            Record("fb_mobile_activate_app", null, null, null);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record(logEvent, valueToSum, null, parameters);
        }

        /// <summary>
        /// A null currency is recorded as null; the SDK's LogPurchase sends USD in that case.
        /// </summary>
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record("fb_mobile_purchase", logPurchase, currency, parameters);
        }

        // Like the SDK, nothing is logged before Init.
        static void Record(string name, float? value, string currency, Dictionary<string, object> parameters)
        {
            if (!IsInitialized)
                return;
            events.Add(new AppEvent
            {
                name = name,
                valueToSum = value,
                currency = currency,
                parameters = parameters == null ? null : new Dictionary<string, object>(parameters)
            });
        }
    }
}
