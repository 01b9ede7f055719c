/*
 * Destroys any leftover splash labels in the container whenever enabled.
 */
using UnityEngine;

public class HideSplashText : MonoBehaviour {
	public GameObject SlashTextContainer;
	
	void OnEnable() {
		GUITools.DestroyChildren(SlashTextContainer.transform);
	}
}
