/*
 * Each touch drives at most one drag. Began may open it, Moved or Stationary frames update it with
 * a ground-plane vector, and any other phase stops it and forgets it. Subclasses decide through
 * allowDrag which pawns and goalies may be grabbed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drag Controller.
/// Grabs drag gestures from the screen, finds the soccer pawn or goalie under the touch by raycasting
/// against dedicated layers and passes the drag to it. Active drags are kept per touch finger id.
/// </summary>
public abstract class DragController : MonoBehaviour {


	//Layers
	protected const int layerSoccer = 8;
	/// <summary>
	/// The helper layer is the surface every drag point is measured on, for pawns and goalies
	/// alike.
	/// </summary>
	protected const int layerSoccerHelper = 9;
	protected const int layerGoalieHelper =	10;
	
	protected float smoothMove = 0.2f; //damping speed for smoothed dragging
	
	/// <summary>
	/// A finger that began off a target has no entry and is ignored until it lifts.
	/// </summary>
	protected Dictionary<int, DragInfo> dragInfos = new Dictionary<int, DragInfo>();
	protected DragInfo mouseDragInfo;

	protected bool isSmoothMove;

	protected struct DragInfo {
	  public DragInterface dragInterface;
	  public Vector3 startPoint;
	  public Vector2 smoothPos;
  }
	
	public abstract bool allowDrag(SoccerPawn soccerPawn);
	public abstract bool allowDrag(GoalieController goalieController);


	protected void Update ()
	{
		foreach (Touch touch in Input.touches) {
			Vector2 pos = touch.position;
			DragInfo dragInfo;
			int key = touch.fingerId;
			if (touch.phase == TouchPhase.Began) 
			{
				if (beginDrag(pos, out dragInfo)) {
				  dragInfo.dragInterface.startDrag();
					// Dictionary.Add throws on a duplicate id, so an id must be removed by its end
					// phase before it can begin again.
					dragInfos.Add(key, dragInfo);
				}
			}
			else if (dragInfos.ContainsKey(key)) {
				dragInfo = dragInfos[key];
				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
					Vector3 drag;
					if (getDrag(pos, ref dragInfo, out drag)) {
						dragInfo.dragInterface.setDrag(drag);
					}
					// DragInfo is a struct, so the updated smoothPos must be written back.
					dragInfos[key] = dragInfo;
				} else {
					dragInfo.dragInterface.stopDrag();
					dragInfos.Remove(key);
				}
			}
		}		
	}
	protected bool beginDrag(Vector2 touchPos, out DragInfo dragInfo) {
		dragInfo = new DragInfo();
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		RaycastHit soccerRaycast;
		// A pawn needs hits on both the pawn layer and the helper layer; the helper hit, flattened
		// to y = 0, becomes the start point.
		if (Physics.Raycast(ray, out soccerRaycast, float.MaxValue, 1 << layerSoccer)) {
			RaycastHit helperRaycast;
			if (Physics.Raycast(ray, out helperRaycast, float.MaxValue, 1 << layerSoccerHelper)) {
				SoccerPawn soccerPawn = soccerRaycast.collider.GetComponent<SoccerPawn>();						
				if (allowDrag(soccerPawn))  {
					dragInfo.smoothPos = touchPos;
					dragInfo.startPoint = helperRaycast.point;
					dragInfo.startPoint.y = 0;

					dragInfo.dragInterface = soccerPawn;					
					return true;
				}
				return false;
			}
		}
		else {
			// Goalies are only tried when no pawn is under the touch.
			RaycastHit goalieRaycast, helperRaycast;
			if (Physics.Raycast(ray, out goalieRaycast, float.MaxValue, 1 << layerGoalieHelper) &&
			Physics.Raycast(ray, out helperRaycast, float.MaxValue, 1 << layerSoccerHelper)) {

				GoalieController goalieController = goalieRaycast.collider.GetComponent<GoalieController>();
				if (allowDrag(goalieController)) {
					
					dragInfo.smoothPos = touchPos;
					dragInfo.startPoint = helperRaycast.point;
					dragInfo.startPoint.y = 0;
					dragInfo.dragInterface = goalieController;
					
					
					return true;
				}
				return false;
			}
		}
		return false;
	}
 
	protected bool getDrag(Vector2 touchPos, ref DragInfo dragInfo, out Vector3 drag) {

		// smooth pos
		if (isSmoothMove) {
			// With smoothing on, moves a fifth of the remaining distance each frame.
			dragInfo.smoothPos += (touchPos - dragInfo.smoothPos) * smoothMove;
		}
		else {
			dragInfo.smoothPos = touchPos;		
		}
		
		Ray ray = Camera.main.ScreenPointToRay(dragInfo.smoothPos);
		RaycastHit helperRaycast;
		if (Physics.Raycast(ray, out helperRaycast, float.MaxValue, 1 << layerSoccerHelper)) {
			Vector3 v = helperRaycast.point;
			v.y = 0;
			// Drag is half the flat distance from the start point, e.g. 4 units of travel on the
			// ground give a drag of 2.
			drag = (v - dragInfo.startPoint) / 2;
			return true;
		}
		// Off the helper surface no drag is sent, so the target keeps its last drag.
		drag = new Vector3();
		return false;
	}
  protected virtual void OnGUI() {
  }
}
