// Stand-in for the Mobile Ads plug-in's platform client, which MobileAds finds by name: it prints the app id.
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }

    public class CustomNativeTemplateAd { }
}

namespace GoogleMobileAds
{
    public class GoogleMobileAdsClientFactory
    {
        public static IMobileAdsClient MobileAdsInstance() { return new Client(); }

        class Client : IMobileAdsClient
        {
            public void Initialize(string appId) { Debug.Log("MobileAds.Initialize " + appId); }
        }
    }
}
