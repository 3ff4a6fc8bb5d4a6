/*
 * Builds a star grid for one world. On each enable it reads the star counts of levels 1 to 16 and
 * places three stars per level, lit for stars earned and dimmed for the rest. Star objects are
 * created on demand and reused across enables through scnt, which restarts at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuStatfill : MonoBehaviour {

	public GameObject prefab_star;

	public int world_idx;

	private List<Transform> stars;
	private int scnt;


	
	private Transform GetStar(bool on)
	{

		if(stars==null)
			stars=new List<Transform>();

		while(stars.Count<=scnt)
		{
			GameObject o=(GameObject)Instantiate(prefab_star);
			o.transform.parent=transform;
			stars.Add(o.transform);
		}


		Color c=Color.white;
		if(on)
		{
		stars[scnt].GetComponent<tk2dSprite>().SetSprite("star_on");
		}
		else
		{
			stars[scnt].GetComponent<tk2dSprite>().SetSprite("star_off");
		}


			
		if(!on)
		{
			c.a=0.3f;
		}
		stars[scnt].GetComponent<tk2dSprite>().color=c;

		return stars[scnt++];
	}

	
	void OnEnable () {

		scnt=0;

		float x=20;
		float y=-65;

		// x advances 9 for each star and 21 more for each level, so level 2 starts at 68. Each
		// star also steps 8 lower, so the stars of one level sit at y -57, -65 and -73.
		for(int j=1;j<=16;j++)
		{
			int cnt=BunnyMania2.getLVLStar(world_idx,j);

			for(int i=0;i<3;i++)
			{
				Vector3 p=Vector3.zero;
				p.x=x;
				p.y=y-i*8+8;
				p.z=-scnt;
				Transform t=GetStar(i<cnt);
				t.localPosition=p;
				x+=9;
			}

			x+=21;
		}



	
	}
}
