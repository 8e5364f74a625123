/*
 * Runs one game mode without a player, driven by a script of steps read from standard input. Main
 * checks the mode word, then Start registers the scene builders and loads that mode's scene. Each
 * input line then goes to Step, which splits it into words and does one action: store a pref,
 * advance whole frames, press a GameManager button by reflection, move an object, send trigger or
 * collision messages, or print Show's snapshot. A step that throws is reported with its line and
 * reading goes on, so later steps run against whatever state the failed step left.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity would: loads a mode's scene and plays it from steps on standard
/// input, one a line. A name with spaces goes in double quotes.
/// </summary>
public static class Program
{
	const int FramesPerSecond = 30;

	public static int Main(string[] args)
	{
		string mode = args.Length > 0 ? args[0] : "";
		// Any other word, or no argument at all, ends with exit code 1 before anything loads.
		if (mode != "stunt" && mode != "race" && mode != "derby")
		{
			Console.WriteLine("usage: dotnet run --project example -- stunt|race|derby < steps");
			return 1;
		}
		// Scenes must be registered and loaded before any step runs, since every step looks up its
		// objects in the loaded scene.
		Start(mode);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A throwing step is printed with its line, and the next line is still read.
			try { if (!Step(line)) Console.WriteLine("can't read: " + line); }
			catch (Exception e) { Console.WriteLine($"{line}: {e.Message}"); }
		}
		// Failed or unreadable steps still give 0; only a bad mode gives 1.
		return 0;
	}

	public static void Start(string mode)
	{
		Scenes.Register();
		Host.Load(mode);
	}

	// Runs one step; false for a line it can't read.
	public static bool Step(string line)
	{
		// Splits on whitespace but keeps a double-quoted run whole and trims its quotes, so click
		// Choose "Level 3" gives click, Choose and Level 3.
		var w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		// Blank lines and lines whose first word starts with # count as read and do nothing.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		switch (w[0])
		{
			case "pref" when w.Length == 3:
				PlayerPrefs.SetInt(w[1], int.Parse(w[2]));
				return true;
			case "wait" when w.Length == 2:
				// Seconds are rounded to whole frames of 1/30 s: wait 0.5 runs 15 frames, while
				// wait 0.01 rounds to 0 and runs none.
				for (int i = (int)Math.Round(float.Parse(w[1]) * FramesPerSecond); i > 0; i--) Host.Frame(1f / FramesPerSecond);
				return true;
			case "click" when w.Length <= 3:
				var manager = Find("GameManager").GetComponent<MonoBehaviour>();
				// The button is a public method, named by the second word, on the GameManager's
				// first MonoBehaviour; if there is none, this throws before anything is sent.
				var parameters = manager.GetType().GetMethod(w[1])?.GetParameters() ?? throw new Exception("no button " + w[1]);
				// A button with no parameters gets no argument. A string parameter gets the third
				// word as written, and any other parameter gets the scene object named by the
				// third word.
				object arg = parameters.Length == 0 ? null : parameters[0].ParameterType == typeof(string) ? w[2] : Find(w[2]);
				manager.gameObject.SendMessage(w[1], arg);
				return true;
			case "move" when w.Length == 5:
				Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
				return true;
			case "trigger" when w.Length == 3:
				// The first object receives the event, with the second object's Collider as the
				// other party; leave does the same with OnTriggerExit.
				Find(w[1]).SendMessage("OnTriggerEnter", Find(w[2]).GetComponent<Collider>());
				return true;
			case "leave" when w.Length == 3:
				Find(w[1]).SendMessage("OnTriggerExit", Find(w[2]).GetComponent<Collider>());
				return true;
			case "hit" when w.Length == 4:
				var target = Find(w[1]);
				// The speed is put on the z axis alone, so it becomes the relative-velocity
				// magnitude: hit A B 5 gives 5, which is above the 2 that aiDerbyScript needs
				// before it takes damage.
				var hit = new Collision(Find(w[2]).GetComponent<Collider>(), new Vector3(0f, 0f, float.Parse(w[3])), new ContactPoint(target.transform.position));
				target.SendMessage("OnCollisionEnter", hit);
				return true;
			case "show" when w.Length == 1:
				Console.Write(Show());
				return true;
		}
		// An unknown first word, or a known one with the wrong word count, returns false, and Main
		// then prints can't read.
		return false;
	}

	public static GameObject Find(string name) => Host.Find(name) ?? throw new Exception("no object " + name);

	// What a player would see and what the scene stores.
	public static string Show()
	{
		var s = new StringBuilder();
		var scene = SceneManager.GetActiveScene();
		// Invariant formatting keeps a decimal point in the time whatever the machine's culture.
		s.AppendLine(FormattableString.Invariant($"scene {scene.name} ({scene.buildIndex}) at {Time.time:F1} s"));
		// Prefabs made with Host.Asset are not in Host.Objects, so they never appear here.
		var shown = Host.Objects.Where(g => g.activeInHierarchy).ToList();
		var canvas = Host.Find("Canvas");
		// A panel is any shown object anywhere under the Canvas that has neither Text nor Image.
		s.AppendLine("panels: " + string.Join(", ", shown.Where(g => Under(g, canvas) && g.GetComponent<Text>() == null && g.GetComponent<Image>() == null)));
		foreach (var g in shown)
		{
			if (g.GetComponent<Text>() is Text t) s.AppendLine($"text {g.name}: \"{t.text}\" {Colour(t.color)}");
			if (g.GetComponent<Image>() is Image i) s.AppendLine(FormattableString.Invariant($"image {g.name}: fill {i.fillAmount:F2} {Colour(i.color)} {i.sprite}"));
			if (g.GetComponent<RCC_CarControllerV3>() != null) s.AppendLine($"car {g.name} at {g.transform.position}");
		}
		if (RCC_Camera.instance) s.AppendLine($"camera at {RCC_Camera.instance.transform.position}");
		s.AppendLine("prefs: " + string.Join(", ", Host.Prefs.Select(p => p.Key + "=" + p.Value)));
		return s.ToString();
	}

	static bool Under(GameObject g, GameObject parent)
	{
		// Starts at g's parent, so the Canvas never counts as being under itself.
		for (var t = g.transform.parent; t; t = t.parent) if (t.gameObject == parent) return true;
		return false;
	}

	/// <summary>
	/// Only exact matches get a colour name; anything else prints as RGBA values.
	/// </summary>
	static string Colour(Color c) => c == Color.red ? "red" : c == Color.green ? "green" : c == Color.yellow ? "yellow" : c == Color.white ? "white" : c.ToString();
}
