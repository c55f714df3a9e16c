using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization, one "key=value" per line, read once on first use.
/// A key with no text is returned as it is.
/// </summary>
public static class CustomLocalization
{
	static Dictionary<string, string> texts;

	public static string Get(string key)
	{
		if (texts == null)
			Load();
		string text;
		if (texts.TryGetValue(key, out text))
			return text;
		return key;
	}

	static void Load()
	{
		texts = new Dictionary<string, string>();
		TextAsset textAsset = Resources.Load("Localization") as TextAsset;
		string[] lines = textAsset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			// Keys may hold spaces, so only the first '=' splits; lines without one are skipped.
			int split = line.IndexOf('=');
			if (split > 0)
				texts[line.Substring(0, split)] = line.Substring(split + 1);
		}
	}
}
