/*
 * Exposes the active menu background as a static instance and fills its title and player statistic
 * text meshes from stored progress.
 */
using UnityEngine;

public class MenuBg : MonoBehaviour {
	public static MenuBg instance;
	public GameObject stats;
	
	public TextMesh title;
	public TextMesh txt_starnum;
	public TextMesh txt_hintnum;
	public TextMesh txt_score;
	
	void OnEnable () {
		instance=this;
	}
	
	void Awake () {
		instance=this;
		SetPlayerstat();
	}

	public void SetTitle(string loc)
	{
		title.text=TextManager.instance.GetLoc(loc);
	}
	
	public void SetPlayerstat()
	{
		int starnum=BunnyMania2.getStarnum();
		int hintnum=BunnyMania2.getHintnum(starnum);
		int scorenum=BunnyMania2.getScore();
		
		txt_starnum.text="x "+starnum;
		txt_hintnum.text="x "+hintnum;
		// Appends to the existing label, so each call adds another score suffix.
		txt_score.text=txt_score.text+": "+scorenum;
		
	}
}
