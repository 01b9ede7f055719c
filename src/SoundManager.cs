/*
 * Plays one-shot sound effects at the world origin at the GameConfig volume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
		
	public AudioClip	clip_lightning;
	public AudioClip	clip_spring;
	public AudioClip	clip_spawn;

	public AudioClip	clip_kick;
	public AudioClip	clip_powerup;
	public AudioClip	clip_bounce;
		
	static SoundManager instance = null;
	
	public void PlaySound(AudioClip clip){
		AudioSource.PlayClipAtPoint(clip, Vector3.zero, GameConfig.volume);
	}

    public static SoundManager Instance{		
	    get{
           if(instance == null){
                // The instance is found lazily or created on a new GameObject, so callers always
                // get one.
                instance = (SoundManager) FindObjectOfType(typeof(SoundManager));
                if(instance == null){
                    instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                }
            }		
			return instance; 
		}
    }
}
