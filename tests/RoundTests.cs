/*
 * Plays rounds of the game scene end to end through scripted input and timed waits. It checks the
 * countdown, follower waves, steering, follower capture, AI targeting, pause keys, ads, the camera
 * and the off-screen indicators. Each test loads the scene with Load, sometimes seeding saved
 * preferences as name/value pairs, then advances time and input with Run. Run's returned text
 * holds tagged lines such as "[sound]", "[log]", "[ad]" and "[scene]", which the assertions
 * search. The waits are chained so that each check lands just before or just after a timed event.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Monetization;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
	/// <summary>
	/// Finds the three AI runners by their numbered names on every access, so it always reflects
	/// the scene loaded most recently.
	/// </summary>
	static Runner[] AiRunners => new[] { 1, 2, 3 }.Select(i => Find<Runner>("Runner " + i)).ToArray();

	/// <summary>
	/// Walks a fixed child path from the runner's root to the attached hat instance and returns its
	/// name, so it depends on the runner model's hierarchy.
	/// </summary>
	static string HatOn(string runner) => Find(runner).transform.GetChild(0).GetChild(1).GetChild(0).gameObject.name;

	[Fact]
	public void RoundCountsDownSpawnsWavesAndSavesTheResult()
	{
		// With a prior total of 9 and TotalGames at 1, one more game should leave a total of 9 +
		// score and an average of floor((9 + score) / 2).
		PlayerPrefs.SetFloat("TotalScore", 9);
		Load("Game Scene", ("Model Colour", 2), ("Hat", 4), ("TotalGames", 1));
		var player = Find<Runner>("Player");
		Assert.True(Scenes.Colours[2] == player.Colour);
		Assert.Equal("hat_wizard(Clone)", HatOn("Player"));
		// All four runner colours are collected; each must occur exactly once in the list and come
		// from the scene palette, so no two runners share a colour.
		var colours = AiRunners.Select(r => r.Colour).Append(player.Colour).ToList();
		Assert.All(colours, c => Assert.Single(colours, d => d == c));
		Assert.All(colours, c => Assert.Contains(c, Scenes.Colours));

		// One second in, the timer reads 59 and is still white.
		Run("wait 1");
		Assert.Equal("59 SECS", Text("Label Time"));
		Assert.True(Color.white == Find<TMP_Text>("Label Time").color);
		// By 4 s one wave of 10 followers exists, and by 8.2 s a second wave brings it to 20.
		Run("wait 3");
		Assert.Equal(10, Object.FindObjectsOfType<Follower>().Length);
		Assert.Equal(player.score.ToString(), Text("Label Score"));
		// The place label is the ordinal of the current place with '!' replaced by a space.
		Assert.Equal(UIManager.Ordinal(Object.FindObjectOfType<GameManager>().CalculatePlace()).Replace('!', ' '), Text("Label Place"));
		Run("wait 4.2");
		Assert.Equal(20, Object.FindObjectsOfType<Follower>().Length);

		// Up to 49.7 s no tick has played; the first one falls before 50.2 s, when the timer reads
		// 10 and has turned red.
		var printed = Run("wait 41.5");
		Assert.DoesNotContain("[sound] tick", printed);
		Assert.Contains("[sound] tick", Run("wait 0.5"));
		Assert.Equal("10 SECS", Text("Label Time"));
		Assert.True(Color.red == Find<TMP_Text>("Label Time").color);

		// Passing 60 s ends the round: the game-over panel replaces the game UI, AI navigation
		// stops and every animator's Speed is zero.
		Assert.Contains("[log] GAME OVER", Run("wait 10"));
		Assert.True(Shown("Game Over"));
		Assert.False(Shown("Game UI"));
		Assert.All(AiRunners, r => Assert.True(r.GetComponent<NavMeshAgent>().isStopped));
		Assert.All(Object.FindObjectsOfType<Animator>(), a => Assert.Equal(0, a.GetFloat("Speed")));
		// Place is read once after the round so the final label and the CanSpin flag are checked
		// against the same value; only first place grants a spin.
		int place = Object.FindObjectOfType<GameManager>().CalculatePlace();
		Assert.Equal("SCORE: " + player.score, Text("Label Score Total"));
		Assert.Equal("BEST: " + player.score, Text("Label Score Best"));
		Assert.Equal("AVERAGE: " + Mathf.Floor((9 + player.score) / 2), Text("Label Score Average"));
		Assert.Equal("YOU CAME " + UIManager.Ordinal(place), Text("Label Place Final"));
		// TotalGames goes from the seeded 1 to 2, and with no earlier best the best equals this
		// score.
		Assert.Equal(2, PlayerPrefs.GetInt("TotalGames"));
		Assert.Equal(9 + player.score, PlayerPrefs.GetFloat("TotalScore"));
		Assert.Equal(player.score, PlayerPrefs.GetFloat("BestScore"));
		Assert.Equal(place == 1 ? 1 : 0, PlayerPrefs.GetInt("CanSpin"));
	}

	[Fact]
	public void PlayerSteersBySwipeOrByTheHeldMouse()
	{
		Load("Game Scene");
		var player = Find("Player").transform;
		var start = player.position;
		// A touch dragged from x 640 to x 900 and held for a second moves the player more than 2
		// units along +x, with z unchanged to three decimals.
		Run("touch 640 360", "wait 0.1", "touch 900 360", "wait 1", "touch up");
		Assert.True(player.position.x > start.x + 2);
		Assert.Equal(start.z, player.position.z, 3);

		// ControlMethod 1 switches to mouse steering: holding the mouse at y 700 moves the player
		// along +z only, and once it is released the player stays put.
		Load("Game Scene", ("ControlMethod", 1));
		player = Find("Player").transform;
		start = player.position;
		Run("mouse 640 700", "wait 1", "mouse up");
		Assert.True(player.position.z > start.z + 2);
		Assert.Equal(start.x, player.position.x, 3);
		start = player.position;
		Run("wait 1");
		Assert.True(start == player.position);
	}

	/// <summary>
	/// Keeps the follower on the runner for 0.3 s, long enough for one look round for followers.
	/// </summary>
	string Hold(Follower follower, Runner runner) => string.Concat(Enumerable.Range(0, 15).Select(_ =>
	{
		// Re-pinning on every step keeps the follower on the runner for the whole span; 15 steps
		// of 0.02 s make the 0.3 s, and the printed output of all steps is joined.
		follower.transform.position = runner.transform.position;
		return Run("wait 0.02");
	}));

	[Fact]
	public void RunnersClaimFreeFollowersAndStealFromRunnersWithFewer()
	{
		Load("Game Scene");
		Run("wait 4");
		var player = Find<Runner>("Player");
		// Only walkers whose Ready flag is set are used; two placed on the player are claimed
		// within 0.6 s, so the score becomes 2 and their tag becomes Follower.
		var walkers = GameObject.FindGameObjectsWithTag("Walker").Select(w => w.GetComponent<Follower>()).Where(f => f.Ready).Take(2).ToList();
		walkers.ForEach(w => w.transform.position = player.transform.position);
		var printed = Run("wait 0.6");
		Assert.Equal(2, player.score);
		Assert.All(walkers, w => Assert.Same(player.gameObject, w.Master));
		Assert.All(walkers, w => Assert.Equal("Follower", w.gameObject.tag));
		Assert.Contains("[sound] gain", printed);

		// A follower of a runner with score 1, held on the player with score 2, is stolen, which
		// leaves 3 against 0.
		var poorer = Object.FindObjectsOfType<Follower>().First(f => f.Master && f.Master.GetComponent<Runner>().score == 1);
		var loser = poorer.Master.GetComponent<Runner>();
		Hold(poorer, player);
		Assert.Same(player.gameObject, poorer.Master);
		Assert.Equal(3, player.score);
		Assert.Equal(0, loser.score);

		// The reverse fails: a player's follower held on the runner with 0 stays with the player.
		Hold(walkers[0], loser);
		Assert.Same(player.gameObject, walkers[0].Master);

		// Within ten seconds the player loses at least one follower, and a lose sound plays.
		Assert.Contains("[sound] lose", Run("wait 10"));
		Assert.True(player.score < 3);
	}

	[Fact]
	public void AiRunnerHeadsForTheNearestWalkerOnTheGround()
	{
		Load("Game Scene");
		Run("wait 4");
		var runner = Find<Runner>("Runner 1");
		// The walkers sit at distances of about 3.12 and exactly 3, so the nearer one at (203, 0,
		// 200) gives a heading of (1, 0, 0).
		runner.transform.position = new Vector3(200, 0, 200);
		runner.transform.rotation = Quaternion.identity;
		var walkers = GameObject.FindGameObjectsWithTag("Walker");
		walkers[0].transform.position = new Vector3(202, 0, 202.4f);
		walkers[1].transform.position = new Vector3(203, 0, 200);
		Run("wait 0.02");
		Assert.True(new Vector3(1, 0, 0) == runner.CurrentDirection);
	}

	[Fact]
	public void InterstitialMayFollowFromTheThirdGameOneTimeInThree()
	{
		// Each of 30 games is loaded and ended at once with Q. The first two never show an
		// interstitial, and 5 to 15 of the 30 must, a loose band around one in three.
		var ads = Enumerable.Range(0, 30).Select(_ => Load("Game Scene") + Run("key Q", "wait 0.2")).Select(p => p.Contains("[ad] video")).ToList();
		Assert.DoesNotContain(true, ads.Take(2));
		Assert.InRange(ads.Count(a => a), 5, 15);
	}

	[Fact]
	public void EscapePausesF1HidesTheCanvasSpaceShootsAndQEnds()
	{
		Load("Game Scene", ("ControlMethod", 1));
		var player = Find("Player").transform;
		// Escape pauses with Resume selected, and a held mouse has no effect until a second Escape
		// resumes movement.
		Run("key Escape", "wait 0.3");
		Assert.True(Shown("Menu"));
		Assert.False(Shown("Game UI"));
		Assert.Equal("Resume", Selected);
		var start = player.position;
		Run("mouse 640 700", "wait 0.5");
		Assert.True(start == player.position);
		Run("key Escape", "wait 0.5");
		Assert.True(Shown("Game UI"));
		Assert.True(player.position.z > start.z);

		// F1 toggles the whole canvas.
		Run("key F1");
		Assert.False(Shown("Canvas"));
		Run("key F1");
		Assert.True(Shown("Canvas"));

		// Old screenshots are deleted first, so exactly one new match proves that Space saved one;
		// it is then removed.
		foreach (var old in Directory.GetFiles(".", "* Screenshot.png")) File.Delete(old);
		Run("key Space");
		File.Delete(Assert.Single(Directory.GetFiles(".", "* Screenshot.png")));

		// The first Q ends the round; a second Q plus a minute does not count another game.
		Run("key Q");
		Assert.True(Shown("Game Over"));
		Run("key Q", "wait 60");
		Assert.Equal(1, PlayerPrefs.GetInt("TotalGames"));
	}

	[Fact]
	public void AgainFadesToTheWheelAndAFinishedSpinAdLoadsItWithASpin()
	{
		Load("Game Scene");
		Run("key Q");
		// Again waits about a second before loading the Wheel: nothing loads by 0.9 s, the Wheel
		// loads by 1 s, and CanSpin stays 0.
		Assert.DoesNotContain("[scene]", Run("click Again", "wait 0.9"));
		Assert.Contains("[scene] Wheel", Run("wait 0.1"));
		Assert.Equal(0, PlayerPrefs.GetInt("CanSpin"));

		Load("Game Scene");
		Run("key Q");
		// Monetization.result sets what the rewarded video reports: a failed one logs and stays
		// here, and a finished one loads the Wheel showing SPIN.
		Monetization.result = ShowResult.Failed;
		var printed = Run("click Spin Ad", "wait 7");
		Assert.Contains("[ad] rewardedVideo", printed);
		Assert.Contains("[log] Reward failed", printed);
		Assert.DoesNotContain("[scene]", printed);
		Monetization.result = ShowResult.Finished;
		printed = Run("click Spin Ad", "wait 7");
		Assert.Contains("[log] Reward finished", printed);
		Assert.Contains("[scene] Wheel", printed);
		Assert.Equal("SPIN", Text("Label Spin"));
	}

	[Fact]
	public void CameraFadesInFollowsZoomsAndSeesThroughWalls()
	{
		Load("Game Scene", ("ControlMethod", 1));
		var camera = Camera.main;
		var player = Find("Player").transform;
		Run("wait 0.02");
		// At start the field of view is wide, a nearly opaque black overlay is drawn, and the wall
		// uses a transparent shader with alpha below 1.
		Assert.InRange(camera.fieldOfView, 88, 89.9f);
		Assert.EndsWith("RGBA(0.000, 0.000, 0.000, 0.990)", Assert.Single(GUI.drawn));
		var wall = Find<Renderer>("Wall").material;
		Assert.Equal("Alpha-Diffuse", wall.shader.name);
		Assert.True(wall.color.a < 1);

		// After the player moves, the zoom eases toward 60, the camera sits at a fixed offset of
		// (0, 8, -6), the wall returns to Standard and the overlay alpha reaches 0.
		Run("mouse 640 700", "wait 2", "mouse up", "wait 0.5");
		Assert.InRange(camera.fieldOfView, 60.2f, 80);
		Assert.True(new Vector3(player.position.x, 8, player.position.z - 6) == camera.transform.position);
		Assert.Equal("Standard", wall.shader.name);
		Assert.EndsWith("0.000)", Assert.Single(GUI.drawn));
		Run("wait 8");
		Assert.Equal(60, camera.fieldOfView);
	}

	[Fact]
	public void IndicatorShowsAnOffScreenRunnerWithFollowersInItsColour()
	{
		Load("Game Scene");
		Run("wait 5");
		// The highest-scoring AI runner is used, and its indicator name takes the last character
		// of the runner's name.
		var runner = AiRunners.OrderBy(r => r.score).Last();
		var indicator = "Indicator " + runner.gameObject.name[^1];
		Assert.True(runner.score > 0);
		// At 20 units ahead of the player the runner is off-screen and its box shows its colour
		// and score; at 2 units away the box is hidden.
		runner.transform.position = Find("Player").transform.position + new Vector3(0, 0, 20);
		Run("wait 0.02");
		Assert.True(Shown(indicator + " Box"));
		Assert.True(runner.Colour == Find<Image>(indicator + " Colour").color);
		Assert.Equal(runner.score.ToString(), Text(indicator + " Score"));

		runner.transform.position = Find("Player").transform.position + new Vector3(2, 0, 2);
		Run("wait 0.02");
		Assert.False(Shown(indicator + " Box"));
	}
}
