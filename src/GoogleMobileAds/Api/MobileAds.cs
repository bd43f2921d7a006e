/*
 * Forwards app initialization to a platform ads client, which is located by reflection once, when
 * the class is first used.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }

        static IMobileAdsClient GetMobileAdsClient()
        {
            // Looks up the factory type by name in Assembly-CSharp and calls its public static
            // MobileAdsInstance method with no arguments.
            System.Type t =
                        System.Type.GetType("GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            MethodInfo method =
                t.GetMethod("MobileAdsInstance", BindingFlags.Static | BindingFlags.Public);
            return (IMobileAdsClient)method.Invoke(null, null);
        }
    }
}
