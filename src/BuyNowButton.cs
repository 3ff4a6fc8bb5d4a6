/*
 * Pulses the object's horizontal scale around its starting scale. timer advances ten units per
 * unscaled second, so it runs even when time is paused. One sine wobble of up to ±0.1 plays while
 * timer is below 2π (about 0.63 s), then the scale rests until timer passes 40 (4 s) and the cycle
 * restarts.
 */
using UnityEngine;

public class BuyNowButton : MonoBehaviour {
	
	private float timer;
	private Vector3 bs;
	
	void Start () {
		bs = transform.localScale;
	}
	
	void Update () {
	
		timer += Time.unscaledDeltaTime * 10;
		
		Vector3 s = bs;
		if(timer < Mathf.PI * 2) s.x += Mathf.Sin(timer) * 0.1f;
		if(timer > 40) timer = 0;
		transform.localScale = s;
	}
	
	private void ShowLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.BunnyMania2");
    }
}
