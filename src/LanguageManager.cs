/*
 * Loads one language file into a static dictionary that GetText reads. GetText also loads on first
 * use, so texts work before Start's deferred load. An out-of-range index or a missing file falls
 * back to English, index 2. loadedLang records the language actually loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The game's texts: Resources/Languages/<language>.txt, `key=value` lines; English where a language isn't shipped.
[Serializable]
public class LanguageManager : MonoBehaviour
{
	[NonSerialized]
	public static string[] langNames = new string[] {
		"Arabic",
		"Chinese",
		"English",
		"French",
		"German",
		"Hindi",
		"Italian",
		"Japanese",
		"Korean",
		"Portuguese",
		"Russian",
		"Spanish"
	};

	[NonSerialized]
	public static int loadedLang = 2;

	[NonSerialized]
	public static bool allDone;

	[NonSerialized]
	private static Dictionary<string, string> texts;

	public virtual IEnumerator Start()
	{
		allDone = false;
		// Waits one frame before loading; allDone stays false until the load finishes.
		yield return null;
		Load(GUISettingss.defaultLanguage);
		allDone = true;
	}

	public static string GetText(string key)
	{
		if (texts == null) Load(GUISettingss.defaultLanguage);
		string text;
		if (key != null && texts.TryGetValue(key, out text)) return text;
		// A missing key returns the key itself, so untranslated text shows as written; a null key
		// returns null.
		return key;
	}

	public static IEnumerator LoadLanguage(int languageIndex)
	{
		Load(languageIndex);
		yield break;
	}

	private static void Load(int languageIndex)
	{
		if (languageIndex < 0 || languageIndex >= langNames.Length) languageIndex = 2;
		TextAsset asset = Resources.Load("Languages/" + langNames[languageIndex]) as TextAsset;
		if (asset == null) {
			languageIndex = 2;
			asset = Resources.Load("Languages/English") as TextAsset;
		}
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		if (asset != null)
			foreach (string raw in asset.text.Split('\n')) {
				string line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				// Skips lines with no '=', lines that start with '=', and lines starting with '#'.
				// "Play=Jouer" maps Play to Jouer, and "a=b=c" gives key a with value "b=c".
				if (eq <= 0 || line.StartsWith("#")) continue;
				// The byte-order mark is stripped from the first key. A literal \n becomes a line
				// break. A later duplicate key overwrites the earlier one.
				loaded[line.Substring(0, eq).TrimStart('\uFEFF')] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		texts = loaded;
		loadedLang = languageIndex;
	}
}
