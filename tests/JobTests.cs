/*
 * Builds the game scene and drives it by simulated time (Wait) and by taps, clicks, holds and
 * slides, then checks object states, saved PlayerPrefs and the text printed to the console. Out
 * captures that text, Menu gets past the splash, and Ride steps a run in 0.1 s slices until a
 * condition holds. The tests share static state: the Instance singletons, PlayerPrefs,
 * Console.Out, FrameLoop.QuitRequested and UnityEngine.Random. That shared state is why parallel
 * runs are turned off for the assembly. Preferences and seeds are set after Build and before the
 * first Wait or before the tap they are meant to affect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of JOBS.md: the scene of example/, driven through the frame loop as a player would.
/// </summary>
public class JobTests
{
	// What the game and the stand-ins print ([music], [sound], [ads]) while `run` runs.
	internal static string Out(Action run)
	{
		// Keep the previous writer so it can be put back afterwards; otherwise later output would
		// go into this test's StringWriter.
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		// The finally puts the writer back even when run throws, such as a failed assertion inside
		// it.
		try { run(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	// The menu after the splash; from the seventh launch on, so that a ride is a plain free ride.
	internal static GameScene Menu(bool firstLaunch = false)
	{
		GameScene s = GameScene.Build();
		// LaunchCount is set after Build but before the first Wait, so the game reads it when the
		// splash ends.
		if (!firstLaunch)
			PlayerPrefs.SetFloat("LaunchCount", 6);
		// 2.1 s falls in the window Job01 checks: the splash is still shown at 1.9 s and the menu
		// is up by 3.1 s.
		s.Wait(2.1f);
		return s;
	}

	// Rides on until `done` (at most `max` s): gets up after a fall, and jumps every `jump` tenths of a second if given.
	internal static void Ride(GameScene s, Func<bool> done, int jump = 0, float max = 150)
	{
		// Each pass waits at least 0.1 s, so max 150 allows 1500 passes. Fall passes add another
		// 1.1 s, so game time can pass max. done is checked before each step, so a condition that
		// is already true costs no time.
		for (int i = 0; i < max * 10 && !done(); i++)
		{
			if (PlayerCntr.Instance.isFallen)
			{
				// Waiting, then tapping JumpLeft, is the same get-up sequence that Job09 shows
				// clears isFallen.
				s.Wait(1.1f);
				s.Tap("JumpLeft");
			}
			else if (jump > 0 && i % jump == 0)
				s.Tap("JumpLeft");
			// With jump 10, taps fall on i = 0, 10, 20 and so on, once per second. i also counts
			// fall passes, so the spacing stretches after a fall.
			s.Wait(0.1f);
		}
	}

	internal static bool Won() { return PlaygroundController.Instance.Winner; }
	/// <summary>
	/// World position, unlike the localPosition and localScale some asserts read.
	/// </summary>
	static Vector3 At(GameScene s, string name) { return s.Find(name).transform.position; }

	[Fact]
	public void Job01_SplashThenMenuScalesInWithMusic()
	{
		GameScene s = GameScene.Build();
		// Only 1.9 s in, the splash is still up; the next 1.2 s is captured so the menu music line
		// is caught.
		s.Wait(1.9f);
		Assert.True(s.Find("Splash").activeInHierarchy);
		Assert.False(s.Find("Menu").activeInHierarchy);
		string o = Out(() => s.Wait(1.2f));
		Assert.True(s.Find("Menu").activeInHierarchy);
		Assert.False(s.Find("Splash").activeInHierarchy);
		// These are the end scales of the scale-in: x of Vetka_l, y of Vetka_r and x of Name.
		Assert.Equal(new[] { 1f, 1f, 0.75f }, new[] { s.Find("Vetka_l").transform.localScale.x, s.Find("Vetka_r").transform.localScale.y, s.Find("Name").transform.localScale.x });
		Assert.Contains("[music] Menu", o);
	}

	[Fact]
	public void Job02_ExitDialogNoHidesYesQuitsAfterPoof()
	{
		GameScene s = Menu();
		Assert.Contains("[ads] banner", Out(() => s.Tap("Arcade")));
		s.Tap("Menu");
		s.Tap("Exit");
		s.Wait(0.6f);
		Assert.True(s.Find("MenuFade").activeInHierarchy);
		// After 0.6 s the exit dialog has slid to local y -350.
		Assert.Equal(-350, s.Find("ExitGame").transform.localPosition.y);
		s.Tap("ExitNo");
		s.Tap("ExitYes"); // inside No's 0.3 s: dropped
		s.Wait(1f);
		Assert.False(FrameLoop.QuitRequested);
		Assert.False(s.Find("MenuFade").activeInHierarchy);
		s.Tap("Exit");
		s.Wait(0.6f);
		s.Tap("ExitYes");
		// The quit lands between 0.2 and 0.35 s after Yes, so the poof plays first.
		s.Wait(0.2f);
		Assert.False(FrameLoop.QuitRequested);
		s.Wait(0.15f);
		Assert.True(FrameLoop.QuitRequested);
	}

	[Fact]
	public void Job03_SettingsOpenCloseAndBlockerClose()
	{
		GameScene s = Menu();
		var shown = new List<bool>();
		// Keeping the delegate in a variable lets the same instance be removed in finally, so
		// later tests leave this list alone.
		SettingsPanel.Callback seen = shown.Add;
		SettingsPanel.OnSettingsShown += seen;
		try
		{
			string o = Out(() => s.Click("Settings"));
			s.Wait(0.3f);
			Assert.True(s.Find("Panel").activeInHierarchy);
			Assert.True(s.Find("Blocker").activeInHierarchy);
			Assert.Contains("[sound] Button - Click", o);
			s.Click("Settings");
			s.Wait(0.3f);
			Assert.False(s.Find("Panel").activeInHierarchy);
			s.Click("Settings");
			s.Wait(0.3f);
			s.Click("Blocker");
			s.Wait(0.3f);
			Assert.False(s.Find("Panel").activeInHierarchy);
			Assert.False(s.Find("Blocker").activeInHierarchy);
			// The four values are open, close by button, open, and close by blocker.
			Assert.Equal(new[] { true, false, true, false }, shown);
		}
		finally
		{
			SettingsPanel.OnSettingsShown -= seen;
		}
	}

	[Fact]
	public void Job04_AudioTogglesMuteStoredAndInGameButtons()
	{
		GameScene s = GameScene.Build();
		PlayerPrefs.SetFloat("LaunchCount", 6);
		// With Music stored as 0 before the splash ends, the menu starts silent.
		PlayerPrefs.SetInt("Music", 0);
		string o = Out(() => s.Wait(2.1f));
		s.Click("Settings");
		s.Wait(0.3f);
		Assert.DoesNotContain("[music] Menu", o);
		// The toggle is on while Music is 0, and clicking it starts the menu music, so on stands
		// for muted here.
		Assert.True(s.Find("Music").GetComponent<Toggle>().isOn);
		o = Out(() =>
		{
			s.Click("Music");
			s.Click("Sounds");
			s.Click("Settings");
		});
		Assert.Contains("[music] Menu", o);
		// Sounds was turned off by the click before the Settings click, so that click makes no
		// sound.
		Assert.DoesNotContain("[sound]", o);
		Assert.Equal(0, PlayerPrefs.GetInt("Sounds"));
		s.Tap("FreeRide");
		s.Wait(1f);
		s.Tap("PauseBtn");
		s.Wait(1f);
		// The in-game button stops the music and stores 0 again, after the settings toggle turned
		// it back on.
		o = Out(() => s.Tap("Music"));
		Assert.Contains("[music] stop", o);
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
	}

	[Fact]
	public void Job05_LevelSelectFromSavedProgress()
	{
		GameScene s = GameScene.Build();
		// Level 3 has Enable 0, and Tutorial alone carries Stars.
		PlayerPrefs.SetString("Settings", "[{\"LevelName\":\"Tutorial\",\"Enable\":1,\"Closed\":0,\"Stars\":3},"
			+ "{\"LevelName\":\"Level 2\",\"Enable\":1,\"Closed\":1},{\"LevelName\":\"Level 3\",\"Enable\":0,\"Closed\":1}]");
		s.Wait(2.1f);
		s.Tap("Arcade");
		// The first level is shown, so there is no Left arrow.
		Assert.False(s.Find("Left").activeInHierarchy);
		Assert.Equal(1, s.Find("Tutorial Star 3").GetComponent<Image>().fillAmount);
		Assert.True(s.Find("Level 2 Lock").activeInHierarchy);
		s.Tap("Right");
		s.Wait(1f);
		// Right's collider stays off while the scroll and unlock run, and is back by 4.1 s.
		Assert.False(s.Find("Right").GetComponent<BoxCollider2D>().enabled);
		s.Wait(3.1f);
		Assert.Equal(0, At(s, "Level 2").x);
		Assert.False(s.Find("Level 2 Lock").activeInHierarchy);
		Assert.True(s.Find("Right").GetComponent<BoxCollider2D>().enabled);
		// The saved values come back as 1.0 and 0.0, so the JSON is written with floats.
		Assert.Contains("\"LevelName\":\"Level 2\",\"Enable\":1.0,\"Closed\":0.0", PlayerPrefs.GetString("Settings"));
		s.Tap("Menu");
		Assert.True(s.Find("Menu").activeInHierarchy);
	}

	[Fact]
	public void Job06_ArcadeLevelWonEnablesAndMovesOnToNext()
	{
		GameScene s = Menu();
		s.Tap("Arcade");
		s.Tap("Play");
		Ride(s, Won, jump: 10);
		s.Wait(1.5f);
		List<GameObject> levels = LevelsController.Instance.Levels;
		TrackCntr tc = TrackCntr.Instance;
		Assert.True(tc.BonusesCapchured > 0);
		// The bar fill is captured divided by BonusCount, to two places. For example, 6 of 8 gives
		// 0.75.
		Assert.Equal(tc.BonusesCapchured / (float)tc.Currentsettings.Settings.BonusCount, tc.ScoreImg.fillAmount, 2);
		Assert.True(s.Find("WinArcadeUI").activeInHierarchy);
		Assert.Equal(1, PlaygroundController.Instance.Stars[0].fillAmount);
		Assert.True(levels[0].GetComponent<LevelSettings>().Settings.Stars > 0);
		// Winning sets Enable on the next level.
		Assert.Equal(1, levels[1].GetComponent<LevelSettings>().Settings.Enable);
		s.Tap("Arcade");
		s.Wait(5f);
		// Arcade on the win board moves the selection to level index 1.
		Assert.Equal(1, LevelsController.Instance.Currentlevel);
		Assert.False(s.Find("Level 2 Lock").activeInHierarchy);
	}

	[Fact]
	public void Job07_FreeRideTimerLivesAndBest()
	{
		GameScene s = GameScene.Build();
		PlayerPrefs.SetFloat("LaunchCount", 6);
		PlayerPrefs.SetInt("BestDist", 200);
		s.Wait(2.1f);
		s.Tap("FreeRide");
		// Rides until the timer runs, so the ride has begun.
		Ride(s, () => TrackCntr.Instance.EnableTimer);
		s.Wait(0.5f);
		Assert.True(At(s, "PauseBtn").x > -8.9f);
		int lives = PlaygroundController.Instance.LifesLeft;
		for (int i = 0; i < 50; i++)
			PlaygroundController.Instance.ScoreUp(1); // as each animal caught calls it
		s.Wait(0.5f);
		// Fifty ScoreUp(1) calls add one life.
		Assert.Equal(lives + 1, PlaygroundController.Instance.LifesLeft);
		// The best-distance board comes down the track and passes the rider (z -7) at the stored best.
		Ride(s, () => TrackCntr.Instance.AllDistOnTrack >= 200, jump: 10);
		// The board sits at -7 + 200 - distance. For example, at distance 203 it is at z -10, 3
		// units past the rider.
		Assert.Equal(-7 + 200 - TrackCntr.Instance.AllDistOnTrack, At(s, "ScoreBoard(Clone)").z, 1);
		Ride(s, Won, jump: 10);
		s.Wait(1f);
		Assert.True(s.Find("WinFreeRideUI").activeInHierarchy);
		// The win board shows with the timer at 60 s.
		Assert.Equal(60, TrackCntr.Instance.Timer, 0.1f);
		Assert.True(PlayerPrefs.GetInt("BestScore") > 0);
		Assert.True(s.Find("HeightScore").activeInHierarchy);
	}

	[Fact]
	public void Job08_TutorialOnFirstLaunchThenFreeRide()
	{
		// With no LaunchCount stored, FreeRide leads into the tutorial.
		GameScene s = Menu(firstLaunch: true);
		s.Tap("FreeRide");
		s.Wait(1f);
		Assert.True(TrackCntr.Instance.Tutorial);
		Assert.True(s.Find("TutorialLabel").activeInHierarchy);
		Ride(s, () => s.Find("TutorialOver").activeInHierarchy);
		Assert.True(TrackCntr.Instance.TuttorialCapchured >= TrackCntr.Instance.TutorialGoal);
		s.Wait(3.5f);
		PlaygroundController pc = PlaygroundController.Instance;
		Assert.False(TrackCntr.Instance.Tutorial);
		// After the tutorial, the free-ride level settings are the ones in use.
		Assert.Same(TrackCntr.Instance.FreeRideLevel, TrackCntr.Instance.Currentsettings);
		Assert.True(s.Find("Playground").activeInHierarchy);
		// The free ride shows no tutorial hint.
		Assert.DoesNotContain(new[] { pc.Obsticletutorial, pc.IceTutorial, pc.JumpFlipTutorial, pc.JumpLefttutorial, pc.JumpRightTutorial, pc.BallTutorial }, h => h.activeInHierarchy);
	}

	[Fact]
	public void Job09_SteerJumpAndGetUp()
	{
		GameScene s = Menu();
		// The seed is set before FreeRide, so the track generated for the run uses it.
		UnityEngine.Random.InitState(2); // a barrier comes to the middle of the track sooner
		s.Tap("FreeRide");
		s.Wait(1f);
		float x = At(s, "Player").x;
		s.Hold("SteerLeft");
		// With both held, the later press (right) steers.
		s.Hold("SteerRight");
		s.Wait(0.5f);
		Assert.True(At(s, "Player").x > x + 0.5f);
		s.Release("SteerRight");
		s.Wait(0.5f);
		s.Release("SteerLeft");
		// Half a second of left alone brings the rider back within 0.1 of the start.
		Assert.True(Math.Abs(At(s, "Player").x - x) < 0.1f);
		s.Tap("JumpLeft");
		s.Wait(0.2f);
		// 0.2 s after JumpLeft the rider is above y 0.5.
		Assert.True(At(s, "Player").y > 0.5f);
		Ride(s, () => PlayerCntr.Instance.isFallen);
		s.Wait(1.1f);
		s.Tap("JumpLeft");
		s.Wait(1f);
		Assert.False(PlayerCntr.Instance.isFallen);
		Assert.True(TrackCntr.Instance.Speed > 0);
	}

	[Fact]
	public void Job10_TrickDuringTrickJumpScores()
	{
		GameScene s = Menu();
		s.Tap("FreeRide");
		// A trick jump with no combination first: the next trick is timed from its own jump's start.
		Ride(s, () => PlayerCntr.Instance.IsGoingToJumpTrick);
		Ride(s, () => !PlayerCntr.Instance.isJumping);
		Ride(s, () => PlayerCntr.Instance.IsGoingToJumpTrick);
		float score = TrackCntr.Instance.AllScoreFreRide;
		// A jump inside the steer press's 0.15 s hold-off joins it: the indi grab, no side grab first.
		s.Hold("SteerLeft");
		s.Wait(0.05f);
		s.Tap("JumpRight");
		s.Release("SteerLeft");
		s.Wait(0.03f);
		// The trick plays over the rest of the rise, not squeezed into its 0.2 s floor.
		Assert.InRange(PlayerCntr.Instance.PlayerAnim.timeScale, 1f, 1.5f);
		s.Wait(1.5f);
		Assert.True(TrackCntr.Instance.AllScoreFreRide - score > 100);
		Assert.Equal("IndiGrabLeft", s.Find("Rez").GetComponent<Text>().text);
		// Only one combination was recorded.
		Assert.Equal(new[] { ButtonParser.Combination.IndiGrabLeft }, ButtonParser.Instance.CombiList);
	}

	[Fact]
	public void Job11_PauseFreezesAndResumes()
	{
		GameScene s = Menu();
		s.Tap("FreeRide");
		Ride(s, () => TrackCntr.Instance.EnableTimer);
		s.Tap("JumpLeft");
		s.Wait(0.1f);
		s.Tap("PauseBtn");
		float y = At(s, "Player").y, z = At(s, "Stripe 1").z, dist = TrackCntr.Instance.AllDistOnTrack;
		s.Wait(1f);
		// While paused, the rider's height, the stripes and the distance all stay fixed.
		Assert.Equal(y, At(s, "Player").y);
		Assert.Equal(z, At(s, "Stripe 1").z);
		Assert.Equal(dist, TrackCntr.Instance.AllDistOnTrack);
		// The pause button sits further right while paused (above -5) than during the ride (above
		// -8.9 in Job07).
		Assert.True(At(s, "PauseBtn").x > -5);
		s.Tap("PauseBtn");
		s.Wait(1f);
		Assert.True(TrackCntr.Instance.AllDistOnTrack > dist);
		Assert.NotEqual(y, At(s, "Player").y);
	}

	[Fact]
	public void Job12_BoardRestartSameModeMenuLeavesAd()
	{
		GameScene s = Menu();
		s.Tap("Arcade");
		// The seed is set between Arcade and Play, so it shapes this level's run.
		UnityEngine.Random.InitState(45); // a run whose falls take all three lives
		s.Tap("Play");
		Ride(s, Won);
		string o = Out(() => s.Wait(1.5f));
		Assert.True(s.Find("LostArcadeUI").activeInHierarchy);
		Assert.Contains("[ads] fullscreen", o);
		s.Tap("Restart");
		Assert.True(s.Find("ArcadeUI").activeInHierarchy);
		Assert.False(s.Find("WinScreen").activeInHierarchy);
		// Restart gives the three lives back and hides the board.
		Assert.Equal(3, PlaygroundController.Instance.LifesLeft);
		Ride(s, Won);
		s.Wait(1.5f);
		s.Tap("Menu");
		Assert.True(s.Find("Menu").activeInHierarchy);
		Assert.False(s.Find("Playground").activeInHierarchy);
	}

	[Fact]
	public void Job13_SceneryTreesStripesCameraStartButton()
	{
		GameScene s = Menu();
		SkeletonAnimation start = s.Find("FreeRide").GetComponent<SkeletonAnimation>();
		Assert.Equal("RozbivTras", start.AnimationName);
		string o = Out(() => s.Tap("FreeRide"));
		Assert.Contains("[sound] Break", o);
		Assert.Equal("Rozlet", start.AnimationName);
		s.Wait(0.05f);
		float w = SnowStripesController.Instance.WaweLength, z = At(s, "Stripe 1").z, cloud = At(s, "Cloud 1").x;
		Assert.Equal(s.Find("Stripe 1").GetComponent<SpriteRenderer>().bounds.size.x, w); // laid edge to edge
		Assert.Equal(z + w, At(s, "Stripe 2").z, 2);
		// The first stripe starts at w/2 - 11. For example, a width of 4 puts it at z -9, with
		// Stripe 2 at -5.
		Assert.Equal(w / 2 - 11, z, 2);
		Ride(s, () => false, jump: 10, max: 20);
		Assert.NotEqual(z, At(s, "Stripe 1").z);
		Assert.NotEqual(cloud, At(s, "Cloud 1").x);
		// The camera has reached its CameraMaxZ.
		Assert.Equal(PlaygroundController.Instance.CameraMaxZ, At(s, "TrackCam").z, 1);
		Assert.InRange(SideTreeController.Instance.Counter, 20, 50); // a few pools of 10 for hundreds of trees passed
		// Broken once: a later press only starts the ride.
		Ride(s, Won, jump: 10);
		s.Wait(1.5f);
		s.Tap("Menu");
		o = Out(() => s.Tap("FreeRide"));
		Assert.DoesNotContain("[sound] Break", o);
		Assert.True(s.Find("Playground").activeInHierarchy);
	}

	[Fact]
	public void Job14_TouchesReachHandlersFadeSwallows()
	{
		GameScene s = Menu();
		s.Tap("Exit");
		s.Wait(0.6f);
		s.Tap("FreeRide");
		// While the exit fade is up, the tap on FreeRide is swallowed and the menu stays.
		Assert.True(s.Find("Menu").activeInHierarchy);
		s.Tap("ExitNo");
		s.Wait(1f);
		s.Tap("FreeRide");
		s.Hold("SteerLeft");
		// StekDir holds -1 for a left steer.
		Assert.Equal(new List<int> { -1 }, PlayerCntr.Instance.StekDir);
		// A finger that slides off onto the background ends the steering.
		s.Slide("SteerLeft", "Background");
		Assert.Empty(PlayerCntr.Instance.StekDir);
		Assert.False(ButtonParser.Instance.LeftBtn);
	}
}
