// Stand-in for the interval/video ad manager the game names UnityEngine.UI.MyAdsManager: each ShowAds call is recorded.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public enum eMyAdsTypes { Interval, Video_GetReward1, INTERSTITIAL, eInterstitial }

    public class MyAdsManager
    {
        public struct ShownAd
        {
            public string placement;
        }

        static MyAdsManager instance;
        public static MyAdsManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new MyAdsManager();
                return instance;
            }
        }

        public readonly List<ShownAd> shown = new List<ShownAd>();

        public void ShowAds(eMyAdsTypes type, string placement)
        {
            shown.Add(new ShownAd { placement = placement });
        }
    }
}
