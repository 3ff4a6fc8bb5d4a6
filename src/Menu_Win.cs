/*
 * Win screen. It hides the shared stats display when enabled and returns to whichever screen last
 * set main.
 */
using UnityEngine;

public class Menu_Win : MenuMenu {

	public MenuMenu main;
	public Transform last;

	private Transform txt;
	private float v;


	void Start () {
		StartC();

	}
	
	void Update () {
		UpdateC();


	}

	void OnEnable () {
		MenuBg.instance.stats.SetActive(false);
	}
	
	public void SelectMenu(string name)
	{
		if(name == "Main")
		{
			SwitchMenu(main);
		}
	}
}
