/*
 * Tests for analytics, the Kidoz ad provider, the main-thread dispatcher, weighted random choice,
 * mobile ads and localization, mostly checked through console output. The constructor clears the
 * host and Kidoz state and redirects Console to a buffer, and Take drains that buffer. Dispose
 * restores the console, plus the debug setting, language and culture that some tests change. xUnit
 * builds a new instance for each test, so each test starts with an empty log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AdsInterop;
using FenveFen;
using GoogleMobileAds.Api;
using KidozSDK;
using UnityEngine;
using Xunit;

public class FrameworkTests : IDisposable
{
    /// <summary>
    /// Saved so that Dispose can put back what the tests replace.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    public FrameworkTests()
    {
        Host.Clear();
        Kidoz.Reset();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        ProjectSettingsManager.settings.analytics_manager_debug = false;
        Application.systemLanguage = SystemLanguage.English;
        CultureInfo.CurrentCulture = culture;
    }

    /// <summary>
    /// Returns everything logged since the last Take and empties the buffer, so later asserts see
    /// only newer output.
    /// </summary>
    string Take()
    {
        var text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    static GoogleAnalytics AddGoogleAnalytics() { return new GameObject("GA").AddComponent<GoogleAnalytics>(); }

    /// <summary>
    /// Values map in order to the publisher id, then the security token. One value leaves the token
    /// key absent, and a third value would index past the array.
    /// </summary>
    static Dictionary<ProviderParams, string> Params(params string[] values)
    {
        var all = new[] { ProviderParams.KIDOZ_PUB_ID, ProviderParams.KIDOZ_SECURITY_TOKEN };
        return values.Select((v, i) => (v, i)).ToDictionary(p => all[p.i], p => p.v);
    }

    [Fact]
    public void AnalyticsSendsScreenHitsAndLevelEvents()
    {
        AddGoogleAnalytics();
        AnalyticsManager.LogEvent(AnalyticsEvents.LogScreen, "Menu");
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "level:3;time:12.5;name:a");
        // Each event gives a GoogleAnalytics line and then an Analytics.CustomEvent line. The
        // level string is split into pairs, with numbers typed Single and the rest String.
        Assert.Equal(new[] {
            "GoogleAnalytics.LogScreen Menu",
            "Analytics.CustomEvent LogScreen {screen=Menu (String)}",
            "GoogleAnalytics.LogEvent LevelComplete, level:3;time:12.5;name:a, , 0",
            "Analytics.CustomEvent LevelComplete {level=3 (Single), time=12.5 (Single), name=a (String)}",
        }, Take().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')));
    }

    [Fact]
    public void LevelParamsParseInvariantlyAndEntriesWithoutColonAreSkipped()
    {
        // German culture writes 12,5, so the expected 12.5 shows the parsing ignores the current
        // culture. The junk, :x and y: entries are all expected to be dropped.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "time:12.5;junk;:x;y:;name:a");
        Assert.Contains("Analytics.CustomEvent LevelComplete {time=12.5 (Single), name=a (String)}", Take());
    }

    [Fact]
    public void GoogleAnalyticsGetsNoEmptyCustomAndNothingWithoutInstance()
    {
        AddGoogleAnalytics();
        AnalyticsManager.LogEvent(AnalyticsEvents.Custom, "");
        // Host.Clear is expected to drop the GoogleAnalytics object. The empty Custom message also
        // never reaches it, yet both events still reach Unity Analytics.
        Host.Clear();
        AnalyticsManager.LogEvent(AnalyticsEvents.StartApplication);
        var text = Take();
        Assert.DoesNotContain("GoogleAnalytics", text);
        Assert.Contains("Analytics.CustomEvent Custom {message= (String)}", text);
        Assert.Contains("Analytics.CustomEvent StartApplication {}", text);
    }

    [Fact]
    public void AnalyticsDebugLogOnlyWithSettingOn()
    {
        AnalyticsManager.LogEvent(AnalyticsEvents.BannerClicked);
        Assert.DoesNotContain("AnalyticsManager ::", Take());
        // Dispose resets this so that other tests do not get debug lines.
        ProjectSettingsManager.settings.analytics_manager_debug = true;
        AnalyticsManager.LogEvent(AnalyticsEvents.BannerClicked);
        Assert.Contains("AnalyticsManager :: LogEvent ( BannerClicked,  )", Take());
    }

    [Fact]
    public void KidozLoadsAfterInitAndShowsAds()
    {
        var ads = new KidozProvider();
        var seen = new List<string>();
        ads.OnBannerEvent += (n, ready) => seen.Add(n + " banner " + ready);
        ads.OnInterstitialShown += () => seen.Add("interstitial shown");
        ads.OnInterstitialClosed += () => seen.Add("interstitial closed");
        ads.OnRewardedShown += () => seen.Add("rewarded shown");
        ads.OnRewardedCompleted += () => seen.Add("rewarded completed");
        ads.OnRewardedClosed += () => seen.Add("rewarded closed");
        // The flags and both params give a Kidoz start; banner ads are not available yet.
        ads.Init(true, true, false, Params("pub", "token"));
        Assert.True(Kidoz.isInitialised());
        Assert.False(ads.IsBannerAdAvailable());
        // Two frames are needed before all three ad kinds are loaded.
        Host.Frame();
        Host.Frame();
        Assert.True(ads.IsBannerAdAvailable() && ads.IsInterstitialAdAvailable() && ads.IsRewardedAdAvailable());
        ads.ShowBannerAd(true);
        Assert.True(Kidoz.BannerShown);
        Assert.True(ads.ShowInterstitialAd());
        Assert.True(ads.ShowRewardedAd());
        // Showing an ad uses it up until a reload.
        Assert.False(ads.IsInterstitialAdAvailable() || ads.IsRewardedAdAvailable());
        Host.Frame();
        Assert.Equal(new[] { "Kidoz banner True", "interstitial shown", "interstitial closed",
            "rewarded shown", "rewarded completed", "rewarded closed" }, seen);
        // A used ad had been ready: it is replaced at once, not 10 s later.
        Host.Frame();
        Assert.True(ads.IsInterstitialAdAvailable() && ads.IsRewardedAdAvailable());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KidozWithoutTokenStartsNothing()
    {
        // Without the token, Init logs an error and never requests or initialises.
        new KidozProvider().Init(true, true, false, Params("pub"));
        Host.Frame();
        var text = Take();
        Assert.Contains("Error: AdsManager :: FenveFen.KidozProvider init failure, not all params received", text);
        Assert.DoesNotContain("Requesting", text);
        Assert.False(Kidoz.isInitialised());
    }

    [Fact]
    public void KidozLoadThatWasNeverReadyIsRetriedTenSecondsLater()
    {
        var ads = new KidozProvider();
        int failures = 0;
        ads.OnInterstitialEvent += (n, ready) => failures += ready ? 0 : 1;
        // Only the publisher id is given, so each load fails. One failure after the first frame,
        // none more at 9.5 s and a second by 10.5 s places the retry about 10 s later.
        ads.Init(true, true, false, Params("pub"));
        ads.EnableAds();
        Host.Frame();
        Assert.Equal(1, failures);
        Host.Wait(9.5f);
        Assert.Equal(1, failures);
        Host.Wait(1f);
        Assert.Equal(2, failures);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DispatcherRunsOtherThreadsWorkOnMainThreadNextFrame()
    {
        var dispatcher = UnityMainThreadDispatcher.Instance;
        int main = Environment.CurrentManagedThreadId, ranOn = 0;
        var worker = new Thread(() => dispatcher.Enqueue(() => ranOn = Environment.CurrentManagedThreadId));
        worker.Start();
        // Join ensures the work was queued before checking that it has not run yet.
        worker.Join();
        Assert.Equal(0, ranOn);
        // The queued action runs during the next frame on the test's own thread.
        Host.Frame();
        Assert.Equal(main, ranOn);
    }

    [Fact]
    public void WeightedRandomFollowsWeights()
    {
        // Weights 1 and 3 should give index 1 about 3/4 of the time, near 3000 of 4000, with ±200
        // allowed.
        int ones = Enumerable.Range(0, 4000).Count(i => WeightedRandom.RandomW(new[] { 1f, 3f }) == 1);
        Assert.InRange(ones, 2800, 3200);
        Assert.Equal(-1, WeightedRandom.RandomW(new float[0]));
    }

    [Fact]
    public void MobileAdsReachesTheFactorysClient()
    {
        // The app id passed to Initialize is expected to appear in the output.
        MobileAds.Initialize("ca-app-pub-0000~1111");
        Assert.Contains("MobileAds.Initialize ca-app-pub-0000~1111", Take());
    }

    [Fact]
    public void LocalizedStringInSystemLanguage()
    {
        Assert.Equal("Play", LocalizationManager.GetString("play"));
        Application.systemLanguage = SystemLanguage.Spanish;
        // The language is read on each call, so changing it takes effect at once.
        Assert.Equal("Compartir, guardar o abrir", LocalizationManager.GetString("share"));
    }

    [Fact]
    public void LocalizationFallsBackToEnglishAndMarksUnknownKeys()
    {
        Application.systemLanguage = SystemLanguage.French;
        // French has no entry here, so English is used; unknown keys, bracketed ones included,
        // give ####.
        Assert.Equal("Play", LocalizationManager.GetString("play"));
        Assert.Equal("####", LocalizationManager.GetString("nothing"));
        Assert.Equal("####", LocalizationManager.GetString("[Menu]"));
    }
}
