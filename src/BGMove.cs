/*
 * Keeps a camera inside bounds derived from the level size given to Setup. It then places this
 * background at a point 70% camera and 30% center for a parallax effect, scaling it with the
 * camera's orthographic size.
 */
using UnityEngine;

public class BGMove : MonoBehaviour {
	public Camera cam;
	Level lvl;
	float scl;
	[HideInInspector]
	public Vector3 center;
	Vector2 dim;
	// Use this for initialization
	void Start () {
		lvl = Level.instance;
		scl = 1;
	}
	
	public void Setup(float w,float h)
	{
		dim.x=w*64;
		dim.y=h*64;
		if (w > h) 
						scl = w;
				else
						scl = h;
		// Example: w=40, h=20 gives 40*32+2048 = 3328.
		scl = scl * 32;
		scl += 2048;
		center.x=w*64/2;
		center.y=0;
		center.z=cam.transform.position.z;
	}

	// Update is called once per frame
	void LateUpdate () {
	Vector3 pos=cam.transform.position;
		if (pos.x<center.x+cam.orthographicSize-dim.x/2)
			pos.x=center.x+cam.orthographicSize-dim.x/2;
	if (pos.y<center.y+cam.orthographicSize-dim.y*1.25f)
		pos.y=center.y+cam.orthographicSize-dim.y*1.25f;
	// If the view is wider than the level, both x clamps fire and this upper bound wins.
	if (pos.x>center.x-cam.orthographicSize+dim.x/2)
			pos.x=center.x-cam.orthographicSize+dim.x/2;
	if (pos.y>center.y-cam.orthographicSize+dim.y/5f)
			pos.y=center.y-cam.orthographicSize+dim.y/5f;

		cam.transform.position = pos;

		pos.x=(center.x*0.3f+pos.x*0.7f);
		pos.y=(center.y*0.3f+pos.y*0.7f);
		pos.z=transform.position.z;
		transform.position = pos;
		transform.localScale = Vector3.one * scl*(2+cam.orthographicSize/500)/4f;
	}
}
