// The host: opens a level, runs frames of 1/30 s on the engine stand-in and hands typed commands
// to the scripts, printing one status line after each.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Load calls Build to make the level's objects, so the hook is set before the first Load.
		Engine.Build = Scenes.Build;
		if (args.Length > 1) UtilTools.SceneName = args[1];
		// Outside a frame Load builds the level at once, so the first status line already lists
		// its objects; with no argument the level is Main.
		Engine.Load(args.Length > 0 ? args[0] : "Main");
		Console.WriteLine(Status());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.WriteLine(Do(line));
	}

	/// <summary>Carries out one command; returns the status line, or the line that says the command is not known.</summary>
	public static string Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		// Each frame is 1/30 s, so frames 30 runs one game second; a count that does not parse is
		// unknown, while zero or a negative count runs nothing and still returns status.
		if (command == "frames" && words.Length == 2 && int.TryParse(words[1], out int frames))
			for (int i = 0; i < frames; i++) Engine.Frame(1 / 30f);
		else if (command == "key" && words.Length == 2 && Keys.ContainsKey(words[1]))
			Engine.Press(Keys[words[1]]);
		else if (command == "tilt" && words.Length == 2 && float.TryParse(words[1], out float tilt))
			Input.acceleration = new Vector3(tilt, 0, 0);
		else if (command == "swipe" && words.Length == 5 && words.Skip(1).All(word => float.TryParse(word, out _)))
		{
			// The four numbers are start x, y and end x, y in screen pixels, y up: swipe 400 100
			// 400 300 drags upward. EasyTouch raises it on the next frame, so a frames command
			// must follow.
			float[] p = words.Skip(1).Select(float.Parse).ToArray();
			EasyTouch.Swipe(new Vector3(p[0], p[1], 0), new Vector3(p[2], p[3], 0));
		}
		else if (command == "click" && words.Length == 2)
		{
			// Handlers live on the object named after the level (Scenes names the Run world Run);
			// Main has no such object, so clicks there get the reply below.
			GameObject script = Engine.Objects.FirstOrDefault(go => go.name == Application.loadedLevelName);
			if (script == null) return Application.loadedLevelName + " has no script to take " + words[1];
			script.SendMessage(words[1]);
		}
		else return "unknown command: " + line;
		return Status();
	}

	static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
	{
		["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow,
	};

	/// <summary>The level; each label, sprite, slider, texture, panel and button; in Run, the player and the ground.</summary>
	public static string Status()
	{
		List<string> parts = new List<string> { Application.loadedLevelName };
		foreach (GameObject go in Engine.Objects)
		{
			// The first of these that exists is shown: label text, sprite name, slider value to
			// two places, texture name, x for panels and dialogs, or on for a button; an object
			// with none is left out.
			string value = go.GetComponent<UILabel>()?.text ?? go.GetComponent<UISprite>()?.spriteName
				?? go.GetComponent<UISlider>()?.value.ToString("0.00") ?? go.GetComponent<Renderer>()?.material.mainTexture?.name
				?? (go.name.EndsWith("Panel") || go.name.EndsWith("Dialog") ? "x=" + go.transform.position.x.ToString("0") : null)
				?? (go.GetComponent<UIButton>() != null ? "on" : null);
			if (value != null) parts.Add(go.name + " " + (go.activeInHierarchy ? value : "off"));
		}
		if (Application.loadedLevelName == "Run") parts.Add(Player());
		return string.Join(" | ", parts);
	}

	static string Player()
	{
		GameObject player = Engine.Objects.FirstOrDefault(go => go.name == "player(Clone)");
		if (player == null) return Engine.Objects.Any(go => go.name == "ragdoll(Clone)") ? "player fallen" : "no player yet";
		Vector3 p = player.transform.position, f = player.transform.rotation * Vector3.forward;
		// The larger horizontal part of forward decides: a turn of 90 degrees about y gives
		// forward (1, 0, 0), so East; a tie goes to East or West.
		string facing = Math.Abs(f.z) > Math.Abs(f.x) ? (f.z > 0 ? "North" : "South") : (f.x > 0 ? "East" : "West");
		List<GameObject> tiles = Engine.Objects.Where(go => go.name.Contains("Ground")).ToList();
		GameObject on = tiles.OrderBy(tile => Vector3.Distance(tile.transform.position, p)).First();
		return string.Format("player ({0:0.0}, {1:0.0}, {2:0.0}) {3} on {4} next {5}", p.x, p.y, p.z, facing, Name(on),
			string.Join(", ", tiles.Skip(tiles.IndexOf(on) + 1).Take(3).Select(Name)));
	}

	static string Name(GameObject tile) => tile.name.Replace("(Clone)", "");
}
