/*
 * Builds and runs the title screen. Awake loads the saved control size and volumes, and Start
 * builds every sprite, button, slider and text. Start also parks the options and credits plates
 * one Screen.height away from their open spots and starts a coroutine that brings the title
 * buttons in. Opening a plate disables the title buttons, unhides the plate's widgets and tweens
 * them up; closing tweens them back and re-enables the title buttons once the plate's move
 * completes. currentMenu tells Update's Escape key and closeMenu which plate is up. Play fades the
 * screen to black in OnGUI and then loads the map scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
public class MenuMain : MonoBehaviour 
{
	LevelData levels;
	
	/// <summary>
	/// Three toolkits. Text goes through textToolkit, the dark overlay and options plate through
	/// hudToolkit, and the title, buttons, sliders and credits plate through guiToolkit.
	/// </summary>
	public UIToolkit textToolkit;
	public UIToolkit guiToolkit;
	public UIToolkit hudToolkit;
	
	UISprite titleSprite;
	UISprite menuPlane;
	UISprite creditsPlane;
	UISprite bgBlack;
	
	UIButton btnPlay;
	UIButton btnOptions;
	UIButton btnClose;
	UIButton btnCredits;
	UIButton btnFacebook;
	UIButton btnTwitter;
	UIButton btnIntro;
	UIToggleButton btnControlsSmall;
	UIToggleButton btnControlsMedium;
	UIToggleButton btnControlsLarge;
	UIButton btnGamecenter;
	UIButton btnMoreGames;
	
	public UISlider musicSlider;
	public UISlider soundSlider;
	
	UITextInstance musicText;
	UITextInstance soundText;
	UITextInstance buttonText;
	
	UIHorizontalLayout optionsLayout;
	
	static UISlider.UISliderChanged bg;
	
	/// <summary>
	/// Open spot of Close for the credits plate: half a Close height above the bottom edge of the
	/// open plate.
	/// </summary>
	Vector3 btnCloseForCreditsPositionOpen;
	
	/// <summary>
	/// Each Closed/Open pair differs only in y, by Screen.height, so a plate and its controls
	/// travel a full screen height when they show or hide.
	/// </summary>
	Vector3 menuPositionClosed;
	Vector3 menuPositionOpen;
	Vector3 menuPositionOpenTop;
	Vector3 btnClosePositionClosed;
	Vector3 btnClosePositionOpen;
	
	/// <summary>
	/// Texts keep a single stored spot, which already has Screen.height subtracted, so they start
	/// level with the closed plate. ShowMenu and HideMenu shift them by plus or minus Screen.height
	/// rather than tweening to a stored target.
	/// </summary>
	Vector3 musicTextPositionOpen;
	Vector3 soundTextPositionOpen;
	Vector3 restoreTextPositionOpen;
	
	Vector3 musicSliderPositionClosed;
	Vector3 musicSliderPositionOpen;
	Vector3 soundSliderPositionClosed;
	Vector3 soundSliderPositionOpen;
	Vector3 btnRestorePositionClosed;
	Vector3 btnRestorePositionOpen;
	
	Vector3 btnControlsSmallPositionClosed;
	Vector3 btnControlsSmallPositionOpen;
	Vector3 btnControlsMediumPositionClosed;
	Vector3 btnControlsMediumPositionOpen;
	Vector3 btnControlsLargePositionClosed;
	Vector3 btnControlsLargePositionOpen;
	
	/// <summary>
	/// Defaults that stay in use until loadSettings finds saved values.
	/// </summary>
	float settingsVolumeMusic = 0.5f;
	float settingsVolumeSound = 0.5f;
	/// <summary>
	/// The toggles only ever set 0.6, 0.8 or 1. Start picks the pressed toggle by exact comparison
	/// with these values.
	/// </summary>
	float settingsButtonSize = 1f;
		
	int currentMenu = 0; // 0: title screen, 1: options, 2: credits
	bool menuHiding = false; // the options panel is sliding out
	
	/// <summary>
	/// Screen rectangle for the load icon, computed in Start.
	/// </summary>
	Rect loadIconRect;
	public Texture loadIcon;
	public Texture blackTexture;
	
	bool showLoadIcon = false;
	
	/// <summary>
	/// Fade state read by OnGUI. alphaFadeValue starts at 1 (fully black). fadeIn brings it to 0
	/// over fadeTime seconds, and fadeOut brings it back to 1.
	/// </summary>
	bool fadeIn = false;
	bool fadeOut = false;
	float alphaFadeValue = 1;
	float fadeTime = 1;
	
	public AudioClip soundClick;
	
	List<GameCenterLeaderboard> leaderboards;

	void Awake()
	{
		levels = gameObject.GetComponent<LevelData>();
		
		// Unity runs Awake before Start, so the saved values are in place when Start sets slider
		// values and the pressed toggle.
		loadSettings();
	}
	
	/// <summary>
	/// A missing "buttonSize" key is taken as the first launch. On later launches the saved size is
	/// read back. Each volume is read only if its key exists, otherwise the 0.5 default stays.
	/// </summary>
	void loadSettings()
	{
		if (!PreviewLabs.PlayerPrefs.HasKey("buttonSize")) // app is launched for the first time, check screen size
		{
			// MenuMap restores the bought worlds while this is set.
			PreviewLabs.PlayerPrefs.SetBool("gamestart", true);
			// A screen 960 wide gets size 1, and one 1280 wide gets 0.6. The value is stored at
			// once, so the check runs only on that first launch.
			if (Screen.width <= 960) // SD Screens
			{
				PreviewLabs.PlayerPrefs.SetFloat("buttonSize", 1);
				settingsButtonSize = 1f;
			}
				else // HD Screens
			{
				PreviewLabs.PlayerPrefs.SetFloat("buttonSize", 0.6f);
				settingsButtonSize = 0.6f;
			}
		}
			else
		{
			settingsButtonSize = PreviewLabs.PlayerPrefs.GetFloat("buttonSize");
		}
		
		
		if (PreviewLabs.PlayerPrefs.HasKey("settingsVolumeMusic"))
		{
			settingsVolumeMusic = PreviewLabs.PlayerPrefs.GetFloat("settingsVolumeMusic");
		}
		if (PreviewLabs.PlayerPrefs.HasKey("settingsVolumeSound"))
		{
			settingsVolumeSound = PreviewLabs.PlayerPrefs.GetFloat("settingsVolumeSound");
		}
		
		// Every load of this scene resets the selected world to 1.
		PreviewLabs.PlayerPrefs.SetInt("selectedWorld", 1);
		
		// Only music volume is applied to an audio source here; the sound volume is used later as
		// the PlayOneShot volume. An object named "TitleMusic" must exist in the scene, since Find
		// returns null otherwise.
		GameObject.Find("TitleMusic").audio.volume = settingsVolumeMusic;
	}
	
	// use this for initialization
	void Start()
	{
		FlurryAndroid.logEvent("START_MAINMENU");
		// OnGUI starts lowering the black overlay from alpha 1.
		fadeIn = true;
		
		// Centres a 177 by 110 rectangle. On an 800 by 480 screen, x = 400 - 88.5 = 311.5 and y =
		// 240 - 55 = 185.
		loadIconRect = new Rect(Screen.width*0.5f - 177f/2f, Screen.height*0.5f - 55f, 177f, 110f);
		
		// The title starts transparent; the tweens at the end of Start scale it and fade it in.
		titleSprite = guiToolkit.addSprite("title.png", 0, 0, 35);
		titleSprite.centerize();
		titleSprite.positionFromTopLeft(0.3f, 0.5f);
		Color titleSpriteColor = titleSprite.color;
		titleSpriteColor.a = 0;
		titleSprite.color = titleSpriteColor;
		
		btnPlay = UIButton.create(guiToolkit, "btn_play_up.png", "btn_play_down.png", 0, 0, 35);
		btnPlay.positionFromTopLeft(0.5f, 0f);
		btnPlay.positionCenterX();
		btnPlay.zIndex = 35;
		btnPlay.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnPlay.onTouchUpInside += loadMap;
		// myColor is btnPlay's colour with alpha 0. It is reused for the other title buttons and
		// for bgBlack so that they all start invisible until moveButtons or ShowMenu fade them in.
		Color myColor = btnPlay.color;
		myColor.a = 0;
		btnPlay.color = myColor;
		
		btnOptions = UIButton.create(guiToolkit, "btn_options_up.png", "btn_options_down.png", 0, 0, 35);
		btnOptions.positionFromTopLeft(0.73f, 0f);
		btnOptions.positionCenterX();
		btnOptions.zIndex = 35;
		btnOptions.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnOptions.onTouchUpInside += openMenu;
		btnOptions.color = myColor;
				
		btnCredits = UIButton.create(guiToolkit, "btn_credits_up.png", "btn_credits_down.png", 0, 0, 35);
		btnCredits.positionFromBottomRight(0.03f, 0.03f);
		btnCredits.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnCredits.onTouchUpInside += openCredits;
		btnCredits.color = myColor;
		
		btnIntro = UIButton.create(guiToolkit, "btn_intro_up.png", "btn_intro_down.png", 0, 0, 35);
		btnIntro.positionFromBottomRight(0.175f, 0.03f);
		btnIntro.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnIntro.onTouchUpInside += openIntro;
		btnIntro.color = myColor;
		
		btnFacebook = UIButton.create(guiToolkit, "facebook.png", "facebook.png", 0, 0, 35);
		btnFacebook.positionFromBottomLeft(0.03f, 0.03f);
		btnFacebook.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnFacebook.onTouchUpInside += openFacebook;
		btnFacebook.color = myColor;
		
		btnTwitter = UIButton.create(guiToolkit, "twitter.png", "twitter.png", 0, 0, 35);
		btnTwitter.positionFromBottomLeft(0.03f, 0.11f);
		btnTwitter.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnTwitter.onTouchUpInside += openTwitter;
		btnTwitter.color = myColor;
		
		// Kept hidden and never positioned, but it is still disabled and re-enabled with the other
		// title buttons.
		btnGamecenter = UIButton.create(guiToolkit, "gamecenter.png", "gamecenter.png", 0, 0, 35);
		btnGamecenter.hidden = true;
		
		// btnMoreGames is created in both branches, so the later disable, enable and
		// handler-removal calls always have an object. Only for these two store values does it get
		// a position and a handler.
		if  (PreloaderScript.SelectedStore == "Amazon" || PreloaderScript.SelectedStore == "NOOK") {
			btnMoreGames = UIButton.create(guiToolkit, "moregames.png", "moregames.png", 0, 0, 35);
			btnMoreGames.positionFromTopRight(0.03f, 0.03f);
			btnMoreGames.highlightedTouchOffsets = new UIEdgeOffsets(20);
			btnMoreGames.onTouchUpInside += openMoreGames;
		}
		else {
			btnMoreGames = UIButton.create(guiToolkit, "moregames.png", "moregames.png", 0, 0, 35);
			btnMoreGames.hidden = true;
		}
	
		// Scaling the black sprite 100 times lets it cover the whole screen behind the plates. It
		// starts at alpha 0, hidden.
		bgBlack = hudToolkit.addSprite("bg_blackfade.png", 0, 0, 18);
		bgBlack.centerize();
		bgBlack.localScale = new Vector3(100f, 100f, 1f);
		bgBlack.positionCenter();
		bgBlack.zIndex = 18;
		bgBlack.color = myColor;
		
		menuPlane = hudToolkit.addSprite("bg_plate.png", 0, 0, 0);
		menuPlane.centerize();
		menuPlane.positionFromTopLeft(0.5f, 0.5f);
		menuPlane.zIndex = 0;
		
		creditsPlane = guiToolkit.addSprite("bg_plate_credits.png", 0, 0, 15);
		creditsPlane.centerize();
		creditsPlane.positionFromTopLeft(0.5f, 0.5f);
		creditsPlane.zIndex = 15;
		
		// The plate's centred spot is captured as the open target before the plate is moved away.
		menuPositionOpen = new Vector3(menuPlane.position.x, menuPlane.position.y, menuPlane.position.z);
		// Top edge of the open plate, centre plus half its height. The music and sound row hangs
		// from it.
		menuPositionOpenTop = new Vector3(menuPositionOpen.x, menuPositionOpen.y + menuPlane.height * 0.5f, menuPositionOpen.z);
		menuPositionClosed = new Vector3(menuPlane.position.x, menuPlane.position.y - Screen.height, menuPlane.position.z);
		menuPlane.position = menuPositionClosed;
		creditsPlane.position = menuPositionClosed;
		
		
		
		// Close is created after the plate has moved to its closed spot, so its closed y is taken
		// from the closed plate. For a 400-high plate and an 80-high button, that is plate y - 200
		// + 20; the open y adds Screen.height back.
		btnClose = UIButton.create(guiToolkit, "btn_close_up.png", "btn_close_down.png", 0, 0, 5);
		btnClose.centerize();
		btnClosePositionClosed = new Vector3(menuPlane.position.x, menuPlane.position.y - menuPlane.height * 0.5f + btnClose.height * 0.25f, menuPlane.position.z);
		btnClosePositionOpen = new Vector3(menuPlane.position.x, menuPlane.position.y - menuPlane.height * 0.5f + btnClose.height * 0.25f + Screen.height, menuPlane.position.z);
		btnClose.position  = btnClosePositionClosed;
		btnClose.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnClose.onTouchUpInside += closeMenu;
		
		// Worked the same way from the open plate, but with half a button height. For a 400-high
		// credits plate and an 80-high button, y = open y - 200 + 40.
		btnCloseForCreditsPositionOpen = new Vector3(menuPositionOpen.x, menuPositionOpen.y - creditsPlane.height * 0.5f + btnClose.height * 0.5f, menuPositionOpen.z);
		
		
		
		musicSlider = UISlider.create(guiToolkit, "slider_knob_up.png", "slider.png", 0, 0, UISliderLayout.LeftToRight);
		// This placement is temporary; the sliders get their closed spots after the texts that
		// they are laid out from exist.
		musicSlider.positionFromBottomLeft(-300f, -300f);
		musicSlider.highlightedTouchOffsets = new UIEdgeOffsets(25);
		musicSlider.zIndex = 5;
		// A saved volume of 0 is shown as 0.01. closeMenu stores the slider value, so it would
		// then save 0.01.
		musicSlider.value = settingsVolumeMusic == 0 ? 0.01f : settingsVolumeMusic;
		musicSlider.continuous = true;
		// The music slider is continuous and changes TitleMusic live. The sound slider has no
		// handler; its value is read only in closeMenu.
		musicSlider.onChange += delegate(UISlider sender, float val) { GameObject.Find("TitleMusic").audio.volume = val; };
		
		soundSlider = UISlider.create(guiToolkit, "slider_knob_up.png", "slider.png", 0, 0, UISliderLayout.LeftToRight);
		soundSlider.positionFromBottomLeft(-300f, -300f);
		soundSlider.highlightedTouchOffsets = new UIEdgeOffsets(25);
		soundSlider.zIndex = 5;
		soundSlider.value = settingsVolumeSound == 0 ? 0.01f : settingsVolumeSound;
		
		UIText EmbossFont = new UIText(textToolkit, "bradybunch", "bradybunch.png");
		
		musicText = EmbossFont.addTextInstance("Music", 0, 0, 1f, 1);
		// x is the plate's left edge plus 0.4 of the text width. y is 2.5 text heights below the
		// top edge, minus Screen.height to sit with the closed plate.
		musicTextPositionOpen = new Vector3(menuPositionOpenTop.x - menuPlane.width*0.5f + musicText.size.x*0.4f, menuPositionOpenTop.y - musicText.size.y*2.5f - Screen.height, menuPositionOpenTop.z);
		musicText.position = musicTextPositionOpen;
		// The slider sits 1.2 text widths right of its label. Its open y adds Screen.height back,
		// and its closed y equals the label's stored y.
		musicSliderPositionOpen = new Vector3(musicTextPositionOpen.x + musicText.size.x*1.2f, musicTextPositionOpen.y + Screen.height, musicTextPositionOpen.z);
		musicSliderPositionClosed = new Vector3(musicTextPositionOpen.x + musicText.size.x*1.2f, musicTextPositionOpen.y, musicTextPositionOpen.z);
		
		soundText = EmbossFont.addTextInstance("Sounds", 0, 0, 1f, 1);
		// The sound label starts 1.4 music-slider widths right of the music slider, on the same
		// row.
		soundTextPositionOpen = new Vector3(musicSliderPositionOpen.x + musicSlider.width*1.4f, musicTextPositionOpen.y, musicTextPositionOpen.z);
		soundText.position = soundTextPositionOpen;
		soundSliderPositionOpen = new Vector3(soundTextPositionOpen.x + soundText.size.x*1.2f, soundTextPositionOpen.y + Screen.height, soundTextPositionOpen.z);
		soundSliderPositionClosed = new Vector3(soundTextPositionOpen.x + soundText.size.x*1.2f, soundTextPositionOpen.y, soundTextPositionOpen.z);
		
		
		buttonText = EmbossFont.addTextInstance("Controls size", 0, 0, 1f, 1);
		// Centred on the plate's x, a half text height above its centre, minus Screen.height like
		// the other texts.
		buttonText.position = new Vector3(menuPositionOpen.x - buttonText.size.x*0.5f, menuPositionOpen.y + buttonText.size.y*0.5f - Screen.height, menuPositionOpen.z);
		
		
		btnControlsSmall = UIToggleButton.create(guiToolkit, "btn_small_up.png", "btn_small_down.png",  "btn_small_down.png",0, 0);
		btnControlsSmall.centerize();
		// The three toggles form a row one button height below the plate centre. Small sits a
		// width plus 5 to the left, medium at the centre and large a width plus 5 to the right,
		// all at buttonText's z.
		btnControlsSmallPositionOpen = new Vector3(menuPositionOpen.x - btnControlsSmall.width - 5, menuPositionOpen.y - btnControlsSmall.height, buttonText.position.z);
		btnControlsSmallPositionClosed = new Vector3(btnControlsSmallPositionOpen.x, btnControlsSmallPositionOpen.y - Screen.height, btnControlsSmallPositionOpen.z);
		btnControlsSmall.position = btnControlsSmallPositionClosed;
		btnControlsSmall.highlightedTouchOffsets = new UIEdgeOffsets(10);
		// Each toggle handler sets all three sprites itself so that only the chosen size looks
		// pressed. The new size stays in memory until closeMenu saves it.
		btnControlsSmall.onToggle += delegate(UIToggleButton sender, bool newValue) {
			btnControlsSmall.setSpriteImage("btn_small_down.png");
			btnControlsMedium.setSpriteImage("btn_medium_up.png");
			btnControlsLarge.setSpriteImage("btn_large_up.png");
			settingsButtonSize = 0.6f;
			FlurryAndroid.logEvent("CONTROLS_SMALL");
		};
		
		btnControlsMedium = UIToggleButton.create(guiToolkit, "btn_medium_up.png", "btn_medium_down.png",  "btn_medium_down.png",0, 0);
		btnControlsMedium.centerize();
		btnControlsMediumPositionOpen = new Vector3(menuPositionOpen.x, menuPositionOpen.y - btnControlsMedium.height, buttonText.position.z);
		btnControlsMediumPositionClosed = new Vector3(btnControlsMediumPositionOpen.x, btnControlsMediumPositionOpen.y - Screen.height, btnControlsMediumPositionOpen.z);
		btnControlsMedium.position = btnControlsMediumPositionClosed;
		btnControlsMedium.highlightedTouchOffsets = new UIEdgeOffsets(10);
		btnControlsMedium.onToggle += delegate(UIToggleButton sender, bool newValue) {
			btnControlsSmall.setSpriteImage("btn_small_up.png");
			btnControlsMedium.setSpriteImage("btn_medium_down.png");
			btnControlsLarge.setSpriteImage("btn_large_up.png");
			settingsButtonSize = 0.8f;
			FlurryAndroid.logEvent("CONTROLS_MEDIUM");
		};
		
		btnControlsLarge = UIToggleButton.create(guiToolkit, "btn_large_up.png", "btn_large_down.png",  "btn_large_down.png",0, 0);
		btnControlsLarge.centerize();
		btnControlsLargePositionOpen = new Vector3(menuPositionOpen.x + btnControlsLarge.width + 5, menuPositionOpen.y - btnControlsLarge.height, buttonText.position.z);
		btnControlsLargePositionClosed = new Vector3(btnControlsLargePositionOpen.x, btnControlsLargePositionOpen.y - Screen.height, btnControlsLargePositionOpen.z);
		btnControlsLarge.position = btnControlsLargePositionClosed;
		btnControlsLarge.highlightedTouchOffsets = new UIEdgeOffsets(10);
		btnControlsLarge.onToggle += delegate(UIToggleButton sender, bool newValue) {
			btnControlsSmall.setSpriteImage("btn_small_up.png");
			btnControlsMedium.setSpriteImage("btn_medium_up.png");
			btnControlsLarge.setSpriteImage("btn_large_down.png");
			settingsButtonSize = 1f;
			FlurryAndroid.logEvent("CONTROLS_LARGE");
		};
		
		// A loaded size other than exactly 0.6 or 0.8 shows Large as pressed.
		if (settingsButtonSize == 0.6f)
		{
			btnControlsSmall.selected = true;
			btnControlsSmall.setSpriteImage("btn_small_down.png");
		}
		else if (settingsButtonSize == 0.8f)
		{
			btnControlsMedium.selected = true;
			btnControlsMedium.setSpriteImage("btn_medium_down.png");
		}
		else // 1f standard
		{
			btnControlsLarge.selected = true;
			btnControlsLarge.setSpriteImage("btn_large_down.png");
		}
		
		
		// The options controls start disabled and hidden. ShowMenu enables them only when the
		// plate reaches its open spot.
		btnClose.disabled = true;
		musicSlider.disabled = true;
		soundSlider.disabled = true;
		
		btnClose.hidden = true;
		menuPlane.hidden = true;
		creditsPlane.hidden = true;
		bgBlack.hidden = true;
		
		musicSlider.hidden = true;
		soundSlider.hidden = true;
		musicText.hidden = true;
		soundText.hidden = true;
		buttonText.hidden = true;
		btnControlsSmall.hidden = true;
		btnControlsMedium.hidden = true;
		btnControlsLarge.hidden = true;
		
		musicSlider.position = musicSliderPositionClosed;
		soundSlider.position = soundSliderPositionClosed;
		
		
		
		// The title scales from a quarter to full size and fades in over 0.5 s, while moveButtons
		// waits 1.5 s before bringing in the buttons.
		UIAnimation scaleTitleSprite = titleSprite.scaleFromTo(0.5f, new Vector3(0.25f, 0.25f, 1f), new Vector3(1f, 1f, 1f), Easing.Linear.easeIn);
		UIAnimation alphaTitleSprite = titleSprite.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		StartCoroutine(moveButtons(btnPlay, btnOptions, btnCredits, btnFacebook, btnTwitter, btnIntro, btnGamecenter));
		
	}
	
	/// <summary>
	/// Runs before leaving for the map so that taps during the fade trigger nothing. Removing a
	/// handler that was never added, such as More Games outside the two stores, does nothing in C#.
	/// </summary>
	void RemoveAllEventListeners()
	{
		btnFacebook.onTouchUpInside -= openFacebook;
		btnTwitter.onTouchUpInside -= openTwitter;
		btnCredits.onTouchUpInside -= openCredits;
		btnIntro.onTouchUpInside -= openIntro;
		btnCredits.onTouchUpInside -= openCredits;
		btnOptions.onTouchUpInside -= openMenu;
		btnPlay.onTouchUpInside -= loadMap;
		btnMoreGames.onTouchUpInside -= openMoreGames;
	}
	
	void Update()
	{
		// Unity reports the Android back key as Escape. It closes whichever plate currentMenu
		// names, and quits from the title screen.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (currentMenu == 1)
			{
				HideMenu();
			}
				else if (currentMenu == 2)
			{
				HideCredits();
			}
				else
			{
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// The NOOK branch uses JNI. It reads UnityPlayer.currentActivity, builds the named Java class
	/// with it and calls its method. The using blocks dispose the Java wrappers afterwards.
	/// </summary>
	void openMoreGames (UIButton sender) {
		if (PreloaderScript.SelectedStore == "Amazon") {
			FlurryAndroid.logEvent("MOREGAMES_AMAZON");
			Application.OpenURL("http://www.solnotix.example/xpromo/?game=caltazogearsoffur&store=amazon");
		}
		else if (PreloaderScript.SelectedStore == "NOOK") {
			FlurryAndroid.logEvent("MOREGAMES_NOOK");
			AndroidJavaObject currentActivity;
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				currentActivity = unity.GetStatic<AndroidJavaObject>( "currentActivity" );
			}
			using (AndroidJavaObject obj = new AndroidJavaObject("com.solnotix.moregames.MoreGames", currentActivity)){
				obj.Call("showMoreGamesPage");
			}
		}
	}
	
	/// <summary>
	/// Each social button logs an analytics event and then hands a fixed address to the platform's
	/// URL opener.
	/// </summary>
	void openFacebook(UIButton sender) {
		FlurryAndroid.logEvent("OPEN_FACEBOOK");
        Application.OpenURL("http://www.facebook.com/Caltazo");
	}
	void openTwitter(UIButton sender) {
		FlurryAndroid.logEvent("OPEN_TWITTER");
        Application.OpenURL("http://www.twitter.com/CaltazoLtd");
	}
	void openIntro(UIButton sender) {
		FlurryAndroid.logEvent("OPEN_INTRO");
       Application.OpenURL("http://www.youtube.com/watch?v=L_hxnl5_PUw");
	}
	
	public void loadMap(UIButton sender)
	{
		RemoveAllEventListeners();
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		// The coroutine is started by name, which must match the FadeOut method below.
		StartCoroutine("FadeOut");
	}
	
	
	
	/// <summary>
	/// The widgets are unhidden before the tween so that the slide is visible. The title buttons
	/// are disabled so that taps behind the overlay do nothing while options are open.
	/// </summary>
	public void openMenu(UIButton sender)
	{
		FlurryAndroid.logEvent("SHOW_OPTIONS");
		currentMenu = 1;
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		btnClose.hidden = false;
		bgBlack.hidden = false;
		menuPlane.hidden = false;
		musicText.hidden = false;
		musicSlider.hidden = false;
		soundText.hidden = false;
		soundSlider.hidden = false;
		buttonText.hidden = false;
		btnControlsSmall.hidden = false;
		btnControlsMedium.hidden = false;
		btnControlsLarge.hidden = false;
		
		btnPlay.disabled = true;
		btnOptions.disabled = true;
		btnCredits.disabled = true;
		btnIntro.disabled = true;
		btnFacebook.disabled = true;
		btnTwitter.disabled = true;
		btnGamecenter.disabled = true;
		btnMoreGames.disabled = true;
		ShowMenu();
	}
	
	
	
	/// <summary>
	/// Same pattern as openMenu, with only the credits plate and Close shown.
	/// </summary>
	public void openCredits(UIButton sender)
	{
		FlurryAndroid.logEvent("SHOW_CREDITS");
		currentMenu = 2;
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		btnClose.hidden = false;
		bgBlack.hidden = false;
		creditsPlane.hidden = false;
		
		btnPlay.disabled = true;
		btnOptions.disabled = true;
		btnCredits.disabled = true;
		btnIntro.disabled = true;
		btnFacebook.disabled = true;
		btnTwitter.disabled = true;
		btnGamecenter.disabled = true;
		btnMoreGames.disabled = true;
		
		
		ShowCredits();
	}
	
	
	
	/// <summary>
	/// Only this path saves settings; Escape calls HideMenu directly and the saved values stay as
	/// they were. settingsVolumeSound is updated before the click plays, so the click uses the new
	/// volume.
	/// </summary>
	public void closeMenu(UIButton sender)
	{
		FlurryAndroid.logEvent("CLOSE_MENU");
		if (currentMenu == 1)
		{
			PreviewLabs.PlayerPrefs.SetFloat("buttonSize", settingsButtonSize);
			
			PreviewLabs.PlayerPrefs.SetFloat("settingsVolumeMusic", musicSlider.value);
			PreviewLabs.PlayerPrefs.SetFloat("settingsVolumeSound", soundSlider.value);
			// Writes the three values to storage now rather than at some later point.
			PreviewLabs.PlayerPrefs.Flush();
			settingsVolumeSound = soundSlider.value;
			settingsVolumeMusic = musicSlider.value;
			audio.PlayOneShot(soundClick, settingsVolumeSound);
			// Close and the sliders are disabled at once so that they take no input while the
			// plate slides out.
			btnClose.disabled = true;
			musicSlider.disabled = true;
			soundSlider.disabled = true;
			HideMenu();
		}
		else if (currentMenu == 2)
		{
			audio.PlayOneShot(soundClick, settingsVolumeSound);
			btnClose.disabled = true;
			HideCredits();
		}
	}
	
	/// <summary>
	/// The overlay fades to 0.75 while the plate and Close move up over 0.25 s. Close accepts taps
	/// again only when the plate arrives.
	/// </summary>
	void ShowCredits()
	{
		UIAnimation bgFadeAni = bgBlack.alphaTo(0.25f, 0.75f, Easing.Linear.easeIn);
		UIAnimation menuAni = creditsPlane.positionTo(0.25f, menuPositionOpen, Easing.Linear.easeIn);
		UIAnimation btnCloseAni = btnClose.positionTo(0.25f, btnCloseForCreditsPositionOpen, Easing.Linear.easeIn);
		menuAni.onComplete = delegate 
		{ 
			btnClose.disabled = false; 
		};
	}
	
	/// <summary>
	/// The plate, Close, sliders and toggles tween to stored targets, while the three texts move by
	/// a relative Screen.height. All controls are enabled when the plate's tween completes.
	/// </summary>
	void ShowMenu()
	{
		UIAnimation bgFadeAni = bgBlack.alphaTo(0.25f, 0.75f, Easing.Linear.easeIn);
		UIAnimation menuAni = menuPlane.positionTo(0.25f, menuPositionOpen, Easing.Linear.easeIn);
		UIAnimation btnCloseAni = btnClose.positionTo(0.25f, btnClosePositionOpen, Easing.Linear.easeIn);
		UIAnimation musicSliderAni = musicSlider.positionTo(0.25f, musicSliderPositionOpen, Easing.Linear.easeIn);
		UIAnimation soundSliderAni = soundSlider.positionTo(0.25f, soundSliderPositionOpen, Easing.Linear.easeIn);
		UIAnimation btnSmallControlsAni = btnControlsSmall.positionTo(0.25f, btnControlsSmallPositionOpen, Easing.Linear.easeIn);
		UIAnimation btnMediumControlsAni = btnControlsMedium.positionTo(0.25f, btnControlsMediumPositionOpen, Easing.Linear.easeIn);
		UIAnimation btnLargeControlsAni = btnControlsLarge.positionTo(0.25f, btnControlsLargePositionOpen, Easing.Linear.easeIn);
		
		// positionBy returns an enumerator, so it has to run as a coroutine to move the text.
		StartCoroutine(musicText.positionBy(0.25f, new Vector3(0, Screen.height, 0), Easing.Linear.easeIn));
		StartCoroutine(soundText.positionBy(0.25f, new Vector3(0, Screen.height, 0), Easing.Linear.easeIn));
		StartCoroutine(buttonText.positionBy(0.25f, new Vector3(0, Screen.height, 0), Easing.Linear.easeIn));
		
		menuAni.onComplete = delegate 
		{ 
			btnClose.disabled = false; 
			musicSlider.disabled = false;
			soundSlider.disabled = false;
			btnControlsSmall.disabled = false;
			btnControlsMedium.disabled = false;
			btnControlsLarge.disabled = false;
		};
	}
	
	
	
	/// <summary>
	/// Until the completion handler below runs, currentMenu stays 1. A repeated Escape then reaches
	/// this guard and returns.
	/// </summary>
	void HideMenu()
	{
		// Once is enough: a second slide-out would move the texts down twice.
		if (menuHiding)
			return;
		menuHiding = true;
		// The overlay's fade is set to 0.5 s, but the completion below hides bgBlack when the 0.25
		// s plate move ends.
		UIAnimation bgFadeAni = bgBlack.alphaTo(0.5f, 0f, Easing.Linear.easeIn);
		UIAnimation menuAni = menuPlane.positionTo(0.25f, menuPositionClosed, Easing.Linear.easeIn);
		UIAnimation btnCloseAni = btnClose.positionTo(0.25f, btnClosePositionClosed, Easing.Linear.easeIn);
		UIAnimation musicSliderAni = musicSlider.positionTo(0.25f, musicSliderPositionClosed, Easing.Linear.easeIn);
		UIAnimation soundSliderAni = soundSlider.positionTo(0.25f, soundSliderPositionClosed, Easing.Linear.easeIn);
		UIAnimation btnSmallControlsAni = btnControlsSmall.positionTo(0.25f, btnControlsSmallPositionClosed, Easing.Linear.easeIn);
		UIAnimation btnMediumControlsAni = btnControlsMedium.positionTo(0.25f, btnControlsMediumPositionClosed, Easing.Linear.easeIn);
		UIAnimation btnLargeControlsAni = btnControlsLarge.positionTo(0.25f, btnControlsLargePositionClosed, Easing.Linear.easeIn);
		
		StartCoroutine(musicText.positionBy(0.25f, new Vector3(0, -Screen.height, 0), Easing.Linear.easeIn));
		StartCoroutine(soundText.positionBy(0.25f, new Vector3(0, -Screen.height, 0), Easing.Linear.easeIn));
		StartCoroutine(buttonText.positionBy(0.25f, new Vector3(0, -Screen.height, 0), Easing.Linear.easeIn));
		
		// After the plate is away, the title buttons come back and every options widget is hidden
		// and its toggles disabled. currentMenu and menuHiding are reset so that the next open or
		// hide works.
		menuAni.onComplete = delegate 
		{ 
			btnPlay.disabled = false;
			btnOptions.disabled = false;
			btnCredits.disabled = false;
			btnIntro.disabled = false;
			btnFacebook.disabled = false;
			btnTwitter.disabled = false;
			btnGamecenter.disabled = false;
			btnMoreGames.disabled = false;
			
			btnClose.hidden = true;
			bgBlack.hidden = true;
			menuPlane.hidden = true;
			musicText.hidden = true;
			musicSlider.hidden = true;
			soundText.hidden = true;
			soundSlider.hidden = true;
			
			btnControlsSmall.disabled = true;
			btnControlsMedium.disabled = true;
			btnControlsLarge.disabled = true;
			buttonText.hidden = true;
			btnControlsSmall.hidden = true;
			btnControlsMedium.hidden = true;
			btnControlsLarge.hidden = true;
			
			currentMenu = 0;
			menuHiding = false;
		};
	}
	
	/// <summary>
	/// Mirrors HideMenu for the credits plate, without a guard flag. The title buttons return and
	/// currentMenu goes to 0 when the plate arrives.
	/// </summary>
	void HideCredits()
	{
		UIAnimation bgFadeAni = bgBlack.alphaTo(0.5f, 0f, Easing.Linear.easeIn);
		UIAnimation menuAni = creditsPlane.positionTo(0.25f, menuPositionClosed, Easing.Linear.easeIn);
		UIAnimation btnCloseAni = btnClose.positionTo(0.25f, btnClosePositionClosed, Easing.Linear.easeIn);
		
		menuAni.onComplete = delegate 
		{ 
			btnPlay.disabled = false;
			btnOptions.disabled = false;
			btnCredits.disabled = false;
			btnIntro.disabled = false;
			btnFacebook.disabled = false;
			btnTwitter.disabled = false;
			btnGamecenter.disabled = false;
			btnMoreGames.disabled = false;
			
			btnClose.hidden = true;
			bgBlack.hidden = true;
			creditsPlane.hidden = true;
			currentMenu = 0;
		};	
	}
	
	/// <summary>
	/// Timeline after Start: at 1.5 s Play slides in from 65 right and Options from 65 left. At
	/// 2.25 s the fourth button rises 10, at 2.5 s the fifth, and at 2.75 s the sixth and third
	/// together. Each one fades to alpha 1 over 0.3 s. positionFrom moves from the given offset to
	/// the current spot. The seventh argument is not animated.
	/// </summary>
	IEnumerator moveButtons(UIObject btn1, UIObject btn2, UIObject btn3, UIObject btn4, UIObject btn5, UIObject btn6, UIObject btn7)
	{
		yield return new WaitForSeconds(1.5f);
		UIAnimation ani1 = btn1.positionFrom(0.3f, new Vector3(btn1.position.x+65f, btn1.position.y, btn1.position.z), Easing.Linear.easeIn);
		UIAnimation alpha1 = btn1.alphaTo(0.3f, 1, Easing.Linear.easeIn);
		UIAnimation ani2 = btn2.positionFrom(0.3f, new Vector3(btn2.position.x-65f, btn2.position.y, btn2.position.z), Easing.Linear.easeIn);
		UIAnimation alpha2 = btn2.alphaTo(0.3f, 1, Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.75f);
		UIAnimation ani4 = btn4.positionFrom(0.3f, new Vector3(btn4.position.x, btn4.position.y-10f, btn4.position.z), Easing.Linear.easeIn);
		UIAnimation alpha4 = btn4.alphaTo(0.3f, 1, Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.25f);
		UIAnimation ani5 = btn5.positionFrom(0.3f, new Vector3(btn5.position.x, btn5.position.y-10f, btn5.position.z), Easing.Linear.easeIn);
		UIAnimation alpha5 = btn5.alphaTo(0.3f, 1, Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.25f);
		UIAnimation ani6 = btn6.positionFrom(0.25f, new Vector3(btn6.position.x, btn6.position.y-10f, btn6.position.z), Easing.Linear.easeIn);
		UIAnimation alpha6 = btn6.alphaTo(0.3f, 1, Easing.Linear.easeIn);
		UIAnimation ani3 = btn3.positionFrom(0.25f, new Vector3(btn3.position.x, btn3.position.y-10f, btn3.position.z), Easing.Linear.easeIn);
		UIAnimation alpha3 = btn3.alphaTo(0.3f, 1, Easing.Linear.easeIn);
	}
	
	/// <summary>
	/// The icon shows and OnGUI starts raising the overlay. After fadeTime (1 s), when the overlay
	/// is fully black, the map scene loads.
	/// </summary>
	IEnumerator FadeOut() 
	{
		fadeOut = true;
		showLoadIcon = true;
		yield return new WaitForSeconds(fadeTime);
		FlurryAndroid.logEvent("OPEN_MAP");
		Application.LoadLevel("MenuMap");
	}
	
	/// <summary>
	/// Stops the billing service and ends the analytics session when the app quits.
	/// </summary>
	void OnApplicationQuit() {
		IABAndroid.stopBillingService();
		FlurryAndroid.logEvent("APP_QUIT");
		FlurryAndroid.onEndSession();
	}
	
	/// <summary>
	/// Logs the pause and ends the analytics session.
	/// </summary>
	void OnApplicationPause() {
		FlurryAndroid.logEvent("APP_PAUSE");
		FlurryAndroid.onEndSession();
	}
	
	void OnGUI()
	{
		// Fade in
		if (fadeIn)
		{
			if (alphaFadeValue > 0)
			{
				// With fadeTime 1 and a 0.016 s frame, each call lowers alpha by 0.016, so the
				// overlay clears in about a second. Clamp01 keeps it from going below 0.
				alphaFadeValue = Mathf.Clamp01(alphaFadeValue - Time.deltaTime / fadeTime);
			}
			else
			{
				// fadeIn clears only on the call after alpha has reached 0, so the overlay is
				// drawn once more at alpha 0.
				fadeIn = false;
			}
		}
		// Fade out
		if (fadeOut)
		{
			alphaFadeValue = Mathf.Clamp01(alphaFadeValue + Time.deltaTime / fadeTime);
		}
		// Draw the fade out/in
		if (fadeIn || (fadeOut && alphaFadeValue != 0))
		{
			// RGB and alpha are all set to alphaFadeValue, which tints the black texture by that
			// amount.
			GUI.color = new Color(alphaFadeValue,alphaFadeValue,alphaFadeValue,alphaFadeValue);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blackTexture);
		}
		
		if (showLoadIcon)
		{
			// If the fade branch ran in this call, the GUI.color set there also tints the icon.
			GUI.DrawTexture(loadIconRect, loadIcon, ScaleMode.StretchToFill, true, 0.677f);
		}
	}
	
}
