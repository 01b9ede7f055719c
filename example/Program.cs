// The example: plays the engine's part. It builds the scenes (Scenes.cs), starts in MainMenu, and
// turns each typed command into what the engine or the device would do. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// World point each finger is held at, keyed by finger id. drag adds to it and lift removes it,
	/// so drag or lift of a finger with no touch throws KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<int, Vector3> fingers = new Dictionary<int, Vector3>();

	public static int Main(string[] args)
	{
		// Passing --prefs FILE as the first two arguments moves the prefs file; anything else
		// keeps playerprefs.txt. It is set before any pref is read, since PlayerPrefs loads its
		// file lazily.
		PlayerPrefs.path = args.Length > 1 && args[0] == "--prefs" ? args[1] : "playerprefs.txt";
		Start();
		string line;
		// Reads commands until input ends or something sets Engine.quit, such as the quit command
		// or a script calling Application.Quit.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Do(line);
		// At end of input with no quit yet, Quit still runs, so scripts get OnApplicationQuit
		// either way.
		if (!Engine.quit) Application.Quit();
		return 0;
	}

	/// <summary>A fresh engine with the scenes registered, in MainMenu.</summary>
	public static void Start()
	{
		// Reset first, so a second Start drops every object, coroutine, touch and key of the
		// previous run; fingers is cleared for the same reason.
		Engine.Reset();
		Network.Reset();
		fingers.Clear();
		Engine.RegisterScene("MainMenu", Scenes.MainMenu);
		// Each map is registered as Map_ plus its name, and all of them are built by the same
		// Scenes.Map.
		foreach (string map in Scenes.Maps) Engine.RegisterScene("Map_" + map, Scenes.Map);
		Engine.LoadScene("MainMenu");
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Finds an object by name or path: an active one first, else an inactive one.</summary>
	public static GameObject Find(string path)
	{
		// GameObject.Find sees only active objects. The fallback below also reaches hidden objects
		// and prefab templates, since Engine.Objects skips only destroyed ones.
		GameObject go = GameObject.Find(path);
		if (go != null) return go;
		// The last path segment must equal the name. If a longer path was given, the object's full
		// path must end with it, so Panel/Button matches /GUIManager/Panel/Button.
		string last = path.Split('/').Last();
		return Engine.Objects.FirstOrDefault(o => o.name == last && (path == last || PathOf(o).EndsWith("/" + path)));
	}

	/// <summary>
	/// Builds /root/child/name by walking up the parents.
	/// </summary>
	static string PathOf(GameObject go) { return go.transform.parent == null ? "/" + go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name; }

	/// <summary>
	/// Splits on whitespace outside double quotes and drops the quotes, so send A "hello there"
	/// gives send, A and hello there. A bare "" gives an empty word.
	/// </summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		// The appended space flushes the last word.
		foreach (char c in line + " ")
		{
			if (c == '"') { quoted = !quoted; if (word == null) word = new StringBuilder(); }
			else if (char.IsWhiteSpace(c) && !quoted) { if (word != null) words.Add(word.ToString()); word = null; }
			else (word = word ?? new StringBuilder()).Append(c);
		}
		return words;
	}

	/// <summary>
	/// Replaces any touch with the same finger id with one at the point's screen position, then
	/// runs one frame so scripts see the phase. Afterwards Step turns it Stationary, or drops it
	/// once Ended.
	/// </summary>
	static void SetTouch(int finger, Vector3 world, TouchPhase phase)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		fingers[finger] = world;
		Input.touches = Input.touches.Where(t => t.fingerId != finger)
			.Concat(new[] { new Touch { fingerId = finger, position = screen, phase = phase } }).ToArray();
		Engine.Step();
	}

	static void Send(string method, object arg)
	{
		// ToArray takes a snapshot, because handlers may create or destroy objects. Only objects
		// active in the hierarchy get the message.
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy).ToArray()) go.SendMessage(method, arg);
	}

	/// <summary>Runs one command line.</summary>
	public static void Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		Engine.Print("> " + line);
		List<string> w = Split(line);
		string cmd = w[0];
		// The listed commands take no object name as their second word, so no lookup is made for
		// them. touch names its object third, after the finger id.
		GameObject go = w.Count > 1 && cmd != "wait" && cmd != "net" && cmd != "seed" && cmd != "load" && cmd != "arrive" && cmd != "tilt" && cmd != "drag" && cmd != "lift" && cmd != "key"
			? Find(cmd == "touch" ? w[2] : w[1]) : null;
		// Object commands stop here with a message when the name matches nothing. show with no
		// argument leaves go null and lists the roots.
		if (w.Count > 1 && go == null && (cmd == "click" || cmd == "slide" || cmd == "touch" || cmd == "hit" || cmd == "enter" || cmd == "leave"
			|| cmd == "send" || cmd == "active" || cmd == "rpc" || cmd == "stream" || cmd == "show"))
		{
			Engine.Print("no object " + (cmd == "touch" ? w[2] : w[1]));
			return;
		}
		switch (cmd)
		{
			case "wait": Engine.Run(F(w[1])); break;
			case "click":
				// RunStarts first, so objects shown since the last frame have had Start before the
				// click. One frame then lets the click's effects run.
				if (!go.activeInHierarchy) Engine.Print(go.name + " is hidden");
				else { Engine.RunStarts(); go.SendMessage("OnClick"); Engine.Step(); }
				break;
			case "slide":
				UISlider slider = go.GetComponent<UISlider>();
				Engine.RunStarts();
				// Setting sliderValue alone notifies no one; ForceUpdate sends the value to the
				// slider's event receiver.
				slider.sliderValue = F(w[2]);
				slider.ForceUpdate();
				Engine.Step();
				break;
			case "touch":
				Collider touched = go.GetComponent<Collider>();
				// Aims at the collider's centre, or at the position when there is none.
				Vector3 at = touched != null ? touched.bounds.center : go.transform.position;
				RaycastHit ground;
				Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(at));
				// Casts from the camera through that point against layer 9 only (1 << 9), the
				// ground layer in the maps, so the touch lands on the ground under the object.
				// With no hit it uses the aim point itself.
				SetTouch(int.Parse(w[1]), Physics.Raycast(ray, out ground, float.MaxValue, 1 << 9) ? ground.point : at, TouchPhase.Began);
				break;
			case "drag":
				int finger = int.Parse(w[1]);
				// Moves dx and dz world units from the finger's last point, so drag 0 2 0 from
				// (0,0,-13) goes to (2,0,-13).
				SetTouch(finger, fingers[finger] + new Vector3(F(w[2]), 0, F(w[3])), TouchPhase.Moved);
				break;
			case "lift":
				// Ended is sent at the last point, and the next Step drops the touch.
				SetTouch(int.Parse(w[1]), fingers[int.Parse(w[1])], TouchPhase.Ended);
				fingers.Remove(int.Parse(w[1]));
				break;
			// A key counts as released for one frame only, because Step clears keysUp at its end.
			case "key": Input.keysUp.Add(w[1]); Engine.Step(); break;
			// Sets x and y only and runs no frame; scripts see the tilt from the next Step.
			case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0); break;
			case "hit":
			case "enter":
			case "leave":
				GameObject other = Find(w[2]);
				if (other == null) { Engine.Print("no object " + w[2]); break; }
				// Each side gets the other's collider, both ways round. hit and enter also send
				// the matching Stay message once, right after Enter.
				foreach (GameObject[] pair in new[] { new[] { go, other }, new[] { other, go } })
				{
					Collider c = pair[1].GetComponent<Collider>();
					if (cmd == "hit")
					{
						pair[0].SendMessage("OnCollisionEnter", new Collision(c));
						pair[0].SendMessage("OnCollisionStay", new Collision(c));
					}
					else if (cmd == "enter")
					{
						pair[0].SendMessage("OnTriggerEnter", c);
						pair[0].SendMessage("OnTriggerStay", c);
					}
					else pair[0].SendMessage("OnTriggerExit", c);
				}
				break;
			case "send":
				object arg = null;
				// the argument: a field of that name on one of its scripts, an object, or the word
				if (w.Count > 3) arg = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<Component>().Where(c => c.gameObject == go)
					.Select(c => c.GetType().GetField(w[3])?.GetValue(c)).FirstOrDefault(v => v != null) ?? (object)Find(w[3]) ?? w[3];
				go.SendMessage(w[2], arg);
				break;
			// Any word other than on hides the object.
			case "active": go.active = w[2] == "on"; break;
			case "pause": Send("OnApplicationPause", true); break;
			case "resume": Send("OnApplicationPause", false); break;
			case "net":
				// Any word other than server or client disconnects.
				Network.peerType = w[1] == "server" ? NetworkPeerType.Server : w[1] == "client" ? NetworkPeerType.Client : NetworkPeerType.Disconnected;
				break;
			case "rpc": Network.DeliverRPC(go, w[2], w.Skip(3).ToArray()); break;
			case "stream":
				if (w.Count == 2) { Network.WriteStream(go); break; }
				// A third word like @1.5 stamps the read at time 1.5; otherwise Network.time is
				// used. The remaining words go in as strings. With only the object name, its
				// stream is written instead.
				double stamp = w[2].StartsWith("@") ? double.Parse(w[2].Substring(1), CultureInfo.InvariantCulture) : Network.time;
				Network.ReadStream(go, stamp, w.Skip(w[2].StartsWith("@") ? 3 : 2).Cast<object>().ToList());
				break;
			case "arrive":
				GameObject prefab;
				if (!Scenes.Prefabs.TryGetValue(w[1], out prefab)) { Engine.Print("no prefab " + w[1]); break; }
				// With x and z given, y stays the prefab's own height.
				Vector3 pos = w.Count > 3 ? new Vector3(F(w[2]), prefab.transform.position.y, F(w[3])) : prefab.transform.position;
				Network.Arrive(prefab, pos, prefab.transform.rotation);
				break;
			case "drop": Network.Drop(); break;
			case "seed": UnityEngine.Random.seed = int.Parse(w[1]); break;
			case "show":
				// Shows the named object, or every active root; hidden children are left out
				// below.
				foreach (GameObject root in go != null ? new[] { go } : Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray())
					Show(root, "");
				break;
			case "load": Engine.LoadScene(w[1]); break;
			case "quit": Application.Quit(); break;
			default: Engine.Print("unknown command " + cmd); break;
		}
	}

	/// <summary>
	/// Prints one line per object listing only what differs from the defaults, then recurses into
	/// its active children, indented two more spaces.
	/// </summary>
	static void Show(GameObject go, string indent)
	{
		StringBuilder s = new StringBuilder(indent + go.name);
		if (!go.activeInHierarchy) s.Append(" (hidden)");
		Transform t = go.transform;
		if (t.localPosition != Vector3.zero) s.Append(" at " + t.localPosition);
		// w is cos of half the angle, so |w| < 0.99999 means a turn of more than about half a
		// degree. The absolute value is taken because q and -q are the same rotation.
		if (Mathf.Abs(t.rotation.w) < 0.99999f) s.Append(" tilt " + t.eulerAngles);
		if (t.localScale != Vector3.one) s.Append(" scale " + t.localScale);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) s.Append(" text \"" + label.text + "\"");
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null) s.Append(" sprite " + sprite.spriteName);
		UICheckbox box = go.GetComponent<UICheckbox>();
		if (box != null) s.Append(box.isChecked ? " checked" : " unchecked");
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) s.Append(" value " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null) s.Append(" text \"" + mesh.text + "\"");
		Rigidbody body = go.GetComponent<Rigidbody>();
		if (body != null) s.Append(" velocity " + body.velocity + " mass " + body.mass.ToString("0.00", CultureInfo.InvariantCulture));
		Renderer r = go.GetComponent<MeshRenderer>() ?? go.GetComponent<Renderer>();
		if (r != null && !r.enabled) s.Append(" (not drawn)");
		// White is treated as the default colour and not printed.
		if (r != null && r.sharedMaterial != null && !r.sharedMaterial.color.Equals(Color.white)) s.Append(" colour " + r.sharedMaterial.color);
		GUITexture texture = go.GetComponent<GUITexture>();
		if (texture != null) s.Append((texture.enabled ? " drawn" : " (not drawn)") + " colour " + texture.color);
		Engine.Print(s.ToString());
		foreach (Transform child in t)
			if (child.gameObject.activeInHierarchy) Show(child.gameObject, indent + "  ");
	}
}
