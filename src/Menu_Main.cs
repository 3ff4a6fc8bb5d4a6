/*
 * Main menu. SelectMenu routes names to the world selector, options, help or quit, and ignores
 * clicks while its animation plays. It shows the license error object on enable. When a world is
 * already selected at start, it fades straight out fast so the level selector can open instead.
 */
using UnityEngine;

public class Menu_Main : MenuMenu {

	public static Menu_Main instance;

	public MenuMenu worldselector;
	public MenuMenu options;
	public MenuMenu help;

	public GameObject LicenseError;

	/// <summary>
	/// Sets the unlock flag and gives 3 stars to levels 1 to 15 of world 1.
	/// </summary>
	private void UnlockAll()
	{
		BunnyMania2.unlockall=true;
		for(int i=1;i<=15;i++)
		{
			BunnyMania2.setLVLStar(1,i,3);
		}
	}

	/// <summary>
	/// Wipes all saved prefs and reloads the first scene.
	/// </summary>
	private void ResetAll()
	{
		BunnyMania2.unlockall=false;
		BunnyMania2.world_idx=0;
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Application.LoadLevel(0);
	}

	void OnEnable()
	{
		LicenseError.SetActive(BunnyMania2.license_error);
	}

	// Use this for initialization
	void Start () {
		StartC();
	instance=this;
	
		if(BunnyMania2.world_idx>0)
		{
			fast_front=false;
			switch_finished=true;
			StartTransition(TRANSITION_FADE_OUT_FAST);
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateC();
	}


	public void SelectMenu(string name)
	{
		if(GetComponent<Animation>().isPlaying)return;

		if(name=="WorldSelector")
		{
			SwitchMenu(worldselector);
		}
		else if (name=="Options")
		{
		SwitchMenu(options);
		}
		else if (name == "Help")
		{
		SwitchMenu(help);
		}
		else if (name == "Exit")
		{
			Application.Quit();
		}
	}
}
