/*
 * Places a static collision sphere at pos, flipping y and fixing z at 69 like the capsules;
 * CollisionB tests points against its radius of 47.
 */
using UnityEngine;

public class Coll_sphere : MonoBehaviour {
	
	public static float radius = 47;

	public Vector2 pos;
	
	public void Create(float x, float y)
	{
		pos = new Vector2(x, y);
		
		Vector3 p = pos;
		p.z = 69;
		p.y = -p.y;

		transform.position = p;
	}
	
}
