/*
 * The first started instance serves static one-shot playback; each frame its AudioSource volume
 * follows the global sound level.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	static public SoundManager instance;

	static public void PlayOneShot(AudioClip clip)
	{
		if(instance!=null)
		{
			instance.GetComponent<AudioSource>().PlayOneShot(clip,BunnyMania2.sound);
		}
	}
	
	void Start () {
		if(instance==null)
		{
			instance=this;
		}
	}
	
	void Update () {
		if(GetComponent<AudioSource>().volume!=BunnyMania2.sound) GetComponent<AudioSource>().volume=BunnyMania2.sound;
	}
}
