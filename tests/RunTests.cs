/*
 * These tests drive the Run scene through typed commands: each opens Run until the random path has
 * the tile it needs, then tilts, presses keys, swipes or clicks, runs frames, and checks survival,
 * score, coins, sounds, saved preferences and panel positions. Survival comes from RunTo, which is
 * false once the player is gone. The tests take each tile as ten score units, so RunTo(10 * corner
 * + 2) means just past the corner tile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
	[Fact]
	public void The_path_is_built_ahead_and_destroyed_behind()
	{
		// Tiles 1 and 2 must be passable tilted right, so the run gets past them.
		var tiles = OpenRun(t => SafeTiltedRight(t[1]) && SafeTiltedRight(t[2]));
		Assert.Equal(12, tiles.Count);
		Assert.All(tiles.Take(3), tile => Assert.StartsWith("I-Ground", tile.name));
		for (int i = 1; i < tiles.Count - 1; i++)
		{
			// Entry is the step into tile i and exit the step out. A change in x means the path
			// turned, which must happen exactly on L-Ground tiles.
			Vector3 entry = Exit(tiles, i - 1), exit = Exit(tiles, i);
			Assert.True(exit.z > -1, "no tile leads South");
			Assert.Equal(entry.x != exit.x, tiles[i].name.StartsWith("L-Ground"));
		}
		// With an empty name, Near matches every object within five units of tile 1, filtered here
		// to its coins and zombies.
		var behind = Near(tiles[1], "").Where(go => go.name.StartsWith("GoldCoin") || go.name.StartsWith("Zombie")).Append(tiles[1]).ToList();

		Do("tilt 1");
		Assert.True(RunTo(20.5f));
		Do("frames 1");
		Assert.All(behind, go => Assert.True(go == null));
		Assert.Equal(12, Tiles.Count);
		// After 20.5 units, tiles 0 and 1 are gone and new ones keep the count at twelve, so the
		// old third tile now comes first.
		Assert.Equal(tiles[2], Tiles[0]);
	}

	[Fact]
	public void The_score_counts_the_distance_and_the_speed_grows()
	{
		PlayerPrefs.SetInt("Coin", 7);
		OpenRun(t => SafeTiltedRight(t[1]));
		Assert.Equal("-10", Text("ScoreLabel"));
		Assert.Equal("7", Text("CoinLabel"));
		float speed = Player.animation["mode Run"].speed;
		Do("tilt 1");
		Do("frames 30");
		Assert.InRange(int.Parse(Text("ScoreLabel")) - (Player.transform.position.z - 10), -1, 1);
		// The run animation starts at 0.8 or more and must gain at least 0.005 over 30 frames.
		Assert.InRange(speed, 0.8f, Player.animation["mode Run"].speed - 0.005f);
	}

	[Fact]
	public void A_turn_at_a_corner_lives_when_right_and_dies_when_wrong()
	{
		foreach (bool right in new[] { true, false })
		{
			int corner = OpenRunToCorner();
			bool east = Exit(Tiles, corner).x > 0;
			Do("tilt 1");
			// When the exit is East and right is true, this presses right; when right is false it
			// presses the opposite key.
			Do("key " + (east == right ? "right" : "left"));
			Assert.Equal(right, RunTo(10 * corner + 2));
		}
	}

	[Fact]
	public void A_swipe_longer_than_the_offset_turns_and_a_short_one_does_not()
	{
		foreach (int length in new[] { 200, 40 })
		{
			int corner = OpenRunToCorner();
			int way = Exit(Tiles, corner).x > 0 ? 1 : -1;
			Do("tilt 1");
			// The swipe goes from x = 400 toward the exit. A 200-pixel swipe must turn and a
			// 40-pixel one must not.
			Do("swipe 400 240 " + (400 + way * length) + " 240");
			Assert.Equal(length > 50, RunTo(10 * corner + 2));
		}
	}

	[Fact]
	public void The_up_arrow_or_an_upward_swipe_jumps_once_until_landing()
	{
		// A plain tile without zombies, so only the jump itself is tested.
		OpenRun(t => t[1].name.StartsWith("I-Ground-A") && !Near(t[1], "Zombie").Any());
		Do("key up");
		Do("frames 5");
		Assert.True(Player.animation.IsPlaying("mode Jump1"));
		// The repeated key and upward swipe come mid-jump and must not start a second jump.
		Do("key up");
		Do("swipe 400 100 400 300");
		Do("frames 30");
		Assert.Equal(1, Printed("sound: play jump"));
		// After landing, a downward swipe and a 40-pixel upward one must not jump, but the
		// 200-pixel swipe after them must.
		Do("swipe 400 300 400 100");
		Do("swipe 400 100 400 140");
		Do("frames 1");
		Assert.Equal(1, Printed("sound: play jump"));
		Do("swipe 400 100 400 300");
		Do("frames 1");
		Assert.Equal(2, Printed("sound: play jump"));
	}

	[Fact]
	public void A_hole_kills_a_player_on_the_ground_but_not_one_that_jumps()
	{
		foreach (bool jump in new[] { true, false })
		{
			OpenRun(t => Hole(t[1]));
			RunTo(5);
			if (jump) Do("key up");
			Assert.Equal(jump, RunTo(13));
		}
	}

	[Fact]
	public void Tilting_moves_the_player_sideways_past_a_zombie()
	{
		foreach (int tilt in new[] { 1, 0 })
		{
			// A zombie straight ahead at x = 0 blocks a player who does not tilt.
			OpenRun(t => Near(t[1], "Zombie").Any(zombie => zombie.transform.position.x == 0));
			Do("tilt " + tilt);
			Do("frames 5");
			Assert.Equal(tilt == 1, Player.transform.position.x > 1);
			Assert.Equal(tilt == 1, RunTo(15));
		}
	}

	[Fact]
	public void A_ledge_kills_unless_the_player_keeps_to_its_side()
	{
		foreach (bool keep in new[] { true, false })
		{
			var tiles = OpenRun(t => Ledge(t[1]));
			// Tilting -1 keeps left and 1 keeps right.
			int side = KeepLeft(tiles[1]) ? -1 : 1;
			Do("tilt " + (keep ? side : -side));
			Assert.Equal(keep, RunTo(12));
		}
	}

	[Fact]
	public void Coins_in_reach_are_taken_and_counted_and_they_spin()
	{
		PlayerPrefs.SetInt("Coin", 7);
		// The tiles chosen let the player survive the ledge by tilting to its side while passing
		// its coins.
		var tiles = OpenRun(t => Ledge(t[1]) && Near(t[1], "GoldCoin").Any());
		var coins = Near(tiles[1], "GoldCoin");
		Quaternion facing = coins[0].transform.rotation;
		Do("frames 1");
		Assert.NotEqual(facing, coins[0].transform.rotation);

		Do("tilt " + (KeepLeft(tiles[1]) ? -1 : 1));
		Assert.True(RunTo(14));
		Assert.All(coins, coin => Assert.True(coin == null));
		Assert.Equal((7 + coins.Count).ToString(), Text("CoinLabel"));
		Assert.Equal(coins.Count, Printed("sound: play coin"));
	}

	[Fact]
	public void A_missed_corner_drops_the_ragdoll_and_saves_into_the_saved_table()
	{
		// Scores saved by an earlier run of the program stay in the table.
		PlayerPrefs.SetInt("score1", 1000);
		PlayerPrefs.SetInt("score2", 500);
		PlayerPrefs.SetInt("Coin", 3);
		int corner = OpenRunToCorner();
		Do("tilt 1");
		Assert.False(RunTo(10 * corner + 2));
		Do("frames 10");

		Assert.Equal(new Vector3(0, 25, 850), Find("ragdoll(Clone)").transform.Find("Bip001").rigidbody.force);
		Assert.Equal(1, Printed("sound: play death"));
		// The new score goes into the third slot, below the saved 1000 and 500. The fourth slot
		// stays 0.
		Assert.Equal(new[] { 1000, 500, int.Parse(Text("ScoreLabel")), 0 }, new[] { 1, 2, 3, 4 }.Select(i => PlayerPrefs.GetInt("score" + i)));
		Assert.Equal(Text("CoinLabel"), PlayerPrefs.GetInt("Coin").ToString());
		// A panel at x = 0 is shown; at 1000 it is hidden.
		Assert.Equal(0, X("GameOverPanel"));
	}

	[Fact]
	public void Pause_freezes_the_run_and_its_input_until_resumed()
	{
		OpenRun(t => Hole(t[1]));
		Do("click OnPauseClick");
		Do("key up");
		Do("swipe 400 100 400 300");
		Do("frames 10");
		Vector3 held = Player.transform.position;
		Do("frames 10");
		Assert.Equal(held, Player.transform.position);
		Assert.Equal(0, X("PausePanel"));
		Assert.Equal(0, Printed("sound: play jump"));

		Do("click OnResumeClick");
		Do("frames 10");
		Assert.Equal(1000, X("PausePanel"));
		Assert.NotEqual(held, Player.transform.position);
		Do("click OnPauseClick");
		Do("frames 10");
		// A second click resumes, so the player runs into the hole.
		Do("click OnPauseClick");
		Assert.False(RunTo(13));

		// Once the player has fallen, a pause click must not show the panel.
		Do("click OnPauseClick");
		Do("frames 10");
		Assert.Equal(1000, X("PausePanel"));
	}

	[Fact]
	public void TryAgain_clears_the_fall_and_builds_a_new_path_and_player()
	{
		var old = OpenRun(t => Hole(t[1]));
		Assert.False(RunTo(13));
		Do("frames 10");
		GameObject ragdoll = Find("ragdoll(Clone)");
		Do("click TryAgain");
		Do("frames 10");
		Assert.True(ragdoll == null);
		Assert.All(old, tile => Assert.True(tile == null));
		Assert.Equal(12, Tiles.Count);
		Assert.NotNull(Player);
		Assert.Equal(1000, X("GameOverPanel"));
	}

	[Fact]
	public void Run_leaves_for_SelectModel_or_Main_through_Loading()
	{
		foreach (var (click, level) in new[] { ("GoToSelectModel", "SelectModel"), ("GoToMain", "Main") })
		{
			Open("Run");
			Do("frames 1");
			Do("click " + click);
			Assert.Equal("Loading", Level);
			Do("frames 30");
			Assert.Equal(level, Level);
		}
		// Exactly one android message is printed across both exits.
		Assert.Equal(1, Printed("android: sendHandlerMessage(4)"));
	}
}
