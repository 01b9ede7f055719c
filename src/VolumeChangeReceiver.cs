/*
 * Applies slider values to both the GameConfig volume and the global listener volume.
 */
using UnityEngine;

public class VolumeChangeReceiver : MonoBehaviour {
	public void OnSliderChange( float value ) {
		GameConfig.volume = AudioListener.volume = value;
	}
}
