/*
 * Drives the game headless through Host: each test loads the level with chosen input kinds and a
 * seed, feeds a timed event script through Host.Run, and checks the state string, positions,
 * meshes, camera or printed sounds. A later Run continues the same scene with script times counted
 * from 0 again, which lets tests act in stages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the engine's static state, run one at a time.
public class GameTests
{
	static Player one => Game.playerManager.playerOne;
	static Player two => Game.playerManager.playerTwo;
	static Color background => Camera.main.backgroundColor;

	static Vector3 At(Player player) => player.transform.position;

	static void Load(string playerOne = "keyboard", string playerTwo = "keyboard", int seed = 0)
	{
		// Reseeding makes the random parts of the game repeat per seed.
		UnityEngine.Random.InitState(seed);
		Host.Load(playerOne, playerTwo);
	}

	static string Run(string input, float seconds)
	{
		StringWriter output = new StringWriter();
		// Captures what Host.Run prints, including the sound lines.
		Console.SetOut(output);
		Host.Run(new StringReader(input), seconds);
		return output.ToString();
	}

	[Fact]
	public void NobodyPlaysUntilTheFirstToMoveBecomesTarget()
	{
		Load();
		Run("", 1);
		Assert.Equal("waiting", Host.State());
		Run("0 axis Player2Vertical 1", 0.1f);
		Assert.Equal("target PlayerTwo chaser PlayerOne", Host.State());
		// PlayerTwo's color has more blue than red, and the check expects the background to lean
		// the same way.
		Assert.True(background.b > background.r);
	}

	[Fact]
	public void PlayersMovingAtOnceGiveEitherAsTarget()
	{
		HashSet<string> targets = new HashSet<string>();
		for (int seed = 0; seed < 8; seed++)
		{
			Load(seed: seed);
			// Both move in the first frame; across seeds 0 to 7 each player must come out as
			// target at least once.
			Run("0 axis Player1Horizontal 1\n0 axis Player2Horizontal 1", 0.05f);
			targets.Add(Host.State());
		}
		Assert.Equal(2, targets.Count);
	}

	[Fact]
	public void KeyboardSteersInEightDirectionsPastADeadZone()
	{
		Load();
		// 0.2 on both axes does not start play, so it lies inside the dead zone.
		Run("0 axis Player1Horizontal 0.2\n0 axis Player1Vertical 0.2", 0.5f);
		Assert.Equal("waiting", Host.State());
		Run("0 axis Player1Horizontal 1\n0 axis Player1Vertical 0.6", 1);
		Assert.True(At(one).x > -5);
		// From (-20,0), equal travel on x and y gives y = x + 20, so 0.6 vertical moves as far
		// along y as 1 horizontal along x.
		Assert.Equal(At(one).x + 20, At(one).y, 3);
	}

	[Fact]
	public void BotChasesCatchesAndRuns()
	{
		Load("keyboard", "bot");
		Run("0 axis Player1Horizontal 1\n1 axis Player1Horizontal 0", 4);
		Assert.Equal("target PlayerTwo chaser PlayerOne", Host.State());
		Assert.True(Vector3.Distance(At(one), At(two)) > 20);
	}

	[Fact]
	public void TiltSteersWithSwappedAxes()
	{
		Load("tilt", "keyboard");
		Run("0 tilt 0.1 0", 1);
		Assert.Equal("target PlayerOne chaser PlayerTwo", Host.State());
		// A tilt on x leaves x at -20 and moves the player up, so the axes are swapped.
		Assert.Equal(-20, At(one).x);
		Assert.True(At(one).y > 20);
	}

	[Fact]
	public void TouchDraggedInThePlayersHalfSteers()
	{
		Load("touch");
		// x 900 of 1280 falls in the right half, player two's pad area, so player one's touch
		// input does not start play.
		Run("0 touch 900 300\n0.2 touch 1100 300\n0.5 release", 0.6f);
		Assert.Equal("waiting", Host.State());
		Run("0 touch 100 300\n0.2 touch 200 300", 1);
		Assert.Equal("target PlayerOne chaser PlayerTwo", Host.State());
		Assert.True(At(one).x > -5);
		Assert.Equal(0, At(one).y);
	}

	[Fact]
	public void CatchSwapsRolesWithSoundPointAndFlash()
	{
		Load();
		string output = Run("0 axis Player1Horizontal 1", 1.6f);
		// The players stay in contact for some frames, and SwitchTarget's guard keeps it to one swap.
		Assert.Equal(2, output.Split("sound switch").Length);
		Assert.Equal("target PlayerTwo chaser PlayerOne", Host.State());
		Point point = (Point)UnityEngine.Object.FindObjectsOfType(typeof(Point))[1];
		Assert.Equal(point.transform.position, At(two));
		Assert.Equal(Vector3.one * point.bigScale, point.transform.localScale);
		Assert.True(background.b > background.r);
	}

	[Fact]
	public void TrailsAreDrawnLiveAndBakedAtEachChangeOfRoles()
	{
		Load();
		Run("0 axis Player1Vertical 1", 3);
		Trail trail = one.GetComponent<Trail>();
		Assert.True(trail.oldestPointId > 0);
		Assert.True(Time.time - trail.points[trail.oldestPointId].creationTime <= trail.lifeTime);

		Mesh live = Host.TrailMesh("CurrentTrailMeshObj"), saved = Host.TrailMesh("SavedTrailMeshObj");
		int n = trail.pointCount + two.GetComponent<Trail>().pointCount, savedCount = saved.vertexCount;
		int[] liveTriangles = live.triangles;
		Assert.Equal(2 * n, live.vertexCount);
		Assert.Equal(6 * (n - 2), liveTriangles.Length);

		// A switch bakes the live trail into the saved mesh, appending 2 vertices per live point
		// and offsetting its triangle indices by the old vertex count.
		Game.logic.SwitchTarget();
		Assert.Equal(savedCount + 2 * n, saved.vertexCount);
		Assert.Equal(75, saved.vertices[0].z, 3);
		Assert.Equal(50, saved.vertices[savedCount].z, 3);
		Assert.Equal(liveTriangles[0] + savedCount, saved.triangles[saved.triangles.Length - liveTriangles.Length]);
	}

	[Fact]
	public void CameraFollowsTheMiddleAndZoomsBetween30And60()
	{
		Load();
		Run("", 4);
		Assert.Equal(30, Camera.main.orthographicSize, 1);
		Run("0 axis Player1Vertical 1\n4 axis Player1Vertical 0", 8);
		Assert.Equal(60, Camera.main.orthographicSize, 1);
		Assert.Equal(0, Camera.main.transform.position.x, 1);
		Assert.Equal(At(one).y / 2, Camera.main.transform.position.y, 1);
		Assert.Equal(0, background.r, 2);
	}

	[Fact]
	public void TargetThatKeepsAwayForWinTimeWins()
	{
		Load();
		// Player one moves first, so it is target, and keeps away for more than the 10 seconds of
		// winTime.
		string output = Run("0 axis Player1Horizontal -1", 10.2f);
		Assert.Equal("winner PlayerOne", Host.State());
		Assert.Contains("sound end", output);
		Assert.True(background.r > background.b);
		Vector3 position = At(one);
		Run("", 0.5f);
		Assert.Equal(position, At(one));
	}

	[Fact]
	public void EscapeReloadsTheLevelAfterAboutAThirdOfASecond()
	{
		Load();
		// Escape comes at 0.5 s; 0.2 s later play still runs, and 0.2 s more brings a new
		// GameLogic.
		Run("0 axis Player1Horizontal 1\n0.3 axis Player1Horizontal 0\n0.5 key escape", 0.7f);
		GameLogic logic = Game.logic;
		Assert.True(logic.running);
		Run("", 0.2f);
		Assert.NotSame(logic, Game.logic);
		Assert.Equal("waiting", Host.State());
		Assert.Equal(new Vector3(-20, 0, 0), At(one));
	}
}
