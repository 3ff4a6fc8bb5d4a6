/*
 * Animates child fog sprites across the level. Each sprite fades its brightness between 0 and 0.5
 * while drifting left; when a fade-out completes, it jumps to a new random spot and fades back in.
 * Positions come from the level size on Level.instance, which must exist when Start runs. way
 * holds each sprite's fade direction.
 */
using UnityEngine;

public class Fog : MonoBehaviour {
	
	private tk2dSprite[] fogs;
	private bool[] way;
	private Level lvl;
	
	private const float fogdens = 0.5f;

	void GenNewPos(int i)
	{
		tk2dSprite s = fogs[i];
		
		float level_w = lvl.level_w;
		// The level extends downward in scene y, so its height is negated; x can land up to a
		// quarter width past the right edge.
		float level_h = -lvl.level_h;
		
		Vector3 p;
		p.x = Random.Range(0, level_w) + Random.Range(0, level_w / 4);
		p.y = Random.Range(0, level_h);
		p.z = 1;
		
		s.transform.position = p;
	}
	
	void Start () {
		lvl = Level.instance;
		
		fogs = GetComponentsInChildren<tk2dSprite>();
		
		way = new bool[fogs.Length];
		
		for(int i = 0; i < fogs.Length; i++)
		{
			tk2dSprite s = fogs[i];
			s.color = Random.Range(0, fogdens) * Color.white;
			
			Vector3 sc = Vector3.one;
			
			sc.x = sc.y = Random.Range(1.2f, 2.5f);
			sc.x += Random.Range(0f, 0.35f);
			
			GenNewPos(i);
			
			if(Random.Range(0, 1f) > 0.5f)
			{
				way[i] = true;
			}
			else
			{
				way[i] = false;
			}
			
			int rt = Random.Range(0, 4);
			// Random values 0–3 that are odd mirror the sprite horizontally, which happens about
			// half the time.
			if((rt & 1) > 0) sc.x = -sc.x;
			
			s.transform.localScale = sc;
		}
	}
	
	void Update () {
		
		float td = Time.deltaTime * 20;
		
		int l = fogs.Length;
		for(int i = 0; i < l; i++)
		{
			tk2dSprite s = fogs[i];
			// Brightness is read from the red channel, since the color is always white times a.
			float a = s.color.r;
			
			if(way[i])
			{
				// At td / 1440 per frame, brightness changes by 20/1440 per second, so a full fade
				// from 0 to 0.5 takes 36 seconds.
				a += td / (30 * 48);
				if(a >= fogdens) way[i] = false;
			}
			else
			{
				a -= td / (30 * 48);
			}
			
			if(a > fogdens) a = fogdens;
			else if(a < 0) a = 0;
			
			s.color = Color.white * a;
			
			if(a <= 0 && !way[i])
			{
				GenNewPos(i);
				way[i] = true;
				// Black restarts the relocated sprite at zero brightness.
				s.color = Color.black;
			}
			else
			{
				Vector3 p = s.transform.position;
				// Drift speed depends on i & 3, giving 0.1 to 0.4 per td, which is 2 to 8 units
				// per second.
				p.x -= (0.1f + (i & 3) * 0.1f) * td;
				s.transform.position = p;
			}
		}
	}
}
