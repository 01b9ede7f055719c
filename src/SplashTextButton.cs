/*
 * Wires four scene buttons, found by name, to test the splash text and the end-of-match summary.
 */
using UnityEngine;

public class SplashTextButton : MonoBehaviour {

	
	void Start () {
        UIEventListener.Get(GameObject.Find("Button - SplashText1")).onClick += OnClick;
        UIEventListener.Get(GameObject.Find("Button - SplashText2")).onClick += OnClick;
		
        UIEventListener.Get(GameObject.Find("Button - Summary1")).onClick += OnClick;
        UIEventListener.Get(GameObject.Find("Button - Summary2")).onClick += OnClick;
	}
	
	private HUD gameHUD; 
	protected void  Awake(){
		// Awake caches the HUD before Start registers the click handlers.
		gameHUD = (HUD) FindObjectOfType(typeof(HUD));	
	}
	
	
	private void OnClick(GameObject go) {
		if(go.name == "Button - SplashText1"){
           GUISplashText.Instance.Show("ContainerSplashText", "222", 1);
		}
		if(go.name == "Button - SplashText2"){
           GUISplashText.Instance.Show("ContainerSplashText", "GOL!", 2);
		}
		if(go.name == "Button - Summary1"){
			// With no HUD in the scene, the summary buttons only print.
			if(gameHUD != null){
				// 5 beats 2, so team 0 is shown as the winner. Summary2 sends 6 and 15, so team 1
				// wins.
				gameHUD.onMatchEnd(434, 5, 2);
			}
			print(9);
		}
		if(go.name == "Button - Summary2"){
			if(gameHUD != null){
				gameHUD.onMatchEnd(1434, 6, 15);	
			}
			print(91);
		}
	}
}
