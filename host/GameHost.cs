/*
 * Drives the game without a player by running text commands. The constructor resets the runtime,
 * seeds Unity's random generator, points player prefs at a data folder, registers the scene
 * builders and loads scene 0. Run turns each command into queued InputFrames or direct SendMessage
 * calls, and most commands then step frames through Frames. Objects are addressed by hierarchy
 * path through Find and PathOf. Show reports the scene, the active states, the player's numbers
 * and every visible NGUI widget as text. After End, Frames steps no further.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Does the host's part for the scripts: registers the scene builders, loads scene 0, runs
	/// frames and carries out the typed commands.
	/// </summary>
	public class GameHost
	{
		/// <summary>
		/// Set once from the constructor argument; null when the caller gave none.
		/// </summary>
		public string LeaderboardUrl { get; }
		/// <summary>
		/// Set only by End. Once true, Frames steps nothing more, though Run still accepts
		/// commands.
		/// </summary>
		public bool Ended { get; private set; }

		/// <summary>
		/// The runtime and messenger are cleared before anything registers. The seed is set before
		/// scene 0 loads, so UnityEngine.Random draws made while that scene is built follow it.
		/// </summary>
		public GameHost(string dataFolder, int seed = 0, string leaderboardUrl = null)
		{
			Runtime.Reset();
			Messenger.Cleanup();
			UnityEngine.Random.InitState(seed);
			PlayerPrefs.UseFolder(dataFolder);
			LeaderboardUrl = leaderboardUrl;
			Scenes.Register(this);
			Runtime.LoadScene(0);
		}

		/// <summary>
		/// Steps at most count frames and stops early once Ended; a count of zero or less steps
		/// nothing. A quit request seen after a step goes through End, so the remaining frames are
		/// skipped.
		/// </summary>
		public void Frames(int count)
		{
			for (int i = 0; i < count && !Ended; i++)
			{
				Runtime.Step();
				if (Runtime.QuitRequested) End();
			}
		}

		/// <summary>
		/// Sixty frames per second of game time: Wait(0.5f) runs 30 frames and Wait(2) runs 120.
		/// </summary>
		public void Wait(float seconds) { Frames((int)Math.Round(seconds * 60)); }

		/// <summary>
		/// Prefs are saved before Ended is set, so a quit from inside Frames and the quit command
		/// both go through the same save.
		/// </summary>
		void End()
		{
			PlayerPrefs.Save();
			Ended = true;
		}

		/// <summary>Carries out one command line; returns what it prints.</summary>
		public string Run(string line)
		{
			// Splits into at most three words: the command, a first argument and the rest of the
			// line untouched, so "select Grid/List Option A" gives words[2] = "Option A". Blank
			// lines and lines starting with # print nothing.
			var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return "";
			string arg(int i) => words.Length > i ? words[i] : null;
			switch (words[0])
			{
				// With no argument this waits one second. Number throws on text that isn't an
				// invariant-culture float.
				case "wait": Wait(Number(arg(1) ?? "1")); return "";
				case "click": return Click(arg(1));
				case "tap":
					// Two numbers give the point; otherwise the screen centre, from integer
					// halves. A tap is a Began frame and an Ended frame, two frames in all.
					var at = words.Length > 2 ? new Vector2(Number(arg(1)), Number(arg(2))) : new Vector2(Screen.width / 2, Screen.height / 2);
					Touch(at, TouchPhase.Began);
					Touch(at, TouchPhase.Ended);
					return "";
				case "hold":
					var centre = new Vector2(Screen.width / 2, Screen.height / 2);
					Touch(centre, TouchPhase.Began);
					// A hold of 0.5 seconds runs 1 Began, 30 Stationary and 1 Ended frame, 32
					// frames in all.
					for (int i = 0; i < (int)Math.Round(Number(arg(1) ?? "1") * 60); i++) Touch(centre, TouchPhase.Stationary);
					Touch(centre, TouchPhase.Ended);
					return "";
				case "swipe":
					var from = new Vector2(Screen.width / 4, Screen.height / 2);
					Touch(from, TouchPhase.Began);
					// Six Moved frames of 40 pixels each, each with a matching deltaPosition,
					// carry the touch from a quarter of the width to 240 pixels right of it, where
					// it ends.
					for (int i = 1; i <= 6; i++) Touch(from + new Vector2(40 * i, 0), TouchPhase.Moved, new Vector2(40, 0));
					Touch(from + new Vector2(240, 0), TouchPhase.Ended);
					return "";
				case "key":
					KeyCode key;
					// Parsing ignores case, so "key escape" finds KeyCode.Escape. A missing or
					// unknown name prints "no key" and runs no frame.
					if (!Enum.TryParse(arg(1), true, out key)) return "no key " + arg(1);
					var down = new InputFrame();
					down.down.Add(key);
					var up = new InputFrame();
					up.up.Add(key);
					Input.Enqueue(down);
					Input.Enqueue(up);
					// Runs two frames after queueing both the press frame and the release frame.
					Frames(2);
					return "";
				case "send":
					// The method name is the third word, or empty when none is given. A receiver
					// without that method is ignored rather than raising an error; then one frame
					// runs.
					return WithObject(arg(1), go => { go.SendMessage(words.Length > 2 ? words[2] : "", null, SendMessageOptions.DontRequireReceiver); Frames(1); return ""; });
				case "type":
					return WithObject(arg(1), go =>
					{
						var input = go.GetComponent<UIInput>();
						if (input == null) return arg(1) + " has no UIInput";
						// The text is the rest of the line, spaces and all.
						int start = line.IndexOf(arg(1), line.IndexOf("type", StringComparison.Ordinal) + 4, StringComparison.Ordinal) + arg(1).Length + 1;
						// For "type Form/Name John Smith", the search starts after "type", finds
						// "Form/Name", and skips it and one space, so the text is "John Smith".
						// With nothing after the path the text is empty. No frame runs.
						input.text = start < line.Length ? line.Substring(start) : "";
						return "";
					});
				case "select":
					return WithObject(arg(1), go =>
					{
						var list = go.GetComponent<UIPopupList>();
						if (list == null) return arg(1) + " has no UIPopupList";
						// The selection is the rest of the line, spaces included, or empty; one
						// frame then runs.
						list.selection = words.Length > 2 ? words[2] : "";
						Frames(1);
						return "";
					});
				case "show": return Show();
				case "prefs":
					// One key=value line per stored pref, with each value converted using the
					// invariant culture.
					return string.Join("\n", PlayerPrefs.All.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
				case "quit": End(); return "";
				default: return "unknown command " + words[0];
			}
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same whatever the machine's locale.
		/// </summary>
		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>
		/// Each call queues one frame and runs it. Began also presses Mouse0 and Ended releases it,
		/// so code reading mouse buttons sees the same tap as code reading touches.
		/// </summary>
		void Touch(Vector2 position, TouchPhase phase, Vector2 delta = default)
		{
			var frame = new InputFrame();
			frame.touches.Add(new UnityEngine.Touch { position = position, phase = phase, deltaPosition = delta });
			if (phase == TouchPhase.Began) frame.down.Add(KeyCode.Mouse0);
			if (phase == TouchPhase.Ended) frame.up.Add(KeyCode.Mouse0);
			Input.Enqueue(frame);
			Frames(1);
		}

		/// <summary>
		/// Walks up the parents and prepends each name, so a Pause object under HUD under UI Root
		/// gives "UI Root/HUD/Pause".
		/// </summary>
		public static string PathOf(GameObject go)
		{
			var names = new List<string>();
			for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
			return string.Join("/", names);
		}

		/// <summary>An object by its hierarchy path, or by its name where that is unique; active ones first.</summary>
		public static GameObject Find(string path)
		{
			// "PATH#N": the N-th active object of that path, for the tiles a script made from one prefab.
			int hash = path.LastIndexOf('#');
			// N counts from 1 among active objects whose path equals the text before # or ends
			// with "/" plus it, so "Items/Item#2" is the second such tile in scene order. A
			// non-numeric suffix falls through to a plain lookup of the whole text, and a # at
			// index 0 is never read as a count.
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n))
			{
				string wanted = path.Substring(0, hash);
				return Runtime.SceneObjects().Where(g => g.activeInHierarchy).Select(g => (go: g, at: PathOf(g)))
					.Where(p => p.at == wanted || p.at.EndsWith("/" + wanted)).Select(p => p.go).Skip(n - 1).FirstOrDefault();
			}
			// Three tiers, taking the first that matches anything: the full path, then the
			// object's own name, then a path suffix after a slash. Within that tier an active
			// object wins over an inactive one; null means nothing matched.
			var all = Runtime.SceneObjects().ToList();
			var byPath = all.Where(g => PathOf(g) == path).ToList();
			if (byPath.Count == 0) byPath = all.Where(g => g.name == path).ToList();
			if (byPath.Count == 0) byPath = all.Where(g => PathOf(g).EndsWith("/" + path)).ToList();
			return byPath.FirstOrDefault(g => g.activeInHierarchy) ?? byPath.FirstOrDefault();
		}

		/// <summary>
		/// A missing path, an unknown object or an inactive object becomes a printed message, so
		/// the action only ever receives an active object.
		/// </summary>
		string WithObject(string path, Func<GameObject, string> action)
		{
			var go = path == null ? null : Find(path);
			if (go == null) return "no object " + path;
			if (!go.activeInHierarchy) return path + " is inactive";
			return action(go);
		}

		/// <summary>NGUI sends OnClick to the object whose collider was tapped.</summary>
		string Click(string path)
		{
			return WithObject(path, go =>
			{
				// A collider that exists but is disabled refuses the click; an object with no
				// collider is still clicked. StartPending runs before OnClick is sent, and one
				// frame runs afterwards.
				var collider = go.GetComponent<Collider>();
				if (collider != null && !collider.enabled) return path + " has its collider off";
				Runtime.StartPending();
				go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				Frames(1);
				return "";
			});
		}

		/// <summary>The active state's name; a sub-state is listed after its parent, so the last one is innermost.</summary>
		static string Active<T>(Func<T, bool> isActive) where T : struct, Enum
		{
			// Enum.GetValues yields the values sorted by value, so the result is the
			// highest-valued active state. With none active it is null, and nothing is printed
			// after the colon.
			return Enum.GetValues(typeof(T)).Cast<T>().Where(isActive).Select(s => s.ToString()).LastOrDefault();
		}

		public string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + Application.loadedLevel);
			var mgc = MainGameController.Instance;
			if (mgc != null)
				sb.AppendLine("state: " + Active<HelperClasses.MainGameManagerStates>(mgc.IsActiveState));
			// The ball is looked for only in scene 4, by the Player tag the play scene gives it.
			var ballObject = Application.loadedLevel == 4 ? GameObject.FindGameObjectWithTag("Player") : null;
			var ball = ballObject == null ? null : ballObject.GetComponent<BallMovement>();
			if (ball != null)
			{
				sb.AppendLine("ball: " + Active<HelperClasses.BallStates>(ball.IsActiveState));
				sb.AppendLine("keeper: " + (ball.goalKeeperManager == null ? null : Active<HelperClasses.GoalKeeperStates>(ball.goalKeeperManager.IsActiveState)));
			}
			if (mgc != null && mgc.Player != null)
			{
				var p = mgc.Player;
				sb.AppendLine("money: " + p.currentMoney);
				sb.AppendLine("gems: " + p.currentGems);
				sb.AppendLine("level: " + p.currentLevel);
				sb.AppendLine("xp: " + p.TotalXpEarned);
				// "0.#" keeps at most one decimal: 1234.56 prints as 1234.6 and 12.0 as 12.
				sb.AppendLine("best: " + p.BestDistance.ToString("0.#", CultureInfo.InvariantCulture));
				sb.AppendLine("distance: " + p.CurrentRunDistanceTravelled.ToString("0.#", CultureInfo.InvariantCulture));
			}
			// Each active object prints at most one line: an enabled label's text, else an enabled
			// sprite's name, else an enabled texture's name.
			foreach (var go in Runtime.SceneObjects().Where(g => g.activeInHierarchy))
			{
				var label = go.GetComponent<UILabel>();
				var sprite = go.GetComponent<UISprite>();
				var texture = go.GetComponent<UITexture>();
				if (label != null && label.enabled) sb.AppendLine(PathOf(go) + ": " + label.text);
				else if (sprite != null && sprite.enabled) sb.AppendLine(PathOf(go) + ": " + sprite.spriteName);
				else if (texture != null && texture.enabled) sb.AppendLine(PathOf(go) + ": " + (texture.mainTexture == null ? "" : texture.mainTexture.name));
			}
			// TrimEnd drops the newline after the last line.
			return sb.ToString().TrimEnd();
		}
	}
}
