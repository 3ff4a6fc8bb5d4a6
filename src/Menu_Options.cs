/*
 * Options screen with sliders for music and sound, arrows that cycle the TextManager languages,
 * and resolution arrows. Resolutions form one doubled list: indexes below the count are fullscreen
 * and the rest are windowed. Each slider's knob is its first child; it is placed from the stored
 * volumes and moved while touched. Values go to PlayerPrefs, which is saved on return to Main.
 * Releasing the sound slider plays a test sound at the new volume.
 */
using UnityEngine;

public class Menu_Options : MenuMenu {

	public MenuMenu main;
	public GameObject s_music;
	public GameObject s_sfx;
	public AudioClip sfx_test;

	public TextMesh txt_language;
	public TextMesh txt_resolution;

	private float minx;
	private bool reset;
	private GameObject prev_touch;
	private TextManager txtmgr;

	private int residx;
	private Resolution[] reslist;

	public void SelectMenu(string name)
	{

		if(!main.switch_finished)return;
		
		if(name=="Main")
		{
			PlayerPrefs.Save();
			SwitchMenu(main);
		}
	}
	
	void Start () {

		residx=BunnyMania2.GetScreenIdx();

		reslist=Screen.resolutions;
		SetResText();



		txtmgr=TextManager.instance;
		StartC();
		// The knob's starting local x is taken as the slider's left end. Knob x is minx +
		// f·2|minx|, so minx -50 spans -50 to 50.
		minx=s_music.transform.GetChild(0).localPosition.x;
	}

	void OnEnable()
	{
		MenuBg.instance.stats.SetActive(false);
		reset=true;
	}

	private void Reset()
	{
		Vector3 p=s_music.transform.GetChild(0).transform.localPosition;
		p.x=minx+BunnyMania2.music*Mathf.Abs(minx)*2;
		s_music.transform.GetChild(0).transform.localPosition=p;

		p=s_sfx.transform.GetChild(0).transform.localPosition;
		p.x=minx+BunnyMania2.sound*Mathf.Abs(minx)*2;
		s_sfx.transform.GetChild(0).transform.localPosition=p;

		txt_language.text=TextManager.supported_languages_txt[txtmgr.getLangIdx()];
	}

	public void LangLeft()
	{
		// The added length keeps the index non-negative: from 0 with 3 languages, (0-1+3)%3 is 2.
		int dr=(txtmgr.getLangIdx()-1+TextManager.supported_languages.Length)%TextManager.supported_languages.Length;
		txtmgr.Rebuild(TextManager.supported_languages[dr]);
		txt_language.text=TextManager.supported_languages_txt[dr];
	}

	public void LangRight()
	{
		int ur=(txtmgr.getLangIdx()+1)%TextManager.supported_languages.Length;
		txtmgr.Rebuild(TextManager.supported_languages[ur]);
		txt_language.text=TextManager.supported_languages_txt[ur];
	}

	/// <summary>
	/// With 5 resolutions, residx 7 shows resolution 2 windowed.
	/// </summary>
	void SetResText()
	{
		string ex=string.Empty;
		int r=residx;
		if(residx>=reslist.Length)
		{
			ex=" windowed";
			r=residx-reslist.Length;
		}
		else
		{
			ex=" fullscreen";
		}
		txt_resolution.text=reslist[r].width+" x "+reslist[r].height+ex;
	}

	public void ResolutionLeft()
	{
		string s=txt_resolution.text;
		// Keeps stepping until the label changes, which skips neighbours that print the same text.
		while(s.Equals(txt_resolution.text))
		{
		// Adding twice the length keeps the index non-negative across the doubled fullscreen and
		// windowed range.
		residx=(residx-1+reslist.Length*2)%(reslist.Length*2);
		SetResText();
		}
	}
	public void ResolutionRight()
	{
		string s=txt_resolution.text;
		while(s.Equals(txt_resolution.text))
		{
		residx=(residx+1)%(reslist.Length*2);
		SetResText();
		}
	}

	public void ResolutionApply()
	{
		bool full=true;
		int r=residx;
		if(residx>=reslist.Length)
		{
			full=false;
			r=residx-reslist.Length;
		}

		BunnyMania2.SetupMonitor(reslist[r].width,reslist[r].height,full);

	}

	void Update () {

		UpdateC();

		if(reset)
			Reset();
	
		if(!main.switch_finished)return;

		if(Control.touching==s_music)
		{
			float ox=Control.touching_pos.x-s_music.transform.position.x;
			// ox is the touch x relative to the slider. With minx -50, an ox of -25 gives f 0 and
			// an ox of 25 gives f 1, and values outside are clamped.
			float f=(ox-minx/2)/Mathf.Abs(minx);

			if(f<0)f=0;
			if(f>1)f=1;


			Vector3 r=s_music.transform.GetChild(0).transform.localPosition;
			r.x=minx+f*Mathf.Abs(minx)*2;
			s_music.transform.GetChild(0).transform.localPosition=r;
			PlayerPrefs.SetFloat("music",f);
			BunnyMania2.music=f;
		}

		if(Control.touching==s_sfx)
		{
			float ox=Control.touching_pos.x-s_sfx.transform.position.x;
			float f=(ox-minx/2)/Mathf.Abs(minx);

			if(f<0)f=0;
			if(f>1)f=1;

			Vector3 r=s_sfx.transform.GetChild(0).transform.localPosition;
			r.x=minx+f*Mathf.Abs(minx)*2;
			s_sfx.transform.GetChild(0).transform.localPosition=r;
			PlayerPrefs.SetFloat("sound",f);
			BunnyMania2.sound=f;
		}


		// Fires once, on the frame the touch leaves the sound slider.
		if(prev_touch==s_sfx && Control.touching!=s_sfx)
		{
			BunnyMania2.instance.GetComponent<AudioSource>().PlayOneShot(sfx_test,BunnyMania2.sound);
		}

		prev_touch=Control.touching;

	
	}
}
