using UnityEngine;

namespace PromoPlugin
{
	public static class ServiceUtils
	{
		/// <summary>
		/// "Android" or "iOS".
		/// </summary>
		public static string GetPlatformName()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				return "iOS";
			return Application.platform.ToString();
		}
	}
}
