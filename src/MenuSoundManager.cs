/*
 * Each frame this sets the AudioSource volume from the music setting. When the static nextMusic
 * differs from currentMusic, it stops the source and plays nextMusic in a loop, so other code
 * changes songs just by assigning nextMusic.
 */
using UnityEngine;

[AddComponentMenu("Bunny/SoundManager")]
public class MenuSoundManager : MonoBehaviour {

	public static AudioClip currentMusic;
	public static AudioClip nextMusic;


	// Use this for initialization
	void Start () {
	}


	// Update is called once per frame
	void Update () {

		// update volume
		GetComponent<AudioSource>().volume=BunnyMania2.music;

		if(currentMusic!=nextMusic)
		{
			if(GetComponent<AudioSource>()==null)
			{
				print("SOUND MANAGER ERROR: no audio source on the object!!");
				nextMusic=null;
				currentMusic=null;
				return;
			}

			// change song
			GetComponent<AudioSource>().Stop();
			currentMusic=nextMusic;
			GetComponent<AudioSource>().clip=currentMusic;
			GetComponent<AudioSource>().loop=true;
			GetComponent<AudioSource>().Play();
		}
	}
}
