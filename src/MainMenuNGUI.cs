/*
 * Quits the application when the Escape key is released.
 */
using UnityEngine;

public class MainMenuNGUI : MonoBehaviour {

	
	public MainMenuNGUI () {
		
	}
	
	public void Update () {
		
		if (Input.GetKeyUp("escape")) {
			Application.Quit();
		}
	}
	
}
