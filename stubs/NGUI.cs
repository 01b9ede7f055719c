// Stand-in for the NGUI interface toolkit: only the widgets, listeners and helpers the scripts in src/ use.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public void MakePixelPerfect() { }   // no rendering: nothing to resize
}

public class UIPanel : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick() { if (onClick != null) onClick(gameObject); }
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
	void OnClick() { isChecked = !isChecked; }
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	public void ForceUpdate()
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, sliderValue);
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	/// <summary>Lays the children out along x in name order, one cell apart.</summary>
	public void Reposition()
	{
		List<Transform> children = transform.Cast<Transform>().OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(i * cellWidth, 0f, 0f);
	}
}

public class UIDragObject : MonoBehaviour
{
	public Transform target;
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;
}

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with an identity local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}

/// <summary>The language table, read from Localization.txt beside the program (`key = value` lines).</summary>
public class Localization
{
	static Localization mInstance;
	public static Localization instance { get { return mInstance ?? (mInstance = new Localization()); } }

	public string currentLanguage = "English";
	readonly Dictionary<string, string> values = new Dictionary<string, string>();

	Localization()
	{
		string path = Path.Combine(System.AppContext.BaseDirectory, "Localization.txt");
		if (!File.Exists(path)) { Debug.LogWarning("Localization: no " + path); return; }
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("#") || eq <= 0) continue;
			values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	/// <summary>The value for the key, or the key itself when the file has none.</summary>
	public string Get(string key)
	{
		string value;
		return key != null && values.TryGetValue(key, out value) ? value : key;
	}
}
