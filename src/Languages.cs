using UnityEngine;

public static class Languages
{
	/// <summary>
	/// The system language's name, e.g. "English": the column that LocalizationManager reads.
	/// </summary>
	public static string GetLanguageName()
	{
		return Application.systemLanguage.ToString();
	}
}
