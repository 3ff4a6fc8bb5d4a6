/*
 * Shows the world and level title, or the bonus label for level 16, for 3.5 seconds. The popup
 * fades out over its last second and then destroys itself.
 */
using UnityEngine;

public class PopupStart : MonoBehaviour {
    float timer=3.5f;
	public TextMesh txt_world;
	public TextMesh txt_level;
	void OnEnable () {
		txt_world.text = TextManager.instance.GetLoc ("@world"+ BunnyMania2.world_idx);
		if(BunnyMania2.level_idx==16) txt_level.text =TextManager.instance.GetLoc ("@bonus");
		else txt_level.text = TextManager.instance.GetLoc ("@level")+" "+BunnyMania2.level_idx;
	}
	void Update(){
		// Unscaled time is used while the game is slowed or paused, so the countdown still runs.
		if(Time.timeScale<1){
			timer-=Time.unscaledDeltaTime;
		}else{
		    timer-=Time.deltaTime;
		}
	    if(timer>0){
		    if(timer<1){
				Color c = Color.white;
				c.a = timer;
		        GetComponent<tk2dSprite>().color = c;
				c = txt_level.color;
				c.a = timer;
				txt_level.color = c;
				c = txt_world.color;
				c.a = timer;
				txt_world.color = c;
		    }
	    }else Destroy(gameObject);
	}
}
