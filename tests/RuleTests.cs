using System.Linq;
using UnityEngine;
using Xunit;
using C = ButtonParser.Combination;

// The rules the jobs rest on, each through the game's own code in the scene the program builds.
public class RuleTests
{
	// The menu after the splash, then a free ride: the tutorial on a first launch.
	static GameScene Ride()
	{
		var scene = GameScene.Build();
		scene.Wait(2);
		scene.Tap("FreeRide");
		return scene;
	}

	// The track's items (children of Objects): on the track (active) or in the pool.
	static ObsticleCntr[] Items(bool active)
	{
		Transform t = TrackCntr.Instance.Objects.transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<ObsticleCntr>()).Where(o => o.gameObject.activeInHierarchy == active).ToArray();
	}

	[Theory]
	[InlineData(10, 6, 2, 3)]   // the doc example: 0.2..0.5 passed, 6 is not above 6: 50
	[InlineData(0, 0, 1, 1)]    // nothing created, one life: 0
	[InlineData(10, 10, 2, 5)]  // all captured with lives: 90
	[InlineData(10, 10, 1, 4)]  // one life left adds nothing: 80 is not above 80
	[InlineData(10, 6, 1, 2)]   // 40 is not above 40
	[InlineData(10, 3, 2, 1)]   // 3 is not above 3: 20 is not above 20
	public void StarsCountFromBonusesAndLives(float created, float captured, int lives, int stars)
	{
		GameScene.Build();
		TrackCntr.Instance.BonusesCreated = created;
		TrackCntr.Instance.BonusesCapchured = captured;
		PlaygroundController.Instance.LifesLeft = lives;
		Assert.Equal(stars, LevelsController.Instance.CountStarsForLevel());
	}

	[Fact]
	public void LevelProgressIsSavedLoadedAndLaysOutTheSelect()
	{
		GameScene.Build();
		LevelsController lc = LevelsController.Instance;
		LevelSettings[] levels = lc.Levels.Select(l => l.GetComponent<LevelSettings>()).ToArray();
		levels[1].Settings.Speed = 10.1;
		levels[1].Settings.Stars = 3;
		lc.SaveLevels();
		Assert.Contains("\"Level 2\"", PlayerPrefs.GetString("Settings"));
		levels[0].Settings.LevelName = "Changed";
		levels[1].Settings.Speed = 1;
		lc.LoadLevels();
		Assert.Equal("Tutorial", levels[0].Settings.LevelName);
		Assert.Equal(10.1, levels[1].Settings.Speed);
		Assert.Equal(3.0, levels[1].Settings.Stars);

		// Finishing Level 2 keeps its result and enables Level 3; finishing the last enables nothing more.
		LevelsController.LevelPref done = levels[1].Settings;
		done.Stars = 4;
		done.Enable = 1;
		done.Closed = 0;
		lc.SaveToLevel(done);
		Assert.Equal(4.0, levels[1].Settings.Stars);
		Assert.Equal(1.0, levels[2].Settings.Enable);
		Assert.Equal(0.0, levels[0].Settings.Stars);
	}

	[Theory]
	[InlineData(true, false, true, false, false, C.SideJumpLeft)]
	[InlineData(false, true, false, true, false, C.SideJumpRight)]
	[InlineData(true, false, false, true, false, C.IndiGrabLeft)]
	[InlineData(false, true, true, false, false, C.IndiGrabRight)]
	[InlineData(true, false, true, true, false, C.FrontFlip)]
	[InlineData(true, false, false, false, false, C.SideGrabLeft)]
	[InlineData(false, true, false, false, false, C.SideGrabRight)]
	[InlineData(true, false, false, false, true, C.none)]
	public void ButtonCombinations(bool left, bool right, bool jumpLeft, bool jumpRight, bool counter, C expected)
	{
		GameScene.Build();
		ButtonParser bp = ButtonParser.Instance;
		bp.LeftBtn = left;
		bp.RightBtn = right;
		bp.JmpLeftBtn = jumpLeft;
		bp.JmpRightBtn = jumpRight;
		bp.Counter = counter;
		bp.Process();
		bp.Process();
		Assert.Equal(expected, bp.LastCombination);
		// Only changes are logged: holding the same buttons adds nothing more.
		Assert.Equal(expected == C.none ? new C[0] : new[] { expected }, bp.CombiList);
	}

	[Fact]
	public void SpeedRisesToMaxStopsWhenDownAndDrops()
	{
		var scene = Ride();
		TrackCntr tc = TrackCntr.Instance;
		PlayerCntr pl = PlayerCntr.Instance;
		float s = tc.Speed;
		scene.Wait(1);
		Assert.Equal(s + 1.5f, tc.Speed, 2);
		tc.Speed = tc.MaxSpeed - 0.001f;
		scene.Wait(0.1f);
		Assert.Equal(tc.MaxSpeed, tc.Speed);

		tc.Speed = 4;
		pl.isFallen = true;
		scene.Wait(0.2f);
		Assert.Equal(4f, tc.Speed);
		pl.isFallen = false;

		// Ice halves the speed, which then holds until the ice is left (0.99 s).
		tc.Speed = 8;
		pl.SlowDown();
		Assert.Equal(4f, tc.Speed);
		scene.Wait(0.5f);
		Assert.Equal(4f, tc.Speed);
		scene.Wait(0.6f);
		Assert.False(pl.isOnIce);
		Assert.True(tc.Speed > 4.1f);
	}

	[Fact]
	public void LivesEndTheRunAndTheNextRunCountsBonusesAfresh()
	{
		// Free ride: the label follows at once; no lives left ends the run on the win board.
		var scene = Ride();
		PlaygroundController pc = PlaygroundController.Instance;
		pc.MinusLife();
		Assert.Equal("2", pc.FreeRideLifes.text);
		for (int i = 0; i < 50; i++)
			pc.ScoreUp(1);
		scene.Wait(0.5f);
		pc.MinusLife();
		pc.MinusLife();
		Assert.False(pc.Winner);
		pc.MinusLife();
		Assert.True(pc.Winner);
		Assert.True(pc.WinFreeRideUI.activeInHierarchy);

		// The life won raised the target to 65; the next run starts again from 0 bonuses and 50.
		scene.Wait(1.5f);
		scene.Tap("Restart");
		pc.ScoreUp(1);
		Assert.Equal("1", pc.ScorefreeRideTxt.text);
		Assert.Equal("49", pc.ScoreStarsTxt.text);
	}

	[Fact]
	public void TutorialEndedByTimeLeavesNoTutorialToTheArcade()
	{
		GameScene s = JobTests.Menu(firstLaunch: true);
		s.Tap("FreeRide");
		s.Hold("SteerRight"); // clear of the jump pads: no stars caught, the time runs out
		JobTests.Ride(s, JobTests.Won);
		s.Release("SteerRight");
		Assert.False(TrackCntr.Instance.TutorialOver);
		s.Wait(1.5f);
		s.Tap("Menu");
		s.Tap("Arcade");
		s.Tap("Play");
		Assert.False(TrackCntr.Instance.Tutorial);
		Assert.Equal(0, TrackCntr.Instance.TutorialGoal);
	}

	[Theory]
	[InlineData(9f, 0f, true, 3.15f)]      // fast, whole ramp left: trick, 3.5 x 0.9 high
	[InlineData(8f, 0f, false, 1.36f)]     // exactly 80%: regular, 1.7 x 0.8
	[InlineData(9f, 0.75f, false, 1f)]     // fast but only 25% of the ramp left: regular, at least 1
	public void JumpPadGivesTrickOrRegularJump(float speed, float entryY, bool trick, float height)
	{
		var scene = Ride();
		TrackCntr tc = TrackCntr.Instance;
		PlayerCntr pl = PlayerCntr.Instance;
		ObsticleCntr pad = Items(false).First(o => o.type == ObsticleCntr.Type.JumpPad);
		pad.Init();
		tc.MaxSpeed = 10;
		tc.Speed = speed;
		pl.Player.transform.position = new Vector3(0, entryY, -7);
		pad.transform.position = new Vector3(0, 0, -7.5f);
		pad.PlayerIsOnThisJumpPad = true;
		pad.CheckJumpPad();
		Assert.True(pl.isOnJumpPad);
		Assert.False(pl.isJumping);
		pad.transform.position = new Vector3(0, 0, -11.5f);
		pad.CheckJumpPad();
		Assert.True(pl.isJumping);
		Assert.Equal(trick, pl.IsGoingToJumpTrick);
		float top = 0;
		for (int i = 0; i < 60; i++)
		{
			scene.Wait(0.01f);
			top = System.Math.Max(top, pl.Player.transform.position.y);
		}
		Assert.Equal(height, top, 2);
	}

	[Fact]
	public void BallDodgesABallAhead()
	{
		GameScene scene = JobTests.Menu();
		scene.Tap("FreeRide");
		GameObject pooled = Items(false).First(o => o.type == ObsticleCntr.Type.Ball).gameObject;
		ObsticleCntr ball = Object.Instantiate(pooled).GetComponent<ObsticleCntr>(), ahead = Object.Instantiate(pooled).GetComponent<ObsticleCntr>();
		foreach (ObsticleCntr b in new[] { ball, ahead })
		{
			b.gameObject.SetActive(true);
			b.transform.localScale = Vector3.one;
			b.Init();
		}
		ball.transform.position = new Vector3(0, 0, 20);
		ahead.transform.position = new Vector3(0, 0, 25);
		ball.Process();
		scene.Wait(1);
		// Aside by the width of the ball ahead and its own radius.
		Assert.Equal(ahead.RadiusBall * 2 + ball.RadiusBall, ball.transform.position.x, 3);
	}

	[Fact]
	public void TutorialGoalAndHintOfTheNearestObstacle()
	{
		var scene = Ride();
		TrackCntr tc = TrackCntr.Instance;
		PlaygroundController pc = PlaygroundController.Instance;
		scene.Wait(0.1f);
		Assert.True(tc.Tutorial);
		int pads = Items(false).Concat(Items(true)).Count(o => o.type == ObsticleCntr.Type.JumpPad);
		Assert.Equal(4 * pads, tc.TutorialGoal);
		Assert.True(tc.TutorialGoal > 0);

		// The hint of the nearest tutorial obstacle ahead, gone once none is ahead.
		GameObject[] hints = { pc.Obsticletutorial, pc.IceTutorial, pc.JumpFlipTutorial, pc.JumpLefttutorial, pc.JumpRightTutorial, pc.BallTutorial };
		ObsticleCntr ahead = Items(true).Single();
		tc.EnableClosestHint = true;
		scene.Wait(0.02f);
		Assert.Single(hints, h => h.activeInHierarchy);
		ahead.transform.position = new Vector3(0, 0, -12);
		scene.Wait(0.02f);
		Assert.DoesNotContain(hints, h => h.activeInHierarchy);

		// Back in the pool one star short of the goal: no finish.
		tc.TuttorialCapchured = tc.TutorialGoal - 1;
		ahead.transform.position = new Vector3(0, 0, -19);
		scene.Wait(0.02f);
		Assert.False(ahead.gameObject.activeInHierarchy);
		Assert.False(tc.TutorialOver);
	}

	[Fact]
	public void CaughtStarCountsOnceAndHides()
	{
		var scene = Ride();
		TrackCntr tc = TrackCntr.Instance;
		JobTests.Ride(scene, () => tc.TuttorialCapchured > 0, max: 60);
		BonusStarsScripts[] stars = Items(true).Concat(Items(false)).SelectMany(o => o.JumppadBonuses).ToArray();
		Assert.True(tc.TuttorialCapchured > 0);
		Assert.Equal(tc.TuttorialCapchured, stars.Count(b => b.Colided));
		Assert.DoesNotContain(stars, b => b.Colided && b.gameObject.activeInHierarchy);
	}
}
