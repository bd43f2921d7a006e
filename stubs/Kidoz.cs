// Stand-in for the Kidoz ad SDK (plain: no ads are fetched); its callbacks come on the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace KidozSDK
{
    public static class Kidoz
    {
        public enum BANNER_POSITION { TOP, BOTTOM, TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT }

        public static event Action<string> initSuccess, initError, viewOpened, viewClosed, panelExpand, panelCollapse,
            panelReady, playerOpen, playerClose, interstitialOpen, interstitialClose, interstitialReady,
            interstitialOnLoadFail, interstitialOnNoOffers, onRewardedDone, onRewardedVideoStarted, rewardedOpen,
            rewardedClose, rewardedReady, rewardedOnLoadFail, rewardedOnNoOffers, bannerReady, bannerClose, bannerError;

        static readonly List<Action> pending = new List<Action>();
        static bool initialised, interstitialLoaded, rewardedLoaded;

        static Kidoz() { Host.Updated += Drain; }

        public static void init(string publisherID, string securityToken)
        {
            initialised = true;
            Post(() => initSuccess?.Invoke(""));
        }

        public static bool isInitialised() { return initialised; }
        public static bool getIsInterstitialLoaded() { return interstitialLoaded; }
        public static bool getIsRewardedLoaded() { return rewardedLoaded; }

        public static void loadBanner(bool autoShow, BANNER_POSITION position)
        {
            BannerPosition = position;
            if (!initialised) { Post(() => bannerError?.Invoke("not initialised")); return; }
            if (autoShow) BannerShown = true;
            Post(() => bannerReady?.Invoke(""));
        }

        public static void showBanner() { BannerShown = true; }
        public static void hideBanner() { BannerShown = false; }
        public static void setBannerPosition(BANNER_POSITION position) { BannerPosition = position; }

        public static void loadInterstitialAd(bool autoShow)
        {
            interstitialLoaded = initialised;
            if (!initialised) { Post(() => interstitialOnLoadFail?.Invoke("not initialised")); return; }
            Post(() => interstitialReady?.Invoke(""));
            if (autoShow) showInterstitial();
        }

        public static void showInterstitial()
        {
            if (!interstitialLoaded) return;
            interstitialLoaded = false;
            Post(() => interstitialOpen?.Invoke(""));
            Post(() => interstitialClose?.Invoke(""));
        }

        public static void loadRewardedAd(bool autoShow)
        {
            rewardedLoaded = initialised;
            if (!initialised) { Post(() => rewardedOnLoadFail?.Invoke("not initialised")); return; }
            Post(() => rewardedReady?.Invoke(""));
            if (autoShow) showRewarded();
        }

        public static void showRewarded()
        {
            if (!rewardedLoaded) return;
            rewardedLoaded = false;
            Post(() => rewardedOpen?.Invoke(""));
            Post(() => onRewardedDone?.Invoke(""));
            Post(() => rewardedClose?.Invoke(""));
        }

        static void Post(Action callback) { pending.Add(callback); }

        static void Drain()
        {
            var due = pending.ToArray();
            pending.Clear();
            foreach (var callback in due) callback();
        }

        // Host-facing, not SDK API: what the player would see, and a fresh uninitialised SDK.
        public static bool BannerShown { get; private set; }
        public static BANNER_POSITION BannerPosition { get; private set; }

        public static void Reset()
        {
            initialised = interstitialLoaded = rewardedLoaded = BannerShown = false;
            BannerPosition = BANNER_POSITION.BOTTOM;
            pending.Clear();
            foreach (var f in typeof(Kidoz).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == typeof(Action<string>)) f.SetValue(null, null);
        }
    }
}
