/*
 * Returns defaultFontBundle unless an entry in fontExceptions has the given language. If several
 * entries match, the last one in the array wins, because the loop does not stop.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {
	public FontException[] fontExceptions;
	public FontBundle defaultFontBundle;

	public FontBundle GetFontBundle(SystemLanguage language) {
		FontBundle fontBundle = defaultFontBundle;

		foreach(FontException exc in fontExceptions) {
			if(exc.language == language) {
				fontBundle = exc.fontBundle;
			}
		}

		return fontBundle;
	}

	[System.Serializable]
	public class FontException { 
		public SystemLanguage language;
		public FontBundle fontBundle;
	}
}
