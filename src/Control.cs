/*
 * Gathers mouse, touch and Escape input once per frame into static fields that other scripts, such
 * as CameraControl, read. Update clears the per-frame flags, samples the mouse then touch, and
 * derives press and release edges from the previous touch_on. It then tracks a swipe bounding box,
 * classifies the swipe on release, and handles pinch and scroll zoom. Two fingers switch to zoom
 * mode, which suspends touch tracking until every finger lifts. Start takes the render camera from
 * this object and the GUI camera from the inspector field.
 */
using UnityEngine;

public class Control : MonoBehaviour {
	
	public enum SWIPES
	{
		NOTHING,
		LEFT_2_RIGHT,
		RIGHT_2_LEFT,
		UP_2_DOWN,
		DOWN_2_UP
	}	
	
	public float speed = 1;
	
	public float MINSCALE = 1;
	public float MAXSCALE = 5;
	public float minPinchSpeed = 5;
	public float varianceInDistances = 5;
	
	public static int gui_layer;
	
	public Camera iGUICam;
	public bool iDontUseRendercam = false;
	
	[HideInInspector]
	public static Camera GUICam;
	[HideInInspector]
	public static Camera RenderCam;
	[HideInInspector]
	public static bool DontUseRendercam;
	
	public static GameObject touching;
	public static Vector3 touching_pos;
	
	public static Vector2 touch;
	public static Vector2 zoom_touch1;
	public static Vector2 zoom_touch2;
	
	public static Vector2 touch_prev;
	public static Vector2 touch_offset;
	
	public static float zoom_offset;

	public static bool touch_on;
	public static bool touch_press;
	public static bool touch_rel;
	
	public static bool back_on;
	public static bool back_press;
	public static bool back_rel;
	
	public static bool zoom_mode;
	
	public static SWIPES swipe = SWIPES.NOTHING;
	public static Vector2 swipe_str;
	static Vector2 swipe_end;
	static Vector2 swipe_min;
	static Vector2 swipe_max;
	static float zoom_strdist;
	
	void Start () {
		swipe = SWIPES.NOTHING;
		
		touch_on = false;
		touch_press = false;
		touch_rel = false;
		
		back_on = false;
		back_press = false;

		touch = new Vector2(-1000, -1000);
		RenderCam = (Camera)gameObject.GetComponent("Camera");
		GUICam = iGUICam;
		
		DontUseRendercam = iDontUseRendercam;
		gui_layer = LayerMask.NameToLayer("GUI");
	}
	
	/// <summary>
	/// Casts from the current touch position through cam and returns the first collider's object
	/// with the hit point, or null with a zero point.
	/// </summary>
	public static GameObject RayCastCam(Camera cam, out Vector3 contact)
	{
		Vector3 tmp;
		tmp.x = touch.x;
		tmp.y = touch.y;
		tmp.z = 0f;
		Ray r = cam.ScreenPointToRay(tmp);
		RaycastHit ri;
		if(Physics.Raycast(r, out ri))
		{
			contact = ri.point;
			return ri.collider.gameObject;
		}
		contact = Vector3.zero;
		return null;
	}
	
	private void mouseUpdate()
	{
		// Only a held left button counts; a release is inferred in Update when touch_on stays
		// false.
		if (Input.GetMouseButton (0)) {
			touch_on = true;
			touch.x = Input.mousePosition.x;
			touch.y = Input.mousePosition.y;  
		}
	}
	
	private void touchUpdate()
	{
		if (Input.touchCount == 1)
		{
			touch_on = true;
			touch.x = Input.GetTouch (0).position.x;
			touch.y = Input.GetTouch (0).position.y;  
		}
		else if (Input.touchCount == 2)
		{
			zoom_touch1.x = Input.GetTouch (0).position.x;
			zoom_touch1.y = Input.GetTouch (0).position.y;
			zoom_touch2.x = Input.GetTouch (1).position.x;
			zoom_touch2.y = Input.GetTouch (1).position.y;
			if (zoom_mode)
			{
				float vdist = Vector2.Distance(zoom_touch1, zoom_touch2);
				// The zoom step is the change in finger spread, scaled to an 800-wide screen, and
				// is positive when the fingers close. For example, closing by 40 pixels on a
				// 1600-pixel screen gives +20, which enlarges the orthographic size.
				zoom_offset = (zoom_strdist - vdist) / Screen.width * 800;
				zoom_strdist = vdist;
			}
			else
			{
				// The first two-finger frame only records the starting spread, so entering zoom
				// causes no jump.
				zoom_strdist = Vector2.Distance(zoom_touch1, zoom_touch2);
			}
		}
	}
	
