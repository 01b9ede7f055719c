/*
 * Shared match clock. The server starts time at zero from its Awake. Clients ask the server for
 * its time by RPC and store the offset, so each peer computes time as Network.time plus that
 * offset on every physics step.
 */
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class NetworkStartTime : MonoBehaviour {
	
	public static NetworkStartTime instance;
	
	float deltaTime;
	public float time;

	
	protected void Awake()
	{
		instance = this;
		
		if(Network.isServer)
		{
			deltaTime = -(float)Network.time;
		}
		else if(Network.peerType != NetworkPeerType.Disconnected)
		{
			networkView.RPC("GetServerTime", RPCMode.Server);
		}
	}
	
	protected void FixedUpdate()
	{
		time = (float)Network.time + deltaTime;
	}
	
	
	[RPC]
	protected void GetServerTime(NetworkMessageInfo info)
	{
		networkView.RPC("SetDeltaTime", info.sender, time);
	}
	
	[RPC]
	protected void SetDeltaTime(float serverTime, NetworkMessageInfo info)
	{
		// timestamp is the send time, so this cancels transit delay; for example, server time 5
		// sent at timestamp 100 gives −95, and time then reads 6 when Network.time is 101.
		deltaTime = serverTime - (float)info.timestamp;
	}
	
}
