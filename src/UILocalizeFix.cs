using UnityEngine;

/// <summary>
/// Localization is an alternative way to set text. Set to the specified Label the contents of the localization file matching its key.
/// </summary>

[AddComponentMenu("NGUI/UI/Localize")]
[RequireComponent(typeof(UIWidget))]
public class UILocalizeFix : MonoBehaviour
{
	public string key;
	string mLanguage;
	bool mStarted = false;

	void OnLocalize (Localization loc)
	{
		// Only re-applies when the language has changed, so repeated broadcasts do nothing.
		if (mLanguage != loc.currentLanguage)
		{
			UIWidget w = GetComponent<UIWidget>();
			UILabel lbl = w as UILabel;
			UISprite sp = w as UISprite;
			string val;

			// If this is the first call, the label's value should be its default to express it as key.
            if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
			// With no key, the widget's object name is used as the key.
			val = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);
			mLanguage = loc.currentLanguage;

			if (lbl != null) lbl.text = val;
			else if (sp != null)
			{
				sp.spriteName = val;
				// The localized value is a sprite name; resizing fits the widget to the new
				// sprite.
				sp.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Skipped before Start so the first pass happens once, in Start; later enables pick up
	/// language changes made while disabled.
	/// </summary>
	void OnEnable () { if (mStarted && Localization.instance != null) OnLocalize(Localization.instance); }
	void Start () { mStarted = true; if (Localization.instance != null) OnLocalize(Localization.instance); }
}
