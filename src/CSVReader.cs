using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class CSVReader
{
	/// <summary>
	/// The first line is the header; each further non-empty line is a row keyed by it. A field in
	/// quotes may hold commas, and "" inside quotes is a quote. A value that parses as int becomes
	/// an int, else as float (invariant culture) a float, else it stays a string.
	/// </summary>
	public static List<Dictionary<string, object>> Read(TextAsset data)
	{
		var rows = new List<Dictionary<string, object>>();
		string[] lines = data.text.Split('\n');
		List<string> header = Fields(lines[0]);
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
				continue;
			List<string> values = Fields(lines[i]);
			var row = new Dictionary<string, object>();
			for (int j = 0; j < header.Count && j < values.Count; j++)
				row[header[j]] = Parse(values[j]);
			rows.Add(row);
		}
		return rows;
	}

	private static List<string> Fields(string line)
	{
		var fields = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		line = line.TrimEnd('\r');
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < line.Length && line[i + 1] == '"')
					field.Append(line[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Clear();
			}
			else
				field.Append(c);
		}
		fields.Add(field.ToString());
		return fields;
	}

	private static object Parse(string value)
	{
		int int_value;
		float float_value;
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int_value))
			return int_value;
		if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float_value))
			return float_value;
		return value;
	}
}
