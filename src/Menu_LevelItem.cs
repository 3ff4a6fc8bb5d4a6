/*
 * One level tile. It shows a two-digit number from sprites, or localized text when num1 is unset,
 * plus three small stars and locked or unlocked art. Each frame it swaps that art to the sprite
 * ids for the current world, looked up once in Start for worlds 1 to 4.
 */
using UnityEngine;

public class Menu_LevelItem : MonoBehaviour {

	public tk2dSprite num1;
	public tk2dSprite num2;
	public tk2dSprite locked;
	public tk2dSprite unlocked;
	public tk2dSprite[] stars;


	private int[] spridxL;
	private int[] spridxU;

	private int lvlnum;

	public void SetLock(bool l)
	{
		unlocked.gameObject.SetActive(!l);
		locked.gameObject.SetActive(l);
	}

	public void SetNum(int num)
	{
		lvlnum=num;
		if(num1==null)
		{
			TextManager.instance.Localize(transform);
		}
		else
		{
		// For example, 12 gives number_1 and number_2.
		int tenth=num/10;
		int first=num%10;
		num1.SetSprite("number_"+tenth);
		num2.SetSprite("number_"+first);
		}
	}

	public void SetStar(int num)
	{
		for(int i=0;i<3;i++)
		{
			if(i<num)
				stars[i].SetSprite("star_small_on");
			else stars[i].SetSprite("star_small_off");
		}
	}

	void Start () 
	{
		spridxL=new int[4];
		spridxU=new int[4];
		for(int i=0;i<4;i++)
		{
			spridxL[i]=locked.GetSpriteIdByName("world"+(i+1)+"_lvl_lock");
			spridxU[i]=unlocked.GetSpriteIdByName("world"+(i+1)+"_lvl");
		}
	}
	
	void Update () 
	{
		// A world_idx of 0 means no world is selected; worlds 1 to 4 map to slots 0 to 3.
		if(BunnyMania2.world_idx<=0)return;

		if(locked.spriteId!=spridxL[BunnyMania2.world_idx-1])
			locked.SetSprite(spridxL[BunnyMania2.world_idx-1]);
		if(unlocked.spriteId!=spridxU[BunnyMania2.world_idx-1])
			unlocked.SetSprite(spridxU[BunnyMania2.world_idx-1]);
	}

	/// <summary>
	/// Stores this level and raises startgame, which Menu_LevelSelector polls to hide the menu and
	/// show the loading object.
	/// </summary>
	private void StartLevel()
	{
		BunnyMania2.level_idx=lvlnum;
		BunnyMania2.startgame=true;
	}
}
