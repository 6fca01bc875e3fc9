// Stand-in for Unity's built-in components and assets: colliders (with their world bounds, for the
// trigger overlaps), renderers, materials, textures, audio and the legacy Animation. They hold what
// the scripts set and draw or play nothing; an Animation clip runs for its length by its wrap mode
// and sends its AnimationEvents by SendMessage at their times.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center = Vector3.zero;
		internal abstract Vector3 LocalSize { get; }

		/// <summary>
		/// The box is the collider's local size scaled by the absolute lossy scale and centred on
		/// its world centre, with rotation ignored; Unity's bounds enclose the rotated collider. A
		/// sphere here scales per axis, where Unity scales its radius by the largest axis of the
		/// scale.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), size);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>Its overlaps are taken by the box around the sphere.</summary>
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material[] materials = { new Material() };
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	/// <summary>Keeps what plays; a clip that does not loop ends after its length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float endsAt = -1f;
		public bool isPlaying { get { return endsAt >= 0 && (loop || Time.unscaledTime < endsAt); } }
		public void Play() { if (clip != null) endsAt = Time.unscaledTime + clip.length; }
		/// <summary>
		/// The delay is ignored and playing starts at once; Unity waits that many samples first.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { endsAt = -1f; }
		/// <summary>
		/// An empty body: nothing plays and isPlaying does not change, whereas Unity plays the clip
		/// once over whatever is playing.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, ClampForever = 8 }

	/// <summary>As in Unity, two colliders meet only when one of them moves with a Rigidbody.</summary>
	public class Rigidbody : Component
	{
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0 ? speed / length : 0; } set { speed = value * length; } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		readonly List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip newClip, string newName)
		{
			newClip.name = newName;
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = newClip, wrapMode = newClip.wrapMode });
			if (clip == null) clip = newClip;
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			var state = this[name];
			if (state == null) return false;
			foreach (var s in states) s.enabled = false;
			state.enabled = true;
			state.time = 0;
			return true;
		}

		/// <summary>
		/// No blending: the clip restarts from time zero as with Play, where Unity fades it in over
		/// the fade length.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }

		internal void Tick()
		{
			foreach (var s in states.Where(s => s.enabled).ToList())
			{
				float from = s.time, to = s.time + Time.deltaTime * s.speed;
				var mode = s.wrapMode == WrapMode.Default ? (wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode) : s.wrapMode;
				foreach (var e in s.clip.events.Where(e => e.time > from && e.time <= to || e.time == 0 && from == 0 && to > 0))
					SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				s.time = to;
				if (to < s.length) continue;
				if (mode == WrapMode.Loop) s.time = to % s.length;
				else if (mode == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0; }
			}
		}
	}
}
