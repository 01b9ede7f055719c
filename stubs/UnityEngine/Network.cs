// Stand-in for Unity 4's networking, plain and local: RPCs to All run at once on this side, everything sent elsewhere is printed, and the example plays the other side.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum NetworkDisconnection { LostConnection, Disconnected }

	public struct NetworkPlayer
	{
		internal int index;	// 0 the server side, 1 the client side
		internal NetworkPlayer(int index) { this.index = index; }
		public override string ToString() { return index.ToString(CultureInfo.InvariantCulture); }
	}

	public struct NetworkMessageInfo
	{
		public double timestamp;
		public NetworkPlayer sender;
	}

	public static class MasterServer
	{
		public static void UnregisterHost() { Engine.Print("[net] unregister host"); }
	}

	public class NetworkView : Behaviour
	{
		public bool isMine = true;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Engine.Print("[net] rpc " + name + " to " + mode + " (" + Network.Join(args) + ")");
			if (mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
			NetworkMessageInfo info = new NetworkMessageInfo { timestamp = Network.time, sender = Network.player };
			foreach (Component c in gameObject.components.ToArray())
			{
				bool takesInfo;
				if (c is MonoBehaviour && !c.destroyed && Network.RpcMethod(c, name, args.Length, out takesInfo) != null)
					Engine.Call(c, name, takesInfo ? args.Concat(new object[] { info }).ToArray() : args);
			}
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Engine.Print("[net] rpc " + name + " to player " + target + " (" + Network.Join(args) + ")");
		}
	}

	public class BitStream
	{
		readonly List<object> values;
		int next;
		public bool isWriting { get; private set; }

		public void Serialize(ref bool value) { Value(ref value); }
		public void Serialize(ref int value) { Value(ref value); }
		public void Serialize(ref float value) { Value(ref value); }
		public void Serialize(ref Vector3 value) { Value(ref value); }
		public void Serialize(ref Quaternion value) { Value(ref value); }

		// Writing appends the value; reading takes the next one (text converted to the asked type), or leaves it when none is left.
		void Value<T>(ref T value)
		{
			if (isWriting) values.Add(value);
			else if (next < values.Count) value = (T)Network.Convert(values[next++], typeof(T));
		}

		internal BitStream(bool writing, IList<object> values = null)
		{
			isWriting = writing;
			this.values = values == null ? new List<object>() : values.ToList();
		}
		internal List<object> Values { get { return values; } }
	}

	public static class Network
	{
		public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(isClient ? 1 : 0); } }
		public static double time { get { return Engine.realTime; } }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Spawn(prefab, position, rotation, true, player);
		}
		public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
		public static void RemoveRPCsInGroup(int group) { Engine.Print("[net] remove rpcs in group " + group); }
		public static void RemoveRPCs(NetworkPlayer playerToRemove) { Engine.Print("[net] remove rpcs of player " + playerToRemove); }
		public static void DestroyPlayerObjects(NetworkPlayer playerToDestroy)
		{
			Engine.Print("[net] destroy objects of player " + playerToDestroy);
			foreach (KeyValuePair<GameObject, int> made in instantiated.Where(p => p.Value == playerToDestroy.index).ToArray())
			{
				Object.Destroy(made.Key);
				instantiated.Remove(made.Key);
			}
		}
		public static void Disconnect() { peerType = NetworkPeerType.Disconnected; Engine.Print("[net] disconnect"); }

		// Each Network.Instantiate's copy here, with the player who made it.
		static readonly Dictionary<GameObject, int> instantiated = new Dictionary<GameObject, int>();

		// A copy whose NetworkViews have isMine as given (already during Awake), then OnNetworkInstantiate to each of its scripts.
		static Object Spawn(Object prefab, Vector3 position, Quaternion rotation, bool mine, NetworkPlayer sender)
		{
			List<NetworkView> views = Engine.Subtree(Engine.GameObjectOf(prefab)).SelectMany(g => g.components.OfType<NetworkView>()).ToList();
			bool[] was = views.Select(v => v.isMine).ToArray();
			Object copy;
			try
			{
				foreach (NetworkView v in views) v.isMine = mine;
				copy = Object.Instantiate(prefab, position, rotation);
			}
			finally { for (int i = 0; i < views.Count; i++) views[i].isMine = was[i]; }
			instantiated[Engine.GameObjectOf(copy)] = sender.index;
			foreach (GameObject g in Engine.Subtree(Engine.GameObjectOf(copy)))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						Engine.Call(c, "OnNetworkInstantiate", new NetworkMessageInfo { timestamp = time, sender = sender });
			return copy;
		}

		// The method an RPC reaches: one taking argCount parameters plus a NetworkMessageInfo, or exactly argCount.
		internal static MethodInfo RpcMethod(Component c, string name, int argCount, out bool takesInfo)
		{
			MethodInfo m = Engine.FindMethod(c.GetType(), name, argCount + 1);
			ParameterInfo[] p = m == null ? null : m.GetParameters();
			takesInfo = p != null && p.Length == argCount + 1 && p[argCount].ParameterType == typeof(NetworkMessageInfo);
			if (takesInfo) return m;
			m = Engine.FindMethod(c.GetType(), name, argCount);
			return m != null && m.GetParameters().Length == argCount ? m : null;
		}

		internal static string Join(IEnumerable<object> values)
		{
			return string.Join(", ", values.Select(v => v == null ? "null" : System.Convert.ToString(v, CultureInfo.InvariantCulture)));
		}

		// A value as the given type; text is parsed (floats invariant; Vector3 "x;y;z" or "(x, y, z)", Quaternion likewise with 4 parts).
		internal static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			string s = value as string;
			if (s == null) return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			s = s.Trim();
			if (type == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
			if (type.IsEnum) return Enum.Parse(type, s, true);
			if (type == typeof(Vector3) || type == typeof(Quaternion))
			{
				float[] p = s.Trim('(', ')').Split(';', ',').Select(x => float.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
				int n = type == typeof(Vector3) ? 3 : 4;
				if (p.Length != n) throw new FormatException("'" + s + "' is not a " + type.Name);
				return n == 3 ? (object)new Vector3(p[0], p[1], p[2]) : new Quaternion(p[0], p[1], p[2], p[3]);
			}
			return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}

		// Engine's part (for the example):
		static NetworkPlayer other { get { return new NetworkPlayer(isClient ? 0 : 1); } }

		public static void Reset() { peerType = NetworkPeerType.Disconnected; instantiated.Clear(); }

		// The other side's RPC arriving: text args converted to the parameter types, called on every script of go that has the method.
		public static void DeliverRPC(GameObject go, string method, string[] args)
		{
			NetworkMessageInfo info = new NetworkMessageInfo { timestamp = time, sender = other };
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				bool takesInfo = false;
				MethodInfo m = c is MonoBehaviour && !c.destroyed ? RpcMethod(c, method, args.Length, out takesInfo) : null;
				if (m == null) continue;
				found = true;
				ParameterInfo[] p = m.GetParameters();
				object[] values;
				try { values = args.Select((a, i) => Convert(a, p[i].ParameterType)).ToArray(); }
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
				{
					Engine.Print("[net] rpc " + method + ": bad arguments (" + e.Message + ")");
					return;
				}
				Engine.Call(c, method, takesInfo ? values.Concat(new object[] { info }).ToArray() : values);
			}
			if (!found) Engine.Print("[net] rpc " + method + ": no receiver on " + go.name);
		}

		// Calls OnSerializeNetworkView(writing stream, info) on each script of go; prints and returns the values written.
		public static List<object> WriteStream(GameObject go)
		{
			BitStream stream = new BitStream(true);
			Serialize(go, stream, time, player);
			Engine.Print("[net] stream " + go.name + ": " + Join(stream.Values));
			return stream.Values;
		}

		// Calls OnSerializeNetworkView(reading stream over values, info) on each script of go.
		public static void ReadStream(GameObject go, double timestamp, IList<object> values)
		{
			Serialize(go, new BitStream(false, values), timestamp, other);
		}

		static void Serialize(GameObject go, BitStream stream, double timestamp, NetworkPlayer sender)
		{
			NetworkMessageInfo info = new NetworkMessageInfo { timestamp = timestamp, sender = sender };
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Engine.FindMethod(c.GetType(), "OnSerializeNetworkView", 2) != null)
					Engine.Call(c, "OnSerializeNetworkView", stream, info);
		}

		// The other side's Network.Instantiate: a remote copy (isMine false), then OnNetworkInstantiate.
		public static GameObject Arrive(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return (GameObject)Spawn(prefab, position, rotation, false, other);
		}

		// The other side disconnects: OnPlayerDisconnected on a server, OnDisconnectedFromServer(LostConnection) on a client (which is then Disconnected).
		public static void Drop()
		{
			string message;
			object arg;
			if (isServer) { message = "OnPlayerDisconnected"; arg = other; }
			else if (isClient) { message = "OnDisconnectedFromServer"; arg = NetworkDisconnection.LostConnection; peerType = NetworkPeerType.Disconnected; }
			else return;
			foreach (MonoBehaviour mb in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				if (mb) Engine.Call(mb, message, arg);
		}
	}
}
