// Stand-in for the 2D Toolkit sprite plug-in (tk2dSprite, tk2dSpriteAnimator and the clip types):
// a sprite names its current image from a sprite collection and carries a Renderer, colour and
// scale; an animator steps through a clip's frames in game time and shows each on the sprite.
// Nothing is drawn. Placeholder art: a collection names its sprites as they are first asked for.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	public static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0) { spriteNames.Add(name); id = spriteNames.Count - 1; }
		return id;
	}
	public string GetName(int id) { return id >= 0 && id < spriteNames.Count ? spriteNames[id] : ""; }
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection = tk2dSpriteCollectionData.Default;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	/// <summary>The untrimmed size of the placeholder images, in world units.</summary>
	public Vector2 size = new Vector2(64, 64);

	internal override void OnAdded() { if (gameObject.GetComponent<Renderer>() == null) gameObject.AddComponentInternal(typeof(MeshRenderer)); }

	public string CurrentSpriteName { get { return Collection.GetName(spriteId); } }
	public void SetSprite(string name) { spriteId = Collection.GetSpriteIdByName(name); }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
	/// <summary>Would rebuild the mesh from colour and scale.</summary>
	public void Build() { }
	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0)); }
}

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection = tk2dSpriteCollectionData.Default;
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }
	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationClip() { }
	/// <summary>A placeholder clip whose frames show the sprites NAME_0 .. NAME_(count-1).</summary>
	public tk2dSpriteAnimationClip(string name, int frameCount, float fps, WrapMode wrapMode)
	{
		this.name = name;
		this.fps = fps;
		this.wrapMode = wrapMode;
		frames = new tk2dSpriteAnimationFrame[frameCount];
		for (int i = 0; i < frameCount; i++)
			frames[i] = new tk2dSpriteAnimationFrame { spriteId = tk2dSpriteCollectionData.Default.GetSpriteIdByName(name + "_" + i) };
	}
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();
	public tk2dSpriteAnimationClip DefaultClip;
	public bool playAutomatically;
	tk2dSpriteAnimationClip current;
	float clipTime;
	float clipFps;
	int frame;
	bool playing, paused;

	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
	public float ClipFps { get { return clipFps; } set { clipFps = value; } }
	public bool Playing { get { return playing && !paused; } }
	/// <summary>The frame shown; a once clip that has ended reports its frame count.</summary>
	public int CurrentFrame { get { return frame; } }

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip c in Library.clips)
			if (c.name == name) return c;
		return null;
	}

	public bool IsPlaying(string name) { return Playing && current != null && current.name == name; }
	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return Playing && current == clip; }

	public void Play() { Play(current ?? DefaultClip); }
	public void Play(string name) { Play(GetClipByName(name)); }
	public void Play(tk2dSpriteAnimationClip clip) { Play(clip, 0, 0); }
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		if (clip == null) return;
		current = clip;
		clipFps = overrideFps > 0 ? overrideFps : clip.fps;
		clipTime = clipStartTime * clipFps;
		playing = true;
		paused = false;
		Show();
	}

	public void Stop() { playing = false; }
	public void Pause() { paused = true; }

	public void SetFrame(int currFrame)
	{
		if (current == null || current.frames.Length == 0) return;
		clipTime = currFrame % current.frames.Length;
		Show();
	}

	void Start() { if (playAutomatically && DefaultClip != null && current == null) Play(DefaultClip); }

	void Update()
	{
		if (!playing || paused || current == null) return;
		clipTime += Time.deltaTime * clipFps;
		Show();
	}

	void Show()
	{
		int n = current.frames.Length;
		if (n == 0) return;
		int f = (int)clipTime;
		if (current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			if (f >= n)
			{
				frame = n;
				playing = false;
				Sprite(n - 1);
				return;
			}
		}
		else f %= n;
		frame = f;
		Sprite(f);
	}

	void Sprite(int f)
	{
		tk2dSprite spr = GetComponent<tk2dSprite>();
		if (spr != null) spr.spriteId = current.frames[f].spriteId;
	}
}
