/*
 * Adapts the Kidoz SDK to the IAdProvider interface for banner, interstitial and rewarded ads.
 * Init attaches handlers to the SDK's static events and stores the consent flags, then
 * ProcessParams reads the publisher id and token and starts the SDK; the init-success callback
 * then requests all three formats. Each format keeps a ready flag, a loading flag and the time of
 * its last request. SDK callbacks funnel into a ReadyChanged method per format, which updates
 * those flags, raises this provider's events and, when an ad is lost or fails, requests another at
 * once or after a 10 second delay. Native ad members do nothing and report no ad available.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using KidozSDK;
using AdsInterop;

namespace FenveFen
{
	public class KidozProvider : IAdProvider
	{
		/// <summary>
		/// Keys looked up in the settings dictionary passed to Init; also returned by
		/// GetNecessaryParams.
		/// </summary>
		private const ProviderParams publisher_id_param = ProviderParams.KIDOZ_PUB_ID;
		private const ProviderParams security_token_param = ProviderParams.KIDOZ_SECURITY_TOKEN;

		/// <summary>
		/// Ready flags are set only through the ReadyChanged methods, driven by SDK callbacks.
		/// </summary>
		protected bool banner_ready;
		protected bool interstitial_ready;
		protected bool rewarded_ready;

		/// <summary>
		/// Passed to every banner load request; changed by RefreshBannerAd.
		/// </summary>
		protected Kidoz.BANNER_POSITION banner_position = Kidoz.BANNER_POSITION.BOTTOM;
		/// <summary>
		/// Checked before each banner request; DisableAds and EnableAds toggle it.
		/// </summary>
		protected bool ads_enabled = true;

		private bool is_designed_for_families;
		private bool tagged_for_children = true;

		/// <summary>
		/// Set when a request is sent and cleared in the matching ReadyChanged method, so a second
		/// request is skipped while one is pending unless forced.
		/// </summary>
		private bool rewarded_loading;
		private bool banner_loading;
		private bool interstitial_loading;

		/// <summary>
		/// Gets whether the sdk is initialised or not
		/// </summary>
		private bool ready
		{
			get { return Kidoz.isInitialised(); }
		}

		/// <summary>
		/// Filled by ProcessParams; a missing key leaves it null.
		/// </summary>
		public string publisher_id = string.Empty;
		public string security_token = string.Empty;
		ProviderParams[] necessary_params = new ProviderParams[] { publisher_id_param,security_token_param };
		private bool banner_visible;
		AdNetwork net = AdNetwork.Kidoz;
		/// <summary>
		/// Request times in Time.time seconds, compared by CanRequestAd.
		/// </summary>
		private float last_banner_request;
		private float last_interstitial_request;
		private float last_native_request;
		private float last_rewarded_request;

		public event Action<AdNetwork, bool> OnBannerEvent; //bool is for ready state, true if ready
		public event Action<AdNetwork, bool> OnNativeEvent;
		public event Action<AdNetwork, bool> OnInterstitialEvent;
		public event Action<AdNetwork, bool> OnRewardedEvent;

		/// <summary>
		/// Receives names built by LogEvent.
		/// </summary>
		public event Action<string> OnEventOccured;

		public event Action OnInterstitialShown;
		public event Action OnInterstitialClosed;

		public event Action OnBannerReadyChanged;
		public event Action OnNativeReadyChanged;

		public event Action OnRewardedShown;
		public event Action OnRewardedClosed;
		public event Action OnRewardedCompleted;

		public void ShowNativeAd(bool show)
		{
		}

		public bool IsNativeAdAvailable()
		{
			return false;
		}

		public void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size)
		{
		}

		public override string ToString ()
		{
			return GetNetworkType().ToString();
		}

		/// <summary>
		/// True once 10 seconds have passed since last_time. Example: request at 5.0 and now 12.0
		/// gives 7 and false; at 15.0 it gives 10 and true. Times start at 0, so a failure in the
		/// first 10 seconds of play is delayed.
		/// </summary>
		bool CanRequestAd(float last_time)
		{
			return Time.time - last_time >= 10f;
		}

		protected void LogMessage(string message, bool error = false)
		{
			AdsManager.LogMessage(GetType().ToString() + " " + message, error);
		}

		/// <summary>
		/// Prefixes the network name and replaces spaces, so "banner ready" becomes
		/// "Kidoz_banner_ready".
		/// </summary>
		protected void LogEvent(string message)
		{
			string event_name = (GetNetworkType() + "_" + message).Replace(' ', '_');
			if (OnEventOccured != null)
				OnEventOccured(event_name);
		}

		#region IAdProvider
		public void DisableAds()
		{
			ads_enabled = false;
			HideBanner();
		}

		/// <summary>
		/// Requests a banner and an interstitial; rewarded ads are not requested here.
		/// </summary>
		public void EnableAds()
		{
			ads_enabled = true;
			LoadBanner();
			LoadInterstitial();
		}

		public virtual AdNetwork GetNetworkType()
		{
			return net;
		}

		public virtual ProviderParams[] GetNecessaryParams()
		{
			return necessary_params;
		}

		/// <summary>
		/// Handlers are attached before ProcessParams calls Kidoz.init, so the init result and
		/// later load callbacks reach this instance.
		/// </summary>
		public void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings)
		{
			Kidoz.initSuccess += onKidozInitSuccess;
			Kidoz.initError += onKidozInitError;
			Kidoz.viewOpened += viewOpened;
			Kidoz.viewClosed += viewClosed;
			Kidoz.panelExpand += panelExpand;
			Kidoz.panelCollapse += panelCollapse;
			Kidoz.panelReady += panelReady;
			Kidoz.playerOpen += playerOpen;
			Kidoz.playerClose += playerClose;
			Kidoz.interstitialOpen += interstitialOpen;
			Kidoz.interstitialClose += interstitialClose;
			Kidoz.interstitialReady += interstitialReady;
			Kidoz.interstitialOnLoadFail += interstitialOnLoadFail;
			Kidoz.interstitialOnNoOffers += interstitialOnNoOffers;
			Kidoz.onRewardedDone += onRewardedDone;
			Kidoz.onRewardedVideoStarted += onRewardedVideoStarted;
			Kidoz.rewardedOpen += rewardedOpen;
			Kidoz.rewardedClose += rewardedClose;
			Kidoz.rewardedReady += rewardedReady;
			Kidoz.rewardedOnLoadFail += rewardedOnLoadFail;
			Kidoz.rewardedOnNoOffers += rewardedOnNoOffers;
			Kidoz.bannerReady += bannerReady;
			Kidoz.bannerClose += bannerClose;
			Kidoz.bannerError += bannerError;

			this.tagged_for_children = children_tagged;
			this.is_designed_for_families = for_families;
			this.ads_enabled = ads_enabled;

			LogMessage("Initialising with ads_enabled=" + this.ads_enabled
				+ ", tagged_for_children=" + tagged_for_children
				+ ", is_designed_for_families=" + is_designed_for_families, false);
			
			ProcessParams(settings);
		}

		/// <summary>
		/// Kidoz offers no middle row, so Middle_* values map to the bottom row, e.g. Middle_Left
		/// becomes BOTTOM_LEFT. Any value not listed keeps the BOTTOM default.
		/// </summary>
		protected Kidoz.BANNER_POSITION ConvertAdPosition(AdPosition pos)
		{
			Kidoz.BANNER_POSITION banner_pos = Kidoz.BANNER_POSITION.BOTTOM;
			switch (pos)
			{
				case AdPosition.Bottom_Centered:
				case AdPosition.Middle_Centered:
					{
						banner_pos = Kidoz.BANNER_POSITION.BOTTOM;
					}
					break;
				case AdPosition.Bottom_Left:
				case AdPosition.Middle_Left:
					{
						banner_pos = Kidoz.BANNER_POSITION.BOTTOM_LEFT;
					}
					break;
				case AdPosition.Bottom_Right:
				case AdPosition.Middle_Right:
					{
						banner_pos = Kidoz.BANNER_POSITION.BOTTOM_RIGHT;
					}
					break;
				case AdPosition.Top_Centered:
					{
						banner_pos = Kidoz.BANNER_POSITION.TOP;
					}
					break;
				case AdPosition.Top_Right:
					{
						banner_pos = Kidoz.BANNER_POSITION.TOP_RIGHT;
					}
					break;
				case AdPosition.Top_Left:
					{
						banner_pos = Kidoz.BANNER_POSITION.TOP_LEFT;
					}
					break;
			}
			return banner_pos;
		}

		/// <summary>
		/// A settings object that is not this dictionary type yields null, and nothing is
		/// initialised. TryGetValue sets the string to null on a missing key, so the IsNullOrEmpty
		/// check covers both missing and empty values before Kidoz.init is called.
		/// </summary>
		protected virtual void ProcessParams(object settings)
		{
			var settings_dict = settings as Dictionary<ProviderParams, string>;
			LogMessage("Processing params: " + Utils.ConvertToString(settings_dict), false);

			if (settings_dict != null)
			{

				if (!settings_dict.TryGetValue(publisher_id_param, out publisher_id))
					LogMessage("error parsing " + publisher_id_param, true);

				if (!settings_dict.TryGetValue(security_token_param, out security_token))
					LogMessage("error parsing " + security_token_param, true);

				if (!string.IsNullOrEmpty(publisher_id) && !string.IsNullOrEmpty(security_token))
				{
					Kidoz.init(publisher_id, security_token);
					LogMessage("initialising with  " + publisher_id, false);
				}
				else
				{
					LogMessage("init failure, not all params received", true);
				}
			}
		}

		#region Banner
		/// <summary>
		/// A forced request skips the loading check but still requires ads_enabled.
		/// </summary>
		protected void RequestBanner(bool forse)
		{
			if (!banner_loading || forse)
			{
				if (ads_enabled)
				{
					LogMessage("Requesting banner " + banner_position, false);
					banner_loading = true;
					Kidoz.loadBanner(false, banner_position);
					last_banner_request = Time.time;
				}
			}
		}

		/// <summary>
		/// Hides the banner right after requesting it, so a fresh banner stays hidden until
		/// ShowBannerAd(true) is called.
		/// </summary>
		protected void LoadBanner(bool forse = false)
		{
			RequestBanner(forse);
			HideBanner();
		}

		/// <summary>
		/// Requires both an initialised SDK and a received bannerReady callback.
		/// </summary>
		public bool IsBannerAdAvailable()
		{
			return ready && banner_ready;
		}

		/// <summary>
		/// Only the position is used. The SDK is called only when the converted position differs
		/// from the current one.
		/// </summary>
		public void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
		{
			LogMessage("RepositionAd");
			var new_pos = ConvertAdPosition(ad_pos);
			if (banner_position != new_pos)
			{
				banner_position = new_pos;
				Kidoz.setBannerPosition(banner_position);
			}
		}

		/// <summary>
		/// Before SDK initialisation the request is only logged and not remembered.
		/// </summary>
		public void ShowBannerAd(bool show)
		{
			if (ready)
			{
				if (show)
					ShowBanner();
				else
					HideBanner();
			}
			else
				LogMessage("SDK not initialised yet");
		}
		
		protected void ShowBanner()
		{
			banner_visible = true;
			Kidoz.showBanner();
		}

		protected void HideBanner()
		{
			banner_visible = false;
			Kidoz.hideBanner();
		}

		/// <summary>
		/// On loss, the banner reloads at once if it had been ready or 10 seconds have passed since
		/// the last request. Otherwise a reload is scheduled in 10 seconds. Example: a request at
		/// 20.0 fails at 24.0, so 4 &lt; 10 and the reload runs at 34.0. banner_loading is cleared
		/// first, so the reload is not skipped.
		/// </summary>
		protected void BannerReadyChanged(bool ready)
		{
			var was_ready = banner_ready;
			this.banner_ready = ready;
			banner_loading = false;

			if (OnBannerEvent != null)
				OnBannerEvent(GetNetworkType(), this.banner_ready);

			if (OnBannerReadyChanged != null)
				OnBannerReadyChanged();

			if (!banner_ready)
			{
				if (was_ready || CanRequestAd(last_banner_request))
					LoadBanner();
				else
				{
					DelayedCallHandler.Instance.DelayedCall(delegate() { LoadBanner(); }, 10f);
				}
			}
		}
		#endregion

		#region Interstitial
		/// <summary>
		/// Both the local flag and the SDK's own loaded state must agree.
		/// </summary>
		public bool IsInterstitialAdAvailable()
		{
			return interstitial_ready && Kidoz.getIsInterstitialLoaded();
		}

		protected void RequestInterstitial(bool forse)
		{
			if (!interstitial_loading || forse)
			{
				LogMessage("Requesting interstitial");
				interstitial_loading = true;
				Kidoz.loadInterstitialAd(false);
				last_interstitial_request = Time.time;
			}
		}

		/// <summary>
		/// Unless forced, no request is made while an interstitial is already available.
		/// </summary>
		protected void LoadInterstitial(bool forse = false)
		{
			if (forse || !IsInterstitialAdAvailable())
				RequestInterstitial(forse);
		}

		public bool ShowInterstitialAd()
		{
			if (IsInterstitialAdAvailable())
			{
				Kidoz.showInterstitial();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same reload rule as BannerReadyChanged. Only OnInterstitialEvent is raised here; there
		/// is no separate ready-changed event for this format.
		/// </summary>
		protected void InterstitialReadyChanged(bool ready)
		{
			var was_ready = interstitial_ready;
			this.interstitial_ready = ready;
			interstitial_loading = false;

			if (OnInterstitialEvent != null)
				OnInterstitialEvent(GetNetworkType(), ready);

			if (!ready)
			{
				if (was_ready || CanRequestAd(last_interstitial_request))
					LoadInterstitial();
				else
				{
					DelayedCallHandler.Instance.DelayedCall(delegate() { LoadInterstitial(); }, 10f);
				}
			}
		}

		private void InterstitialShown()
		{
			if (OnInterstitialShown != null)
				OnInterstitialShown();
		}

		private void InterstitialClosed()
		{
			if (OnInterstitialClosed != null)
				OnInterstitialClosed();
		}

		#endregion

		#region Rewarded
		public bool IsRewardedAdAvailable()
		{
			return rewarded_ready && Kidoz.getIsRewardedLoaded();
		}

		/// <summary>
		/// Clears rewarded_ready, so IsRewardedAdAvailable reports false until rewardedReady
		/// arrives.
		/// </summary>
		protected void RequestRewardedAd(bool forse)
		{
			if (!rewarded_loading || forse)
			{
				LogMessage("Requesting rewarded");
				rewarded_loading = true;
				rewarded_ready = false;
				Kidoz.loadRewardedAd(false);
				last_rewarded_request = Time.time;
			}
		}

		/// <summary>
		/// Unlike LoadInterstitial, it does not check whether an ad is already available.
		/// </summary>
		protected void LoadRewardedVideoAd(bool forse = false)
		{
			RequestRewardedAd(forse);
		}

		public bool ShowRewardedAd()
		{
			if (IsRewardedAdAvailable())
			{
				Kidoz.showRewarded();
				return true;
			}
			return false;
		}

		protected void RewardedReadyChanged(bool ready)
		{
			var was_ready = rewarded_ready;
			this.rewarded_ready = ready;
			rewarded_loading = false;

			if (OnRewardedEvent != null)
				OnRewardedEvent(GetNetworkType(), ready);

			if (!ready)
			{
				if (was_ready || CanRequestAd(last_rewarded_request))
					LoadRewardedVideoAd();
				else
				{
					DelayedCallHandler.Instance.DelayedCall(delegate() { LoadRewardedVideoAd(); }, 10f);
				}
			}
		}

		private void RewardedShown()
		{
			if (OnRewardedShown != null)
				OnRewardedShown();
		}

		private void RewardedClosed()
		{
			if (OnRewardedClosed != null)
				OnRewardedClosed();
		}

		private void RewardedCompleted()
		{
			if (OnRewardedCompleted != null)
				OnRewardedCompleted();
		}

		#endregion

		#endregion

		/// <summary>
		/// The first load of every format starts here, after the SDK confirms initialisation.
		/// </summary>
		private void onKidozInitSuccess(String value)
		{
			LogMessage("InitSuccess " + value);
			LoadBanner();
			LoadInterstitial();
			LoadRewardedVideoAd();
		}

		private void onKidozInitError(String value)
		{
			LogMessage("InitError: " + value, true);
		}

		private void viewOpened(String value)
		{
			LogMessage("Feed view opened " + value);
		}

		private void viewClosed(String value)
		{
			LogMessage("Feed view closed " + value);
		}

		private void panelExpand(String value)
		{
			LogMessage("panel view opened " + value);
		}

		private void panelCollapse(String value)
		{
			LogMessage("panel view closed " + value);
		}

		private void panelReady(String value)
		{
			LogMessage("panel ready " + value);
		}

		private void playerOpen(String value)
		{
			LogMessage("playerOpen " + value);
		}

		private void playerClose(String value)
		{
			LogMessage("playerClose " + value);
		}

		private void bannerReady(String value)
		{
			LogMessage("bannerReady " + value);
			BannerReadyChanged(true);
		}

		/// <summary>
		/// Only logs; the banner's ready state is left unchanged.
		/// </summary>
		private void bannerClose(String value)
		{
			LogMessage("bannerHide " + value);
		}

		private void bannerError(String value)
		{
			LogMessage("bannerError: " + value, true);
			BannerReadyChanged(false);
		}

		/// <summary>
		/// An open event without a ready interstitial takes the load-failure path, so
		/// OnInterstitialShown is not raised.
		/// </summary>
		private void interstitialOpen(String value)
		{
			if (interstitial_ready)
			{
				LogMessage("interstitialOpen " + value);
				InterstitialShown();
			}
			else
				interstitialOnLoadFail(value);
		}

		/// <summary>
		/// Closed is raised before the ready flag drops. was_ready is then true, so the next
		/// interstitial is requested at once with no delay.
		/// </summary>
		private void interstitialClose(String value)
		{
			LogMessage("interstitialClose " + value);
			InterstitialClosed();
			InterstitialReadyChanged(false);
		}

		private void interstitialReady(String value)
		{
			LogMessage("interstitialReady " + value);
			InterstitialReadyChanged(true);
		}

		private void interstitialOnLoadFail(String value)
		{
			LogMessage("interstitialOnLoadFail " + value, true);
			InterstitialReadyChanged(false);
		}

		/// <summary>
		/// No offers is handled like a load failure, including the retry timing.
		/// </summary>
		private void interstitialOnNoOffers(String value)
		{
			LogMessage("interstitialOnNoOffers " + value, true);
			InterstitialReadyChanged(false);
		}

		/// <summary>
		/// A completed view raises OnRewardedCompleted. It fires separately from the close event,
		/// which arrives through rewardedClose.
		/// </summary>
		private void onRewardedDone(String value)
		{
			LogMessage("onRewardedDone " + value);
			RewardedCompleted();
		}

		private void onRewardedVideoStarted(String value)
		{
			LogMessage("onRewardedVideoStarted " + value);
		}

		/// <summary>
		/// Mirrors interstitialOpen: opening while not ready takes the failure path.
		/// </summary>
		private void rewardedOpen(String value)
		{
			if (rewarded_ready)
			{
				LogMessage("rewardedOpen " + value);
				RewardedShown();
			}
			else
				rewardedOnLoadFail(value);
		}

		/// <summary>
		/// As with interstitials, the previous ready state makes the replacement request immediate.
		/// </summary>
		private void rewardedClose(String value)
		{
			LogMessage("rewardedClose " + value);
			RewardedClosed();
			RewardedReadyChanged(false);
		}

		private void rewardedReady(String value)
		{
			LogMessage("rewardedReady " + value);
			RewardedReadyChanged(true);
		}

		private void rewardedOnLoadFail(String value)
		{
			LogMessage("rewardedOnLoadFail " + value, true);
			RewardedReadyChanged(false);
		}

		private void rewardedOnNoOffers(String value)
		{
			LogMessage("rewardedOnNoOffers", true);
			RewardedReadyChanged(false);
		}

	}
}
