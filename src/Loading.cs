/*
 * On enable, shows a random loading sprite, resets game-start and music state, then loads the
 * chosen world scene.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	public SpriteRenderer spr;
	
	public Sprite[] spr_loadings;
	
	void OnEnable () {
        spr.sprite = spr_loadings[Random.Range(0, spr_loadings.Length)];
		BunnyMania2.startgame=false;
		MenuSoundManager.currentMusic=null;
        Application.LoadLevel("world" + BunnyMania2.world_idx);
	}
}
