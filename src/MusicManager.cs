/*
 * Plays background music on the required AudioSource, either once or looped by a coroutine. The
 * optional startup loops are chosen by the inspector flags.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour {
	public AudioClip 	clip_Story;
	public AudioClip 	clip_Main;
	public AudioClip 	clip_Game;
	public AudioClip 	clip_End;
	
	public bool loop_Game = false;
	public bool loop_Main = false;
	
	public void PlaySound(AudioClip clip){
		PlaySound(clip, false, 0);
	}
	
	public void PlaySound(AudioClip clip, bool loop, float loopLength) {
		// Stopping any running loop first keeps two loop coroutines from overlapping.
		StopCoroutine("loopAudio");
		audio.Stop();
		audio.clip = clip;
		if (loop) 
			StartCoroutine("loopAudio", loopLength);
		else
			audio.Play();
	}
	
	public IEnumerator loopAudio(float loopLength) {
		while (true) {
			// Restarts the clip every loopLength seconds whatever the clip's length, so 14.95
			// replays the main clip every 14.95 s.
			audio.PlayOneShot(audio.clip);
			yield return new WaitForSeconds(loopLength);
		}
	}
	
	public void StopSound() {
		StopCoroutine("loopAudio");
		audio.Stop();
		print(99);
	}
	
	void Start () {
		if(loop_Main){
			PlaySound(clip_Main, true, 14.95f);
		}
	
		// If both flags are set, this call stops the main loop, so only the game music plays.
		if(loop_Game){
			PlaySound(clip_Game, true, 22.95f);
		}
	}
}
