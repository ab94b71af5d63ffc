// Stand-in for the IGAWorks Android plug-in (IgaworksUnityAOS): sessions, user id, push and popup calls are kept here, no network.
using System;
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        /// <summary>
        /// Each call appends one entry; for example, setUserId("42") gives "setUserId 42" and
        /// enableService(true) gives "LiveOps.enableService True".
        /// </summary>
        static readonly List<string> calls = new List<string>();
        public static IList<string> Calls { get { return calls.AsReadOnly(); } }

        public static event Action<bool> OnRequestPopupResource;

        public static void InitPlugin()
        {
            calls.Add("InitPlugin");
        }

        public static class Common
        {
            public static void startApplication()
            {
                calls.Add("startApplication");
            }

            public static void setUserId(string id)
            {
                calls.Add("setUserId " + id);
            }

            public static void startSession()
            {
                calls.Add("startSession");
            }

            public static void endSession()
            {
                calls.Add("endSession");
            }
        }

        public static class LiveOps
        {
            public static bool initialized { get; private set; }
            public static bool serviceEnabled { get; private set; }

            public static void initialize()
            {
                initialized = true;
                calls.Add("LiveOps.initialize");
            }

            public static void setNotificationIconName(string name)
            {
                calls.Add("LiveOps.setNotificationIconName " + name);
            }

            public static void enableService(bool enable)
            {
                serviceEnabled = enable;
                calls.Add("LiveOps.enableService " + enable);
            }

            public static void resume()
            {
                calls.Add("LiveOps.resume");
            }

            // The popup resources are there at once; the answer goes to OnRequestPopupResource.
            public static void requestPopupResource()
            {
                // The event fires inside this call with the initialized flag as its answer, so a
                // request made before LiveOps.initialize reports false.
                calls.Add("LiveOps.requestPopupResource");
                if (OnRequestPopupResource != null)
                    OnRequestPopupResource(initialized);
            }

            public static void showPopUp(string spaceKey)
            {
                calls.Add("LiveOps.showPopUp " + spaceKey);
            }
        }
    }
}
