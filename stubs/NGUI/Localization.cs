// Stand-in for NGUI's Localization (NGUI not rebuilt): reads its key/language table from the text resource "Localization" (CSV as NGUI uses: a header row "KEY,<language>,<language>...", then one key per row) and answers Get(key) for the current language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static bool mLoaded;
	private static List<string> mLanguages = new List<string>();
	private static Dictionary<string, string[]> mTable = new Dictionary<string, string[]>();
	private static string mLanguage;

	/// <summary>
	/// The current language: the first column of the table until one is set. Setting a language
	/// the table lacks keeps the name, and Get then answers from the first column.
	/// </summary>
	public static string language
	{
		get
		{
			Load();
			if (mLanguage != null)
			{
				return mLanguage;
			}
			return mLanguages.Count > 0 ? mLanguages[0] : "English";
		}
		set
		{
			mLanguage = value;
		}
	}

	/// <summary>
	/// The value of aKey for the current language; where that is empty, the first language's value;
	/// where the table has no value at all, aKey itself.
	/// </summary>
	public static string Get(string aKey)
	{
		Load();
		string[] values;
		if (aKey == null || !mTable.TryGetValue(aKey, out values))
		{
			return aKey;
		}
		int index = mLanguages.IndexOf(language);
		if (index >= 0 && index < values.Length && values[index].Length > 0)
		{
			return values[index];
		}
		if (values.Length > 0 && values[0].Length > 0)
		{
			return values[0];
		}
		return aKey;
	}

	private static void Load()
	{
		if (mLoaded)
		{
			return;
		}
		mLoaded = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
		{
			Debug.LogWarning("[Localization] No \"Localization\" text resource; keys are answered as they are.");
			return;
		}
		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0)
		{
			return;
		}
		for (int i = 1; i < rows[0].Count; i++)
		{
			mLanguages.Add(rows[0][i].Trim());
		}
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			string key = row[0].Trim();
			if (key.Length == 0)
			{
				continue;
			}
			string[] values = new string[mLanguages.Count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
			}
			mTable[key] = values;
		}
	}

	/// <summary>
	/// Splits CSV text into rows of fields. A field in double quotes may hold commas, line breaks and
	/// doubled quotes (""); the two characters \n in a value become a line break, as in NGUI.
	/// </summary>
	private static List<List<string>> ReadCSV(string aText)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool rowHasContent = false;
		for (int i = 0; i < aText.Length; i++)
		{
			char c = aText[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < aText.Length && aText[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					field.Append(c);
				}
				continue;
			}
			switch (c)
			{
			case '"':
				quoted = true;
				rowHasContent = true;
				break;
			case ',':
				row.Add(field.ToString().Replace("\\n", "\n"));
				field.Clear();
				rowHasContent = true;
				break;
			case '\r':
				break;
			case '\n':
				if (rowHasContent || field.Length > 0)
				{
					row.Add(field.ToString().Replace("\\n", "\n"));
					rows.Add(row);
				}
				row = new List<string>();
				field.Clear();
				rowHasContent = false;
				break;
			default:
				field.Append(c);
				rowHasContent = true;
				break;
			}
		}
		if (rowHasContent || field.Length > 0)
		{
			row.Add(field.ToString().Replace("\\n", "\n"));
			rows.Add(row);
		}
		return rows;
	}
}
