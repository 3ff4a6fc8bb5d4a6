/*
 * Holds game-wide state in static fields and keeps settings and per-level progress in PlayerPrefs.
 * The first instance to wake becomes the singleton. It seeds default volumes on first run, loads
 * the saved resolution and applies it through SetupMonitor, then survives scene loads, while later
 * copies destroy themselves. Level data live under keys built from world and level numbers, and
 * the total getters walk fixed grids of worlds and levels. SetupMonitor starts a coroutine on
 * instance, so it can only run after Awake has assigned the singleton.
 */
using UnityEngine;
using System.Collections;
using System;

public class BunnyMania2 : MonoBehaviour {
	
	public static int level_idx;
	public static int world_idx;
	public static bool comefromgame;
	
	public static float music;
	public static float sound;
	public static BunnyMania2 instance;
	public static bool unlockall;
	
	public static bool startgame;
	
	public static bool license_error;
	
	/**
	 * Check App licensing status
	 */
	public void CheckAppLicense()
	{
		license_error = false;
		return;
	}
	
	public static int id = -1;
	/**
	 * Get local id built from the current date and time
	 */
	public static int GetLicKey(){
		
		// Combines day of year, year and a sub-second term into one int and also stores it in id.
		// The last term, (Second + Millisecond) % 117, lies in 0..116, so it always stays below
		// the per-day step of 117.
		id = DateTime.Now.DayOfYear * 117 + 
			DateTime.Now.Year * 365 * 117 + (DateTime.Now.Second + DateTime.Now.Millisecond) % 117;
		return id;
	}
	
	/**
	 * Test app license
	 */
	public static bool TestLic()
	{
		license_error = false;
		return false;
	}
	
	void Awake()
	{
		//Check App Instance
		if (instance == null)
		{
			instance = this;
			license_error = false;
			//Load Settings
			if(PlayerPrefs.GetFloat("music", -1) == -1){
				PlayerPrefs.SetFloat("music", 0.7f);
				PlayerPrefs.SetFloat("sound", 1f);
				PlayerPrefs.Save();
			}
			
			music = PlayerPrefs.GetFloat("music", 0.7f);
			sound = PlayerPrefs.GetFloat("sound", 1f);
			
			int w = PlayerPrefs.GetInt("screen_width", 1024);
			int h = PlayerPrefs.GetInt("screen_height", 768);
			
			bool fullscreen = PlayerPrefs.GetInt("screen_full", 0) > 0 ? true : false;
			SetupMonitor(w, h, fullscreen);
			
			// Keeps this object alive across scene loads so the static state and the coroutine
			// host persist.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A second copy arriving with a new scene is removed, so only the first singleton
			// runs.
			Destroy(gameObject);
		}
	}
	
	public static void SetLicKey()
	{
		//Save License Key
		PlayerPrefs.SetInt("ls", GetLicKey());
		PlayerPrefs.Save();
	}	
	
	public static bool getLVLHint(int w, int lvl)
	{
		// Keys look like world_2_level_5_hint; a missing key reads as 0, meaning no hint used.
		return PlayerPrefs.GetInt("world_" + w + "_level_" + lvl + "_hint", 0) > 0;
	}
	
	public static void setLVLHint(int w, int lvl)
	{
		PlayerPrefs.SetInt("world_" + w +  "_level_" + lvl + "_hint", 1);
		PlayerPrefs.Save();
	}
	
	public static int getLVLScore(int w, int lvl)
	{
		return PlayerPrefs.GetInt("world_" + w + "_level_" + lvl + "_score", 0);
	}
	
	public static void setLVLScore(int w, int lvl, int scr)
	{
		PlayerPrefs.SetInt("world_" + w +  "_level_" + lvl + "_score", scr);
		PlayerPrefs.Save();
	}
	
	public static int getLVLStar(int w, int lvl)
	{
		return PlayerPrefs.GetInt("world_" + w + "_level_" + lvl + "_star", 0);
	}
	
	public static void setLVLStar(int w, int lvl, int star)
	{
		PlayerPrefs.SetInt("world_" + w +  "_level_" + lvl + "_star", star);
		PlayerPrefs.Save();
	}
	
