/*
 * Represents a collision capsule as a start point str, an end point stp and a length len along one
 * of three directions: DOWN, SIDE (left or right) or SLOPE (45° left or right). Create fixes the
 * start and rotation, SetLen moves the end point, and Refresh places the root, the two end spheres
 * and the stretched middle sprite in the scene. Coordinates are stored with y growing downward and
 * are flipped when placed.
 */
using UnityEngine;

public class Coll_capsule : MonoBehaviour {

	public static int SIDE = 1;
	public static int SLOPE = 2;
	public static int DOWN = 0;
	public static float radius = 21;		
	
	public Vector2 str;
	public Vector2 stp;
	public float len;
	public bool left;
	
	public int type;

	public GameObject spr_s;//sphere start
	public GameObject spr_e;//sphere end
	public GameObject spr_c;//capsule

	private Vector2 dc_v;
	private Vector2 dc_w;
	private Vector2 dc_pb;

	float Dist2(Vector2 a, Vector2 b)
	{
		return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y);
	}

	float MulF(Vector2 in1, Vector2 in2)
	{
		return in1.x * in2.x + in1.y * in2.y;
	}

	float getPointDistance2(Vector2 p, Vector2 sp0, Vector2 sp1)
	{
		dc_v = sp1 - sp0;
		dc_w = p - sp0;

		float c1 = MulF(dc_w, dc_v);
		if (c1 <= 0.0f) return Dist2(p, sp0);

		float c2 = MulF(dc_v, dc_v);
		if (c2 <= c1) return Dist2(p, sp1);

		float fb = c1 / c2;
		dc_pb.x = dc_v.x * fb;
		dc_pb.y = dc_v.y * fb;
		dc_pb += sp0;

		return Dist2(p, dc_pb);
	}

	public void Create(float x, float y, int typ, bool lft)
	{
		type = typ;
		str = new Vector2(x, y);
		stp = new Vector2(x, y);
		len = 0;
		left = lft;
		
		float a = 0;
		if(type == SLOPE)
		{
			if(left) a = -45;
			else a = 45;
		}
		Quaternion q = Quaternion.identity;
		// The angle is negated to match the y flip that SetPos applies.
		q.eulerAngles = new Vector3(0, 0, -a);
		spr_c.transform.localRotation = q;
		
		Refresh();
	}
	
	public void SetLen(float l)
	{
		// DOWN grows y by l, downward in stored coordinates; SIDE grows x toward the chosen side;
		// SLOPE moves both x and y by l, giving a 45° diagonal.
		if(type == DOWN) stp.y = str.y + l;
		else if(type == SIDE)
		{
			if(left) stp.x = str.x - l;
			else stp.x = str.x + l;
		}
		else if(type == SLOPE)
		{
			stp.y = str.y + l;
			if(left) stp.x = str.x - l;
			else stp.x = str.x + l;
		}
		len = l;
		Refresh();
	}
	
	private void SetPos(Transform t, Vector3 p)
	{
		// Stored y increases downward, so it is negated for the scene; every collision piece sits
		// at z 69.
		p.y = -p.y;
		p.z = 69;
		t.position = p;
	}
	
	public void Refresh()
	{
		SetPos(transform, str);
		SetPos(spr_s.transform, str);
		if(len > 0)
		{
			Vector2 p = str;
			Vector2 s = Vector2.one;
			if(type == DOWN)
			{
				p.y += len / 2;
				// The middle sprite is scaled as length / 42, so a length of 84 gives scale 2.
				s.y = len / 42;
				s.x = 1;
			}
			else if(type == SIDE)
			{
				if(left) p.x -= len / 2;
				else p.x += len / 2;
				s.x = len / 42;
				s.y = 1;
			}
			else if(type == SLOPE)
			{
				p.x = (str.x + stp.x) / 2;
				p.y = (str.y + stp.y) / 2;
				// The diagonal uses its own divisor, so len 100 gives a scale of about 3.36.
				s.x = len / 29.7872f;
				s.y = 1;
			}
			SetPos(spr_c.transform, p);
			spr_c.transform.localScale = s;
		}
		SetPos(spr_e.transform, stp);
	}
}
