/*
 * Drives whole levels through a scripted host: each test loads a scene through Play, feeds it
 * touches, collisions, waits and taps, then checks what was drawn, logged or saved in PlayerPrefs.
 * The static helpers read the player's transform and rigidbody, pick drawn rectangles out of
 * GUI.drawn, and count or find host events. Tests that need saved values call Play.Fresh and set
 * prefs before Play.Load or Host.LoadScene, because the level reads them when it starts. Several
 * tests reuse one local function to run the same sequence with different inputs, reloading the
 * level each time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using P = PreviewLabs.PlayerPrefs;

/// <summary>A level (GameMainScript with PlayerMouseScript).</summary>
public class LevelTests
{
	const string Sign = "TutorialScreens_jump.png";
	/// <summary>
	/// Pos and Vel are read again on every access, so tests copy them into locals such as x or vy
	/// when they need a before-and-after comparison.
	/// </summary>
	static Vector3 Pos => Play.Player.transform.position;
	static Vector3 Vel => Play.Player.rigidbody.velocity;
	/// <summary>
	/// Returns the rect of the first drawn texture with that name in its ToString form, for example
	/// "(20, 350, 120 x 120)"; First throws if nothing with that name was drawn.
	/// </summary>
	static string Drawn(string texture) => GUI.drawn.First(d => d.texture.name == texture).rect.ToString();
	static int Deaths => Host.events.Count(e => e.StartsWith("flurry: PLAYER_DEATH"));
	/// <summary>
	/// Last throws when no scene load has been logged, so call this only after a load is expected.
	/// </summary>
	static string LastLoad => Host.events.Last(e => e.StartsWith("load: "));
	static void Do(params string[] commands) { foreach (string c in commands) Play.Do(c); }
	/// <summary>
	/// Takes y measured from the top of a 480-pixel screen and flips it into Touch.position, so
	/// F(1, 725, 410, …) sets position (725, 70).
	/// </summary>
	static Touch F(int id, float x, float y, TouchPhase phase) => new Touch { fingerId = id, position = new Vector2(x, 480 - y), phase = phase };
	/// <summary>
	/// 725, 410 lies inside the btnUp rect (665..785, 350..470) drawn at the default button size,
	/// so this touch presses jump.
	/// </summary>
	static Touch Jump(TouchPhase phase) => F(1, 725, 410, phase);
	/// <summary>
	/// The same touches are set before every step, so a Began phase with n above 1 would begin
	/// again each frame; tests pass n = 1 for Began and Ended.
	/// </summary>
	static void Frames(int n, params Touch[] touches) { for (int i = 0; i < n; i++) { Host.SetTouches(touches); Host.Step(); } }
	static void Contact(string obj, string phase) { Host.Contact(Play.Find(Scenes.PlayerPath), Play.Find(obj), phase); Host.Step(); }
	/// <summary>
	/// Waits past the end of the level-complete sequence so the end-screen buttons can be tapped.
	/// </summary>
	static void Finish(string scene) { Play.Load(scene); Do("hit LevelEnd", "wait 3.1"); }

	[Fact]
	public void StartShowsHudPauseButtonAndControls()
	{
		Play.Start("World1_Level2");
		Assert.True(Play.Logged("flurry: START_LEVEL"));
		foreach (string s in new[] { "Score: 0000000", "x 0", "Time: 0:00", "SpriteCoin.png", "BtnPause.png" })
			Assert.True(Play.Shown(s), s);
		Assert.Equal(3, Play.Count("RecipeIcon_empty.png"));
		Assert.Equal((55, 160, 3), (Play.Main.maxCoins, Play.Main.parTime, Play.Get<int>(Play.Main, "maxRecipes")));
		// At the default button size each button is 120 pixels square.
		Assert.Equal("(20, 350, 120 x 120)", Drawn("btnLeft"));
		Assert.Equal("(162, 350, 120 x 120)", Drawn("btnRight"));
		Assert.Equal("(665, 350, 120 x 120)", Drawn("btnUp"));
	}

	[Fact]
	public void StartReadsSavedScoreRecipesSizeAndVolumes()
	{
		// Clears prefs left by earlier tests before the level reads them on load.
		Play.Fresh();
		P.SetInt("totalscore", 1000);
		P.SetBool("1-2_recipe2", true);
		P.SetFloat("buttonSize", 0.6f);
		P.SetFloat("settingsVolumeMusic", 0.3f);
		P.SetFloat("settingsVolumeSound", 0.7f);
		Play.Load("World1_Level2");
		Assert.True(Play.Shown("Score: 0001000"));
		Assert.Equal(688, Play.Frame("RecipeIcon.png").x);
		Assert.Equal(2, Play.Count("RecipeIcon_empty.png"));
		// With buttonSize 0.6 each button is 120 × 0.6 = 72 pixels, and the rects move toward the
		// screen edges.
		Assert.Equal("(12, 402, 72 x 72)", Drawn("btnLeft"));
		Assert.Equal("(97, 402, 72 x 72)", Drawn("btnRight"));
		Assert.Equal("(719, 402, 72 x 72)", Drawn("btnUp"));
		Assert.Equal(0.3f, Play.Find("Music_World1").audio.volume);
		Assert.Equal(0.7f, AudioListener.volume);
		// 222, 410 was inside the default right button (162..282) but falls outside the shrunk one
		// (97..169), so nothing moves; 133, 438 lies inside it.
		Frames(30, F(1, 222, 410, TouchPhase.Stationary));
		Assert.Equal(0, Pos.x);
		Frames(30, F(1, 133, 438, TouchPhase.Stationary));
		Assert.True(Pos.x > 1);
	}

	[Fact]
	public void EmptyNameOrZeroFieldsInLevelDataKeepTheSceneValues()
	{
		// Swaps level entry 1 in LevelData after the load and sets the scene values to 7 coins and
		// a 65-second par, then finishes the level and reads the end screen; 65 s shows as
		// "(1:05)".
		void Run(Level data, string par, string coins)
		{
			Play.Fresh();
			Host.LoadScene("World1_Level2");
			Play.Main.GetComponent<LevelData>().map1_levels[1] = data;
			(Play.Main.maxCoins, Play.Main.parTime) = (7, 65);
			Do("wait 0.1", "hit LevelEnd", "wait 3.1");
			Assert.True(Play.Shown(par) && Play.Shown(coins), par + coins);
		}
		// The assertions show the third Level field is coins and the fourth is par: an empty name
		// keeps both scene values, and a zero keeps only that field's scene value.
		Run(new Level(1, "", 30, 100, 2), "(1:05)", "0 / 7");
		Run(new Level(1, "X", 0, 100, 2), "(1:40)", "0 / 7");
		Run(new Level(1, "X", 30, 0, 2), "(1:05)", "0 / 30");
	}

	[Fact]
	public void HoldingButtonsMovesAndJumpsAndReleaseArmsWallJump()
	{
		Play.Start("World1_Level2");
		// "touch x y seconds" holds one touch for that long; half a second on the right button
		// moves the player 2 to 3.5 units.
		Do("touch 222 410 0.5");
		Assert.InRange(Pos.x, 2, 3.5f);
		float x = Pos.x;
		Do("touch 80 410 0.25");
		Assert.True(Pos.x < x - 1);
		Assert.False(PlayerMouseScript.wallJumpAvailable);
		// A jump from the ground lifts the player, and releasing the button sets
		// wallJumpAvailable.
		Do("touch 725 410 0.1");
		Assert.True(Pos.y > 0.6f && Vel.y > 0);
		Assert.True(PlayerMouseScript.wallJumpAvailable);
	}

	[Fact]
	public void JumpOnlyFromGroundOrOnceFromAWallPerRelease()
	{
		Play.Start("World1_Level2");
		Do("touch 725 410 0.1");
		float vy = Vel.y;
		// Holding jump in the air lowers vertical speed by more than 2 over six frames, so a
		// second press does not jump again without ground or wall.
		Frames(1, Jump(TouchPhase.Began));
		Frames(5, Jump(TouchPhase.Stationary));
		Assert.True(Vel.y < vy - 2);
		Frames(1, Jump(TouchPhase.Ended));
		Do("wait 1");
		Assert.Equal(0.5f, Pos.y, 3);

		// A tall wall at x = -1: the first press only jumps straight up, and a new press after
		// release pushes off at 6 units/s and clears wallJumpAvailable.
		Scenes.Box("Wall", -1, 2, true).GetComponent<Collider>().size = new Vector3(1, 8, 1);
		Frames(1, Jump(TouchPhase.Began));
		Frames(10, Jump(TouchPhase.Stationary));
		Assert.True(Vel.y > 0);
		Assert.Equal(0, Vel.x);
		Frames(1, Jump(TouchPhase.Ended));
		Frames(1, Jump(TouchPhase.Began));
		Frames(2, Jump(TouchPhase.Stationary));
		Assert.Equal(6, Vel.x);
		Assert.False(PlayerMouseScript.wallJumpAvailable);
		int walljumps = 0;
		// Holding jump and left without releasing drives the player back into the wall; a frame
		// where vx turns from ≤ 0 to > 0 would be another wall jump, and there must be none.
		for (int i = 0; i < 40; i++)
		{
			float vx = Vel.x;
			Frames(1, Jump(TouchPhase.Stationary), F(2, 80, 410, TouchPhase.Stationary));
			if (Vel.x > 0 && vx <= 0) walljumps++;
		}
		Assert.True(Pos.x < -0.5f);
		Assert.Equal(0, walljumps);
	}

	[Fact]
	public void TwoQuickTapsDashUntilTheDashEnds()
	{
		Play.Start("World1_Level2");
		// Two zero-length taps on the same side dash at 15 units/s for less than 0.35 s; taps 0.3
		// s apart give only a normal move of at most 6.
		Do("touch 222 410 0", "touch 222 410 0");
		Assert.True(Play.Player.currentlyDashing);
		Assert.Equal(15, Vel.x);
		Do("wait 0.35");
		Assert.False(Play.Player.currentlyDashing);
		Assert.Equal(0, Vel.x);
		Do("touch 80 410 0", "touch 80 410 0");
		Assert.Equal(-15, Vel.x);
		Do("wait 0.35", "touch 222 410 0", "wait 0.3", "touch 222 410 0");
		Assert.False(Play.Player.currentlyDashing);
		Assert.InRange(Vel.x, 0, 6);
	}

	[Fact]
	public void CameraFollowsInsideItsBoundsAndZoomsWithSpeed()
	{
		Play.Start("World1_Level2");
		Camera cam = Play.Main.camera;
		Do("touch 222 410 1.5");
		// While running, the camera trails the player on x and zooms out past size 5.5.
		Assert.InRange(cam.transform.position.x, 3, Pos.x - 0.5f);
		Assert.Equal(0.5f, cam.transform.position.y, 1);
		float size = cam.orthographicSize;
		Assert.True(size > 5.5f);
		// With lowerRightRestrict at (5, 1), the camera stops at that corner and zooms back in
		// once the player slows.
		Play.Main.lowerRightRestrict = new Vector2(5, 1);
		Do("wait 2");
		Assert.Equal(new Vector3(5, 1, -10), cam.transform.position);
		Assert.True(cam.orthographicSize < size - 0.5f);
	}

	[Fact]
	public void PauseButtonFreezesTheLevelAndResumeGoesOn()
	{
		Play.Start("World1_Level2");
		Do("tap BtnPause.png");
		foreach (string s in new[] { "GamePausedLabel.png", "BtnResume.png", "PauseMenuMenu.png", "PauseMenuRestart.png" })
			Assert.True(Play.Shown(s), s);
		Assert.False(Play.Shown("BtnPause.png") || Play.Shown("Score: 0000000"));
		Assert.DoesNotContain(GUI.drawn, d => d.texture.name == "btnLeft");
		Assert.True(Time.timeScale == 0 && AudioListener.pause && Play.Logged("flurry: PAUSE_GAME"));
		// Input is ignored while paused, so the player stays at x = 0.
		Do("touch 222 410 0.5");
		Assert.Equal(0, Pos.x);
		Do("tap BtnResume.png");
		Assert.True(Time.timeScale == 1 && !AudioListener.pause);
		Assert.True(Play.Shown("BtnPause.png") && Play.Shown("Score: 0000000") && !Play.Shown("GamePausedLabel.png"));
		Assert.Contains(GUI.drawn, d => d.texture.name == "btnLeft");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TapsWhilePausedStartNoDash()
	{
		Play.Start("World1_Level2");
		// Taps made while paused must not count as the first half of a dash after resume.
		Do("tap BtnPause.png", "touch 222 410 0", "touch 222 410 0");
		Assert.False(Play.Player.currentlyDashing);
		Do("tap BtnResume.png", "wait 0.5");
		Assert.Equal(0, Pos.x);
	}

	[Fact]
	public void PauseScreenLeavesWithStatsSaved_AndAnEarlyAppPauseIsIgnored()
	{
		// Collects a coin, leaves through the given commands, waits out the delay, then checks the
		// loaded scene and that the coin was saved to totalcoins.
		void Leave(string scene, params string[] commands)
		{
			Play.Start("World1_Level2");
			Do("hit Coin");
			Do(commands);
			Do("wait 1.1");
			Assert.Equal("load: " + scene, LastLoad);
			Assert.Equal(1, P.GetInt("totalcoins"));
		}
		Leave("World1_Level2", "tap BtnPause.png", "tap PauseMenuRestart.png");
		Leave("MenuMap", "pause", "tap PauseMenuMenu.png");
		Leave("MenuMap", "key escape", "key escape");

		// An app pause reported before the first step does not set gamePaused.
		Play.Fresh();
		Host.LoadScene("World1_Level2");
		Host.Pause(true);
		Host.Step();
		Assert.False(Play.Main.gamePaused);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CoinsEnemiesRecipesAndBonusScore()
	{
		Play.Start("World1_Level2");
		Do("hit Coin");
		Assert.True(Play.Shown("Score: 0000050") && Play.Shown("x 1"));
		// Hitting the enemy's hit area adds 100 and bounces the player upward faster than 6.
		Do("hit Enemy/HitArea");
		Assert.True(Play.Shown("Score: 0000150"));
		Assert.True(Vel.y > 6);
		// The recipe and the bonus together add 250; recipe index 1 lights the icon at x 688,
		// matching the saved key 1-2_recipe2.
		Play.Main.CollectRecipe(1);
		Play.Main.CollectBonus();
		Host.Step();
		Assert.True(Play.Shown("Score: 0000400") && Play.Shown("x 1"));
		Assert.Equal(688, Play.Frame("RecipeIcon.png").x);
	}

	[Fact]
	public void DeathReturnsToTheCheckpoint_AndDeadPlayerIgnoresKillsAndInput()
	{
		Play.Start("World1_Level2");
		Do("hit Checkpoint", "hit Spikes");
		Assert.True(Play.Logged("flurry: PLAYER_DEATH {levelname=1-2: Cheese Ahead!, time=0, coins=0, recipes=0}"));
		// While dead, a second hit and any taps or holds change nothing; after 0.7 s the player
		// returns to the checkpoint at x = 8 and moves again without a scene reload.
		Do("hit Enemy", "touch 222 410 0", "touch 222 410 0", "touch 222 410 0.3");
		Assert.Equal(1, Deaths);
		Assert.Equal(Vector3.zero, Vel);
		Assert.Equal(0, Pos.x);
		Assert.False(Play.Player.currentlyDashing);
		Do("wait 0.7");
		Assert.Equal(8, Pos.x);
		Assert.InRange(Pos.y, 0.5f, 1);
		Do("touch 222 410 0.3");
		Assert.True(Pos.x > 9);
		Assert.DoesNotContain(Host.events, e => e.StartsWith("load: "));
	}

	[Fact]
	public void DeathWithoutCheckpointSavesStatsAndRestartsTheLevel()
	{
		Play.Start("World1_Level2");
		// Without a checkpoint, stats are saved about 1.1 s after death, but the level reloads
		// only later.
		Do("hit Coin", "hit Spikes", "wait 1.1");
		Assert.Equal((50, 1), (P.GetInt("totalscore"), P.GetInt("totalcoins")));
		Assert.DoesNotContain(Host.events, e => e.StartsWith("load: "));
		Do("wait 2.2");
		Assert.Equal("load: World1_Level2", LastLoad);
		// After the reload the saved score stays at 50 while the coin counter starts again from 0.
		Assert.True(Play.Shown("Score: 0000050") && Play.Shown("x 0"));
	}

	[Fact]
	public void FlagStopsTheClockWalksOffAndTalliesTheRun()
	{
		Play.Start("World1_Level2");
		// LevelEnd places the player at (30, 0.5, 0) and stops it; spikes hit afterwards cause no
		// death, and the clock stays at 0:02.
		Do("wait 2", "hit Coin", "hit LevelEnd");
		Assert.Equal(new Vector3(30, 0.5f, 0), Pos);
		Assert.Equal(Vector3.zero, Vel);
		Do("hit Spikes", "wait 2.5");
		Assert.True(Pos.x > 31);
		Assert.True(Play.Shown("Time: 0:02"));
		Do("wait 4");
		Assert.Null(Play.Find(Scenes.PlayerPath));
		Assert.Equal(0, Deaths);
		Assert.True(Play.Logged("flurry: LEVEL_COMPLETE {levelname=1-2: Cheese Ahead!, time=2, coins=1, recipes=0}"));
		foreach (string s in new[] { "bg_plate.png", "btn_nextlevel_up.png", "0:02", "(2:40)", "1 / 55" })
			Assert.True(Play.Shown(s), s);
		Assert.False(Play.Shown("BtnPause.png") || Play.Shown("x 1"));
		Assert.Equal(1, Play.Count("StarSprite_full.png"));
		// One coin is 50, plus 100 and 500 for the single lit star.
		Assert.Equal(50 + 100 + 500, Play.Score);
		Assert.Equal((2, 1), (P.GetInt("1-2_time"), P.GetInt("1-2_coins")));
	}

	[Fact]
	public void FullRunLightsEveryStarAndLeavingSavesTheTotals()
	{
		Play.Start("World1_Level2");
		for (int i = 0; i < 55; i++) Play.Main.CollectCoin();
		for (int i = 0; i < 3; i++) Play.Main.CollectRecipe(i);
		Do("wait 1.1", "hit LevelEnd", "wait 6");
		Assert.Equal(3, Play.Count("StarSprite_full.png"));
		Assert.Equal(3, Play.Count("RecipeIcon.png"));
		Assert.True(Play.Shown("55 / 55"));
		Assert.True(P.GetBool("1-2_recipe1") && P.GetBool("1-2_recipe2") && P.GetBool("1-2_recipe3"));
		// 2750 for coins + 600 for recipes + 100 + 1500 for three stars = 4950.
		int score = 55 * 50 + 3 * 200 + 100 + 3 * 500;
		Assert.Equal(score, Play.Score);
		Do("tap PauseMenuMenu.png");
		Assert.Equal((score, 55, 3), (P.GetInt("totalscore"), P.GetInt("totalcoins"), P.GetInt("totalrecipes")));
	}

	[Fact]
	public void SlowerPoorerRunKeepsSavedBestsWhoseStarsShowAtOnce()
	{
		Play.Fresh();
		P.SetInt("1-2_time", 1);
		P.SetInt("1-2_coins", 55);
		Host.LoadScene("World1_Level2");
		// Saved bests of 1 s and 55 coins beat this 3-second, coinless run against a 2-second par,
		// so two stars come from the saved values.
		Play.Main.GetComponent<LevelData>().map1_levels[1] = new Level(1, "1-2", 55, 2, 3);
		Do("wait 3.1", "hit LevelEnd");
		// Steps until the end plate appears, at most 300 frames, so the stars are counted as soon
		// as it shows.
		for (int i = 0; i < 300 && !Play.Shown("bg_plate.png"); i++) Host.Step();
		Assert.Equal(2, Play.Count("StarSprite_full.png"));
		Do("wait 5");
		Assert.True(Play.Shown("0:03"));
		Assert.Equal(2, Play.Count("StarSprite_full.png"));
		Assert.Equal(100, Play.Score);
		Assert.Equal((1, 55), (P.GetInt("1-2_time"), P.GetInt("1-2_coins")));
	}

	[Fact]
	public void NextLevelLoadsTheFollowingLevel()
	{
		Play.Fresh();
		Finish("World1_Level1");
		Do("tap btn_nextlevel_up.png", "wait 1.1");
		Assert.True(Play.Logged("flurry: PLAYLEVEL_1-2"));
		Assert.Equal("World1_Level2", Application.loadedLevelName);
	}

	[Fact]
	public void EndScreenMenuRestartAndNextAfterAWorldsLastLevel()
	{
		void End(string scene, string button, string loads)
		{
			Finish(scene);
			Do("tap " + button, "wait 1.1");
			Assert.Equal("load: " + loads, LastLoad);
		}
		Play.Fresh();
		// Menu goes to MenuMap and restart reloads the level; next after World1_Level6 goes to
		// MenuMap and sets selectedWorld to 2.
		End("World1_Level2", "PauseMenuMenu.png", "MenuMap");
		End("World1_Level2", "PauseMenuRestart.png", "World1_Level2");
		End("World1_Level6", "btn_nextlevel_up.png", "MenuMap");
		Assert.Equal(2, P.GetInt("selectedWorld"));

		Play.Load("MenuMap");
		// After the purchase event for "cheezia_w2", next after World1_Level6 opens World2_Level1,
		// while World2_Level8 still leads back to MenuMap.
		IABAndroidManager.purchaseSucceededEvent("cheezia_w2");
		End("World1_Level6", "btn_nextlevel_up.png", "World2_Level1");
		Assert.True(Play.Logged("flurry: PLAYLEVEL_2-1"));
		P.DeleteKey("selectedWorld");
		End("World2_Level8", "btn_nextlevel_up.png", "MenuMap");
		Assert.Equal(2, P.GetInt("selectedWorld"));
	}

	// Fails while ShowTutorial(true) leaves the picture hidden (Start hides it; nothing shows it).
	[Fact]
	public void TutorialSignScalesInWhileInsideAndOutWhenLeft()
	{
		Play.Start("World1_Level1");
		// Entering the sign hides the HUD, and the picture grows to 64 pixels wide within 0.4 s.
		Contact("InfoSign", "Enter");
		Assert.False(Play.Shown("BtnPause.png") || Play.Shown("Score: 0000000"));
		Assert.True(Play.Shown(Sign), "the sign's picture shows");
		Assert.InRange(Play.Frame(Sign).width, 0.1f, 63);
		Do("wait 0.4");
		Assert.Equal(64, Play.Frame(Sign).width);
		// Leaving shrinks the picture back to 0 and shows the HUD again.
		Contact("InfoSign", "Exit");
		Do("wait 0.4");
		Assert.Equal(0, Play.Frame(Sign).width);
		Assert.True(Play.Shown("BtnPause.png") && Play.Shown("Score: 0000000"));
	}

	[Fact]
	public void TutorialSignDoesNothingWhilePaused()
	{
		Play.Start("World1_Level1");
		// Touching the sign while paused shows no picture and keeps the pause screen.
		Do("tap BtnPause.png", "hit InfoSign");
		Assert.False(Play.Shown(Sign) || Play.Shown("Score: 0000000") || Play.Shown("BtnPause.png"));
		Assert.True(Play.Shown("GamePausedLabel.png"));
		Do("tap BtnResume.png");
		Assert.True(Play.Shown("BtnPause.png") && Play.Shown("Score: 0000000"));
		Assert.Empty(Host.errors);
	}
}
