/*
 * Spawns short-lived floating text labels under a named container and animates them with iTween;
 * each tween's completion message calls DestroySelf on this component with the label as its
 * parameter.
 */
using UnityEngine;

public class GUISplashText : MonoBehaviour {
	public GameObject PrefabSplashTextLabel;

	private int labelCount = 0;	

	public GUISplashText() {		
	}

	private static GUISplashText instance = null;
	public static GUISplashText Instance {
		get {
			if(instance == null) {
				instance = (GUISplashText) FindObjectOfType(typeof(GUISplashText));
				if (instance == null) {
					instance = new GameObject("GUISplashText").AddComponent<GUISplashText>();
				}
			}
			
			return instance;
		}
	}

	public void Show(string containerName, string text, uint anim) {
		GUITools.SetActiveState(GUIManager.Instance.GPanelContainer, true);
		if (gameObject.active){
			GameObject container = GameObject.Find(containerName);
			if (container != null){			
				GameObject label = Instantiate(PrefabSplashTextLabel) as GameObject;
				// The postfix increment gives unique names: SplashText0, SplashText1 and so on.
				label.name = "SplashText" + labelCount++;
				label.transform.parent = container.transform;
				label.transform.localPosition = Vector3.zero;	
				label.transform.localRotation = Quaternion.identity;
				// Zero scale keeps the label invisible until a tween grows it.
				label.transform.localScale = Vector3.zero;
				
				TextMesh textMesh =  label.GetComponentInChildren<TextMesh>();
				textMesh.text = text;
							
				textMesh.renderer.material.color = Color.white;
				
				// Mode 1 grows to 3x over one second, shrinks from one second on, and is then
				// destroyed. Mode 2 jumps to 3x, shakes for two seconds and is then destroyed. Any
				// other value leaves the label at zero scale with no tween.
				if (anim == 1){
					iTween.ScaleTo(label, iTween.Hash("scale", new Vector3(3f, 3f, 1f), "time", 1, "delay",0.02f));
					iTween.ScaleTo(label, iTween.Hash("scale", new Vector3(0f, 0f, 1f), "time", 1, "delay",1.0f,"oncomplete", "DestroySelf", "oncompletetarget", gameObject, "oncompleteparams", label));
				}
				
				if (anim == 2){
					iTween.ScaleTo(label, iTween.Hash("scale", new Vector3(3f, 3f, 1f), "time", 0f, "delay",0.02f));
					iTween.ShakePosition(label,  iTween.Hash("amount", new Vector3(1f,1f,1f), "time", 2f,"delay",0.02f,"oncomplete", "DestroySelf", "oncompletetarget", gameObject, "oncompleteparams", label));
				}
			}
		}
	}	
	
	public void DestroySelf(GameObject go) {
		Destroy(go);
	}
}