	public static void setCongrat()
	{
		// Gives each of the 60 levels in worlds 1–4, levels 1–15, one star, which is exactly the
		// set getCongratulations counts.
		for(int w = 1; w <= 4; w++)
			for(int l = 1; l <= 15; l++)
				setLVLStar(w, l, 1);
	}
	
	public static bool getCongratulations()
	{
		// Starts at 4 × 15 = 60 and counts down once for each level with any star; it returns true
		// once all 60 have one.
		int unopened = 60;
		for(int w = 1; w <= 4; w++)
			for(int l = 1; l <= 15; l++)
				if(getLVLStar(w, l) > 0)
					unopened --;
		
		return unopened <= 0;
	}
	
	public static int getStarnum()
	{
		int starnum = 0;
		for(int w = 1; w <= 4; w++)
			for(int l = 1; l <= 16; l++)
				starnum += getLVLStar(w, l);
		return starnum;
	}
	
	public static int getHintnum(int starnum)
	{
		// Starts from 10, subtracts one for each level whose hint was used, then adds one per 3
		// stars by integer division; for example, 4 hints used and 14 stars give 10 - 4 + 4 = 10.
		int hintnum = 10;
		for(int w = 1; w <= 4; w++)
			for(int l = 1; l <= 16; l++)
				if(getLVLHint(w, l)) hintnum --;
		
		hintnum += starnum / 3;
		
		return hintnum;
	}
	
	public static int getScore()
	{
		int score = 0;
		for(int w = 1; w <= 4; w++)
			for(int l = 1; l <= 16; l++)
				score += getLVLScore(w, l);
		return score;
	}
	
	/// <summary>
	/// Encodes the saved mode as an index into a list twice as long as Screen.resolutions: a
	/// fullscreen match returns i and a windowed match returns Length + i. With 5 resolutions, a
	/// windowed match at index 2 gives 7, and no match gives 0.
	/// </summary>
	public static int GetScreenIdx()
	{
		int w = PlayerPrefs.GetInt("screen_width", 1024);
		int h = PlayerPrefs.GetInt("screen_height", 720);
		
		bool fullscreen = PlayerPrefs.GetInt("screen_full", 0) > 0 ? true : false;
		
		Resolution[] rs = Screen.resolutions;
		
		for(int i = 0; i < rs.Length; i++)
		{
			if(rs[i].width == w && rs[i].height == h)
			{
				if (fullscreen) return i;
				else return rs.Length + i;
			}
		}
		return 0;
	}
	
	IEnumerator ScreenChange(int w, int h, bool fullscreen)
	{
		//Asynchronous resize of window
		//If fullscreen is changed need wait update of window and display
		yield return new WaitForFixedUpdate();
		yield return new WaitForEndOfFrame();
		
		Screen.fullScreen = fullscreen;
		
		yield return new WaitForFixedUpdate();
		yield return new WaitForEndOfFrame();
		
		// Passes Screen.fullScreen rather than the argument, so the resolution follows the mode
		// that actually took effect.
		Screen.SetResolution(w, h, Screen.fullScreen);
		Debug.LogWarning("Set resolution: " + w + " x " + h + "  fullscreen: " + fullscreen);
	}
	
	public static void SetupMonitor(int w, int h, bool fullscreen)
	{
		PlayerPrefs.SetInt("screen_width", w);
		PlayerPrefs.SetInt("screen_height", h);
		PlayerPrefs.SetInt("screen_full", fullscreen ? 1 : 0);
		PlayerPrefs.Save();
		PlayerPrefs.Save();
		
		if (!fullscreen)
		{
			Debug.Log("height: " + h + "  resolution: " + Screen.currentResolution.height);
			// In windowed mode, a height within 120 pixels of the desktop height is cut by 120;
			// for example, 768 on an 800-pixel desktop becomes 648. The prefs saved above keep the
			// uncut value.
			if (h + 120 >= Screen.currentResolution.height)
			{ 
				h -= 120; 
			}
			instance.StartCoroutine(instance.ScreenChange(w, h, false));
		}
		else
		{
			instance.StartCoroutine(instance.ScreenChange(w, h, true));
		}
	}
}
