// Stand-in for the Flurry analytics service's agent: sessions and events print one line each.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FlurryAgent
{
	static FlurryAgent instance;
	public static FlurryAgent Instance { get { return instance ?? (instance = new FlurryAgent()); } }

	/// <summary>
	/// The key is ignored: nothing is sent, only a line printed.
	/// </summary>
	public void onStartSession(string apiKey) { Engine.Print("[analytics] session start"); }
	public void onEndSession() { Engine.Print("[analytics] session end"); }

	public void logEvent(string id, Dictionary<string, string> parameters)
	{
		StringBuilder line = new StringBuilder("[analytics] event " + id);
		if (parameters != null) foreach (KeyValuePair<string, string> p in parameters) line.Append(" " + p.Key + "=" + p.Value);
		Engine.Print(line.ToString());
	}
}
