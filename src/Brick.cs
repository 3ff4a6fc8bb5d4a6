/*
 * A brick placed beside a point, facing left or right, with a collision box from pos to pos2 and a
 * separate sprite position that is applied every frame.
 */
using UnityEngine;

public class Brick : ObjectB {
	public Vector3 pos2;
	public Vector3 sprpos;
	public int type;
	public const int BRICK_ORANGE = 0;
	public const int BRICK_GREEN = 1;

	public const float BRICK_W = 26;
	public const float BRICK_H = 9;
	public bool need_add = true;
	// Use this for initialization
	void Awake () {
	Setup ();
	}

	public void SetPos(Vector3 p, bool left)
	{
		// Orange bricks raise by 20, other types by BRICK_W (26).
		if (type == BRICK_ORANGE) 
			p.y += 20;
		else
			p.y += BRICK_W;

		if (left) 
						p.x -= 38;
				else
						p.x += 12;
				pos = p;
		
		// Depth falls as y grows, with x/4096 as a tie-break: y=100, x=2048 gives 4900.5.
		pos.z = 5000 - pos.y + pos.x / 4096.0f;
		
		if (left == true) {
			sprpos.Set (p.x + 20 + BRICK_W, p.y - 40, pos.z);
			scale.x = -1;
			if (type == BRICK_GREEN)
				sprpos.x -= 2;
		} else {
			sprpos.Set (p.x - 20, p.y - 40, p.z);
			if (type == BRICK_GREEN)
				sprpos.x += 2;
		}
		if (type == BRICK_GREEN)
						sprpos.y -= 10;
		pos2.Set (p.x + BRICK_W, p.y + BRICK_H, 0);
		// need_add ensures that repeated SetPos calls register the brick in the level lists only
		// once.
		if (need_add) {
			need_add = false;
			Level.instance.objects.Add (this);
			Level.instance.bricks.Add (this);
		}
		sprpos.y = -sprpos.y;
		sprpos.z = 45;
	}

	bool collTest(float x, float y)
	{
		// Bounds are inclusive and shifted 3 units down in y.
		if (x < pos.x || y < pos.y+3 || x > pos2.x || y > pos2.y+3)
						return false;
				return true;
	}

	// Update is called once per frame
	void Update () {
		transform.position = sprpos;
		transform.localScale = scale;
		}
}
