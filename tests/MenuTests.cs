/*
 * Drives the menu scenes through a scripted player and checks what they show, what events they log
 * and what they save. MenuBase holds shared helpers: starting a scene, tapping or touching visible
 * elements by image name, reading alpha, frames and music volume, and making the save store read
 * its file again. MenuMainTests covers the title scene: the opening fade, options, credits, links
 * and the store-specific button. MenuMapTests covers the world map: level unlocking, world
 * switching, level details and the purchase answers that lock or unlock world two. Each test sets
 * up its own state through Title, Map or Play.Start, so no test depends on the order tests run in.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using P = PreviewLabs.PlayerPrefs;

public abstract class MenuBase
{
	/// <summary>
	/// When several visible elements show the same image, the last one listed is the one read.
	/// </summary>
	protected static float Alpha(string n) => UI.visibleElements().Last(e => e.shown == n).alpha;
	/// <summary>
	/// Every tap is followed by a wait, 0.5 s unless given, so fades and loads can finish before
	/// the next assertion.
	/// </summary>
	protected static void Tap(string n, string wait = "0.5") { Play.Do("tap " + n); Play.Do("wait " + wait); }
	/// <summary>
	/// The 3.5 s wait lets the opening fade finish; the first test shows the title and buttons
	/// reach full alpha by then.
	/// </summary>
	protected static void Title() { Play.Start("MenuMain"); Play.Do("wait 3.5"); }
	/// <summary>
	/// Play.Fresh runs first and arrange runs before the scene loads, so values seeded in the save
	/// store are there when the map starts.
	/// </summary>
	protected static void Map(Action arrange = null) { Play.Fresh(); arrange?.Invoke(); Play.Load("MenuMap"); Play.Do("wait 1.6"); }
	protected static float Music => Play.Find("TitleMusic").audio.volume;

	/// <summary>The save store forgets what is in memory and reads its file again.</summary>
	protected static void Restart()
	{
		// The lookup must run while the path points elsewhere, and the real path is put back
		// afterwards so later reads and asserts use the real location; the lookup's result is
		// discarded.
		string d = Application.persistentDataPath;
		Application.persistentDataPath = d + "-elsewhere";
		P.HasKey("");
		Application.persistentDataPath = d;
	}

	/// <summary>Holds a finger on the i-th element (left to right) showing n, at fractions of its frame.</summary>
	protected static void Touch(string n, float fx, float fy = 0.5f, int i = 0)
	{
		// Matching elements are sorted by x so i counts from the left, e.g. i = 1 is the second
		// slider.
		Rect f = UI.visibleElements().Where(e => e.shown == n).Select(e => e.frame).OrderBy(r => r.x).ElementAt(i);
		// Fractions become screen points: a frame at x = 100 with width 64 and fx = 0.25 is
		// touched at x = 116. Invariant formatting keeps the decimal point a dot whatever the
		// culture.
		Play.Do(FormattableString.Invariant($"touch {f.x + fx * f.width} {f.y + fy * f.height} 0.2"));
	}
	/// <summary>
	/// The touch lands at the fraction at along the slider; the options test shows that touching
	/// slider 0 at 0.25 sets the music volume to 0.25.
	/// </summary>
	protected static void Slide(int i, float at) => Touch("slider.png", at, 0.5f, i);
	/// <summary>
	/// Rounding lets frame positions be compared as whole pixels.
	/// </summary>
	protected static double X(string n) => Math.Round(Play.Frame(n).x);
}

public class MenuMainTests : MenuBase
{
	[Fact]
	public void OpeningFadesInTitleThenButtons_BackKeyQuits()
	{
		Play.Start("MenuMain");
		Play.Do("wait 0.1");
		Assert.True(Play.Logged("flurry: START_MAINMENU"));
		// 0.1 s in, the title is still faint and narrower than 40 px; it grows to 64 px by the end
		// of the fade.
		Assert.True(Alpha("title.png") < 0.5f && Play.Frame("title.png").width < 40);
		Assert.Equal(0, Alpha("btn_play_up.png"));
		Play.Do("wait 1.5");
		// The play button slides in from the right and ends at x = 368.
		Assert.True(Play.Frame("btn_play_up.png").x > 380);
		Play.Do("wait 2");
		Assert.Equal(64, Play.Frame("title.png").width);
		Assert.Equal(368, Play.Frame("btn_play_up.png").x);
		foreach (string b in new[] { "title", "btn_play_up", "btn_options_up", "btn_credits_up", "btn_intro_up", "facebook", "twitter" })
			Assert.Equal(1, Alpha(b + ".png"));
		Assert.False(Play.Logged("quit"));
		Play.Do("key escape");
		Assert.True(Play.Logged("flurry: APP_QUIT") && Play.Logged("quit"));
	}

	[Fact]
	public void PlayFadesOutAndLoadsTheMapOnce()
	{
		Title();
		// The raw tap and the Tap helper's tap together press play twice. Only one click sound
		// plays and only one load happens, and the scene still holds 0.5 s later.
		Play.Do("tap btn_play_up.png");
		Tap("btn_play_up.png");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Contains(GUI.drawn, d => d.texture.name == "loadIcon");
		Assert.Single(Play.Find("Main Camera").audio.oneShots);
		Play.Do("wait 0.5");
		Assert.True(Play.Logged("flurry: OPEN_MAP"));
		Assert.Equal("MenuMap", Application.loadedLevelName);
		Assert.True(Play.Shown("level_1_open.png"));
	}

	[Fact]
	public void OptionsSaveSlidersAndControlSizeOnClose()
	{
		Title();
		Tap("btn_options_up.png");
		Assert.True(Play.Logged("flurry: SHOW_OPTIONS") && Play.Shown("bg_plate.png") && Play.Shown("btn_large_down.png"));
		Slide(0, 0.25f);
		Assert.Equal(0.25f, Music, 3);
		Slide(1, 0.75f);
		Tap("btn_small_up.png");
		Assert.True(Play.Logged("flurry: CONTROLS_SMALL") && Play.Shown("btn_small_down.png") && Play.Shown("btn_large_up.png"));
		// its lower edge: with 64 px placeholder art the close button's touch area covers its middle
		Touch("btn_medium_up.png", 0.5f, 0.95f);
		Assert.True(Play.Logged("flurry: CONTROLS_MEDIUM") && Play.Shown("btn_medium_down.png") && Play.Shown("btn_small_up.png"));
		Assert.False(Play.Logged("flurry: CLOSE_MENU"));
		Tap("btn_close_up.png");
		Assert.False(Play.Shown("slider.png") || Play.Shown("bg_plate.png"));
		// Closing saved to the file: 0.8 is the medium size, and both volumes survive the reload
		// of the store.
		Restart();
		Assert.Equal(0.8f, P.GetFloat("buttonSize"));
		Assert.Equal(0.25f, P.GetFloat("settingsVolumeMusic"), 3);
		Assert.Equal(0.75f, P.GetFloat("settingsVolumeSound"), 3);
		// Loading the title again does not overwrite the saved music volume.
		Play.Load("MenuMain");
		Assert.Equal(0.25f, P.GetFloat("settingsVolumeMusic"), 3);
		Play.Do("wait 3.5");
		Tap("btn_options_up.png");
		Assert.True(Play.Shown("btn_medium_down.png") && Play.Shown("btn_large_up.png"));
	}

	[Fact]
	public void BackKeyClosesOptionsWithoutSaving()
	{
		Title();
		Tap("btn_options_up.png");
		Slide(0, 0.25f);
		Slide(1, 0.75f);
		Tap("btn_small_up.png");
		Rect music = Play.Frame("Music");
		// The first back key closes options; the second must not quit, as asserted below.
		Play.Do("key escape");
		Play.Do("key escape");
		Play.Do("wait 0.5");
		Assert.False(Play.Logged("quit") || Play.Logged("flurry: CLOSE_MENU") || Play.Shown("bg_plate.png") || Play.Shown("slider.png"));
		// Nothing was saved: the size stays 1 and neither volume key exists.
		Assert.Equal(1f, P.GetFloat("buttonSize"));
		Assert.False(P.HasKey("settingsVolumeMusic") || P.HasKey("settingsVolumeSound"));
		Tap("btn_options_up.png");
		// The Music element is back at the frame it had before the back key.
		Assert.Equal(music, Play.Frame("Music"));
		Tap("btn_close_up.png");
		// With options closed, the back key now quits.
		Play.Do("key escape");
		Assert.True(Play.Logged("quit"));
	}

	[Fact]
	public void FirstLaunchPicksButtonSizeFromScreenWidth_LaterLaunchesReadIt()
	{
		int width = Screen.width;
		try
		{
			// The width decides the size only on first launch: 960 px gives 1 and 961 px gives
			// 0.6.
			foreach (var (w, size) in new[] { (960, 1f), (961, 0.6f) })
			{
				Screen.width = w;
				Play.Start("MenuMain");
				Assert.Equal(size, P.GetFloat("buttonSize"));
				Assert.True(P.GetBool("gamestart"));
			}
		}
		finally { Screen.width = width; }
		// A saved size means a later launch: gamestart is not written, and the saved volume and
		// size are read.
		Play.Fresh();
		P.SetFloat("buttonSize", 0.6f);
		P.SetFloat("settingsVolumeMusic", 0.3f);
		Play.Load("MenuMain");
		Assert.Equal(0.3f, Music);
		Assert.False(P.HasKey("gamestart"));
		Play.Do("wait 3.5");
		Tap("btn_options_up.png");
		// 0.6 is the small size, so small shows as selected.
		Assert.True(Play.Shown("btn_small_down.png") && Play.Shown("btn_large_up.png"));
	}

	[Fact]
	public void CreditsOpenAndCloseByButtonOrBackKey()
	{
		Title();
		Tap("btn_credits_up.png");
		Assert.True(Play.Logged("flurry: SHOW_CREDITS") && Play.Shown("bg_plate_credits.png"));
		// While credits are open, tapping the link opens no address.
		Tap("facebook.png");
		Assert.DoesNotContain(Host.events, e => e.StartsWith("url:"));
		Tap("btn_close_up.png");
		Assert.False(Play.Shown("bg_plate_credits.png") || Play.Shown("btn_close_up.png"));
		Tap("btn_credits_up.png");
		Play.Do("key escape");
		Play.Do("wait 0.5");
		Assert.False(Play.Shown("bg_plate_credits.png") || Play.Logged("quit"));
		// Once the back key has closed credits, the same link works.
		Tap("facebook.png");
		Assert.True(Play.Logged("url: http://www.facebook.com/Caltazo"));
	}

	[Fact]
	public void LinksOpenTheirAddresses()
	{
		Title();
		Tap("facebook.png");
		Tap("twitter.png");
		Tap("btn_intro_up.png");
		// Skip(1) leaves out the first recorded event, so the list is compared from the first tap
		// onward. The intro button also logs and opens an address, and the default store hides
		// more-games.
		Assert.Equal(new[] { "flurry: OPEN_FACEBOOK", "url: http://www.facebook.com/Caltazo", "flurry: OPEN_TWITTER",
			"url: http://www.twitter.com/CaltazoLtd", "flurry: OPEN_INTRO", "url: http://www.youtube.com/watch?v=L_hxnl5_PUw" }, Host.events.Skip(1));
		Assert.False(Play.Shown("moregames.png"));
	}

	[Fact]
	public void AmazonAndNookShowMoreGamesAndOpenEveryWorld()
	{
		string store = PreloaderScript.SelectedStore;
		try
		{
			// Both stores show more-games, but one opens an address and the other calls into Java.
			// On both, world two opens with no buy prompt. The store is restored in finally.
			foreach (string s in new[] { "Amazon", "NOOK" })
			{
				PreloaderScript.SelectedStore = s;
				Title();
				Tap("moregames.png");
				Assert.True(Play.Logged("flurry: MOREGAMES_" + s.ToUpper()));
				Assert.Equal(s == "Amazon", Play.Logged("url: http://www.solnotix.example/xpromo/?game=caltazogearsoffur&store=amazon"));
				Assert.Equal(s == "NOOK", Play.Logged("java: com.solnotix.moregames.MoreGames.showMoreGamesPage"));
				Tap("btn_play_up.png", "2");
				Tap("btn_right_up.png");
				Assert.False(Play.Shown("buy_world.png"));
				Assert.True(Play.Shown("level_1_closed.png"));
			}
		}
		finally { PreloaderScript.SelectedStore = store; }
	}
}

public class MenuMapTests : MenuBase
{
	[Fact]
	public void LevelsOpenOnceTheLevelBeforeHasATime()
	{
		// Times for 1-1 and 1-2 open levels 1 to 3, since a level opens once the level before it
		// has a time. Level 4 stays closed, and tapping it opens nothing.
		Map(() => { P.SetInt("1-1_time", 80); P.SetInt("1-2_time", 99); });
		for (int l = 1; l <= 6; l++) Assert.True(Play.Shown($"level_{l}_{(l <= 3 ? "open" : "closed")}.png"));
		Tap("level_4_closed.png");
		Assert.False(Play.Logged("flurry: OPEN_MENU") || Play.Shown("bg_plate.png"));
	}

	[Fact]
	public void ArrowsAndSwipesChangeTheWorldAndSaveIt()
	{
		Map();
		Assert.False(Play.Shown("btn_left_up.png"));
		Tap("btn_right_up.png");
		// Once the right arrow has slid to world two, its map sits at x = 375 and the choice is
		// saved.
		Assert.Equal(375, X("bg_map2.png"));
		Assert.Equal(2, P.GetInt("selectedWorld"));
		Assert.True(Play.Shown("btn_left_up.png") && !Play.Shown("btn_right_up.png") && !Play.Shown("level_1_open.png"));
		// Swiping left on the last world does nothing.
		Play.Do("swipe left");
		Play.Do("wait 0.5");
		Assert.False(Play.Logged("flurry: SWIPE_TO_RIGHT"));
		// Swiping right goes back to world one and logs SWIPE_TO_LEFT.
		Play.Do("swipe right");
		Play.Do("wait 0.5");
		Assert.Equal(375, X("bg_map1.png"));
		Assert.Equal(1, P.GetInt("selectedWorld"));
		Assert.True(Play.Logged("flurry: SWIPE_TO_LEFT") && Play.Shown("level_1_open.png"));
		Tap("level_1_open.png");
		// While level details are open, swipes do not change the world.
		Play.Do("swipe left");
		Play.Do("wait 0.5");
		Assert.Equal(1, P.GetInt("selectedWorld"));
		Tap("btn_close_up.png");
		// After closing details, a swipe goes to world two and the left arrow brings it back.
		Play.Do("swipe left");
		Play.Do("wait 0.5");
		Tap("btn_left_up.png");
		Assert.True(Play.Logged("flurry: SWIPE_TO_RIGHT") && Play.Logged("flurry: MAPS_TO_LEFT"));
		Assert.Equal(375, X("bg_map1.png"));
		Assert.Equal(1, P.GetInt("selectedWorld"));
	}

	[Fact]
	public void LevelDetailsShowSavedResults_CloseByButtonOrBackKey()
	{
		Map(() =>
		{
			P.SetInt("1-1_time", 65);
			P.SetInt("1-1_coins", 15);
			for (int r = 1; r <= 3; r++) P.SetBool("1-1_recipe" + r, true);
		});
		Tap("level_1_open.png");
		// A saved time of 65 s shows as 1:05 next to the level's (1:30); 15 of 15 coins and three
		// recipes give three full stars.
		foreach (string s in new[] { "1-1: Control Room Tutorial", "1:05", "(1:30)", "15 / 15" }) Assert.True(Play.Shown(s), s);
		Assert.Equal(3, Play.Count("StarSprite_full.png"));
		Assert.Equal(3, Play.Count("RecipeIcon.png"));
		Assert.False(Play.Shown("level_1_open.png"));
		Tap("btn_close_up.png");
		Assert.False(Play.Shown("bg_plate.png") || Play.Shown("1:05") || Play.Shown("StarSprite_full.png"));
		Assert.True(Play.Shown("level_1_open.png"));
		Tap("level_1_open.png");
		// The back key closes the details and stays on the map, with no return to the title.
		Play.Do("key escape");
		Play.Do("wait 2");
		Assert.False(Play.Shown("bg_plate.png") || Play.Logged("load: MenuMain"));
		Assert.True(Play.Shown("level_1_open.png"));
	}

	[Fact]
	public void StarsFollowTimeCoinsAndRecipes()
	{
		// A time of 90 s with 14 of 15 coins and one recipe gives one star. The single star and
		// recipe icon sit at x = 304.
		Map(() => { P.SetInt("1-1_time", 90); P.SetInt("1-1_coins", 14); P.SetBool("1-1_recipe1", true); });
		Tap("level_1_open.png");
		Assert.True(Play.Shown("1:30") && Play.Shown("14 / 15"));
		Assert.Equal(1, Play.Count("StarSprite_full.png"));
		Assert.Equal(304, Play.Frame("StarSprite_full.png").x);
		Assert.Equal(1, Play.Count("RecipeIcon.png"));
		Assert.Equal(304, Play.Frame("RecipeIcon.png").x);
		Tap("btn_close_up.png");
		Tap("level_2_open.png");
		// A level with no saved results shows '-' for its time, 0 coins and all icons empty.
		Assert.True(Play.Shown("1-2: Cheese Ahead!") && Play.Shown("-") && Play.Shown("(2:40)") && Play.Shown("0 / 55"));
		Assert.Equal(3, Play.Count("StarSprite_empty.png"));
		Assert.Equal(3, Play.Count("RecipeIcon_empty.png"));
	}

	[Fact]
	public void DetailsPlayFadesOutAndLoadsTheLevel()
	{
		Map(() => P.SetInt("1-1_time", 80));
		Tap("level_2_open.png");
		Tap("btn_play_up.png", "0.1");
		// The close tap 0.1 s after play is ignored, and the level loads once the fade ends.
		Tap("btn_close_up.png", "1");
		Assert.False(Play.Logged("flurry: CLOSE_MENU"));
		Assert.Equal("MenuMap", Application.loadedLevelName);
		Play.Do("wait 0.5");
		Assert.True(Play.Logged("flurry: PLAYLEVEL_1-2"));
		Assert.Equal("World1_Level2", Application.loadedLevelName);
	}

	[Fact]
	public void LockedWorldAsksBilling_UnpaidShowsErrorAndBuyAgain()
	{
		Map();
		Tap("btn_right_up.png");
		Assert.True(Play.Shown("buy_world.png"));
		Assert.False(Play.Shown("level_1_open.png") || Play.Shown("level_1_closed.png"));
		Tap("buy_world.png");
		// With no billing answer given, the purchase attempt logs an error and the buy button
		// stays.
		Assert.True(Play.Logged("flurry: BUY_WORLD") && Play.Logged("flurry: CAN_BUY") && Play.Logged("flurry: PURCHASE_ERROR"));
		Assert.True(Play.Shown("PurchaseErrorLabel.png") && Play.Shown("buy_world.png"));
		Assert.False(Play.Shown("loading_label_000.png"));
	}

	[Fact]
	public void PaidAnswerUnlocksWorldTwo_CancelAndRefundLockIt_FirstStartRestores()
	{
		void Locked(string kind)
		{
			Restart();
			Assert.True(Play.Shown("buy_world.png") && Play.Logged("flurry: PURCHASE_" + kind));
			Assert.False(P.HasKey("w2") || Play.Shown("level_1_closed.png") || Play.Shown("level_1_open.png"));
		}
		Play.Start("MenuMain");
		Tap("btn_play_up.png", "2");
		Assert.False(P.GetBool("gamestart"));
		Tap("btn_right_up.png");
		// A purchase answer for another item leaves world two locked.
		IABAndroidManager.purchaseSucceededEvent("other_item");
		Assert.True(Play.Shown("buy_world.png"));
		IABAndroidManager.purchaseSucceededEvent("cheezia_w2");
		// The success answer stores w2, and this holds after the store re-reads its file. World
		// two's level 1 is closed because 1-6 has no time.
		Restart();
		Assert.True(Play.Logged("flurry: PURCHASE_OK") && P.HasKey("w2") && Play.Shown("level_1_closed.png"));
		Assert.False(Play.Shown("buy_world.png"));
		Tap("level_1_closed.png");
		Assert.False(Play.Shown("bg_plate.png"));
		IABAndroidManager.purchaseCancelledEvent("cheezia_w2");
		Locked("CANCELLED");
		// A time for 1-6 opens world two's first level once the purchase is answered again.
		P.SetInt("1-6_time", 100);
		IABAndroidManager.purchaseSucceededEvent("cheezia_w2");
		Assert.True(Play.Shown("level_1_open.png") && Play.Shown("level_2_closed.png"));
		IABAndroidManager.purchaseRefundedEvent("cheezia_w2");
		Locked("REFUND");
	}

	[Fact]
	public void BackButtonOrKeyReturnsToTheTitle()
	{
		Map(() => P.SetInt("selectedWorld", 2));
		// Left taps during the fade back to the title are ignored; the saved world is 1 once the
		// title has loaded.
		Tap("btn_back_up.png", "0.1");
		Tap("btn_left_up.png", "1.5");
		Assert.False(Play.Logged("flurry: MAPS_TO_LEFT"));
		Assert.True(Play.Logged("flurry: OPEN_MAINMENU"));
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Equal(1, P.GetInt("selectedWorld"));
		Tap("btn_play_up.png", "2");
		// The back key on the map also returns to the title, making two title loads in all.
		Play.Do("key escape");
		Play.Do("wait 1.6");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Equal(2, Host.events.Count(e => e == "load: MenuMain"));
	}
}
