/*
 * Syncs a power-up across peers: only spawnTime is sent by the owner, and it is read by remote
 * copies. Remote copies skip trigger handling, so only the owner's copy reacts to contact.
 */
using UnityEngine;

public class PowerupSerialized : Powerup {
	
	protected bool isRemote = false;
	protected double lastSerialization = 0;

	
	protected void OnNetworkInstantiate(NetworkMessageInfo msg) {
        if(!networkView.isMine)
		{
			name = "remote-" + name;
			isRemote = true;
		}
    }
	
	protected void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if(stream.isWriting)
		{
			stream.Serialize(ref spawnTime);
		}
		else 
		{
			// Older packets are ignored, so a late one cannot restore an earlier spawnTime.
			if(lastSerialization > info.timestamp) return;
			
			lastSerialization = info.timestamp;
			
			stream.Serialize(ref spawnTime);
		}
    }

	
	/* 	MonoBehaviour */
	
	protected override void OnTriggerStay(Collider collider)
	{
		if(isRemote) return;
		
		base.OnTriggerStay(collider);
	}
}
