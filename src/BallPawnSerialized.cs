/*
 * Keeps a ball in step across peers of Unity's legacy networking. The owning peer copies its
 * rigidbody state and newest power-up into lastState and writes them out on each serialization.
 * Remote peers read the same fields in the same order into a fresh State, store it and raise
 * updateState. FixedUpdate then applies that snapshot before the base physics step. Remote copies
 * ignore kicks, so only the owner's ball reacts to players.
 */
using UnityEngine;

public class BallPawnSerialized : BallPawn {
	
	/// <summary>
	/// Snapshot of one ball update; timestamp is only filled on the receiving side, from the
	/// message time.
	/// </summary>
	public struct State
	{
		public bool goalBall;
		public Vector3 pos;
		public Vector3 vel;
		public Quaternion rot;
		public Vector3 angVel;
		public float timestamp;
		
		/// <summary>
		/// modType follows BallMod.ModType; ModNone means no power-up.
		/// </summary>
		public int modType;		// Int type to avoid errors with BallMod enum empty
		public float modStartTime;
		
		public static State zero;
	}

	protected const float maxExtSeconds = 0.2f;

	protected bool isRemote = false;
	protected bool updateState = false;
	protected double lastSerialization = 0;
	protected State lastState = State.zero;
	
	
	protected void OnNetworkInstantiate(NetworkMessageInfo msg) {
        if(!networkView.isMine)
		{
			name = "remote-" + name;
			isRemote = true;
		}
    }
	
	protected void loadLastState()
	{
		updateState = false;
		
		State newState = lastState;

		transform.position = newState.pos;
		b_rigidbody.velocity = newState.vel;
		b_rigidbody.rotation = newState.rot;
		b_rigidbody.angularVelocity = newState.angVel;
		
		// A power-up change is found by comparing with the newest local mod: ModNone clears all
		// mods, and any other type builds a matching mod started at the sender's start time.
		if(newState.modType != getLastModType())
		{
			if(newState.modType == (int)BallMod.ModType.ModNone)
			{
				removeMods();
			}
			else
			{
				BallMod mod = BallMod.instantiateMod((BallMod.ModType)newState.modType);
				mod.start(this, newState.modStartTime);
				applyMod(mod, false);
			}
		}
		else if(newState.modType != (int)BallMod.ModType.ModNone)
		{
			// Same power-up on both sides, so only its start time is resynced to keep the
			// remaining duration matched.
			ballMods[ballMods.Count - 1].setStartTime(newState.modStartTime);
		}
	}
	
	protected void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		// goal
		stream.Serialize(ref goalBall);
		
		if(stream.isWriting)
		{
			lastState.pos = transform.position;
			lastState.vel = b_rigidbody.velocity;
			lastState.rot = b_rigidbody.rotation;
			lastState.angVel = b_rigidbody.angularVelocity;
			lastState.modType = getLastModType();
			lastState.modStartTime = getLastModStartTime();
			
			stream.Serialize(ref lastState.pos);
			stream.Serialize(ref lastState.vel);
			stream.Serialize(ref lastState.rot);
			stream.Serialize(ref lastState.angVel);
			stream.Serialize(ref lastState.modType);
			stream.Serialize(ref lastState.modStartTime);
		}
		else 
		{
			// Packets older than the last applied one are dropped, so out-of-order arrivals never
			// rewind the ball.
			if(lastSerialization > info.timestamp) return;
			
			lastSerialization = info.timestamp;
			
			State newState = State.zero;
			
			stream.Serialize(ref newState.pos);
			stream.Serialize(ref newState.vel);
			stream.Serialize(ref newState.rot);
			stream.Serialize(ref newState.angVel);
			stream.Serialize(ref newState.modType);
			stream.Serialize(ref newState.modStartTime);
			
			newState.timestamp = (float)info.timestamp;
			lastState = newState;
			updateState = true;
		}
    }
	

	/*	override */
	
	public override void kick(Vector3 v, SoccerPawn soccer)
	{
		if(!isRemote) base.kick(v, soccer);
	}
	
	
	/*	MonoBehaviour	*/
	
	protected override void FixedUpdate()
	{
		if(updateState)
		{
			loadLastState();
		}
		
		base.FixedUpdate();
	}
	
}
