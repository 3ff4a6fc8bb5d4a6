/*
 * Base for 2D Toolkit sprite objects: Awake caches the sprite and animator, and helpers play clips
 * and sounds. Render maps a logical position plus offset into the scene with y flipped. Create and
 * CollTest are empty virtual hooks for subclasses.
 */
using UnityEngine;

public class ObjectB : MonoBehaviour {
	public tk2dSprite spr;
	public tk2dSpriteAnimator spra;
	public Vector3 pos;
	public Vector3 offset;
	public Vector3 scale = Vector3.one;
	
    public void PlaySpriteAnim(tk2dSpriteAnimationClip clip, float fps)
    {
		if(clip==null)
		{
			Debug.LogError("SPR anim error: "+gameObject.name);
		}
        if (clip != null && spra != null)
        {
			// The third argument is fps*1000/20/20, that is fps*2.5, so fps 20 becomes 50.
			spra.Play(clip,0,(fps*1000)/20/20);
        }
    }
	
    public bool isAnimEnd()
    {
        if (spra != null)
        {
			if(spra.CurrentClip!=null)
			{
            	// True once the frame index reaches the clip length; with no animator or no clip
            	// the animation counts as ended.
            	return (spra.CurrentFrame >= spra.CurrentClip.frames.Length);
			}
			return true;
        }
        return true;
    }

    public int getAnimPos()
    {
        return (spra.CurrentFrame % spra.CurrentClip.frames.Length);
    }
	
	public void playSnd(AudioClip snd)
	{
		GetComponent<AudioSource>().PlayOneShot(snd, BunnyMania2.sound);
	}
	public void setFrame(int frame)
    {
		spra.SetFrame(frame);
	}
	public void setAlpha(float a)
	{
		Color tint=spr.color;
		tint.a=a;
		spr.color=tint;
	}
	
    public virtual void Create(float x, float y, string info, int num, int num2, float num3){
    }

	void Awake()
	{
		Setup();
	}

    virtual public int CollTest(float x, float y)
    {
    	return 0;
    }

	public void Setup()
	{
		if(GetComponent<AudioSource>()!=null) GetComponent<AudioSource>().volume=BunnyMania2.sound;
		spr=transform.GetComponent<tk2dSprite>();
		spra=transform.GetComponent<tk2dSpriteAnimator>();
	}
	
	public void HFlip()
    {
        Vector3 a = spr.scale;
        a.x = -a.x;
        spr.scale = a;
    }
    public void HFlipTR()
    {
        scale.x = -scale.x;
    }
	public void Render()
	{
        Vector3 vec = pos + offset;
        // Logical y is negated, so pos.y 10 places the object at scene y -10.
        vec.y = -vec.y;
        transform.position = vec;
        transform.localScale = scale;
	}
}
