/*
 * Receives SwapPanel's completion message and deactivates the outgoing panel tree.
 */
using UnityEngine;

public class TweenStopPanel : MonoBehaviour {
	public void SetOut(GameObject go1) {
		GUITools.SetActiveState(go1, false);
	}
}
