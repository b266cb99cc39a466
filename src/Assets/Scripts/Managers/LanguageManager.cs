/*
 * Loads key=value lines from a Resources text file for the system language, or for English when
 * none exists, and serves them by key. Initialize must run before Instance or the indexer is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager : MonoBehaviour {
	public static SystemLanguage currentLanguage = SystemLanguage.English;
	public static LanguageManager Instance;

	private Dictionary<string, string> strings = new Dictionary<string, string>();

	// Strings of the system language where a file exists for it (Resources/Languages/<language>), else English.
	public void Initialize() {
		currentLanguage = Application.systemLanguage;
		TextAsset asset = Resources.Load("Languages/" + currentLanguage) as TextAsset;
		if(asset == null) {
			currentLanguage = SystemLanguage.English;
			asset = Resources.Load("Languages/English") as TextAsset;
		}

		strings.Clear();
		foreach(string line in asset.text.Split('\n')) {
			int separator = line.IndexOf('=');
			// The split is at the first '=', so "a=b=c" gives key "a" and value "b=c". Lines
			// without '=', or starting with it, are skipped, and a repeated key keeps its last
			// value.
			if(separator > 0) {
				strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			}
		}

		Instance = this;
	}

	public string this[string key] {
		get {
			// A missing key throws KeyNotFoundException.
			return strings[key];
		}
	}
}
