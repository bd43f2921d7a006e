/*
 * Writes ad messages to the Unity log with an "AdsManager :: " prefix, as errors when flagged.
 */
using UnityEngine;

namespace FenveFen
{
	public static class AdsManager
	{
		public static void LogMessage(string message, bool error)
		{
			message = "AdsManager :: " + message;
			if (error)
				Debug.LogError(message);
			else
				Debug.Log(message);
		}
	}
}
