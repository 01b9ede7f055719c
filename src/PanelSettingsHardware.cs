/*
 * Keeps the hardware settings panel and GameConfig in step. Each time the panel is enabled, it
 * lays out its containers for in-game or menu use and loads the slider and checkboxes from
 * GameConfig. Checkbox clicks write the new state back.
 */
using UnityEngine;

public class PanelSettingsHardware : MonoBehaviour {

	public GameObject GSlider_SoundVolume;
	public GameObject GCheckBox_Vibes;
	public GameObject GCheckBox_Shadows;
	public GameObject GCheckBox_CameraLock;
	
	public GameObject ContainerUp;
	public GameObject ContainerDown;
	
	void Start(){
		GetConfig();
		
		UIEventListener.Get(GCheckBox_Vibes).onClick 		+= OnClickCheckBox;
		UIEventListener.Get(GCheckBox_Shadows).onClick 		+= OnClickCheckBox;
		UIEventListener.Get(GCheckBox_CameraLock).onClick 	+= OnClickCheckBox;
	}
	public void OnClickCheckBox(GameObject go){
		UICheckbox checkbox = go.GetComponent<UICheckbox>();
		  
		if(checkbox == null)
			return; 
			
		// The clicked object is matched by identity against the three assigned checkboxes. Any
		// other object changes nothing.
		if(go == GCheckBox_Vibes){
			GameConfig.vibrate = checkbox.isChecked;
		}
		else if(go == GCheckBox_Shadows){
			GameConfig.shadowSoccer = checkbox.isChecked;
		}
		else if(go == GCheckBox_CameraLock){
			GameConfig.camFixed = checkbox.isChecked;
		}
	}
	
	/// <summary>
	/// Reloading on every enable shows config changes made while the panel was hidden.
	/// </summary>
	void OnEnable(){
		SetContainers();
		GetConfig();
	}
	
	void SetContainers(){
		if(!GameConfig.statusSettingsHardwareInGame){
			ContainerUp.transform.localPosition = new Vector3(0, 0, 0);
			GUITools.SetActiveState(ContainerUp, true);
			GUITools.SetActiveState(ContainerDown, true);
		}
		else{
			// In game, the lower container is hidden and the upper one moves down 50 units.
			ContainerUp.transform.localPosition = new Vector3(0, -50, 0);
			GUITools.SetActiveState(ContainerUp, true);
			GUITools.SetActiveState(ContainerDown, false);
		}
	}
	
	void GetConfig(){
		UISlider slider = GSlider_SoundVolume.GetComponent<UISlider>();
		// This also applies the stored volume to the global listener.
		slider.sliderValue = AudioListener.volume = GameConfig.volume;	
		slider.ForceUpdate();		
		
		GCheckBox_Vibes			.GetComponent<UICheckbox>().isChecked = GameConfig.vibrate;
		GCheckBox_Shadows		.GetComponent<UICheckbox>().isChecked = GameConfig.shadowSoccer;
		GCheckBox_CameraLock	.GetComponent<UICheckbox>().isChecked = GameConfig.camFixed;
	}
}
