/*
 * Runs one level scene. It reads the level's limits and the player's saved bests, then builds the
 * in-game HUD, the pause menu and the end-of-level panel. Each frame it turns touches on three
 * on-screen buttons into the static input flags of PlayerMouseScript, and it smooth-follows a
 * target with the camera while zooming out as the player speeds up. Other scripts report pickups,
 * kills, death and the finish through the public scoring methods, ShowGameOver and ShowEndLevel;
 * ShowEndLevel stores per-level bests and starts CountCoins, which tallies the run onto the panel
 * and awards stars. The exit methods save totals through savePlayerStats and fade to black before
 * loading the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMainScript : MonoBehaviour
{
	/// <summary>
	/// world and level pick the LevelData entry, build the "world-level_..." prefs keys, and with
	/// level + 1 form the next scene name.
	/// </summary>
	public int world;
	public int level;
	/// <summary>
	/// LevelData component on this same GameObject, fetched in Start. NextLevel also uses it for
	/// level counts and world unlocks.
	/// </summary>
	private LevelData levels;
	public Transform target;

	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;
	public UIToolkit tutorialToolkit;

	public Texture loadIcon;
	public Texture blackTexture;
	public Texture btnLeftTexture;
	public Texture btnRightTexture;
	public Texture btnUpTexture;
	public Texture btnLeftTextureDown;
	public Texture btnRightTextureDown;
	public Texture btnUpTextureDown;

	public Color titleColor;
	public Color greenTextColor;
	public Color targetColor;

	/// <summary>
	/// The inspector values here are only defaults. Start replaces each one with the LevelData
	/// value when the level has a name and that value is positive.
	/// </summary>
	public int maxCoins;
	public int parTime;
	/// <summary>
	/// maxRecipes stays 0 unless the level data gives a positive count; at 0 the recipe phase of
	/// CountCoins is skipped.
	/// </summary>
	private int maxRecipes;

	public PlayerMouseScript mouseScript;

	/// <summary>
	/// Pressed state for the current frame only. Update clears all three, rebuilds them from the
	/// live touches, then copies them to PlayerMouseScript.
	/// </summary>
	private bool LeftDown;
	private bool RightDown;
	private bool UpDown;

	/// <summary>
	/// The plain rects are the drawn buttons in GUI space (origin top-left). The *Offset rects are
	/// larger hit areas used for touch tests, so a finger slightly outside a drawn button still
	/// counts.
	/// </summary>
	private Rect lButtonRect;
	private Rect rButtonRect;
	private Rect uButtonRect;
	private Rect lButtonRectOffset;
	private Rect rButtonRectOffset;
	private Rect uButtonRectOffset;
	private Rect loadIconRect;

	private Vector2 mousePos;
	private Vector2 velocity;
	private float zoomVelocity;

	private UISprite gamePausedSprite;
	private UISprite gameOverSprite;
	private UISprite coinSprite;
	private UISprite loadingSprite;
	private UISprite tutorialSprite;
	private UISprite bgBlack;

	private UIButton btnMenu;
	private UIButton btnRestart;
	private UIButton btnNextLevel;
	private UIButton btnPause;
	private UIButton btnPauseMenu;
	private UIButton btnPauseRestart;
	private UIButton btnPauseResume;
	private UIButton emptyBtn;

	private UIBackgroundLayout hBoxRestart;
	private UIHorizontalLayout hBoxCoins;
	private UIHorizontalLayout hBoxPause;

	private UITextInstance scoreText;
	private UITextInstance coinText;
	private UITextInstance timeText;
	private UITextInstance finalTimeText;
	private UITextInstance finalRecipesText;
	private UITextInstance finalCoinsText;
	private UITextInstance textLevelName;
	private UITextInstance textTimeTitle;
	private UITextInstance textRecipesTitle;
	private UITextInstance textCoinsTitle;
	private UITextInstance textTimeTarget;

	private UIAnimation tutorialAnimation;

	private Vector3 finalCoinsPosition;
	private Vector3 finalTimePosition;

	/// <summary>
	/// Time.time at the end of Start; playTime is measured from it. Time.time is scaled, so seconds
	/// spent at Time.timeScale 0 are not added to playTime.
	/// </summary>
	private float startTime;
	/// <summary>
	/// fingerId of the last touch seen over the up button. When that finger lifts or is cancelled,
	/// Update makes the wall jump available.
	/// </summary>
	private int jumpTouchID;
	private bool fadeIn;
	private bool fadeOut;
	private bool showLoadIcon;

	/// <summary>
	/// Tallies shown on the end panel by CountCoins. They climb one step at a time toward playTime,
	/// maxRecipes and coins.
	/// </summary>
	private int currentCoinCount;
	private int currentRecipeCount;
	private int currentTimeCount;
	private int playTime;
	/// <summary>
	/// Static counts of this run's pickups only. Start resets them, and savePlayerStats adds them
	/// onto the stored totals.
	/// </summary>
	private static int coins;
	private static int recipes;
	private int totalEnemiesKilled;
	private bool recipe1Collected;
	private bool recipe2Collected;
	private bool recipe3Collected;

	private float leftButtonStartTime;
	private float rightButtonStartTime;
	private float cameraDefaultSize;

	public bool gamePaused;
	public bool levelFinished;
	private bool firstLevel;
	private GameObject myMusic;
	private float targetSize;

	/// <summary>
	/// Best results from earlier runs, loaded by loadSettings; they stay 0 or false when no key
	/// exists. ShowEndLevel compares against them and uses them to pre-light stars.
	/// </summary>
	private int savedPlayerLevelTime;
	private int savedPlayerLevelCoins;
	private bool savedPlayerLevelRecipe1;
	private bool savedPlayerLevelRecipe2;
	private bool savedPlayerLevelRecipe3;

	/// <summary>
	/// Camera bounds. The x values of upperLeft and lowerRight give the min and max x; their y
	/// values give the max and min y.
	/// </summary>
	public Vector2 upperLeftRestrict = new Vector2(-100f, 100f);
	public Vector2 lowerRightRestrict = new Vector2(100f, -100f);
	public float smoothTime = 0.3f;
	public float zoomSmoothTime = 1f;
	/// <summary>
	/// Button side as a fraction of screen width, before controlsScale is applied.
	/// </summary>
	public float btnSizeInPercents = 0.15f;

	/// <summary>
	/// Static so AddScore can be called without an instance. Start seeds it from "totalscore", so
	/// it keeps growing across levels instead of restarting at 0.
	/// </summary>
	static int score = 0;

	// BOTH CONTROLS (can be changed at the title Options menu)
	float controlsScale = 1;
	/// <summary>
	/// Total extra size in pixels of each hit rect beyond its drawn button. Start multiplies it by
	/// controlsScale.
	/// </summary>
	float buttonOffset = 22;

	private int textSize = 20;
	private int weirdTextOffset = -6;
	private bool cameraFollowEnabled = true;

	/// <summary>
	/// Each list holds three sprites indexed 0 to 2. starSpritesArr holds the time, recipe and coin
	/// stars in that order; recipeSpritesArr the HUD recipe icons; recipeEndSpritesArr the
	/// end-panel recipe icons.
	/// </summary>
	private ArrayList starSpritesArr = new ArrayList(3);
	private ArrayList recipeSpritesArr = new ArrayList(3);
	private ArrayList recipeEndSpritesArr = new ArrayList(3);

	private bool showHUDTexts = true;

	// CONTROLS FOR VIRTUAL BUTTONS
	public bool showControls = true;

	/// <summary>
	/// Starts at 1 so the scene opens fully covered by the black overlay, which OnGUI then fades
	/// out.
	/// </summary>
	private float alphaFadeValue = 1f;
	private float fadeTime = 1f;
	private string levelName = string.Empty;
	/// <summary>
	/// Longest gap in seconds between two taps on the same side that still counts as a dash.
	/// </summary>
	private float dashTime = 0.3f;

	public float settingsVolumeMusic = 0.5f;
	public float settingsVolumeSound = 0.5f;

	/// <summary>
	/// Per-level bests are read under keys like "2-3_time" for world 2, level 3, followed by the
	/// global button scale and the two volumes. A missing key leaves its field unchanged, so a
	/// level never finished keeps time 0, coins 0 and no recipes.
	/// </summary>
	void  loadSettings (){
		var keyTime = world + "-" + level + "_time";
		var keyCoins = world + "-" + level + "_coins";
		var keyRecipe1 = world + "-" + level + "_recipe1";
		var keyRecipe2 = world + "-" + level + "_recipe2";
		var keyRecipe3 = world + "-" + level + "_recipe3";

		if (PreviewLabs.PlayerPrefs.HasKey(keyTime))
			savedPlayerLevelTime = PreviewLabs.PlayerPrefs.GetInt(keyTime);
		if (PreviewLabs.PlayerPrefs.HasKey(keyCoins))
			savedPlayerLevelCoins = PreviewLabs.PlayerPrefs.GetInt(keyCoins);
		if (PreviewLabs.PlayerPrefs.HasKey(keyRecipe1))
			savedPlayerLevelRecipe1 = PreviewLabs.PlayerPrefs.GetBool(keyRecipe1);
		if (PreviewLabs.PlayerPrefs.HasKey(keyRecipe2))
			savedPlayerLevelRecipe2 = PreviewLabs.PlayerPrefs.GetBool(keyRecipe2);
		if (PreviewLabs.PlayerPrefs.HasKey(keyRecipe3))
			savedPlayerLevelRecipe3 = PreviewLabs.PlayerPrefs.GetBool(keyRecipe3);

		if( PreviewLabs.PlayerPrefs.HasKey ("buttonSize" ) )
			controlsScale = PreviewLabs.PlayerPrefs.GetFloat ("buttonSize");

		if( PreviewLabs.PlayerPrefs.HasKey ("settingsVolumeMusic" ) )
			settingsVolumeMusic = PreviewLabs.PlayerPrefs.GetFloat ("settingsVolumeMusic");
		if( PreviewLabs.PlayerPrefs.HasKey ("settingsVolumeSound" ) )
			settingsVolumeSound = PreviewLabs.PlayerPrefs.GetFloat ("settingsVolumeSound");

		// The sound setting goes to the listener as master volume. The music setting goes only to
		// the audio source of the first of the two music objects found.
		AudioListener.volume = settingsVolumeSound;

		if( GameObject.Find ("Music_World1") )
			GameObject.Find("Music_World1").audio.volume = settingsVolumeMusic;
		else if ( GameObject.Find ("Music_World2") )
			GameObject.Find ("Music_World2").audio.volume = settingsVolumeMusic;
	}

	/// <summary>
	/// Start order matters. loadSettings must run before the button rects are built, because they
	/// use controlsScale. The HUD recipe sprites must exist before saved recipes light their
	/// icons.
	/// </summary>
	void  Start (){
		score = 0;
		coins = 0;
		recipes = 0;

		// Restore running totals so score and kills continue from earlier sessions.
		if (PreviewLabs.PlayerPrefs.HasKey("totalscore")) {
			score = PreviewLabs.PlayerPrefs.GetInt("totalscore");
		}
		if (PreviewLabs.PlayerPrefs.HasKey("totalenemieskilled")) {
			totalEnemiesKilled = PreviewLabs.PlayerPrefs.GetInt("totalenemieskilled");
		}

		iPhoneSettings.screenCanDarken = false;

		// Load the leveldata class.
		levels = gameObject.GetComponent<LevelData>();
		// When the entry's name is empty, nothing is taken from it and the inspector values for
		// coins, par time and recipes stay.
		Level curLevel = levels.getLevel(world, level);
		if (curLevel.name != string.Empty) {
			levelName = curLevel.name;

			if (curLevel.coins > 0) {
				maxCoins = curLevel.coins;
			}
			if (curLevel.targetTime > 0) {
				parTime = curLevel.targetTime;
			}
			if (curLevel.recipes > 0) {
				maxRecipes = curLevel.recipes;
			}
		}

		if (world == 1 && level == 1) {
			firstLevel = true;
		} else {
			firstLevel = false;
		}

		// Save stats.
		PreviewLabs.PlayerPrefs.Flush();


		// Load data from save file.
		loadSettings ();

		if( GameObject.Find ("Music_World1") )
			myMusic = GameObject.Find ("Music_World1");
		else if( GameObject.Find ("Music_World2") )
			myMusic = GameObject.Find ("Music_World2");

		// Camera config.
		cameraDefaultSize = camera.orthographicSize;

		// fadeIn starts the opening fade drawn in OnGUI. startTime begins the level clock here,
		// after loading.
		fadeIn = true;
		startTime = Time.time;

		UIText textFont = new UIText (textToolkit, "bradybunch", "bradybunch.png");

		// Set up button gui locations
		float buttonSize = Screen.width * btnSizeInPercents * controlsScale;

		// Offset by what it will add upon growing
		buttonOffset *= controlsScale;

		// With those numbers the left button sits at x 20 and the right at x 162 (42 + 120), 22 px
		// apart, and all three sit 10 px above the bottom edge. Margins scale with controlsScale,
		// while sizes follow screen width as well.
		lButtonRect = new Rect(20f * controlsScale, Screen.height - (10f * controlsScale) - buttonSize, buttonSize, buttonSize);
		rButtonRect = new Rect((42f * controlsScale) + buttonSize, Screen.height - (10f * controlsScale) - buttonSize, buttonSize, buttonSize);
		uButtonRect = new Rect(Screen.width - (15f * controlsScale) - buttonSize, Screen.height - (10f * controlsScale) - buttonSize, buttonSize, buttonSize);

		// Offset by how much it will grow for coyote time
		lButtonRectOffset = new Rect(20f * controlsScale - buttonOffset / 2, Screen.height - (10f * controlsScale) - buttonSize - buttonOffset / 2, buttonSize + buttonOffset, buttonSize + buttonOffset);
		rButtonRectOffset = new Rect((42f * controlsScale) + buttonSize - buttonOffset / 2, Screen.height - (10f * controlsScale) - buttonSize - buttonOffset / 2, buttonSize + buttonOffset, buttonSize + buttonOffset);
		// The up hit rect shifts left by the full buttonOffset and widens by twice it, so it
		// reaches 22 px past the drawn button on the left and right but only 11 px above and
		// below.
		uButtonRectOffset = new Rect(Screen.width - (15f * controlsScale) - buttonSize - buttonOffset, Screen.height - (10f * controlsScale) - buttonSize - buttonOffset / 2, buttonSize + buttonOffset * 2, buttonSize + buttonOffset);
		
		// Centers a 177 by 110 loading icon on the screen.
		loadIconRect = new Rect(Screen.width * 0.5f - 177f * 0.5f, Screen.height * 0.5f - 110f * 0.5f, 177f, 110f);

		// Gamno screen buttons hbox
		hBoxRestart = new UIBackgroundLayout( buttonToolkit, "bg_plate.png" );
		// End-of-level panel. It is built now, hidden by ShowGamePlayHUD at the end of Start, and
		// shown by ShowEndLevel.
		hBoxRestart.positionCenter();
		hBoxRestart.zIndex = 5;
		
		UISprite tryAgainLabel = buttonToolkit.addSprite("TryAgainLabel.png", 0, 0);

		btnMenu = UIButton.create( buttonToolkit, "PauseMenuMenu.png", "PauseMenuMenu_hover.png", 0, 0 );
		btnMenu.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnMenu.onTouchUpInside += LoadMap;
		
		// Restart and next are created at the panel height but are moved again further down, once
		// the panel layout is known.
		btnRestart = UIButton.create( buttonToolkit, "PauseMenuRestart.png", "PauseMenuRestart_hover.png", 0, (int)hBoxRestart.height );
		btnRestart.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnRestart.onTouchUpInside += RestartScene;

		btnNextLevel = UIButton.create( buttonToolkit, "btn_nextlevel_up.png", "btn_nextlevel_down.png", 0, (int)hBoxRestart.height ); 
		btnNextLevel.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnNextLevel.onTouchUpInside += NextLevel;


		textRecipesTitle = textFont.addTextInstance("Recipes", 0f, 0f, 0.66f);
		textRecipesTitle.setColorForAllLetters( titleColor );
		textRecipesTitle.depth = 3;

		textTimeTitle = textFont.addTextInstance("Time", 0f, 0f, 0.66f);
		textTimeTitle.setColorForAllLetters( titleColor );
		textTimeTitle.depth = 0;

		finalTimeText = textFont.addTextInstance("0:00", 0f, 0f, 0.75f);
		finalTimeText.setColorForAllLetters( greenTextColor );
		finalTimeText.depth = 0;

		// Par time as m:ss with seconds padded to two digits, e.g. 65 gives "1:05" and 130 gives
		// "2:10".
		string parstring = parTime / 60 + ":";
		int secs = parTime % 60;
		if (secs < 10) {
			parstring = parstring + "0" + secs;
		} else {
			parstring = parstring + secs;
		}
		textTimeTarget = textFont.addTextInstance("(" + parstring + ")", 0f, 0f, 0.5f);
		textTimeTarget.setColorForAllLetters( targetColor );
		textTimeTarget.depth = 0;

		textCoinsTitle = textFont.addTextInstance("Coins", 0f, 0f, 0.66f);
		textCoinsTitle.setColorForAllLetters( greenTextColor );
		textCoinsTitle.depth = 0;

		finalCoinsText = textFont.addTextInstance("0 / " + maxCoins, 0f, 0f, 0.75f);
		finalCoinsText.setColorForAllLetters( greenTextColor );
		finalCoinsText.depth = 0;

		// Children are added between beginUpdates and endUpdates; the localPosition assignments
		// that follow place each one relative to the panel.
		hBoxRestart.beginUpdates();
		hBoxRestart.addTextInstanceChild( textRecipesTitle );
		hBoxRestart.addTextInstanceChild( textTimeTitle );
		hBoxRestart.addTextInstanceChild( finalTimeText );
		hBoxRestart.addTextInstanceChild( textTimeTarget );
		hBoxRestart.addTextInstanceChild( textCoinsTitle );
		hBoxRestart.addTextInstanceChild( finalCoinsText );
		hBoxRestart.addChild( new UISprite[] { tryAgainLabel, btnMenu, btnRestart, btnNextLevel } );

		// Rows from top down: the try-again label, the titles, the time and coin values with the
		// par target beside the time, then the stars and recipe icons below the recipe title.
		tryAgainLabel.localPosition = new Vector3(hBoxRestart.width * 0.5f - tryAgainLabel.width * 0.5f, tryAgainLabel.position.y - tryAgainLabel.height * 1.1f, 0);

		textRecipesTitle.localPosition = new Vector3( textRecipesTitle.localPosition.x + hBoxRestart.width * 0.5f - textRecipesTitle.size.x * 0.5f, tryAgainLabel.localPosition.y - textRecipesTitle.size.y * 1.8f, textRecipesTitle.position.z );

		textTimeTitle.localPosition = new Vector3( textTimeTitle.localPosition.x + hBoxRestart.width * 0.15f - textTimeTitle.size.x * 0.5f, textRecipesTitle.localPosition.y, textTimeTitle.position.z );
		finalTimeText.localPosition = new Vector3( textTimeTitle.localPosition.x - finalTimeText.size.x * 0.4f, textTimeTitle.localPosition.y - finalTimeText.size.y, finalTimeText.position.z );
		textTimeTarget.localPosition = new Vector3( finalTimeText.localPosition.x + finalTimeText.size.x + 10, finalTimeText.localPosition.y - textTimeTarget.size.y * 0.5f, textTimeTarget.position.z );
		// Saved so CountCoins can rewrite each text at this x and y, with z one lower, after every
		// change.
		finalTimePosition = finalTimeText.localPosition;

		textCoinsTitle.localPosition = new Vector3( hBoxRestart.width * 0.85f - textCoinsTitle.size.x * 0.5f, textRecipesTitle.localPosition.y, textTimeTitle.position.z );
		finalCoinsText.localPosition = new Vector3( textCoinsTitle.localPosition.x + textCoinsTitle.size.x * 0.5f - finalCoinsText.size.x * 0.5f, finalTimeText.localPosition.y, finalCoinsText.position.z ); 
		finalCoinsPosition = finalCoinsText.localPosition;


		// Three stars centered on the panel at x = width/2 - 1.5w + w*i. With a 400 px panel and
		// 40 px stars they start at 140, 180 and 220, covering 140 to 260 around the center at
		// 200.
		for (int i = 0; i < 3; i++) {
			var starSprite = buttonToolkit.addSprite ("StarSprite_empty.png", 0, 0, 0);
			starSpritesArr.Add (starSprite);
			
			hBoxRestart.addChild (new UISprite[]{starSprite});
			starSprite.localPosition = new Vector3( hBoxRestart.width * 0.5f - starSprite.width * 1.5f + starSprite.width * i, textRecipesTitle.localPosition.y - starSprite.height, textRecipesTitle.position.z );
		}

		// Recipe icons use the star columns but start 0.85 icon heights below the title instead of
		// a full height, so they sit over the star row.
		for (int i = 0; i < 3; i++) {
			var recipeEndSprite = buttonToolkit.addSprite ("RecipeIcon_empty.png", 0, 0, 0);
			recipeEndSpritesArr.Add (recipeEndSprite);
			
			hBoxRestart.addChild (new UISprite[]{recipeEndSprite});
			recipeEndSprite.localPosition = new Vector3( hBoxRestart.width * 0.5f - recipeEndSprite.width * 1.5f + recipeEndSprite.width * i, textRecipesTitle.localPosition.y - recipeEndSprite.height * 0.85f, 0 );
		}

		// If the three buttons share a width w, menu, restart and next sit side by side from
		// center - 2w to center + w.
		btnMenu.localPosition = new Vector3( hBoxRestart.width * 0.5f - btnMenu.width * 2, -hBoxRestart.height + btnMenu.height * 0.65f, 0 );
		btnRestart.localPosition = new Vector3( hBoxRestart.width * 0.5f - btnRestart.width, -hBoxRestart.height + btnRestart.height * 0.65f, 0 );
		btnNextLevel.localPosition = new Vector3( hBoxRestart.width * 0.5f, -hBoxRestart.height + btnNextLevel.height * 0.65f, 0 );

		hBoxRestart.endUpdates();



		// GAMEPLAY HUD
		scoreText = textFont.addTextInstance( "Score: 000000", UIRelative.xPercentFrom( UIxAnchor.LEFT, 0.02f ), UIRelative.yPercentFrom( UIyAnchor.TOP, 0.02f ) );

		// Coin icon and count sit in one horizontal row 14% down from the top-left.
		coinSprite = UI.firstToolkit.addSprite("SpriteCoin.png", 10, 0, 1);
		coinText = textFont.addTextInstance("x 0", 0f, 0f);
		hBoxCoins = new UIHorizontalLayout(10);
		hBoxCoins.beginUpdates();
		hBoxCoins.addChild(new UISprite[]{coinSprite});
		hBoxCoins.addTextInstanceChild(coinText);
		hBoxCoins.positionFromTopLeft(0.14f, 0.02f);
		hBoxCoins.endUpdates();

		
		timeText = textFont.addTextInstance( "Time: 0:00", 0, 0 );
		// Right-aligned by subtracting the width of "Time: 0:00". Later, longer strings keep this
		// left x and grow to the right.
		timeText.position = new Vector3( UIRelative.xPercentFrom (UIxAnchor.RIGHT, 0.02f) - timeText.size.x, UIRelative.yPercentFrom( UIyAnchor.TOP, 0.02f ), 0 );

		for( int i=0; i < 3; i++ )
		{
			// HUD recipe icons start at the time text's left x, one icon width apart, on the same
			// 14% row as the coins.
			var recipeSprite = buttonToolkit.addSprite( "RecipeIcon_empty.png", 0, 0 );
			recipeSprite.positionFromTopLeft( 0.14f, 0.0f );
			recipeSprite.position = new Vector3( timeText.position.x + recipeSprite.width * i, recipeSprite.position.y, recipeSprite.position.z );
			recipeSpritesArr.Add( recipeSprite );
		}
		// Saved recipes light their icon and set their collected flag, with no points and no
		// count, so earlier collections do not count again in this run's score and totals.
		if( savedPlayerLevelRecipe1 ) {
			(recipeSpritesArr[0] as UISprite).setSpriteImage("RecipeIcon.png");
			recipe1Collected = true;
		}
		if( savedPlayerLevelRecipe2 ) {
			(recipeSpritesArr[1] as UISprite).setSpriteImage("RecipeIcon.png");
			recipe2Collected = true;
		}
		if( savedPlayerLevelRecipe3 ) {
			(recipeSpritesArr[2] as UISprite).setSpriteImage("RecipeIcon.png");
			recipe3Collected = true;
		}


		// Pause button, centered horizontally near the top edge.
		btnPause = UIButton.create(buttonToolkit, "BtnPause.png", "BtnPause_toggle.png", 0, 20 );
		btnPause.positionCenterX();
		btnPause.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnPause.onTouchUpInside += PauseGame;


		// PAUSE GAME BUTTONS
		bgBlack = buttonToolkit.addSprite("PauseBG.png", 0, 0, 20);
		// Scaled 100 times around its center to act as a full-screen backdrop. It stays hidden
		// until PauseGame.
		bgBlack.centerize();
		bgBlack.localScale = new Vector3(100f, 100f, 1f);
		bgBlack.positionCenter();
		bgBlack.hidden = true;
		bgBlack.zIndex = 40;

		gamePausedSprite = buttonToolkit.addSprite("GamePausedLabel.png", 0, 0, 15);
		gamePausedSprite.positionFromTopLeft(0.2f, 0.1f);
		gamePausedSprite.positionCenterX();
		gamePausedSprite.hidden = true;
		gamePausedSprite.zIndex = 15;

		btnPauseMenu = UIButton.create( buttonToolkit, "PauseMenuMenu.png", "PauseMenuMenu_hover.png", 0, 0, 10 );
		btnPauseMenu.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnPauseMenu.onTouchUpInside += LoadMap;
		btnPauseMenu.zIndex = 10;
		
		btnPauseResume = UIButton.create( buttonToolkit, "BtnResume.png", "BtnResume_hover.png", 0, 0, 10 );
		btnPauseResume.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnPauseResume.onTouchUpInside += ResumeGame;
		btnPauseResume.zIndex = 10;
		btnPauseRestart = UIButton.create( buttonToolkit, "PauseMenuRestart.png", "PauseMenuRestart_hover.png", 0, 0, 10 );
		btnPauseRestart.highlightedTouchOffsets = new UIEdgeOffsets(10, 10, 10, 10);
		btnPauseRestart.onTouchUpInside += RestartScene;
		btnPauseRestart.zIndex = 10;

		hBoxPause = new UIHorizontalLayout( 10 );
		
		hBoxPause.beginUpdates();
		hBoxPause.addChild( new UISprite[] { btnPauseMenu, btnPauseResume, btnPauseRestart } );
		hBoxPause.endUpdates();
		
		// The three pause-menu buttons form one centered row halfway down, hidden until PauseGame.
		hBoxPause.positionFromTopLeft( 0.5f, 0.4f );
		hBoxPause.positionCenterX ();
		hBoxPause.zIndex = 5;
		hBoxPause.hidden = true;

		// tutorialSprite exists only on the first level, and every later use of it is guarded by
		// firstLevel. Other levels destroy the tutorial toolkit instead.
		if( firstLevel )
		{
			tutorialSprite = tutorialToolkit.addSprite("TutorialScreens_move.png", 0, 0);
			tutorialSprite.positionCenterX();
			tutorialSprite.centerize ();
			tutorialSprite.hidden = true;
		}
		else
		{
			Destroy( tutorialToolkit );
		}

		// Hides only the end panel; the HUD elements built above stay visible.
		ShowGamePlayHUD();

		//Flurry
		FlurryAndroid.logEvent("START_LEVEL", false);
	}


	// Pause the game and disable the game input.
	public void PauseGame( UIButton sender )
	{
		// Hidden so the pause button cannot be tapped again while the pause menu is up.
		btnPause.hidden = true;

		gamePaused = true;
		bgBlack.hidden = false;
		hBoxPause.hidden = false;
		gamePausedSprite.hidden = false;

		showControls = false;
		showHUDTexts = false;
		hBoxCoins.hidden = true;
		scoreText.hidden = true;
		timeText.hidden = true;

		foreach (UISprite obj in recipeSpritesArr )
			obj.hidden = true;

		if (firstLevel)
		{
			// StopCoroutine with a name stops coroutines started by that name, which is how
			// ShowTutorial starts ScaleTutorial. The sprite is then forced to scale 0 and hidden.
			StopCoroutine("ScaleTutorial");
			tutorialSprite.localScale = new Vector3(0, 0, 1);
			tutorialSprite.hidden = true;
		}

		// Scale 0 freezes physics, Time.time and Time.deltaTime, so playTime, the fades and scaled
		// waits all stop until the scale is reset.
		Time.timeScale = 0f;

		AudioListener.pause = true;

		//Flurry
		FlurryAndroid.logEvent("PAUSE_GAME", false);
	}


	/// <summary>
	/// Reverses PauseGame. It also clears both fade flags, so an overlay still fading stops
	/// drawing. A tutorial closed by PauseGame stays hidden.
	/// </summary>
	public void ResumeGame( UIButton sender )
	{
		fadeIn = false;
		fadeOut = false;
		AudioListener.pause = false;

		btnPause.hidden = false;

		gamePaused = false;
		bgBlack.hidden = true;
		hBoxPause.hidden = true;
		gamePausedSprite.hidden = true;

		showControls = true;
		showHUDTexts = true;
		hBoxCoins.hidden = false;
		scoreText.hidden = false;
		timeText.hidden = false;

		foreach (UISprite obj in recipeSpritesArr )
			obj.hidden = false;

		Time.timeScale = 1f;
	}

	/// <summary>
	/// Passes an empty image name to the two-argument overload.
	/// </summary>
	public void ShowTutorial( bool b )
	{
		ShowTutorial( b, "" );
	}

	public void ShowTutorial( bool b, string labelName )
	{
		// Ignored while paused, so the pause screen's hidden HUD is not shown again.
		if (gamePaused) return;

		if (b)
		{
			// Hide game UI
			showHUDTexts = false;
			hBoxCoins.hidden = true;
			scoreText.hidden = true;
			timeText.hidden = true;
			btnPause.hidden = true;
			foreach (UISprite obj in recipeSpritesArr )
				obj.hidden = true;

			if (firstLevel)
			{
				tutorialSprite.hidden = false;
				// Started by name so PauseGame can stop it with StopCoroutine("ScaleTutorial").
				StartCoroutine("ScaleTutorial", true);
				tutorialSprite.setSpriteImage( labelName );
			}
		}
		else
		{
			showHUDTexts = true;
			hBoxCoins.hidden = false;
			scoreText.hidden = false;
			timeText.hidden = false;
			btnPause.hidden = false;

			hBoxCoins.hidden = timeText.hidden = scoreText.hidden = hBoxCoins.hidden = false;

			foreach( UISprite obj in recipeSpritesArr )
				obj.hidden = false;

			if (firstLevel)
				StartCoroutine("ScaleTutorial", false);
		}
	}

	/// <summary>
	/// Starts a 0.35 s sinusoidal scale from 0 to 1, or from 1 to 0, and ends after one frame. The
	/// animation object keeps running on its own after that. Its onComplete hides the sprite if the
	/// game was paused in the meantime.
	/// </summary>
	IEnumerator ScaleTutorial(bool scaleIn)
	{
		float time = 0.35f;
		float fromValue = 0f;
		float toValue = 1f;

		if (scaleIn)
		{
			fromValue = 0f;
			toValue = 1f;
		}
		else
		{
			fromValue = 1f;
			toValue = 0f;
		}

		tutorialAnimation = tutorialSprite.scaleFromTo( time, new Vector3(fromValue, fromValue, 1), new Vector3(toValue, toValue, 1), Easing.Sinusoidal.easeInOut );
		
		tutorialAnimation.onComplete = delegate()
		{
			if (gamePaused)
			{
				tutorialSprite.hidden = true;
			}
		};

		yield return null;
	}
	

	
	/// <summary>
	/// Plays the end panel tally in three phases: the time counts up one second per frame, then
	/// each recipe slot is shown 0.5 s apart, then coins count up one per frame. The coroutine ends
	/// when all three have caught up. Each phase can award a star and 500 points, e.g. playTime 75
	/// counts "0:01" up to "1:15".
	/// </summary>
	public   IEnumerator  CountCoins (){
		while (true) {
			if (currentTimeCount < playTime) {		
				currentTimeCount ++;

				// Collect time bonuses as you get to the player's final time of the run.
				if (currentTimeCount == playTime && playTime < parTime) {
					AddScore (500);

					UISprite starSp = starSpritesArr[0] as UISprite;
					starSp.setSpriteImage("StarSprite_full.png");
				}

				// add time
				string timeString = currentTimeCount/60 + ":";
				int secs = currentTimeCount%60;
				if (secs < 10) {
					timeString = timeString + "0" + secs;
				} else {
					timeString = timeString + secs;
				}
				finalTimeText.text = timeString;
				finalTimeText.localPosition = new Vector3(finalTimePosition.x, finalTimePosition.y, finalTimePosition.z -1);
			}
			else if( currentRecipeCount < maxRecipes ) {	
				// Slot i lights only if its flag is set. The flags include recipes from earlier
				// runs, which Start set.
				UISprite recipeSprite = recipeEndSpritesArr[currentRecipeCount] as UISprite;
				if( currentRecipeCount == 0 && recipe1Collected ) {
					recipeSprite.setSpriteImage("RecipeIcon.png");
				}
				else if( currentRecipeCount == 1 && recipe2Collected ) {
					recipeSprite.setSpriteImage("RecipeIcon.png");
				}
				else if( currentRecipeCount == 2 && recipe3Collected ) {
					recipeSprite.setSpriteImage("RecipeIcon.png");
				}
				
				currentRecipeCount ++;
				
				// Checked once, when the last slot is shown. The recipe star needs all three flags
				// set, whatever maxRecipes is.
				if( currentRecipeCount == maxRecipes && recipe1Collected && recipe2Collected && recipe3Collected ) {
					AddScore (500);
					UISprite starSp = starSpritesArr[1] as UISprite;
					starSp.setSpriteImage("StarSprite_full.png");
				}
				
				// After the 0.5 s wait, the shared yield at the end of the loop adds one more
				// frame.
				yield return new WaitForSeconds( 0.5f );
			}
			else if( currentCoinCount < coins ) {		
				currentCoinCount ++;

				// The coin star is given when the tally reaches this run's coins and that is at
				// least maxCoins. With 0 coins this phase never runs.
				if (currentCoinCount == coins && coins >= maxCoins) {
					AddScore (500);
					UISprite starSp = starSpritesArr[2] as UISprite;
					starSp.setSpriteImage("StarSprite_full.png");
				}

				finalCoinsText.text = "" + currentCoinCount + " / " + maxCoins;
				finalCoinsText.localPosition = new Vector3(finalCoinsPosition.x, finalCoinsPosition.y, finalCoinsPosition.z -1);
			}
			else {
				// All three tallies have caught up, so the coroutine ends.
				break;
			}
			yield return null;
		}
	}


	// Return to the map.
	public void LoadMap( UIButton sender )
	{
		// Both LoadMap handlers are detached first, so a second tap cannot start another fade. The
		// Escape path in Update skips this call once fadeOut is set.
		btnPauseMenu.onTouchUpInside -= LoadMap;
		btnMenu.onTouchUpInside -= LoadMap;

		savePlayerStats();

		gamePausedSprite.hidden = true;

		hBoxPause.hidden = true;

		// The pause sets the time scale to 0, and the WaitForSeconds in the fade coroutine uses
		// scaled time, so it would never finish without this reset.
		Time.timeScale = 1f;

		StartCoroutine( "FadeOutAndLoadMap" );		
		
	}
	// Scene restart.
	public void RestartScene(UIButton sender)
	{
		savePlayerStats();

		gamePausedSprite.hidden = true;

		hBoxPause.hidden = true;

		Time.timeScale = 1f;

		StartCoroutine( "FadeOutAndRestart" );
	}

	/// <summary>
	/// On the last level of a world it moves on to level 1 of the next world if that world is
	/// unlocked, otherwise it goes to the map. Example: world 1, level 3 of 5 loads
	/// "World1_Level4".
	/// </summary>
	public void NextLevel( UIButton sender )
	{
		savePlayerStats();

		// Check if player is on the last level.
		if (level == levels.getLevelCount(world)){
			// Move to the next world.
			var nextWorld = (world < levels.maxWorlds) ? world + 1 : world;

			// Check if the world is unlocked if not return to the map. Else move to the next world.
			if ((!levels.isWorldUnlocked(nextWorld)) || (world == levels.maxWorlds)){
				// Stores nextWorld under "selectedWorld" before returning to the map.
				PreviewLabs.PlayerPrefs.SetInt("selectedWorld", nextWorld);
				StartCoroutine( "FadeOutAndLoadMap" );

				return;
			}

			FlurryAndroid.logEvent("PLAYLEVEL_"+nextWorld+"-1", false);
			// Scene names follow "World" + number + "_Level" + number, e.g. "World2_Level1".
			StartCoroutine(FadeOutAndLoadLevel("World"+nextWorld+"_Level1"));
		} else {
			FlurryAndroid.logEvent("PLAYLEVEL_"+world+"-"+(level+1), false);
			StartCoroutine(FadeOutAndLoadLevel("World"+world+"_Level"+(level + 1)));
		}
	}
	
	/// <summary>
	/// Detaches the menu, restart and next-level handlers so no button can start a second
	/// transition during a fade.
	/// </summary>
	void RemoveAllEventListeners()
	{
		btnMenu.onTouchUpInside -= LoadMap;
		btnRestart.onTouchUpInside -= RestartScene;
		btnNextLevel.onTouchUpInside -= NextLevel;
		btnPauseRestart.onTouchUpInside -= RestartScene;
		btnPauseMenu.onTouchUpInside -= LoadMap;
	}

	// Load the same level.
	IEnumerator FadeOutAndRestart()
	{
		// Unlike the other two fade coroutines, this one shows the load icon only after the wait.
		btnPause.hidden = true;

		RemoveAllEventListeners();
		Time.timeScale = 1f;
		fadeOut = true;
		yield return new WaitForSeconds(fadeTime);
		showLoadIcon = true;
		// Reloads the current scene by name; Start runs again and resets the static counters.
		Application.LoadLevel(Application.loadedLevelName);
	}

	// Load the map.
	IEnumerator FadeOutAndLoadMap()
	{
		RemoveAllEventListeners();

		btnPause.hidden = true;

		Time.timeScale = 1f;
		fadeOut = true;
		showLoadIcon = true;
		yield return new WaitForSeconds(fadeTime);
		FlurryAndroid.logEvent("OPEN_MAP", false);
		Application.LoadLevel("MenuMap");
	}

	// Load the selected level.
	IEnumerator FadeOutAndLoadLevel(string levelName)
	{
		RemoveAllEventListeners();

		btnPause.hidden = true;

		Time.timeScale = 1f;
		fadeOut = true;
		showLoadIcon = true;
		yield return new WaitForSeconds(fadeTime);
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Draws the three buttons at their drawn rects, then the fade overlay, then the load icon.
	/// With fadeTime 1, each call moves alpha by Time.deltaTime, so the fade takes about a second
	/// of scaled time and stands still while paused.
	/// </summary>
	void  OnGUI (){
		if ( showControls ) {			
			if( LeftDown )
				GUI.DrawTexture( lButtonRect, btnLeftTextureDown );
			else
				GUI.DrawTexture( lButtonRect, btnLeftTexture );

			if( RightDown )
				GUI.DrawTexture( rButtonRect, btnRightTextureDown );
			else
				GUI.DrawTexture( rButtonRect, btnRightTexture );

			if( UpDown )
				GUI.DrawTexture( uButtonRect, btnUpTextureDown );
			else
				GUI.DrawTexture( uButtonRect, btnUpTexture );
		}
		if (fadeIn || fadeOut) {
			if (fadeIn && (alphaFadeValue > 0)) {
				alphaFadeValue = Mathf.Clamp01 (alphaFadeValue - Time.deltaTime / fadeTime);
			} else {
				// fadeIn is cleared once alpha reaches 0, which ends the opening fade.
				fadeIn = false;
			}
			
			if (fadeOut) {
				alphaFadeValue = Mathf.Clamp01 (alphaFadeValue + Time.deltaTime / fadeTime);			
			}
			
			if (fadeIn || (fadeOut && alphaFadeValue != 0)) {
				
				GUI.color = new Color (alphaFadeValue, alphaFadeValue, alphaFadeValue, alphaFadeValue);
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), blackTexture);
			}
		}

		if (showLoadIcon) {
			// The last argument is the icon's aspect ratio, used with alpha blending.
			GUI.DrawTexture (loadIconRect, loadIcon, ScaleMode.StretchToFill, true, 0.677f);
		}
	}

	void  Update (){
		// Escape pauses the game, or leaves for the map when already paused and not already fading
		// out.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Pause the scene, or leave to the map when already paused and not already leaving.
			if (!gamePaused)
				PauseGame (emptyBtn);
			else if (!fadeOut)
				LoadMap (emptyBtn);
		}
		
		// Reset game objects
		LeftDown = false;
		RightDown = false;
		UpDown = false;
		
		// Update HUD labels
		if (showHUDTexts && !levelFinished ) {
			// Refreshes only while the HUD texts show and the level is unfinished. ShowEndLevel
			// clears showHUDTexts, so playTime keeps its finish value for the stats and
			// CountCoins. Time spent in a tutorial still counts once the HUD returns, since
			// playTime comes from Time.time.
			playTime = (int)(Time.time - startTime);
			// Example: score 1234 shows "Score: 0001234", and playTime 75 shows "Time: 1:15".
			scoreText.text = "Score: " + LeadingZeros(score, 7);
			coinText.text = "x " + coins;
			timeText.text = "Time: " + (playTime/60) + ":" + LeadingZeros(playTime % 60, 2);
		}
		
		
		// Smooth dampen the x and y positions
		if (cameraFollowEnabled) {
			// Both the current and the target position are clamped to the bounds before damping,
			// so the camera never settles outside them. Note that the y range runs from lowerRight
			// up to upperLeft.
			transform.position = new Vector3(Mathf.SmoothDamp (Mathf.Clamp(transform.position.x, upperLeftRestrict.x, lowerRightRestrict.x), Mathf.Clamp(target.position.x, upperLeftRestrict.x, lowerRightRestrict.x), ref velocity.x, smoothTime),
				Mathf.SmoothDamp (Mathf.Clamp(transform.position.y, lowerRightRestrict.y, upperLeftRestrict.y), Mathf.Clamp(target.position.y, lowerRightRestrict.y, upperLeftRestrict.y), ref velocity.y, smoothTime),
				transform.position.z);
			// The zoom target grows with speed but is held between the default size and 1.6 times
			// it. With size 5 and a speed sum of 8, 5 * 8 * 0.2 = 8, which is exactly the upper
			// limit; a speed sum under 5 keeps the default size.
			targetSize = Mathf.Clamp(cameraDefaultSize * (Mathf.Abs(mouseScript.rigidbody.velocity.x) + Mathf.Abs(mouseScript.rigidbody.velocity.y)) * 0.2f, cameraDefaultSize, cameraDefaultSize * 1.6f);

			camera.orthographicSize = Mathf.SmoothDamp(camera.orthographicSize, targetSize, ref zoomVelocity, zoomSmoothTime);
			
		}

		// Each touch is tested against the enlarged hit rects. Touch y counts up from the bottom
		// while GUI rects count down from the top, hence Screen.height - y.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				// Dash check
				if (lButtonRectOffset.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
					// Two taps that begin on the same side within dashTime trigger a dash. The
					// stamp is renewed on every tap, so a third quick tap dashes again.
					if (Time.time - leftButtonStartTime < dashTime) {
						mouseScript.DashLeft();
					}
					
					leftButtonStartTime = Time.time;
				}
				
				if (rButtonRectOffset.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
					if (Time.time - rightButtonStartTime < dashTime) {
						mouseScript.DashRight();
					}
					
					rightButtonStartTime = Time.time;
				}
			}


			// Check if touch is still pressing the button
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {

			if (lButtonRectOffset.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
				// Left button
				LeftDown = true;
			}
			
			if (rButtonRectOffset.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
				// Right button
				RightDown = true;
			}
			
			if (uButtonRectOffset.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
				// Up button
				// Store fingerId used for the Wall Jump check
				jumpTouchID = touch.fingerId;

				UpDown = true;
			}
			}

			// Check if the touch ended while pressing the up button
			// If so then the player's wall jump ability is now active
			if( touch.fingerId == jumpTouchID && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) )
			{
				PlayerMouseScript.wallJumpAvailable = true;
			}

		}

		// Pass the touchscreen input to the player
		PlayerMouseScript.leftPressed = LeftDown;

		PlayerMouseScript.rightPressed = RightDown;

		PlayerMouseScript.upPressed = UpDown;
	
	}

	/// <summary>
	/// Left-pads with zeros up to strLength, e.g. (42, 7) gives "0000042". A longer string is
	/// returned unchanged.
	/// </summary>
	string LeadingZeros(int numValue, int strLength) {
		string numStr = numValue.ToString();
		
		while (numStr.Length < strLength) {
			numStr = "0" + numStr;
		}
		
		return numStr;
	}
	
	private void ShowGamePlayHUD() {
		hBoxRestart.hidden = true;
	}

	public void StopCameraFollow()
	{
		cameraFollowEnabled = false;
	}
	public void StartCameraFollow()
	{
		cameraFollowEnabled = true;
	}
	/// <summary>
	/// Stops the camera and saves totals, then waits one second of scaled time before fading and
	/// restarting the scene.
	/// </summary>
	public void ShowGameOver() {
		cameraFollowEnabled = false;
		savePlayerStats();
		StartCoroutine(ShowGameOverAfterDelay());
	}
	
	private IEnumerator ShowGameOverAfterDelay() {
		yield return new WaitForSeconds(1f);
		StartCoroutine("FadeOutAndRestart");
	}
	
	/// <summary>
	/// Adds 100 points for the finish, stores the time if it beats the saved best (or none exists)
	/// and the coins if they exceed the saved count. Recipe flags are only ever written as true, so
	/// a recipe found once stays saved.
	/// </summary>
	public void ShowEndLevel() {
		AddScore(100);
		if( !PreviewLabs.PlayerPrefs.HasKey (world + "-" + level + "_time")
		   || playTime < savedPlayerLevelTime )
		{
			PreviewLabs.PlayerPrefs.SetInt(world + "-" + level + "_time", playTime);
		}
		
		if( !PreviewLabs.PlayerPrefs.HasKey (world + "-" + level + "_coins")
		   || coins > savedPlayerLevelCoins )
		{
			PreviewLabs.PlayerPrefs.SetInt(world + "-" + level + "_coins", coins);
		}
		
		if( recipe1Collected )
			PreviewLabs.PlayerPrefs.SetBool(world + "-" + level + "_recipe1", recipe1Collected);
		if( recipe2Collected )
			PreviewLabs.PlayerPrefs.SetBool(world + "-" + level + "_recipe2", recipe2Collected);
		if( recipe3Collected )
			PreviewLabs.PlayerPrefs.SetBool(world + "-" + level + "_recipe3", recipe3Collected);
		
		showControls = false;
		showHUDTexts = false;

		hBoxRestart.hidden = false;
		hBoxCoins.hidden = true;
		scoreText.hidden = true;
		timeText.hidden = true;
		btnPause.hidden = true;
		foreach( UISprite obj in recipeSpritesArr )
			obj.hidden = true;

		
		
		// Stars are pre-lit from the results saved before this run, which loadSettings read at
		// Start. A saved time of 80 under par 90 lights the time star even if this run is slower,
		// and the > 0 test skips levels never finished. CountCoins then lights the stars earned
		// now.
		if (savedPlayerLevelTime < parTime && savedPlayerLevelTime > 0) {
			var starSprite0 = starSpritesArr[0] as UISprite;
			starSprite0.setSpriteImage("StarSprite_full.png");
		}
		
		if( savedPlayerLevelRecipe1 && savedPlayerLevelRecipe2 && savedPlayerLevelRecipe3 ) {
			var starSprite1 = starSpritesArr[1] as UISprite;
			starSprite1.setSpriteImage("StarSprite_full.png");
		}
		
		if (savedPlayerLevelCoins >= maxCoins) {
			var starSprite2 = starSpritesArr[2] as UISprite;
			starSprite2.setSpriteImage("StarSprite_full.png");
		}

		// The tally uses the playTime, recipe flags and coins frozen at this point.
		StartCoroutine(CountCoins());
		
		//Flurry
		var flurryParams = new Dictionary<string, string>();
		flurryParams.Add("levelname", levelName);
		flurryParams.Add("time", playTime.ToString());
		flurryParams.Add("coins", coins.ToString());
		flurryParams.Add("recipes", recipes.ToString());
		FlurryAndroid.logEvent("LEVEL_COMPLETE", flurryParams, false);
	}


	/// <summary>
	/// Sends a death analytics event with the same four fields as the level-complete event.
	/// </summary>
	public void KillPlayerFlurry()
	{
		//Flurry
		var flurryParams = new Dictionary<string, string>();
		flurryParams.Add("levelname", levelName);
		flurryParams.Add("time", playTime.ToString());
		flurryParams.Add("coins", coins.ToString());
		flurryParams.Add("recipes", recipes.ToString());
		FlurryAndroid.logEvent("PLAYER_DEATH", flurryParams, false);
	}

	/// <summary>
	/// Static, so other scripts can add points without a reference. Point values used here: bonus
	/// 50, coin 50, enemy 100, recipe 200, finish 100, each star 500.
	/// </summary>
	public static void AddScore(int amount) {
	
		score += amount;
	}
	
	public void CollectBonus() {
		AddScore(50);
	}
	
	public void CollectCoin() {
		AddScore(50);
		coins ++;
	}
	
	public void EnemyScore() {
		AddScore(100);
		totalEnemiesKilled++;
	}
	
	/// <summary>
	/// An index from 0 to 2 selects the HUD icon and the flag. recipes increments on every call,
	/// even for a recipe already flagged from an earlier save.
	/// </summary>
	public void CollectRecipe( int recipe ) {
		AddScore(200);

		UISprite recipeSp = recipeSpritesArr[recipe] as UISprite;
		recipeSp.setSpriteImage("RecipeIcon.png");

		recipes ++;

		switch (recipe) {
				case 0: recipe1Collected = true; break;
				case 1: recipe2Collected = true; break;
				case 2: recipe3Collected = true; break;
		}

	}
	
		
	/// <summary>
	/// totalscore is replaced, not added to, because score already started from it. Coins and
	/// recipes are added onto their stored totals, e.g. 120 stored plus 15 this run gives 135.
	/// Nothing is flushed here; Start, quit and app pause flush the prefs.
	/// </summary>
	private  void  savePlayerStats (){
		var totalRecipes = PreviewLabs.PlayerPrefs.HasKey("totalrecipes") ? PreviewLabs.PlayerPrefs.GetInt("totalrecipes") : 0;
		
		PreviewLabs.PlayerPrefs.SetInt("totalscore", score);
		PreviewLabs.PlayerPrefs.SetInt("totalenemieskilled", totalEnemiesKilled);
		
		var totalCoins = PreviewLabs.PlayerPrefs.HasKey ("totalcoins") ? PreviewLabs.PlayerPrefs.GetInt ("totalcoins") : 0;
		
		PreviewLabs.PlayerPrefs.SetInt("totalcoins", totalCoins + coins);
		PreviewLabs.PlayerPrefs.SetInt("totalrecipes", totalRecipes + recipes);
	}

	public void FadeGameMusic(float fadeTime, string fadeType)
	{

	}

	void OnApplicationQuit()
	{
		// Writes the prefs to storage, stops the billing service and ends the analytics session.
		PreviewLabs.PlayerPrefs.Flush();
		IABAndroid.stopBillingService();
		FlurryAndroid.logEvent("APP_QUIT", false);
		FlurryAndroid.onEndSession();
	}

	void OnApplicationPause()
	{
		// btnPause is created in Start, so the check keeps PauseGame from running before the HUD
		// exists.
		if (btnPause != null)
			PauseGame(btnPause);

		PreviewLabs.PlayerPrefs.Flush( );
		FlurryAndroid.logEvent("APP_PAUSE", false);
		FlurryAndroid.onEndSession();
	}
}
