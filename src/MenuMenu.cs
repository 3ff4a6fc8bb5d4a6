/*
 * Base behaviour for menu screens. Every screen hides itself in StartC, and the one with
 * Start_Here set then fades in. SwitchMenu fades this screen out; a coroutine waits FadeOutLength,
 * fades the next screen in, then hides this one once the rest of FadeOutTotalLength has passed.
 * Both screens' switch_finished flags stay false until that finishes. Each transition is pushed
 * down the whole hierarchy to every MenuAnimator. The static menus array lets screens be found by
 * name. Subclasses must call StartC and UpdateC from their own Start and Update.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Bunny/MenuItem")]
public class MenuMenu : MonoBehaviour {

	public const int TRANSITION_FADE_IN=0;
	public const int TRANSITION_FADE_OUT=1;
	public const int TRANSITION_HIDE=2;
	public const int TRANSITION_FADE_IN_FAST=3;
	public const int TRANSITION_FADE_OUT_FAST=4;

	public string title;
	public bool Start_Here;
	public float FadeOutLength;
	public float FadeOutTotalLength;
	public float FadeInLength;

	public bool fast_front;
	public bool switch_finished;

	protected int transition_type=TRANSITION_HIDE;
	protected float transition_delay;
	protected bool infront;

	public static GameObject[] menus;
	


	void Awake()
	{
		menus=null;
	}

	
	public virtual void Click()
	{}


	private float FOREVER=31536000f;

	/// <summary>
	/// Applies the transition to the MenuAnimator on root, if it has one, then recurses into every
	/// child, so nested animators all follow it. An unknown type value only recurses.
	/// </summary>
	private void SetTransition(Transform root,int transtype)
	{
		MenuAnimator ma=root.GetComponent("MenuAnimator") as MenuAnimator;
		if(ma!=null)
		{
			if(transtype==TRANSITION_FADE_IN)
			{
				ma.FadeIn();
			}
			else if(transtype==TRANSITION_FADE_IN_FAST)
			{
				ma.FadeInFast();
			}
			else if(transtype==TRANSITION_FADE_OUT)
			{
				ma.FadeOut();
			}
			else if(transtype==TRANSITION_FADE_OUT_FAST)
			{
				ma.FadeOutFast();
			}
			else if(transtype==TRANSITION_HIDE)
			{
				ma.Hide();
			}
		}

		int cnt=root.childCount;
		for(int i=0;i<cnt;i++)
		{
			SetTransition(root.GetChild(i),transtype);
		}
	}


	/// <summary>
	/// The fade-in types first reset subclass state and set the shared title. HIDE deactivates the
	/// object and any other type activates it. transition_delay restarts at FadeInLength, which
	/// UpdateC counts down before setting infront.
	/// </summary>
	public void StartTransition(int type)
	{
		if(type==TRANSITION_FADE_IN ||
			type==TRANSITION_FADE_IN_FAST)
		{
			ResetStates();
			MenuBg.instance.SetTitle(title);
		}

		if(type==TRANSITION_HIDE)
			gameObject.SetActive(false);
		else gameObject.SetActive(true);
		infront=false;
		transition_type=type;
		SetTransition(transform,type);
		transition_delay=FadeInLength;
	}


	/// <summary>
	/// If next is this screen, it waits the full fade-out and fades itself back in without hiding.
	/// Otherwise, with FadeOutLength 0.5 and FadeOutTotalLength 1.2, next fades in at 0.5 s and
	/// this screen hides at 1.2 s. fast_front is consumed by one switch only.
	/// </summary>
	IEnumerator coSwitch(MenuMenu next)
	{
		if(next.gameObject==gameObject)
		{
			yield return new WaitForSeconds(FadeOutLength+FadeOutTotalLength);
			next.StartTransition(TRANSITION_FADE_IN);
		}
		else
		{
			yield return new WaitForSeconds(FadeOutLength);
			if(next.fast_front)
			{
				next.fast_front=false;
				next.StartTransition(TRANSITION_FADE_IN_FAST);
			}
			else
				next.StartTransition(TRANSITION_FADE_IN);

		if(FadeOutTotalLength-FadeOutLength >0)
		yield return new WaitForSeconds(FadeOutTotalLength-FadeOutLength);
			StartTransition(TRANSITION_HIDE);
		}

		switch_finished=true;
		next.switch_finished=true;
	}

	public void SwitchMenu(MenuMenu next)
	{
		switch_finished=false;
		next.switch_finished=false;
		StartTransition(TRANSITION_FADE_OUT);
		StartCoroutine(coSwitch(next));
	}


	/// <summary>
	/// Linear search of menus by GameObject name; if several match, the last one wins, and no match
	/// does nothing. It needs StartC to have filled menus first.
	/// </summary>
	public void SwitchMenu(string strnext)
	{
		MenuMenu next=null;
		

		for(int i=0;i<MenuMenu.menus.Length;i++)
		{
			if(strnext==MenuMenu.menus[i].name)
			{
				next=MenuMenu.menus[i].GetComponent<MenuMenu>();
			}
		}

		if(next!=null)
		SwitchMenu(next);
	}

	private void Hide()
	{
		gameObject.SetActive(false);
		SetTransition(transform,TRANSITION_HIDE);
	}

	/// <summary>
	/// infront becomes true only once a FADE_IN has lasted longer than transition_delay.
	/// FADE_IN_FAST and every other type keep it false.
	/// </summary>
	public void UpdateC()
	{
		if(transition_type==TRANSITION_FADE_IN)
		{
		transition_delay-=Time.deltaTime;
		if(transition_delay<0)
			infront=true;
		else
			infront=false; //if it is alrealdy there, remove it from foreground
		}
		else
		{
			infront=false;
		}
	}

	/// <summary>
	/// The very large delay keeps infront false until a real transition sets a delay.
	/// </summary>
	public void StartC()
	{
		if(MenuMenu.menus==null)
		{
			MenuMenu.menus=GameObject.FindGameObjectsWithTag("MenuItem");
		}

		infront=false;
		transition_delay=FOREVER;
		Hide();
		if(Start_Here)StartTransition(TRANSITION_FADE_IN);
	}
	
	void Start() {
		StartC();
	}

	void Update() {
		UpdateC();
	}

	public virtual void ResetStates()
	{}
}
