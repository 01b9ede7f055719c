/*
 * Syncs a player pawn's position and drag state across peers. On the owner, the drag overrides
 * keep lastState's drag fields current, and serialization adds the position. Remote peers read the
 * same three fields into lastState and raise updateState. FixedUpdate replays that state,
 * starting, rotating and stopping the drag locally. Remote copies skip updateMove, so their
 * movement comes only from received state.
 */
using UnityEngine;

public class SoccerPawnSerialized : SoccerPawn {

	protected struct State
	{
		public Vector3 pos;
		public Vector3 dragDev;
		public bool isDragged;
		
		public static State zero;
	}
	
	protected bool isRemote = false;
	protected bool updateState = false;
	protected double lastSerialization = 0;
	protected State lastState = State.zero;

	
	/*	my functions	*/
	
	public bool getRemote()
	{
		return isRemote;
	}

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
			// Only the position is refreshed here; dragDev and isDragged were already stored by
			// the drag callbacks.
			lastState.pos = transform.position;
			
			stream.Serialize(ref lastState.pos);
			stream.Serialize(ref lastState.dragDev);
			stream.Serialize(ref lastState.isDragged);
		}
		else 
		{
			// Out-of-order packets are dropped so drag state never steps back.
			if(lastSerialization > info.timestamp) return;
			
			lastSerialization = info.timestamp;
			
			State newState = State.zero;

			stream.Serialize(ref newState.pos);
			stream.Serialize(ref newState.dragDev);
			stream.Serialize(ref newState.isDragged);
			
			lastState = newState;
			updateState = true;
		}
    }
	
	/*	override	*/
	
	protected override void onStartDrag()
	{
		base.onStartDrag();
		
		if(!isRemote)
		{
			lastState.isDragged = isDragged;
			// Records the deviation at drag start so the first packet after it carries a valid
			// value.
			lastState.dragDev = v_dynamicDev;
		}
	}
	
	protected override void onDrag(Vector3 drag)
	{
		base.onDrag(drag);
		
		if(!isRemote)
		{
			lastState.dragDev = drag;
		}
	}
	
	protected override void onStopDrag()
	{
		base.onStopDrag();
		
		if(!isRemote)
		{
			lastState.isDragged = isDragged;
			lastState.dragDev = v_dynamicDev;
		}
	}
	
	protected void loadLastState()
	{
		updateState = false;
		
		State newState = lastState;

		transform.position = newState.pos;
		
		// The drag is started before the rotation is applied and stopped after it. This way, an
		// update that both starts and ends a drag still turns the pawn once.
		if(!isDragged && newState.isDragged)
		{
			startDrag();
		}
		
		if(isDragged)
		{
			applyDragRotation(newState.dragDev);
		}
		
		if(isDragged && !newState.isDragged)
		{
			stopDrag();
		}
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
	
	protected override void updateMove()
	{
		if(isRemote) return;
		
		base.updateMove();
	}
}
