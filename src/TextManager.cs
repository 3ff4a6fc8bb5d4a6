/*
 * Loads localized strings from an XML resource and fills TextMesh components whose text starts
 * with '@'. Awake picks the language from saved preferences or the system language; Rebuild parses
 * the file into parallel id and value lists, localizes the Autoinit hierarchies on first build and
 * re-applies every registered mesh. GetLoc looks up an id, optionally wrapped to a width given
 * after a slash.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class TextManager:MonoBehaviour
{
	static public TextManager instance;
		
	static public string[] supported_languages={
		"en","de","es","ja","ko"
	};

	static public string[] supported_languages_txt={
		"English","German","Spanish","Japanese","Korean"
	};

	public Transform[] Autoinit;

	List<string> ids;
	List<string> values;
	private List<TextPairs> textpairs;

	private string langid;
	/// <summary>
	/// Characters that should not begin a wrapped line; WrapText keeps up to three of them on the
	/// previous line.
	/// </summary>
	private const string dontstart=".,。ヽヾー";

	private bool isDontstart(char c)
	{
		for(int a=0;a<dontstart.Length;a++)
		{
			if(c==dontstart[a])
			{
				Debug.Log("found: "+a);
				return true;
			}
		}
		return false;
	}

	private class TextPairs
	{
		public string id;
		public TextMesh txt;
		public float chrsize;
	}

	private void Awake() {
		instance=this;
		textpairs=new List<TextPairs>();
	
		langid=PlayerPrefs.GetString("language", string.Empty);
		if(langid.Length==0)
		{
			langid="en";
			if(Application.systemLanguage==SystemLanguage.German)
			{
				langid="de";
			}
			if(Application.systemLanguage==SystemLanguage.Spanish)
			{
				langid="es";
			}
			if(Application.systemLanguage==SystemLanguage.Japanese)
			{
				langid="ja";
			}
			if(Application.systemLanguage==SystemLanguage.Korean)
			{
				langid="ko";
			}
		}
		Rebuild(langid);
	}

	public int getLangIdx()
	{
		for(int a=0;a<supported_languages.Length;a++)
		{
			if(supported_languages[a].Equals(langid))
			{
				return a;
			}
		}
		return 0;
	}

	public void Rebuild(string lid)
	{
		PlayerPrefs.SetString("language",lid);
		PlayerPrefs.Save();

		langid=lid;
		string lang="texts/values/strings";
		if(langid=="de")
		{
			lang="texts/values-de/strings";
		}
		if(langid=="es")
		{
			lang="texts/values-es/strings";
		}
		if(langid=="ja")
		{
			lang="texts/values-ja/strings";
		}
		if(langid=="ko")
		{
			lang="texts/values-ko/strings";
		}	

		TextAsset txt=(TextAsset)Resources.Load(lang,typeof(TextAsset));
		XmlDocument doc=new XmlDocument();
		doc.XmlResolver=null;
		doc.LoadXml(txt.text);

		// The last top-level node is taken as the resources root, and each string element's name
		// attribute, prefixed with '@', becomes its id.
		XmlNode root_res= doc.LastChild;
		ids=new List<string>();
		values=new List<string>();
		foreach(XmlNode node in root_res.ChildNodes)
		{
			string node_name=node.LocalName;
			if(node_name=="string")
			{
				ids.Add("@"+node.Attributes["name"].Value);

				// Fix escapings
				string ss=node.InnerText;
				string sb=string.Empty;
				for(int a=0;a<ss.Length;a++)
				{
					// Turns the two-character sequences \' and \n into an apostrophe and a
					// newline; any other backslash is kept.
					if(ss[a]=='\\' && (a+1)<ss.Length && ss[a+1]=='\'')
					{
						sb+='\'';
						a++;
					}
					else if(ss[a]=='\\' && (a+1)<ss.Length && ss[a+1]=='n')
					{
						sb+='\n';
						a++;
					}
					else
					{
						sb+=ss[a];
					}
				}
				values.Add(sb); 
			}
		}

		if(Autoinit!=null)
		{
			// Autoinit is scanned only while no pairs exist, so later rebuilds relabel the
			// recorded meshes instead of registering duplicates.
			if(textpairs.Count<1)
			{
				for(int a=0;a<Autoinit.Length;a++)
				{
					Localize(Autoinit[a]);
				}
			}
		}

		// Assign text pairs
		for(int a=0;a<textpairs.Count;a++)
		{
			TextPairs pair=textpairs[a];
			pair.txt.text=GetLoc(pair.id);
			if(langid.Equals("ko") ||langid.Equals("ja"))
			{
				pair.txt.characterSize=pair.chrsize*.9f;
			}
			else
			{
				pair.txt.characterSize=pair.chrsize;
			}
		}		
	}


	private string WrapText(string inn, int width)
	{
		int lastwspace=-1;
		string txt=inn;

		int cnt=0;
		if(langid.Equals("ko"))
		{
			// Widths count characters; for Korean a width of 44 becomes 20, for Japanese 50
			// becomes 20.
			width=(width*20)/44;	// width/44*20
		}
		if(langid.Equals("ja"))
		{
			width=(width*20)/50;	// width/50*20
		}

		for(int a=0;a<txt.Length;a++)
		{
			if(txt[a]=='\n')
			{
				cnt=0;
			}
			else
			{
				cnt++;
			}

			if(txt[a]==' ')
			{
				lastwspace=a;
			}

			if(cnt>width)
			{	
				cnt=0;
				// With no space seen on this line, the break goes right after the current
				// character, pushed past up to three following no-start characters.
				if(lastwspace<=0)
				{
					lastwspace=a;
					if((lastwspace+1)<txt.Length && isDontstart(txt[lastwspace+1]))
					{
						lastwspace++;
					}
					if((lastwspace+1)<txt.Length && isDontstart(txt[lastwspace+1]))
					{
						lastwspace++;
					}
					if((lastwspace+1)<txt.Length && isDontstart(txt[lastwspace+1]))
					{
						lastwspace++;
					}
				}
				if((lastwspace+1)<txt.Length)
				{
					txt=txt.Insert(lastwspace+1,"\n");
				}
				lastwspace=-1;
			}
		}

		return txt;
	}

	public string GetLoc(string sid)
	{
		string[] sids=sid.Split('/');
		string id=sids[0];
		for(int a=0;a<ids.Count;a++)
		{
			if(ids[a]==id)
			{
				if(sids.Length==1)
				{
					return values[a];
				}
				// An id like '@title/20' wraps the found text at 20 characters per line; a
				// non-number after the slash makes Convert.ToInt32 throw.
				int width=System.Convert.ToInt32(sids[1]);
				return WrapText(values[a],width);
			}
		}
		// With no match, the id comes back without its width suffix, so a missing key shows as
		// '@name'.
		return id;
	}

	// Localize translation
	public void Localize (Transform root) 
	{
		TextMesh tm = root.GetComponent<TextMesh>();

		// Only meshes whose text starts with '@' are recorded, keeping their original character
		// size for rebuilds; the walk then recurses into every child.
		if (tm != null && tm.text.Length > 0 && tm.text[0] == '@')
		{
			TextPairs pair = new TextPairs();
			pair.chrsize = tm.characterSize;
			pair.txt = tm;
			pair.id = tm.text;
			tm.text = GetLoc(pair.id);

			textpairs.Add(pair);
		}

		// Localize all children
		for (int i = 0; i < root.childCount; ++i)
		{
			Localize(root.GetChild(i));
		}
	}
}
