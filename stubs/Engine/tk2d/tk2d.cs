// Stand-in for 2D Toolkit's sprite and sprite animator: a sprite holds its id and name; the animator
// plays a clip of its library by name at ClipFps and calls AnimationCompleted when a clip that does
// not loop ends. The art is not here: a clip the library lacks plays as a blank one-second clip.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }
	public string name;
	public int frames = 8;
	public float fps = 8f;
	public WrapMode wrapMode = WrapMode.Once;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public List<tk2dSpriteAnimationClip> library = new List<tk2dSpriteAnimationClip>();
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public float ClipFps;
	float frame;

	public void Play(string name)
	{
		CurrentClip = library.FirstOrDefault(c => c.name == name) ?? new tk2dSpriteAnimationClip { name = name };
		ClipFps = CurrentClip.fps;
		frame = 0;
	}

	public void Stop() { CurrentClip = null; }

	public bool IsPlaying(string name) { return CurrentClip != null && CurrentClip.name == name; }

	void Update()
	{
		if (CurrentClip == null) return;
		frame += ClipFps * Time.deltaTime;
		if (frame < CurrentClip.frames) return;
		if (CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) { frame %= CurrentClip.frames; return; }
		var ended = CurrentClip;
		CurrentClip = null;
		AnimationCompleted?.Invoke(this, ended);
	}
}

public class tk2dSprite : MonoBehaviour
{
	static readonly List<string> collection = new List<string>();
	public Vector3 scale = Vector3.one;
	public int spriteId;
	public string spriteName { get { return spriteId >= 0 && spriteId < collection.Count ? collection[spriteId] : null; } }

	/// <summary>The id of a sprite of the collection; a name not seen yet joins it as a blank sprite.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = collection.IndexOf(name);
		if (id < 0) { collection.Add(name); id = collection.Count - 1; }
		return id;
	}

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string name) { spriteId = GetSpriteIdByName(name); }
}
