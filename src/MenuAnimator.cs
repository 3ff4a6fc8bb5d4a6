/*
 * Plays fade-in and fade-out animation clips for a menu element, with optional delays run as
 * coroutines. The state field records the latest request, so a delayed coroutine only starts its
 * clip if no other request has replaced it meanwhile. The fast variants jump straight to the
 * clip's end pose. While any clip plays, an attached tk2dSprite is rebuilt each frame, and a
 * finished fade-out switches to the hidden state.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Bunny/Animator")]
public class MenuAnimator : MonoBehaviour
{
	public float FadeIn_delay;
	public float FadeOut_delay;
	public AnimationClip FadeIn_anim;
	public AnimationClip FadeOut_anim;

	private int state;
	public static int FADE_OUT=1;
	public static int HIDE=2;
	public static int FADE_IN=0;
	
    private void Start()
    {
    }

    public void Hide()
    {
		state=HIDE;
        GetComponent<Animation>().Stop();
    }

	private IEnumerator coFadeIn () 
	{
		GetComponent<Animation>()[FadeOut_anim.name].time = 0f;
		GetComponent<Animation>()[FadeIn_anim.name].time = 0f;
		// Speed zero holds the clip on its first frame during the delay, and Sample applies that
		// pose at once.
		GetComponent<Animation>()[FadeIn_anim.name].speed = 0f;

		GetComponent<Animation>().Play(FadeIn_anim.name);
		GetComponent<Animation>().Sample();
		
		yield return new WaitForSeconds(FadeIn_delay);
		
		if(state==FADE_IN) GetComponent<Animation>()[FadeIn_anim.name].speed=1;
	}
	
    public void FadeIn()
    {
		state=FADE_IN;
		StartCoroutine(coFadeIn());
    }
    
    public void FadeInFast()
    {
		state=FADE_IN;
        GetComponent<Animation>().Play(FadeIn_anim.name);
       	GetComponent<Animation>()[FadeIn_anim.name].normalizedTime=1;
        GetComponent<Animation>()[FadeIn_anim.name].speed = 1f; 
		GetComponent<Animation>().Sample();
    }

    public void FadeOutFast()
    {
		state=FADE_OUT;
		GetComponent<Animation>().Play(FadeOut_anim.name);
       	GetComponent<Animation>()[FadeOut_anim.name].normalizedTime=1;
        GetComponent<Animation>()[FadeOut_anim.name].speed = 1f;
		GetComponent<Animation>().Sample();
    }

	private IEnumerator coFadeOut()
	{
		// Runs only after the fade-in has been released to normal speed, so a fade-out requested
		// while coFadeIn is still waiting does nothing and the fade-in stays frozen.
		if(GetComponent<Animation>()[FadeIn_anim.name].speed != 0f)
		{
			GetComponent<Animation>()[FadeOut_anim.name].time=0;
			GetComponent<Animation>()[FadeIn_anim.name].time=0;
			GetComponent<Animation>().Sample();

			// wait until delay has consumed!
			yield return new WaitForSeconds(FadeOut_delay);
			
			if(state==FADE_OUT && FadeOut_anim!=null)
			{
				GetComponent<Animation>().Play(FadeOut_anim.name);
			}
		}
	}
	
    public void FadeOut()
    {
		state=FADE_OUT;
		StartCoroutine(coFadeOut());
    }

    private void Update()
    {
        if (GetComponent<Animation>().isPlaying)
        {
            tk2dSprite component = (tk2dSprite)GetComponent("tk2dSprite");
            if (component != null)
            {
                component.Build();
            }
        }
        if (state == FADE_OUT && GetComponent<Animation>().IsPlaying(FadeOut_anim.name) && GetComponent<Animation>()[FadeOut_anim.name].normalizedTime >= 0.99f)
        {
            Hide();
        }
    }
}
