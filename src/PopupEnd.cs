/*
 * The level-complete popup. On enable it switches to the win music and saves the score and star
 * count if they beat the stored ones. A fixed step counts the shown score up to the level score,
 * then reveals the vegetable tallies. Update scales and rotates in each earned star, one per
 * second. The Pause methods load the next scene.
 */
using UnityEngine;

public class PopupEnd : MonoBehaviour {
	public Transform[] stars;
	public GameObject[] vegetables;
	public TextMesh highscore;
	public HudNumber score;
	public AudioClip music_win;

	int state;
	float timer;
	
	Level lvl;
	
	// Use this for initialization
	void OnEnable () {
		lvl = Level.instance;
		GameObject sm = SoundManager.instance.gameObject;
		sm.GetComponent<AudioSource>().Stop();
		sm.GetComponent<AudioSource>().clip = music_win;
		sm.GetComponent<AudioSource>().loop = false;
		sm.GetComponent<AudioSource>().Play();
		Time.timeScale = 1;
		for(int i = 0; i<stars.Length; i++){
			stars[i].localScale = Vector3.zero;
		}
		for(int i = 0; i<vegetables.Length; i++){
			vegetables[i].SetActive(false);
		}
		int stars_n = 1;
		// The count-up takes about 120 fixed steps. For example, a score of 6000 adds 50 per step.
		stepper = lvl.score/60/2;
		if(stepper<1) stepper = 1;
		if(lvl.score>= lvl.star2_limit){
			stars_n++;
		}
		if(lvl.score>= lvl.star3_limit){
			stars_n++;
		}
		int va = BunnyMania2.getLVLScore(BunnyMania2.world_idx,BunnyMania2.level_idx);
		if(va<lvl.score){
			BunnyMania2.setLVLScore(BunnyMania2.world_idx,BunnyMania2.level_idx,lvl.score);
			BunnyMania2.setLVLStar(BunnyMania2.world_idx,BunnyMania2.level_idx,stars_n);
			highscore.text = highscore.text+" "+BunnyMania2.getLVLScore(BunnyMania2.world_idx,BunnyMania2.level_idx);
		}else{
			string str =TextManager.instance.GetLoc("@highscore_old");
			highscore.text = str+" "+BunnyMania2.getLVLScore(BunnyMania2.world_idx,BunnyMania2.level_idx);
		}
	}
	void SetVegetable(int a, int n){
		// Each icon is activated only once and only for a nonzero count.
		if(n>0 && !vegetables[a].activeInHierarchy){
			vegetables[a].SetActive(true);
			vegetables[a].GetComponentInChildren<TextMesh>().text="x "+n;
		}
	}
	int stepper;
	void FixedUpdate() {
		if(score.GetNum()+stepper<lvl.score){
			score.SetNum(score.GetNum()+stepper);
		}else{
			if(score.GetNum()!= lvl.score) score.SetNum(lvl.score);
			SetVegetable(0,lvl.picked_radish);
			SetVegetable(1,lvl.picked_carrot);
			SetVegetable(2,lvl.picked_cauliflower);
			SetVegetable(3,lvl.picked_corn);
			SetVegetable(4,lvl.picked_salad);
		}
	}
	void Update () {
		int stars_n = 1;
		if(lvl.score>= lvl.star2_limit){
			stars_n++;
		}
		if(lvl.score>= lvl.star3_limit){
			stars_n++;
		}
		timer += Time.deltaTime;
		for(int i = 0; i<stars.Length; i++){
			// Star i starts at i+0.1 seconds and shrinks from scale 4 to 1 while rotating from 45
			// to 0 degrees over one second.
			float mull = timer-i-0.1f;
			if(i<stars_n && mull>0){
				if(mull>1){
					mull = 1;
				}else{
					if(!stars[i].GetChild(0).GetComponent<ParticleSystem>().isPlaying) stars[i].GetChild(0).GetComponent<ParticleSystem>().Play();
				}
				if(mull<=0) continue;
				stars[i].localRotation = Quaternion.Euler(0,0,45-mull*45);
				stars[i].localScale = Vector3.one*(4-mull*3);
			}
		}	
	}
	
    void PauseExit() {
		BunnyMania2.comefromgame = true;
		if(BunnyMania2.getCongratulations()) Application.LoadLevel("congrat");
		else Application.LoadLevel(0);
    }
    void PauseRetry() {
        Application.LoadLevel(Application.loadedLevel);	
    }

	void PauseNext() {
		BunnyMania2.level_idx++;
		// Index 16 is the bonus level, so going past it returns to the menu or the congratulations
		// scene.
		if(BunnyMania2.level_idx>16){
			BunnyMania2.comefromgame = true;
			if(BunnyMania2.getCongratulations()) Application.LoadLevel("congrat");
			else Application.LoadLevel(0);
		}else{
        	Application.LoadLevel(Application.loadedLevel);
		}
	}

}
