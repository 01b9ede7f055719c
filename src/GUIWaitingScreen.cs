/*
 * Singleton that shows a waiting panel with a message and hides it again; Show activates the panel
 * tree before setting the label text.
 */
using UnityEngine;


public class GUIWaitingScreen : MonoBehaviour {
	public GameObject PanelWaiting;
	public UILabel Label;		
	
	public GUIWaitingScreen() {
	}

	private static GUIWaitingScreen instance = null;
	public static GUIWaitingScreen Instance {
		get {
			if(instance == null) {
				instance = (GUIWaitingScreen) FindObjectOfType(typeof(GUIWaitingScreen));
				if (instance == null) {
					instance = new GameObject("GUIWaitingScreen").AddComponent<GUIWaitingScreen>();
				}
			}
			
			return instance;
		}
	}

	public void Show(string text) {
		GUITools.SetActiveState(PanelWaiting, true);
		Label.text = text;
	}

	public void Hide() {
		GUITools.SetActiveState(PanelWaiting, false);
	}
}
