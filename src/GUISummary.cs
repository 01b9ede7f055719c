/*
 * Shows the end-of-match result. SetWiner freezes game time by setting timeScale to 0, then shows
 * one of two sprites and the localized win or loss text; GUIHUD's Awake sets the time scale back
 * to 1.
 */
using UnityEngine;

public class GUISummary : MonoBehaviour {
	public UILabel LabelCounter;
	public UILabel LabelTeam0Name;
	public UILabel LabelTeam1Name;
	
	public UILabel LabelStatus;
	
	public GameObject SpriteA;
	public GameObject SpriteB;
	
	public GUISummary() {
	}
	
	private static GUISummary instance = null;
	public static GUISummary Instance {
		get {
			if(instance == null) {
				instance = (GUISummary) FindObjectOfType(typeof(GUISummary));
				if (instance == null) {
					instance = new GameObject("GUISummary").AddComponent<GUISummary>();
				}
			}
			
			return instance;
		}
	}
	
	public void SetWiner(bool YouWon) {
		Time.timeScale = 0.0f;
		
		if (YouWon) {
			SpriteA.active = true;
			SpriteB.active = false;
			
			LabelStatus.text = Localization.instance.Get("gameover_win");
		} else {
			SpriteA.active = false;
			SpriteB.active = true;
			
			LabelStatus.text = Localization.instance.Get("gameover_lost");
		}
	}
}
