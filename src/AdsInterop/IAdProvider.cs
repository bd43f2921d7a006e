/*
 * Declares what an ad network adapter must do: start with audience flags and settings, switch ads
 * on or off, and check for and show banner, interstitial and rewarded ads. The enums name the
 * network, the parameters it needs, and the banner positions and sizes.
 */
namespace AdsInterop
{
	public interface IAdProvider
	{
		void DisableAds();
		void EnableAds();
		AdNetwork GetNetworkType();
		ProviderParams[] GetNecessaryParams();
		void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings);
		bool IsBannerAdAvailable();
		void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size);
		void ShowBannerAd(bool show);
		bool IsInterstitialAdAvailable();
		bool ShowInterstitialAd();
		bool IsRewardedAdAvailable();
		bool ShowRewardedAd();
	}

	public enum ProviderParams
	{
		KIDOZ_PUB_ID,
		KIDOZ_SECURITY_TOKEN
	}

	public enum AdNetwork
	{
		Kidoz
	}

	public enum AdPosition
	{
		Bottom_Centered,
		Bottom_Left,
		Bottom_Right,
		Middle_Centered,
		Middle_Left,
		Middle_Right,
		Top_Centered,
		Top_Left,
		Top_Right
	}

	public enum AdSize
	{
		Banner
	}
}
