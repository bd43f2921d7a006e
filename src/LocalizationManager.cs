using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager
{
	private const string KEY = "Keys";
    private static TextAsset strings;
    public static Dictionary<string, Dictionary<string, string>> languages;
    public static bool is_ready = false;

    public static void Init()
    {
        strings = Resources.Load("strings") as TextAsset;
        // If the "strings" resource is missing, the table stays empty and is_ready is still set,
        // so every lookup returns "####".
        List<Dictionary<string, object>> data = strings == null ? new List<Dictionary<string, object>>() : CSVReader.Read(strings);
        // list for all text keys and values supported
        languages = new Dictionary<string, Dictionary<string, string>>();
        for (int i = 0; i < data.Count; ++i)
        {
            // KEY is our reference keyword that we use in script
            string key = data[i][KEY].ToString().Trim();
            // Rows whose trimmed key is blank or wrapped in square brackets, such as "[Menu]", are
            // skipped and never become lookup keys.
            if (key.Length == 0 || (key[0] == '[' && key[key.Length - 1] == ']'))
                continue;
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> values in data[i])
            {
				// note: key should not be added to Dictionary
				if (!values.Key.Equals(KEY))
                {
                    // Dictionary.Add throws if two columns trim to the same name.
                    dict.Add(values.Key.Trim(), values.Value.ToString().Trim());
                }
            }
			// Add dictionary of {"English":"text", "French":"text", "Spanish":"text"} to languages under
			//	the label as specified by KEY of course
            languages.Add(key, dict);
        }
		is_ready = true;
    }

	public static string GetString(string key)
    {
        // The first lookup loads the table.
        if (!is_ready)
        {
            Init();
        }
        if (languages.ContainsKey(key))
        {
            if (languages[key].ContainsKey(Languages.GetLanguageName()))
            {
                return languages[key][Languages.GetLanguageName()];
            }
            else
            {
                Debug.Log("WARNING: Does not exist '"+Languages.GetLanguageName()+"' string for key '"+key+"'.");
                // This falls back to the English column, and throws if the row has none.
                return languages[key]["English"];
            }
        }
        else
        {
            Debug.Log("WARNING: Does not exist key '" + key + "'.");

            return "####";
        }
    }
}
