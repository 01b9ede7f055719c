/*
 * Static wrapper over the FlurryAgent singleton. It ends the analytics session on quit or pause
 * and starts one again on resume. It turns the named game events into logEvent calls with string
 * parameters.
 */
using UnityEngine;
using fastJSON;
using System.Collections.Generic;

public class Flurry {
	
	public Flurry()
	{
		
	}
	
	public static void OnApplicationQuit()
	{
		// Ends the session on quit.
		FlurryAgent.Instance.onEndSession();
	}
	
	
	public static void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			FlurryAgent.Instance.onEndSession();
		}
		else 
		{
			FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
		}
	}
	
	public static void LogEvent(string id, params string[] args)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// args are read as alternating key and value; for example, ("map", "m1") gives one entry.
		// An odd count fails on args[i+1], and a repeated key makes Dictionary.Add throw.
		for(int i = 0 ; i < args.Length; i += 2)
		{
			parameters.Add (args[i], args[i+1]);
		}
		
		FlurryAgent.Instance.logEvent(id, parameters);
	}
	
	public static void LogTraining()
	{
		LogEvent("Training");
	}
	
	public static void LogMatch(string map)
	{
		LogEvent("Match", "map", map);
	}
	
	public static void LogExternal(string link)
	{
		LogEvent("ExternalLink", "link", link);
	}

	public static void LogLocked(string thing)
	{
		LogEvent("LockedThing", "thing", thing);
	}
}
