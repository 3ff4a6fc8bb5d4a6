/*
 * Each real-time second, scales from scl_start to scl_end times the original scale while alpha
 * fades from 1 to 0, ignoring timeScale.
 */
using UnityEngine;

public class RingAnm : MonoBehaviour {
	private float timer;
	public float scl_start;
	public float scl_end;
	private Vector3 scl;
	private SpriteRenderer sr;
	
	void Start () {
		scl=transform.localScale;
		sr=GetComponent<SpriteRenderer>();
	}
	void Update () {
		timer+=Time.unscaledDeltaTime;

		if(timer>1)
		{
			timer-=1;
		}
		Vector3 ns=scl*(scl_start*(1-timer) + scl_end*timer);
		transform.localScale=ns;
		
		Color c=sr.color;
		c.a=1-timer;
		sr.color=c;
	}
}
