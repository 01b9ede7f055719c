// Stand-in for the iTween tweening library: ScaleTo, ShakePosition and RotateTo over scaled time.
using System.Collections;
using UnityEngine;

/// <summary>One tween: a component on the tweened object, advanced by the engine's Update.</summary>
public class iTween : MonoBehaviour
{
	const float Eps = 1e-4f;

	public string kind;                 // "scale", "shake" or "rotate"
	public Vector3 to, amount, from;
	public float time = 1f, delay, clock;
	public bool running, finished;
	public string oncomplete;
	public GameObject oncompletetarget;
	public object oncompleteparams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// Any odd final argument is silently dropped here, whereas iTween logs an error and
		// returns null when Hash gets an odd number of arguments.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void RotateTo(GameObject target, Vector3 eulerAngles, float time) { Launch(target, "rotate", Hash("rotation", eulerAngles, "time", time)); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		if (args.Contains("scale")) tween.to = (Vector3)args["scale"];
		if (args.Contains("rotation")) tween.to = (Vector3)args["rotation"];
		if (args.Contains("amount")) tween.amount = (Vector3)args["amount"];
		if (args.Contains("time")) tween.time = System.Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.delay = System.Convert.ToSingle(args["delay"]);
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
		tween.oncompleteparams = args["oncompleteparams"];
	}

	void Update()
	{
		if (finished) return;
		clock += Time.deltaTime;
		if (clock + Eps < delay) return;
		if (!running)
		{
			running = true;
			from = kind == "scale" ? transform.localScale : kind == "shake" ? transform.localPosition : transform.eulerAngles;
		}
		// Progress rises linearly with time here, whereas iTween eases with easeOutExpo unless an
		// easetype is given.
		float p = time <= 0f || clock - delay + Eps >= time ? 1f : Mathf.Clamp01((clock - delay) / time);
		Apply(p);
		if (p >= 1f) TweenFinish();
	}

	void Apply(float p)
	{
		if (kind == "scale") transform.localScale = Vector3.Lerp(from, to, p);
		else if (kind == "shake")
			transform.localPosition = p >= 1f ? from : from + new Vector3(Shake(amount.x), Shake(amount.y), Shake(amount.z)) * (1f - p);
		else if (kind == "rotate")
			transform.eulerAngles = p >= 1f ? to : from + new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z)) * p;
	}

	static float Shake(float range) { return UnityEngine.Random.Range(-range, range); }

	// The shorter way round from a to b, in degrees (-180..180).
	static float Turn(float a, float b) { return (((b - a) % 360f) + 540f) % 360f - 180f; }

	void TweenFinish()
	{
		finished = true;
		if (!string.IsNullOrEmpty(oncomplete) && oncompletetarget) oncompletetarget.SendMessage(oncomplete, oncompleteparams);
		Destroy(this);
	}
}
