using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program, with its own saved preferences, and plays the
/// scenes that the example builds through its typed commands.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly StringWriter printed = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play()
	{
		PlayerPrefs.file = Path.GetTempFileName();
		UtilTools.Scores = new int[10];
		UtilTools.Model = new int[3];
		UtilTools.CurrModel = 0;
		UtilTools.SceneName = "";
		Input.acceleration = Vector3.zero;
		Engine.Build = Scenes.Build;
		Console.SetOut(printed);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(PlayerPrefs.file);
	}

	protected static string Do(string command) => Program.Do(command);
	protected static void Open(string level) => Engine.Load(level);
	protected static string Level => Application.loadedLevelName;
	protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(go => go.name == name);
	protected static string Text(string name) => Find(name).GetComponent<UILabel>().text;
	protected static float X(string name) => Find(name).transform.position.x;
	protected int Printed(string line) => Regex.Matches(printed.ToString(), Regex.Escape(line)).Count;

	// The Run scene: the path is random, so a test reads the tiles that were built before it acts.
	protected static GameObject Player => Find("player(Clone)");
	protected static List<GameObject> Tiles => Engine.Objects.Where(go => go.name.Contains("Ground")).ToList();
	protected static Vector3 Exit(List<GameObject> tiles, int i) => tiles[i + 1].transform.position - tiles[i].transform.position;
	protected static bool Hole(GameObject tile) => tile.name.Contains("Hole");
	protected static bool Ledge(GameObject tile) => tile.name.Contains("Broken");
	/// <summary>A ledge on a North tile faces North when the player must keep left.</summary>
	protected static bool KeepLeft(GameObject ledge) => (ledge.transform.rotation * Vector3.forward).z > 0.5f;
	/// <summary>Tilted right on a North tile, the player passes its zombies; only a hole or a left ledge kills.</summary>
	protected static bool SafeTiltedRight(GameObject tile) => !Hole(tile) && !(Ledge(tile) && KeepLeft(tile));

	/// <summary>The objects of that name from the start of a North tile to the start of the next.</summary>
	protected static List<GameObject> Near(GameObject tile, string name) => Engine.Objects
		.Where(go => go.name.StartsWith(name) && go.transform.position.z - tile.transform.position.z is >= -5f and < 5f).ToList();

	/// <summary>Opens Run, with one frame, until its path is the one wanted.</summary>
	protected static List<GameObject> OpenRun(Func<List<GameObject>, bool> wanted)
	{
		for (int i = 0; i < 1000; i++)
		{
			Open("Run");
			Do("frames 1");
			if (wanted(Tiles)) return Tiles;
		}
		throw new Exception("no such path in 1000 tries");
	}

	/// <summary>Opens Run on a path whose first corner the player can reach tilted right; returns the corner's index.</summary>
	protected static int OpenRunToCorner()
	{
		int corner = 0;
		OpenRun(tiles => (corner = tiles.FindIndex(tile => tile.name.StartsWith("L-"))) > 0
			&& corner < tiles.Count - 1 && tiles.Skip(1).Take(corner - 1).All(SafeTiltedRight));
		return corner;
	}

	/// <summary>Runs frames until the score shows the player this far from the start, or it falls; true if it still runs.</summary>
	protected static bool RunTo(float distance)
	{
		for (int i = 0; i < 3000 && Player != null && int.Parse(Text("ScoreLabel")) < distance - 10; i++) Do("frames 1");
		return Player != null;
	}
}