	private void touchZoom()
	{
		if (Input.touchCount == 2 && !zoom_mode)
		{
			// Entering pinch clears the single-touch flags so a drag does not carry on as a pan.
			touch_on = false;
			touch_press = false;
			touch_rel = false;

			zoom_mode = true;
			zoom_offset = 0;
		}
		
		// Scrolling up subtracts 100 (a smaller orthographic size) and scrolling down adds 100;
		// zoom_offset is reset earlier in frames with no touch, so one notch normally applies
		// once.
		if(Input.GetAxis("Mouse ScrollWheel") > 0) zoom_offset -= 100;
		if(Input.GetAxis("Mouse ScrollWheel") < 0) zoom_offset += 100;
	}
	
	
	void Update () {
		
		// The previous touch_on is kept for edge detection, then every flag is reset so each one
		// is true only for the frame it describes.
		bool t = touch_on;
		touch_on = false;
		touch_rel = false;
		touch_press = false;
		
		back_press = false;
		back_on = false;
		back_rel = false;
		
		mouseUpdate();		// For Editor
		touchUpdate();		// For Android
		
		if(Input.GetKey(KeyCode.Escape)) back_on = true;
		if(Input.GetKeyDown(KeyCode.Escape)) back_press = true;
		if(Input.GetKeyUp(KeyCode.Escape)) back_rel = true;
		
		if(!zoom_mode)
		{
			// A change from false to true is a press and starts a new swipe box at the touch
			// point. A change from true to false is a release; touch still holds the last sampled
			// position, which becomes the swipe end.
			if(t != touch_on)
			{
				if(touch_on)
				{
					touch_press = true;
					touch_prev = touch;
					swipe_str = touch;
					swipe_min = swipe_str;
					swipe_max = swipe_str;
				}
				else
				{
					touch_rel = true;
					swipe_end = touch;
					touch_prev = touch;
				}
			}
			
			if(touch_on || touch_rel || touch_press)
			{
				// touch_offset is the movement since the last frame and drives camera panning.
				touch_offset = touch - touch_prev;
				touch_prev = touch;
				if (GUICam != null) touching = RayCastCam(GUICam, out touching_pos);
				// The render camera is tried when the GUI camera hits nothing or is absent, unless
				// DontUseRendercam is set.
				if (touching == null || GUICam == null ) if(!DontUseRendercam) touching = RayCastCam(RenderCam, out touching_pos);
				
				if(touching != null)
				if(touch_press && touching.tag == "BlockTouch"){ 
					touch_on=false;  
					touch_press=false;
					return;
				}
				
				if(touch.x > swipe_max.x) swipe_max.x = touch.x;
				if(touch.y > swipe_max.y) swipe_max.y = touch.y;
				if(touch.x < swipe_min.x) swipe_min.x = touch.x;
				if(touch.y < swipe_min.y) swipe_min.y = touch.y;
				
				if(touch_rel)
				{
					// On release, the end point is compared with each edge of the swipe box as a
					// percentage of screen width; a swipe is judged only if the end lies within 5%
					// of at least one edge.
					float rh = Mathf.Abs(swipe_max.x - swipe_end.x) / Screen.width * 100;
					float lh = Mathf.Abs(swipe_min.x - swipe_end.x) / Screen.width * 100;
					float rv = Mathf.Abs(swipe_max.y - swipe_end.y) / Screen.width * 100;
					float lv = Mathf.Abs(swipe_min.y - swipe_end.y) / Screen.width * 100;
					
					if(rh < 5 || lh < 5 || rv < 5 || lv < 5)
					{
						float dh = swipe_max.x - swipe_min.x;
						float dv = swipe_max.y - swipe_min.y;
						dh = dh / Screen.width * 100;
						dv = dv / Screen.height * 100;
						
						// A swipe needs more than 20% travel on one axis and less than 20% on the
						// other. For example, a 400-pixel horizontal drag with 50 pixels vertical
						// on a 1280×720 screen gives dh 31.25 and dv 6.9, so it is horizontal.
						if(dh > 20 && dv < 20)
						{
							if(swipe_str.x < swipe_end.x) swipe = SWIPES.LEFT_2_RIGHT;
							else swipe = SWIPES.RIGHT_2_LEFT;
						}
						else if(dv > 20 && dh < 20)
						{
							// Screen y grows upward, so a start above the end counts as UP_2_DOWN.
							if(swipe_str.y > swipe_end.y) swipe = SWIPES.UP_2_DOWN;
							else swipe = SWIPES.DOWN_2_UP;
						}
						else swipe = SWIPES.NOTHING;
					}
				}
			}
			else
			{
				// With no touch activity, the swipe result and hit object are cleared, so a swipe
				// stays set only until the next idle frame.
				swipe = SWIPES.NOTHING;
				touching = null;
				touching_pos = Vector3.zero;
			}
		}
		
		// Zoom mode ends only once the mouse button is up and no finger remains.
		if(!touch_on && Input.touchCount == 0)
		{
			zoom_mode = false;
			zoom_offset = 0;
		}
		touchZoom();
	}
}
