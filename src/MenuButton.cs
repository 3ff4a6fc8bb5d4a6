using UnityEngine;

[AddComponentMenu("Bunny/MenuButton")]
public class MenuButton : MonoBehaviour {

	public float scale_max=1.2f;	// ammount to scale when mouse over
	public float scale_speed=1f;	// scaling speed
	public bool disabled;		// if true then ignore all touch inputs
	public bool back_button;	// does my button react to the back/exit button?

	public AudioClip snd_push;
	public AudioClip snd_pop;

	public AnimationClip anim_fadeout;
	public AnimationClip anim_fadein;

	public float delay_fadein;			// delay in screens
	public float delay_fadeout;			// delay out screens

	// can it actually switch between on/off states? (which has its own sprites)
	public bool is_menu_button;	// anyway, if this is set to true then switching will be done automatically

	// use this if you want the button to activate when finger is lifted and not when pressed
	public bool activate_when_release;

	// use this if you want the button to be deactivated when finger slides away
	public bool deactivate_when_slide;

	public GameObject messageObject;		// the object to send the message
	public string messageFunction=string.Empty;	// the method to call when clicked
	public string messageParameter=string.Empty;	// the parameter to send, if any

	public GameObject[] messageObjects;		// the object to send the message

	private float scalefactor=1f;
	private bool hover;
	private Vector3 defscale;
	private Vector2 hoverpos;
	private bool haveanim;
	private tk2dSprite spr;

	/// <summary>
	/// Caches the sprite, the starting scale and whether an Animation exists, so Update can scale
	/// relative to the editor-set size.
	/// </summary>
	void Start () {

		spr=GetComponent("tk2dSprite") as tk2dSprite;
		hover=false;
		defscale=transform.localScale;
		haveanim=GetComponent<Animation>()!=null;
	}
	
	// Update is called once per frame
	void Update () {

		// Menu buttons swap between sprites named "btn_<object name>_on" and "_off", so the object
		// name must match the sprite names.
		if(is_menu_button)
		{
			if(!hover)
			{
				spr.SetSprite("btn_"+name+"_off");
			}
			else
			{
				spr.SetSprite("btn_"+name+"_on");
			}
		}

		// Uses unscaled time so the hover pulse keeps running when Time.timeScale is zero.
		if(!hover)
			scalefactor-=Time.unscaledDeltaTime*scale_speed;
		else
			scalefactor+=Time.unscaledDeltaTime*scale_speed;

		// Clamps the scale factor to the range 1 to scale_max, so the button never shrinks below
		// its default size.
		if(scalefactor>scale_max)scalefactor=scale_max;
		if(scalefactor<1f)scalefactor=1f;

		if(scale_speed>0f)
			transform.localScale=defscale*scalefactor;


		// ignore inputs if the button is disabled
		if(disabled)return;

		// if any animation is playing ignore further inputs
		if(haveanim && GetComponent<Animation>().isPlaying)return;

		// A press starts hover state, and the back key counts as a press for back buttons even
		// when nothing is touched.
		bool mh=Control.touching==gameObject;
		if(( mh && Control.touch_press) ||
			(back_button && Control.back_press))
		{
			hover=true;
			hoverpos=Control.touch;
			if(snd_push)
				SoundManager.PlayOneShot(snd_push);
		}

		if(hover)
		{
			// Sliding more than a tenth of the screen width from the press point cancels the
			// press, e.g. 108 px on a 1080 px wide screen.
			if(Vector2.Distance(hoverpos,Control.touch)>(Screen.width/10))mh=false;

			if(!mh)
			{
				// A back-button press stays alive while the back key is held or just released,
				// even without a touch on the button.
				if(!back_button || (!Control.back_on && !Control.back_rel))
				{
					hover=false;
					return;
				}
			}

			// Release mode fires on touch release or back release, and press mode fires on the
			// same frame as the press.
			if(
				(activate_when_release && Control.touch_rel) ||
				((!activate_when_release && (Control.touch_press || (Control.back_press && back_button))) || (Control.back_rel && back_button && activate_when_release))
				)
			{
				if(Control.touch_rel && snd_pop)
					SoundManager.PlayOneShot(snd_pop);

				if(messageObject)
				{
					messageObject.SendMessage(messageFunction,messageParameter);
				}

				// Inactive or destroyed targets are skipped, so only visible menus get the
				// message.
				if(messageObjects.Length>0)
				{
					for(int i=0;i<messageObjects.Length;i++)
					{
						if(messageObjects[i]!=null)
						if(messageObjects[i].activeInHierarchy)
							messageObjects[i].SendMessage(messageFunction,messageParameter);
					}
				}
				
			}
		}
	}

}
