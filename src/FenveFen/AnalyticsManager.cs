/*
 * Sends each gameplay analytics event to several backends through one entry point. LogEvent writes
 * a debug line, then passes the same event and message to the Google Analytics mapper, the empty
 * Firebase hook and the Unity Analytics mapper, in that order. Each mapper turns the enum into its
 * backend's own shape: category and action strings or a screen view for Google, and an event name
 * plus a key/value dictionary for Unity. Screen events get a game-mode suffix before any backend
 * sees them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace FenveFen
{
	public static class AnalyticsManager
	{
		private const int event_name_limit = 40;
		
		/// <summary>
		/// LogEvent method serves as single method callable from gameplay code!
		/// </summary>
		public static void LogEvent(AnalyticsEvents _event, string _message = "")
		{
			// The suffix is added before logging and fan-out, so every backend records the same
			// screen name.
			if (_event == AnalyticsEvents.LogScreen)
			{
				_message += GetGameMode();
			}
			
			LogMessage("LogEvent ( " + _event + ", " + _message + " )");
			
			LogGoogleAnalyticsEvent(_event, _message);
			LogFirebaseEvent(_event, _message);
			LogUnityEvent(_event, _message);
		}
		
		private static void LogGoogleAnalyticsEvent(AnalyticsEvents _event, string _message)
		{
			// The Google path is skipped without a message when its singleton is missing; the
			// Unity path still runs.
			if (GoogleAnalytics.Instance != null)
			{
				string eventCategory = null;
				string eventAction = null;
				// Label and value stay empty and zero for every event sent from here; only
				// category and action vary.
				string eventLabel = string.Empty;
				int eventValue = 0;
				
				switch(_event)
				{
				// Screen views use their own call and return early, so they skip the category and
				// action check below.
				case AnalyticsEvents.LogScreen:
					GoogleAnalytics.Instance.LogScreen(_message);
					return;
					
				case AnalyticsEvents.Custom:
					eventCategory = _event.ToString();
					eventAction = _message;
					break;
					
				case AnalyticsEvents.StartApplication:
				case AnalyticsEvents.CloseApplication:
					eventCategory = _event.ToString();
					eventAction = _event.ToString();
					break;
					
				case AnalyticsEvents.BannerClicked:
					eventCategory = "AdMob Clicks";
					eventAction = "Banner clicked";
					break;
					
				case AnalyticsEvents.InterstitialClicked:
					eventCategory = "AdMob Clicks";
					eventAction = "Interstitial clicked";
					break;
					
				case AnalyticsEvents.OpenPub:
					eventCategory = "Promo";
					eventAction = "OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName() + ": MoreGames";
					break;
					
				case AnalyticsEvents.OpenPromo:
					eventCategory = "Promo";
					eventAction = "OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName() + ": " + _message;
					break;
					
				case AnalyticsEvents.NeatPlugError:
					eventCategory = "Ads";
					eventAction = "NeatPlugError: " + _message;
					break;

                case AnalyticsEvents.HomeAdsError:
                    eventCategory = "Ads";
                    eventAction = "HomeAdsError: " + _message;
                    break;

				case AnalyticsEvents.LevelComplete:
					eventCategory = "LevelComplete";
					eventAction = _message;
					break;
				}
				
				// Enum values not listed above leave the category null and are not sent. A Custom
				// event with an empty message is also dropped because its action is empty.
				if (!string.IsNullOrEmpty(eventCategory) && !string.IsNullOrEmpty(eventAction))
				{
					GoogleAnalytics.Instance.LogEvent(eventCategory, eventAction, eventLabel, eventValue);
				}
			}
		}
		
		private static void LogFirebaseEvent(AnalyticsEvents _event, string _message)
		{
		}
		
		private static void LogUnityEvent(AnalyticsEvents _event, string _message)
		{
			// Unlike the Google path, every branch here falls through to the single CustomEvent
			// call at the end.
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			string eventName = null;
			
			switch (_event)
			{
			case AnalyticsEvents.LogScreen:
				eventName = _event.ToString();
				eventData.Add("screen", _message);
				break;
				
			case AnalyticsEvents.Custom:
				eventName = _event.ToString();
				eventData.Add("message", _message);
				break;
				
			case AnalyticsEvents.StartApplication:
			case AnalyticsEvents.CloseApplication:
			case AnalyticsEvents.BannerClicked:
			case AnalyticsEvents.InterstitialClicked:
				eventName = _event.ToString();
				break;
				
			case AnalyticsEvents.OpenPub:
				eventName = "Promo";
				eventData.Add("MoreGames " + PromoPlugin.ServiceUtils.GetPlatformName(), _message);
				break;
				
			case AnalyticsEvents.OpenPromo:
				eventName = "Promo";
				eventData.Add("OpenURL " + PromoPlugin.ServiceUtils.GetPlatformName(), _message);
				break;
				
			case AnalyticsEvents.NeatPlugError:
				eventName = "Ads";
				eventData.Add("NeatPlugError", _message);
				break;

            case AnalyticsEvents.HomeAdsError:
                eventName = "Ads";
                eventData.Add("HomeAdsError", _message);
                break;

			case AnalyticsEvents.LevelComplete:
				eventName = _event.ToString();
				
				// The message is read as "key:value" pairs split on ';'. For example,
				// "level:3;time:12.5;mode:hard" gives level=3f, time=12.5f and mode="hard". Pairs
				// with no colon, a leading colon or a trailing colon are skipped, and "a:b:c"
				// gives key "a" with value "b:c". A repeated key makes Dictionary.Add throw.
				string[] arr = _message.Split(';');
				foreach(string ss in arr)
				{
					if (!string.IsNullOrEmpty(ss))
					{
						int pos = ss.IndexOf(':');
						if (pos > 0 && pos < ss.Length - 1)
						{
							string key = ss.Substring(0, pos);
							string value = ss.Substring(pos + 1);
							
							object param;
							float val_float = 0f;
							int val_int = 0;
							
							// Float is tried first, so whole numbers also become floats.
							if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out val_float))
							{
								param = val_float;
								LogMessage(eventName + " param " + key + " is float");
							}
							else if (int.TryParse(value, out val_int))
							{
								param = val_int;
								LogMessage(eventName + " param " + key + " is int");
							}
							else
							{
								param = value;
								LogMessage(eventName + " param " + key + " is string");
							}
							
							eventData.Add(key, param);
						}
					}
				}
				
				break;
			}
			
			UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
		}
		
		/// <summary>
		/// Returns string that shows game mode as separate event (ex. "LogScreen" + "_2")
		/// </summary>
		public static string GetGameMode()
		{
			string result = string.Empty;
			
			// Mode is fixed at 0, so the result stays empty; a mode of 2 would give "_2".
			int mode = 0;
			if (mode > 0)
			{
				result = "_" + mode;
			}

			return result;
		}

		/// <summary>
		/// Error messages are always printed; other messages are printed only when the project
		/// setting analytics_manager_debug is on.
		/// </summary>
		private static void LogMessage (string message, bool error = false)
		{
			message = "AnalyticsManager :: " + message;
			if (error)
			{
				Debug.LogError(message);
			}
			else if (ProjectSettingsManager.settings.analytics_manager_debug)
			{
				Debug.Log(message);
			}
		}
	}
}
