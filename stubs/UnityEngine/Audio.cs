// Stand-in for Unity 4's audio: clips are blank, and every play or stop prints one line instead of sounding.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Engine's part (for the example):
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() { Engine.Print("[audio] " + Name(clip) + " play"); }
		public void Stop() { Engine.Print("[audio] " + Name(clip) + " stop"); }
		public void PlayOneShot(AudioClip clip) { Engine.Print("[audio] " + Name(clip) + " one-shot"); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Engine.Print("[audio] " + Name(clip) + " at " + position + " volume " + Mathf.Fmt(volume, "F2"));
		}

		static string Name(AudioClip clip) { return clip ? clip.name : "none"; }
	}
}
