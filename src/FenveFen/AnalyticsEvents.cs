/*
 * Names the kinds of analytics event, from screen logs and app start to ad clicks and level
 * completion.
 */
namespace FenveFen
{
	public enum AnalyticsEvents
	{
		LogScreen,
		Custom,
		StartApplication,
		CloseApplication,
		BannerClicked,
		InterstitialClicked,
		OpenPub,
		OpenPromo,
		NeatPlugError,
		HomeAdsError,
		LevelComplete
	}
}
