// Stand-in for the Messenger event system: only Cleanup, which the scripts call, and the listener table it clears.
using System;
using System.Collections.Generic;

public static class Messenger
{
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void Cleanup() { eventTable.Clear(); }
}
