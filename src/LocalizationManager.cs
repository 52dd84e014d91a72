using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/Localization/&lt;code&gt;.txt (lines
/// key=value, "\n" for a new line). The language saved in playerData is loaded when Game starts.
/// </summary>
public static class LocalizationManager
{
	public static readonly string[] supportedLanguages = { "EN", "ZH", "ZH_T" };

	static Dictionary<string, string> _dictionary;
	static string currentLanguage;

	public static Dictionary<string, string> dictionary
	{
		get
		{
			return _dictionary;
		}
	}

	public static string GetCurrentLanguage()
	{
		return currentLanguage;
	}

	public static void ReloadLanguageResource(string lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (string line in Resources.Load<TextAsset>("Localization/" + lang).text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				texts[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		_dictionary = texts;
		currentLanguage = lang;
	}

	/// <summary>
	/// The text of key with {0}, {1} ... replaced by args.
	/// </summary>
	public static string GetReplacableString(string key, params string[] args)
	{
		string text = dictionary[key];
		for (int i = 0; i < args.Length; i++)
		{
			text = text.Replace("{" + i + "}", args[i]);
		}
		return text;
	}
}
