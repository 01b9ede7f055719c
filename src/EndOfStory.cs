/*
 * Story scene controller: on enable, it restores normal time, restarts the music with the story
 * clip and hides the loading screen, and OnEndOfStory loads the main menu.
 */
using UnityEngine;

public class EndOfStory : MonoBehaviour {
	public GameObject Loading;

	public EndOfStory() {
	}

	void OnEndOfStory() {
		Application.LoadLevel("MainMenu");
	}

	void ShowLoading() {
		GUITools.SetActiveState(Loading, true);
	}

	void OnEnable() {
		Time.timeScale = 1.0f;

		MusicManager audioManager = (MusicManager) FindObjectOfType(typeof(MusicManager));

		audioManager.StopSound();
		audioManager.PlaySound(audioManager.clip_Story);

		GUITools.SetActiveState(Loading, false);
	}
}
