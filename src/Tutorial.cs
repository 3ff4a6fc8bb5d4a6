/*
 * Shows a paged image tutorial with time frozen. Start scales a background to the screen aspect
 * and starts a coroutine that loads each listed image from streaming assets into a hidden sprite,
 * then finds the tutorial text on the GUI camera and shows the first page. Update slides each page
 * in from the right; a touch once it is nearly in place discards it and advances, and after the
 * last page the background and text fade out and timeScale returns to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {
	public GameObject prefab_spr;
	public string[] images;
	TextMesh txt_tutor;
	TextMesh shd_tutor;
    GameObject bg;
	GameObject[] img;
	int cnt;
	float slidein;
	float fadeout;
	bool setup_ok;
	Vector3 scl=Vector3.one;
	
	IEnumerator coGetTex () {
		Texture tex=null;
		img=new GameObject[images.Length];
		for(int a=0;a<img.Length;a++)
		{
			Debug.Log("path: "+Application.streamingAssetsPath+"/tutorial/tutorial"+images[a]+".jpg");
			WWW www=new WWW("file://"+Application.streamingAssetsPath+"/tutorial/tutorial"+images[a]+".jpg");
			yield return www;
			Texture2D texTmp=new Texture2D(1024,1024,TextureFormat.RGB24,false);
			www.LoadImageIntoTexture(texTmp);
			www.Dispose();
			tex=texTmp;
			GameObject o=(GameObject)Instantiate(prefab_spr);
			o.GetComponent<Renderer>().material.mainTexture=tex;
			o.transform.localScale=scl;
			o.SetActive(false);
			img[a]=o;
			o.layer=LayerMask.NameToLayer("GUI_OVERLAY");
		}

		txt_tutor=GUICamera.instance.transform.Find("tutor_text").GetComponent<TextMesh>();
		shd_tutor=txt_tutor.transform.GetChild(0).GetComponent<TextMesh>();

		txt_tutor.gameObject.SetActive(true);
		cnt=0;
		StepTutor();
	}

	void Start () {
		Time.timeScale=0;


		// Load background image
		Texture tex = Resources.Load("tutorial/tutorial_bg", typeof(Texture)) as Texture;
		bg=(GameObject)Instantiate(prefab_spr);
		bg.GetComponent<Renderer>().material.mainTexture=tex;
		bg.layer=LayerMask.NameToLayer("GUI_OVERLAY");
		// Scale factor relative to a 16:9 screen: on 16:10, 1.6/1.7778 gives 0.9.
		float mul1618=((float)Screen.width/(float)Screen.height)/1.77777777f;
		scl.x=28.5768f*mul1618;
		scl.y=21.4137f*mul1618;
		bg.transform.localScale=scl;

		StartCoroutine(coGetTex());
	}
	
	void StepTutor () 
	{
		img[cnt].SetActive(true);
		slidein=50;						// start position
		fadeout=1;
		Vector3 pos=img[cnt].transform.position;
		pos.x=slidein;
		pos.z=19;
		img[cnt].transform.position=pos;

		setup_ok=true;
	}
	
	// Update is called once per frame
	void Update () {
		if(bg.activeInHierarchy==false) 
		{
			return;
		}
		// Waits for coGetTex, since img and the text meshes are not ready before StepTutor runs.
		if(setup_ok==false) 
		{
			return;
		}


		if(cnt==img.Length)
		{
			fadeout-=Time.unscaledDeltaTime*2;
			if(fadeout<0)
			{
				fadeout=0;
				bg.SetActive(false);
				Time.timeScale=1;
				return;
			}
			Color c=Color.white;
			c.a=fadeout;
			bg.GetComponent<Renderer>().material.color=c;
			txt_tutor.color=c;
			c.r=c.b=c.g=0;
			c.a/=2;
			shd_tutor.color=c;
		}
		else
		{
			Time.timeScale=0;

			// Slide in from right
			Vector3 v=img[cnt].transform.position;
			v.x=slidein;					// 0 position
			v.z=19;

			float spd=Time.unscaledDeltaTime*4;
			if(spd>0.25f) spd=0.25f;

			// Eases toward zero by a fraction of the remaining distance each frame, capped at a
			// quarter, so slidein 50 becomes 37.5 at the cap.
			slidein-=slidein*spd;
			img[cnt].transform.position=v;
			if(slidein<5 && Control.touch_press)
			{
				SoundManager.PlayOneShot(HudToolbar.instance.sfx_select);

				img[cnt].SetActive(false);
				Destroy(img[cnt].GetComponent<Renderer>().material.mainTexture);
				Destroy(img[cnt].GetComponent<Renderer>().material);
				Destroy(img[cnt]);
				cnt++;

				if(cnt!=img.Length)
				{
					StepTutor();
				}
			}
		}
	}
}
