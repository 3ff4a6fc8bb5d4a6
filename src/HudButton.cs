/*
 * Drives a HUD button's look by switching the tk2d sprite on its own object and, when
 * switch_by_icon is set, the visibility of a child named icon. Awake looks up the icon, the
 * background sprite and an optional HudNumber, so switch_by_icon requires the icon child to exist.
 */
using UnityEngine;

public class HudButton : MonoBehaviour {

	public bool switch_by_icon = false;
	
	public int toolcode = 0;
	HudNumber num;
	tk2dSprite bg;
	tk2dSprite icon;
	
	public void SetIconImage(string id)
	{
		icon.SetSprite(id);
	}
	
	void Awake () 
	{
		if(transform.Find("icon"))
		{
			icon = transform.Find("icon").GetComponent<tk2dSprite>();
		}
		bg = GetComponent<tk2dSprite>();
		num = GetComponent<HudNumber>();
		
		if(switch_by_icon)
		{
			icon.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public void SetNum(int n)
	{
		// A count of 0 always shows the inactive sprite. Going from 0 to a non-zero count restores
		// the plain icon, judged by the number HudNumber shows before it is updated.
		if(n == 0) bg.SetSprite("icon_inactive");
		
		if(num != null)
		{
			if(num.GetNum() == 0)
			{
				if(n != 0) bg.SetSprite("icon");
			}
			num.SetNum(n);	
		}
	}
	
	public void SwitchOn()
	{
		if(switch_by_icon)
		{
			icon.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			// Without switch_by_icon, selection is shown by swapping the background sprite.
			bg.SetSprite("icon_select");
		}
	}
	
	public void SwitchOff()
	{
		if(switch_by_icon)
		{
			icon.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			bg.SetSprite("icon");
		}
	}	
}
