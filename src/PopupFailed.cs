/*
 * The level-failed popup. It resets the time scale, plays the fail music once, and its handlers
 * reload the level or go to scene 0.
 */
using UnityEngine;

public class PopupFailed : MonoBehaviour {
    public AudioClip music_fail;
	// Use this for initialization
	void OnEnable () {
		Time.timeScale = 1;
		
		GameObject sm = SoundManager.instance.gameObject;
		sm.GetComponent<AudioSource>().Stop();
		sm.GetComponent<AudioSource>().clip = music_fail;
		sm.GetComponent<AudioSource>().loop = false;
		sm.GetComponent<AudioSource>().Play();
	}
	   
    void PauseRetry() {
        Application.LoadLevel(Application.loadedLevel);
    }
    
    void PauseExit() {
        BunnyMania2.comefromgame = true;
        Application.LoadLevel(0);
    }
}
