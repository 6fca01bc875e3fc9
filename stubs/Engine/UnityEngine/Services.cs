// Stand-in for Unity's static services (Time, Application, Screen, Resources, Debug, PlayerPrefs,
// Input, Physics, AudioListener), the Camera, WWW/WWWForm and the script attributes: only what the
// scripts call. PlayerPrefs is kept in a file of the host's data folder; WWW makes a real HTTP POST.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Each frame is 1/60 s of real time, times timeScale.</summary>
	public static class Time
	{
		public const float frameTime = 1f / 60f;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Reset() { timeScale = 1f; deltaTime = 0; time = 0; unscaledTime = 0; levelLoadTime = 0; }

		internal static void Advance()
		{
			// Every frame advances by a fixed 1/60 s times timeScale. Unity measures the real time
			// that passed between frames instead.
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			unscaledTime += frameTime;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get { return Runtime.pendingLevel >= 0; } }

		/// <summary>Takes effect at the end of the frame, through the host's builder for that scene.</summary>
		public static void LoadLevel(int index) { Runtime.pendingLevel = index; }

		public static void Quit() { Runtime.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 here, whereas Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	/// <summary>The art is not here: a load gives a blank placeholder of the asked type, named by the path.</summary>
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Any path yields a fresh, blank object of the asked type. Unity returns null when no
			// asset exists at that path.
			var o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = path;
			return o;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	/// <summary>Typed keys kept in memory and written to PlayerPrefs.txt in the data folder on Save.</summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		static string file;

		/// <summary>Points the prefs at a folder and loads what was saved there.</summary>
		public static void UseFolder(string folder)
		{
			values.Clear();
			// Values reach the file only when Save is called. Unity also writes PlayerPrefs to
			// disk by itself when the application quits.
			file = folder == null ? null : Path.Combine(folder, "PlayerPrefs.txt");
			if (file == null || !File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				var key = Uri.UnescapeDataString(parts[1]);
				var value = Uri.UnescapeDataString(parts[2]);
				values[key] = parts[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
					: parts[0] == "float" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
			}
		}

		public static IEnumerable<KeyValuePair<string, object>> All { get { return values; } }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

		public static void Save()
		{
			if (file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, values.Select(kv =>
				(kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}

	/// <summary>
	/// Only these three keys exist here; Unity's KeyCode covers the whole keyboard, mouse and
	/// joystick.
	/// </summary>
	public enum KeyCode { None, Escape, Mouse0 }
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>What the host's commands press, one frame at a time.</summary>
	public sealed class InputFrame
	{
		public readonly List<Touch> touches = new List<Touch>();
		public readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
	}

	public static class Input
	{
		static readonly Queue<InputFrame> queue = new Queue<InputFrame>();
		static InputFrame current = new InputFrame();

		public static void Enqueue(InputFrame frame) { queue.Enqueue(frame); }
		internal static void Reset() { queue.Clear(); current = new InputFrame(); }
		internal static void BeginFrame() { current = queue.Count > 0 ? queue.Dequeue() : new InputFrame(); }

		public static int touchCount { get { return current.touches.Count; } }
		public static Touch GetTouch(int index) { return current.touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return current.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return current.up.Contains(key); }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) { return Runtime.RaycastAll(ray); }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		public static Camera main
		{
			get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
		}

		/// <summary>
		/// The ray is always built as for an orthographic camera. Unity builds it according to the
		/// camera's projection, which can be perspective.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			var offset = new Vector3((position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				(position.y / Screen.height - 0.5f) * 2 * orthographicSize, 0);
			var rotation = transform.rotation;
			return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>A real HTTP POST of the form's fields. A coroutine that yields it waits for the reply.</summary>
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			request = Task.Run(async () =>
			{
				try
				{
					using (var reply = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
					{
						var body = await reply.Content.ReadAsStringAsync();
						if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
						return body;
					}
				}
				catch (Exception e) { error = e.Message; return ""; }
			});
		}

		public bool isDone { get { return request.IsCompleted; } }

		internal void Wait() { request.Wait(TimeSpan.FromSeconds(15)); }

		public string text { get { return isDone ? request.Result : ""; } }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
