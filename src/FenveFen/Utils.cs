using System.Collections.Generic;

namespace FenveFen
{
	public static class Utils
	{
		/// <summary>
		/// Example: {KIDOZ_PUB_ID: 5, KIDOZ_SECURITY_TOKEN: abc}; a null dictionary gives "null".
		/// </summary>
		public static string ConvertToString<K, V>(Dictionary<K, V> dictionary)
		{
			if (dictionary == null)
				return "null";
			var entries = new List<string>();
			foreach (var pair in dictionary)
				entries.Add(pair.Key + ": " + pair.Value);
			return "{" + string.Join(", ", entries) + "}";
		}
	}
}
