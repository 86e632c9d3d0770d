// Replaces the NGUI UI kit's Localization and UILocalize: texts from the "Localization" CSV resource (KEY,English,...).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static string[] mLanguages;
	private static Dictionary<string, string[]> mTexts;

	// The text of key in the language saved under "Language" (the first language when that one has no column); the key when missing.
	public static string Get(string key)
	{
		if (mTexts == null)
			Load();

		string[] row;
		if (!mTexts.TryGetValue(key, out row))
			return key;

		int column = System.Array.IndexOf(mLanguages, PlayerPrefs.GetString("Language"));
		if (column < 1)
			column = 1;
		return column < row.Length ? row[column] : key;
	}

	public static string Format(string key, params object[] args)
	{
		return string.Format(Get(key), args);
	}

	private static void Load()
	{
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
			return;

		string[] lines = asset.text.Split('\n');
		mLanguages = ParseLine(lines[0].TrimEnd('\r'));
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0)
				continue;
			string[] fields = ParseLine(line);
			mTexts[fields[0]] = fields;
		}
	}

	// One CSV record: fields split on commas; a quoted field may hold commas, and "" stands for a quote.
	private static string[] ParseLine(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
				else if (c == '"') quoted = false;
				else field.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; }
			else field.Append(c);
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	private bool mStarted;

	void OnEnable()
	{
		if (mStarted)
			OnLocalize();
	}

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	private void OnLocalize()
	{
		if (!string.IsNullOrEmpty(key))
			GetComponent<UILabel>().text = Localization.Get(key);
	}
}
