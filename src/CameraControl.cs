/*
 * Pans and zooms an orthographic camera from the static input state kept by Control. Panning
 * starts once a held touch drifts more than a sixteenth of the screen width from its start point.
 * It stops when the touch is neither held nor just released, and it is ignored during pinch zoom.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

	[HideInInspector]
	public bool movemode = false;
	Camera cam;

	void Start () {
		cam = (Camera)GetComponent("Camera");
		cam.orthographicSize = Screen.height / 2;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!Control.touch_on && !Control.touch_rel) movemode = false;
		if(Control.touch_on && Vector2.Distance(Control.swipe_str, Control.touch) > Screen.width / 16) movemode = true;
		
		if(movemode && !Control.zoom_mode)
		{
			Vector3 p = transform.position;
			// The touch delta is scaled by orthographicSize / (Screen.height / 2), so a drag moves
			// the view consistently at any zoom; at the starting size the factor is 1.
			p.x -= Control.touch_offset.x / (Screen.height / 2) * cam.orthographicSize;
			p.y -= Control.touch_offset.y / (Screen.height / 2) * cam.orthographicSize;
			transform.position = p;
		}
		
		cam.orthographicSize += Control.zoom_offset;
		// The size is clamped to 220–600 after every zoom step, including the initial screen-based
		// size on the first Update.
		if(cam.orthographicSize < 220) cam.orthographicSize = 220;
		if(cam.orthographicSize > 600) cam.orthographicSize = 600;
	}
}
