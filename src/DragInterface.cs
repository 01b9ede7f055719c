using UnityEngine;

/// <summary>
/// Something the drag controller can drag: a pawn or a goalie.
/// </summary>
public interface DragInterface {
	void startDrag();
	void setDrag(Vector3 v);
	void stopDrag();
}
