/*
 * Holds one shared settings object whose only flag controls analytics debug output.
 */
namespace FenveFen
{
	public static class ProjectSettingsManager
	{
		public class Settings
		{
			public bool analytics_manager_debug;
		}

		public static readonly Settings settings = new Settings();
	}
}
