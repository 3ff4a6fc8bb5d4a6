/*
 * Owns the level's collision data: a 1024×1024 byte mask split into 16×16 blocks, plus lists of
 * capsules and spheres spawned from prefabs. Awake publishes the instance, and Start builds fresh
 * lists and loads the mask for the current world scene. getPixel reads the mask by block index and
 * local pixel. testSphere and testCapsule check a point against every spawned shape and return on
 * the first hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionB : MonoBehaviour {
	
	public static byte COLL_EMPTY = 0;
	public static byte COLL_STEEL = 1;
	public static byte COLL_GROUND = 2;
	public static byte COLL_OBJ = 3;
	public static byte COLL_WATER = 4;

	public static int DIR_SIDE = 0;
	public static int DIR_TOP = 1;
	public static int DIR_BOTTOM = 2;
	public static int DIR_OBJECT = 4;
	public static int DIR_BRICK = 8;

	public GameObject prefab_Coll_sphere;
	public GameObject prefab_Coll_capsule;

	private static int[] blockoffset;
	private static byte[] mask;

	private static int w;
	private static int h;
	private static int block_w;
	private static int block_h;

	public int bw;
	public int bh;

	public List<Coll_capsule> capsules;
	public List<Coll_sphere> spheres;
	
	public static CollisionB instance;
	
	void Awake () 
	{
		instance = this;
	}
	
	void Start () 
	{
		Create(0, 16, 16);
	}
	
	public bool testSphere(float x, float y)
	{
		int c = spheres.Count;
		for(int i = 0; i < c; i++)
		{
			// Squared distances are compared with the squared radius, which avoids square roots;
			// the test is strict, so a point exactly 47 away misses.
			float d = (spheres[i].pos.x - x) * (spheres[i].pos.x - x) + (spheres[i].pos.y - y) * (spheres[i].pos.y - y);
			if(d < (Coll_sphere.radius * Coll_sphere.radius)) return true;
		}
		return false;
	}
	
	public bool testCapsule(float x, float y)
	{
		int c = capsules.Count;
		for(int i = 0; i < c; i++)
		{
			Coll_capsule t = capsules[i];
			if(t.type == Coll_capsule.SIDE)
			{
				// SIDE is a band ±21 around the start y, spanning x between the two ends in
				// whichever direction the capsule grew.
				if(y >= t.str.y - Coll_capsule.radius && y <= t.str.y + Coll_capsule.radius)
				{
					if(t.stp.x < t.str.x)
					{
						if(x >= t.stp.x && x <= t.str.x) return true;
					}
					else
					{
						if(x >= t.str.x && x <= t.stp.x) return true;
					}
				}
			}
			else if(t.type == Coll_capsule.DOWN)
			{
				
				// DOWN is a vertical strip ±21 around the start x, between the start y and the end
				// y.
				if(x >= t.str.x - Coll_capsule.radius && 
					x <= t.str.x + Coll_capsule.radius &&
					y >= t.str.y &&
					y <= t.stp.y)
				{
					return true;
				}
			}
			else if(t.type == Coll_capsule.SLOPE)
			{
				// SLOPE tests points on the capsule's side of the start against the diagonal y =
				// str.y + dx, within 30 units vertically (900 = 30²). For example, str (100,200)
				// growing right and point (140,235) give dx 40, line y 240 and dy 25, which is a
				// hit if len ≥ 40.
				if(t.left && x <= t.str.x || !t.left && x >= t.str.x)
				{
					float dx = Mathf.Abs(x - t.str.x);
					if(dx >= 0 && dx <= t.len)
					{
						float ly = t.str.y + dx;
						float dy = (ly - y) * (ly - y);
						if(dy < 900) return true;
					}
				}
			}
			// Both end points are also tested as circles of radius 21, which covers the rounded
			// caps for every type.
			float d = (t.str.x - x) * (t.str.x - x) + (t.str.y - y) * (t.str.y - y);

			if(d < (Coll_capsule.radius * Coll_capsule.radius)) return true;
			d = (t.stp.x - x) * (t.stp.x - x) + (t.stp.y - y) * (t.stp.y - y);
			if(d < (Coll_capsule.radius * Coll_capsule.radius)) return true;
		}
		return false;
	}
	
	public Coll_capsule getCapsule(float x, float y, int dir, bool left)
	{
		// Each call instantiates a new prefab copy and registers it in the list.
		GameObject o = (GameObject)Instantiate(prefab_Coll_capsule);
		Coll_capsule c = o.GetComponent<Coll_capsule>();
		c.Create(x, y, dir, left);
		capsules.Add(c);
		return c;
	}
	
	public Coll_sphere getSphere(float x, float y)
	{
		GameObject o = (GameObject)Instantiate(prefab_Coll_sphere);
		Coll_sphere c = o.GetComponent<Coll_sphere>();
		c.Create(x, y);
		spheres.Add(c);
		return c;
	}


	public static int getPixel(int block, int x, int y)
	{
		// Negative coordinates read as empty; callers must keep x below block_w and y below
		// block_h to stay inside the block.
		if(x < 0 || y < 0)
			return COLL_EMPTY;

		// The index is the block's top-left offset plus a row-major pixel offset with row stride
		// w; for example, block 17 with 64-pixel blocks starts at 64 + 64·1024 = 65600.
		return mask[x + y * w + blockoffset[block]];
	}

	public void Create (int img, int tx, int ty)
	{
		spheres = new List<Coll_sphere>();
		capsules = new List<Coll_capsule>();
		w = 1024;
		h = 1024;
		bw = tx;
		bh = ty;
		// With the 16×16 call from Start, each block is 64×64 pixels.
		block_w = w / tx;
		block_h = h / ty;

		mask = new byte [w * h];

		// Offsets are filled for a fixed 16×16 grid of 256 blocks.
		blockoffset = new int[256];
		for (int yy = 0; yy < 16; yy++)
		{
			for (int xx = 0; xx < 16; xx++)
			{
				blockoffset[xx + yy * 16] = xx * block_w + yy * block_h * w;
			}
		}
		Debug.Log("Mask file path: " + Application.dataPath + "/worlds/world*_col.bin");

		TextAsset txas = null;
		// The collision resource is picked by the loaded scene's name, one per world scene.
		if (Application.loadedLevelName == "world1")
			txas = Resources.Load("levels/world1_col", typeof(TextAsset)) as TextAsset;
		if (Application.loadedLevelName == "world2")
			txas = Resources.Load("levels/world2_col", typeof(TextAsset)) as TextAsset;
		if (Application.loadedLevelName == "world3")
			txas = Resources.Load("levels/world3_col", typeof(TextAsset)) as TextAsset;
		if (Application.loadedLevelName == "world4")
			txas = Resources.Load("levels/world4_col", typeof(TextAsset)) as TextAsset;
		if (Application.loadedLevelName == "world5")
			txas = Resources.Load("levels/world5_col", typeof(TextAsset)) as TextAsset;
		
		// The loaded bytes replace the freshly allocated array, so their length decides what
		// getPixel can address.
		mask = txas.bytes;
	}
}
