// Stand-in for what the Unity player does around the scripts: the frame loop, script messages,
// coroutines, Invoke, Destroy at the end of the frame, scene loads through the host's builders,
// Instantiate and trigger overlaps. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
		static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		internal static int pendingLevel = -1;

		/// <summary>One builder a scene number; each creates that scene's objects.</summary>
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static bool QuitRequested { get; internal set; }

		/// <summary>Forgets every object and all timing, as a new start of the player.</summary>
		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); overlaps.Clear(); Scenes.Clear();
			pendingLevel = -1; QuitRequested = false; building = false;
			Time.Reset(); Input.Reset(); Application.loadedLevel = 0;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isPrefab).ToList(); }

		/// <summary>Takes a GameObject out of the scene: it gets no messages and is never found, only cloned.</summary>
		public static GameObject MakePrefab(GameObject go) { go.prefab = true; return go; }

		/// <summary>Loads a scene now (the start of the player), running its builder.</summary>
		public static void LoadScene(int level)
		{
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.kept && !g.destroyed).ToList())
				DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			Application.loadedLevel = level;
			building = true;
			try { if (Scenes.TryGetValue(level, out var build)) build(); }
			finally { building = false; }
			Time.levelLoadTime = Time.time;
			foreach (var go in SceneObjects().Where(g => g.transform.parent == null))
				Refresh(go);
		}

		/// <summary>Awake, OnEnable and OnDisable as an object and its children become active or not.</summary>
		internal static void Refresh(GameObject go)
		{
			if (building || go.isPrefab || go.destroyed) return;
			foreach (var t in go.transform.SelfAndDescendants())
			{
				foreach (var mb in t.gameObject.GetComponents<MonoBehaviour>())
				{
					bool active = t.gameObject.activeInHierarchy;
					if (active && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
					bool live = active && mb.enabled && !mb.destroyed;
					if (live && !mb.onEnabled) { mb.onEnabled = true; Send(mb, "OnEnable"); }
					else if (!live && mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
				}
			}
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.isPrefab; }

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message by name, whatever its access; an exception is written out and the frame goes on.</summary>
		internal static bool Send(MonoBehaviour mb, string message, object arg = null)
		{
			var m = Find(mb.GetType(), message);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static void LogException(Exception e)
		{
			var frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + (frame == null ? "" : "\n" + frame));
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (Advance(c)) coroutines.Add(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
		static bool Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { c.done = true; return false; }
			c.waiting = c.routine.Current;
			if (c.waiting is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
			return true;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waiting)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case Coroutine inner: return inner.done;
				// A coroutine that yields a WWW blocks the whole frame for up to 15 seconds until
				// the reply arrives. Unity keeps running frames and resumes the coroutine once the
				// request is done.
				case WWW www: www.Wait(); return true;
				default: return true;
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, Time.time + time)); }

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null) return;
			destroys.Add((obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
				{
					foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
					t.gameObject.destroyed = true;
				}
				go.transform.parent = null;
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
				if (mb.awoken) Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>Clones a GameObject with its children and components; references inside the clone point at the clone's parts.</summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			var sourceGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			var clone = CloneTree(sourceGo.transform, null, map).gameObject;
			building = wasBuilding;
			clone.name = sourceGo.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) Remap(pair.Value, map);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			Refresh(clone);
			return original is GameObject ? clone : map[original];
		}

		static Transform CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
			go.activeField = source.gameObject.activeField;
			map[source.gameObject] = go;
			map[source] = go.transform;
			go.transform.localPosition = source.localPosition;
			go.transform.localRotation = source.localRotation;
			go.transform.localScale = source.localScale;
			foreach (var c in source.gameObject.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var copy = (Component)c.CloneMembers();
				copy.go = go;
				copy.destroyed = false;
				if (copy is MonoBehaviour mb) { mb.awoken = mb.onEnabled = mb.started = false; }
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.children)
				CloneTree(child, go.transform, map).parent = go.transform;
			return go.transform;
		}

		static void Remap(object target, Dictionary<Object, Object> map)
		{
			for (var t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(target);
					if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
					else if (value is IList list && !(value is Array) && f.FieldType.IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (var item in list)
							copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item is AnimationState state ? state.Copy() : item);
						f.SetValue(target, copy);
					}
					else if (value is Array array && !f.FieldType.GetElementType().IsValueType)
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object io && map.TryGetValue(io, out var m)) copy.SetValue(m, i);
						f.SetValue(target, copy);
					}
				}
			}
		}

		/// <summary>
		/// Start for the behaviours enabled since the last frame, as Unity calls it before the next
		/// frame's input reaches them.
		/// </summary>
		public static void StartPending() { Start(Behaviours()); }

		static List<MonoBehaviour> Behaviours() { return SceneObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList(); }

		static void Start(List<MonoBehaviour> behaviours)
		{
			foreach (var mb in behaviours)
				if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
		}

		/// <summary>Runs one frame: Start, triggers, FixedUpdate, Update, coroutines, Invoke, then destroys and a scene load.</summary>
		public static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			var behaviours = Behaviours();
			Start(behaviours);
			Triggers();
			// Each frame sends FixedUpdate exactly once, after the trigger messages and before
			// Update. In Unity, FixedUpdate runs on its own fixed timestep, so it may run zero or
			// several times in a frame, and trigger messages follow the physics step after it.
			foreach (var mb in behaviours) if (Live(mb) && mb.started) Send(mb, "FixedUpdate");
			foreach (var mb in behaviours) if (Live(mb) && mb.started) Send(mb, "Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed) Send(inv.owner, inv.method);
			}
			foreach (var a in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animation>()))
				if (a.enabled) a.Tick();
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
		}

		static IEnumerable<Collider> ActiveColliders()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		static void Triggers()
		{
			var colliders = ActiveColliders().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && (Moves(colliders[i]) || Moves(colliders[j])) && colliders[i].bounds.Intersects(colliders[j].bounds))
						now.Add((colliders[i], colliders[j]));
			foreach (var pair in now)
			{
				var message = overlaps.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				SendTrigger(pair, message);
			}
			// A pair that stops overlapping is simply dropped here, so OnTriggerExit is never
			// sent, unlike Unity, which sends it when the overlap ends.
			overlaps.Clear();
			overlaps.UnionWith(now);
		}

		static bool Moves(Collider c)
		{
			for (var t = c.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		static void SendTrigger((Collider a, Collider b) pair, string message)
		{
			foreach (var mb in pair.a.gameObject.GetComponents<MonoBehaviour>()) if (Live(mb)) Send(mb, message, pair.b);
			foreach (var mb in pair.b.gameObject.GetComponents<MonoBehaviour>()) if (Live(mb)) Send(mb, message, pair.a);
		}

		internal static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			// Hits are tested against each collider's axis-aligned bounds, with no length limit
			// and in no sorted order. Unity casts against the collider's actual shape.
			foreach (var c in ActiveColliders())
				if (c.bounds.IntersectRay(ray, out var distance))
					hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
			return hits.ToArray();
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waiting;
		internal float resumeAt;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
