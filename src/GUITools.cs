/*
 * Static NGUI helpers. One recursively switches object trees on or off, optionally after setting
 * every UIPanel first. Another destroys children, another animates a panel swap whose end message
 * reaches TweenStopPanel, and another sets button sprites.
 */
using UnityEngine;

public class GUITools {
	/// <summary>
	/// Order matters: all panels are set first, so a target that is or contains a panel still ends
	/// in its own state.
	/// </summary>
	public static void SetActiveState(GameObject go, bool state, bool stateOtherObject) {
		SetActiveStateAllPanels(stateOtherObject);
		SetActiveState(go, state);
	}
	
	/// <summary>
	/// Children are switched depth-first before the object itself.
	/// </summary>
	public static void SetActiveState(GameObject go, bool state) {
		for(int i = 0; i < go.transform.childCount; i++) {
			Transform child = go.transform.GetChild(i);
			child.gameObject.active = state;
			SetActiveState(child.gameObject, state);
		}
		
		go.active = state;
	}	

	public static void SetActiveStateAllPanels(bool state) {
		// FindObjectsOfTypeAll also returns inactive panels, so hidden panels are reached too.
		UIPanel[] objects = Resources.FindObjectsOfTypeAll(typeof(UIPanel)) as UIPanel[];

	    if(objects == null || objects.Length == 0)
	        return;

	    foreach(UIPanel g in objects)
			SetActiveState(g.gameObject, state);
    }
	
	public static void DestroyChildren(Transform someTransform)
{
    foreach (Transform child in someTransform) {
        GameObject.Destroy(child.gameObject);  
    }
}
	
	public static void SwapPanel(GameObject go1, GameObject go2) {
		// SetOut is sent to go2 on completion, so go2 carries the TweenStopPanel.
		if (go2.GetComponent<TweenStopPanel>() == null) {
			go2.AddComponent<TweenStopPanel>();
		}
		
		SetActiveState(go2,true);
		// The incoming panel starts turned 179 degrees and scaled 4x, then settles upright at 1x
		// over half a second.
		go2.transform.eulerAngles = new Vector3(0.0f, 0.0f, 179.0f);
		go2.transform.localScale =  new Vector3(4.0f, 4.0f, 1.0f);
		iTween.RotateTo(go2, new Vector3(0,0,0), 0.5f );
		iTween.ScaleTo(go2, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5, "delay",0.0f,"oncomplete","SetOut", "oncompletetarget", go2, "oncompleteparams", go1));
	}

	public static void ChangeButtonSprites(GameObject obj, string sprite) {		
		ChangeButtonSprites(obj, sprite, sprite, sprite);
	}
	
	public static void ChangeButtonSprites(GameObject obj, string normal, string hover, string pressed) {
		UIImageButton button = obj.GetComponent<UIImageButton>();
		
		// The displayed sprite is set too, so the change shows without waiting for a hover or
		// press.
		button.target.spriteName = button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = pressed;
	}

}
