using UnityEngine;

public class Autodestroy : MonoBehaviour {
	public float timer;
	// Update is called once per frame
	void Update () {
		// Counts down in scaled time; a timer of zero or less destroys on the first frame.
		timer-=Time.deltaTime;
		if (timer<=0)
						Object.Destroy (gameObject);
	}
}
