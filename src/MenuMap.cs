/*
 * Drives the world-selection map screen: a swipeable row of world background maps, level buttons
 * placed over the current map, a popup with a level's saved best time, coins, recipes and stars,
 * and an in-app purchase that unlocks world 2. Awake reads saved settings and the last selected
 * world, and Start builds every sprite and button hidden, then reveals either the level buttons or
 * the buy button. Changing world slides the map sprites and, once the slide ends, updates
 * currentWorld, recomputes levelsUnlocked and shows the buttons again. Progress is read from
 * PlayerPrefs keys of the form "world-level_time", "_coins" and "_recipeN". Leaving the screen
 * always unhooks every handler first and then runs a timed fade coroutine that OnGUI draws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuMap : MonoBehaviour {
	
	/// <summary>
	/// When set, every level counts as unlocked, and the buy button unlocks world 2 directly
	/// without a purchase.
	/// </summary>
	public bool DebugLevelsUnlocked;
	
	//toolkits
	public UIToolkit textToolkit;
	public UIToolkit hudToolkit;
	public UIToolkit guiToolkit;
	
	//ui buttons
	UIButton[] levelBtns = new UIButton[10];
	UIButton btnBack;
	UIButton btnPlay;
	UIButton btnLeft;
	UIButton btnRight;
	UIButton btnLevelLock;
	UIButton btnClose;
	UIButton emptyBtn;
	
	/// <summary>
	/// Each row is a pair of screen fractions passed to positionFromTopLeft for the level button
	/// with that index; rows of zeros belong to buttons the world never shows.
	/// </summary>
	float[,] world1LevelBtnPositions = new float[,]{{0.63f, 0.16f}, {0.62f, 0.28f}, {0.61f, 0.4f}, {0.61f, 0.51f}, {0.62f, 0.63f},
					 {0.63f, 0.75f}, {0.00f, 0.00f}, {0.00f, 0.00f}, {0.00f, 0.00f}, {0.00f, 0.00f}};
						
	float[,] world2LevelBtnPositions = new float[,]{{0.600f, 0.12f}, {0.650f, 0.25f}, {0.640f, 0.37f}, {0.630f, 0.47f}, {0.640f, 0.57f},
						 {0.500f, 0.65f}, {0.45f, 0.8f}, {0.68f, 0.84f}, {0.00f, 0.00f}, {0.00f, 0.00f}};
	
	//world management
	int firstWorld = 1;
	int currentWorld = 1;
	int maxWorlds;
	LevelData levels;
	
	//fading
	float alphaFadeValue = 1.0f;
	float fadeTime = 1.5f;
	
	//level management
	bool[] levelsUnlocked = new bool[10] ;
	int selectedLevel;
	//sounds
	float settingsVolumeMusic = 0.5f;
	float settingsVolumeSound = 0.5f;
	
	/// <summary>
	/// levelMenuOpen is true while the level popup is open or still fading out; mapStillMoving is
	/// true during a map slide, and swipes and arrows are ignored while it is set.
	/// </summary>
	bool levelMenuOpen = false; 
	bool mapStillMoving = false;
	
	/// <summary>
	/// Fixed screen positions for the three map slots, set once in initMaps; the side slots lie one
	/// screen width left and right of the centre.
	/// </summary>
	Vector3 bgPositionLeft;
	Vector3 bgPositionCenter;
	Vector3 bgPositionRight;
	
	/// <summary>
	/// Map sprites for the previous, current and next world; bgMapLeft exists only when
	/// currentWorld &gt; firstWorld, and bgMapRight only when currentWorld &lt; maxWorlds.
	/// </summary>
	UISprite bgMapLeft;
	UISprite bgMapCenter;
	UISprite bgMapRight;
	
	UISprite bgBlack;
	
	UIText textFont;

	UITextInstance textLevelName;
	UITextInstance textTimeTitle;
	UITextInstance textRecipesTitle;
	UITextInstance textCoinsTitle;
	UITextInstance textTime;
	UITextInstance textTimeTarget;
	UITextInstance textCoins;

	UISprite star1on;
	UISprite star2on;
	UISprite star3on;
	
	UISprite recipe1on;
	UISprite recipe2on;
	UISprite recipe3on;

	//billing stuff
	UISprite animatedLoadingSprite;
	UISprite errorSprite;
	/// <summary>
	/// Set by the billing-supported event; WorldLockClick starts a purchase only when it is true.
	/// </summary>
	bool canBuy = false;

	//layouts
	UIBackgroundLayout layoutLevel;

	//depth
	int mapDepth = 30;
	int mapButtonsDepth = 25;
	int mapBlackDepth = 20;
	int mapBgPlaneDepth = 15;
	int popupContentDepth = 1;
	int popupButtonsDepth = 1;

	//color
	public Color titleColor;
	public Color textColor;
	public Color targetColor;
	
	/// <summary>
	/// Map scale chosen in initMaps and MoveMaps by Screen.width: 800–959 uses the first value,
	/// 960–1279 the second, 1280 and up the third; narrower screens keep the sprite's default
	/// scale.
	/// </summary>
	public float mapScale800x600 = 0.782f;
	public float mapScale960x640 = 0.9f;
	public float mapScale1280x800 = 1.2f;
	
	private bool showLoadIcon;
	private bool fadeIn;
	private bool fadeOut;
	public Texture loadIcon;
	public Texture blackTexture;
	private Rect loadIconRect;
	
	public AudioClip soundClick;
	public AudioClip soundSlide;
	public AudioClip soundCancel;
	
	/// <summary>
	/// Awake runs before Start, so maxWorlds and the unlock flags are ready when Start decides
	/// which arrows and buttons to show.
	/// </summary>
	private void Awake () {
		
		PlayerPrefs.Flush();
		
		levels = gameObject.GetComponent<LevelData>();
		
		if(PlayerPrefs.HasKey("settingsVolumeMusic"))
			settingsVolumeMusic = PlayerPrefs.GetFloat("settingsVolumeMusic");
		
		if(PlayerPrefs.HasKey("settingsVolumeSound"))
			settingsVolumeSound = PlayerPrefs.GetFloat("settingsVolumeSound");
		
		// Reopens the map on the world the player last moved to, which MoveMaps saves under the
		// same key.
		if(PlayerPrefs.HasKey("selectedWorld"))
			currentWorld = PlayerPrefs.GetInt("selectedWorld");
		
		setLevelUnlocks();
		
		maxWorlds = levels.maxWorlds;
		
		// Needs a scene object named TitleMusic with an audio source; the music volume comes from
		// the saved setting, or 0.5 if none is saved.
		GameObject music = GameObject.Find("TitleMusic");
		music.audio.volume = settingsVolumeMusic;
	}
	
	/// <summary>
	/// Order matters: initMaps sets the map slot positions before any slide can happen, and
	/// layoutLevel must exist before initLevelDetails adds children to it and before the Close and
	/// Play buttons are placed from its size.
	/// </summary>
	private void Start () {
		//initialise billing
		IABAndroidManager.billingSupportedEvent += OnbillingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent += OnpurchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent += OnpurchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += OnpurchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent += OnpurchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += OnpurchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += OntransactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += OntransactionRestoreFailedEvent;
			
		IABAndroid.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		
		fadeIn = true;
		textFont = new UIText(textToolkit, "bradybunch", "bradybunch.png");
		// A 177 by 110 rectangle centred on the screen (half sizes 88.5 and 55), used by OnGUI for
		// the loading icon.
		loadIconRect = new Rect(Screen.width * 0.5f -88.5f, Screen.height * 0.5f - 55.0f, 177, 110);
		
		initMaps();
		
		// The swipe area covers the whole screen, so swipes are detected anywhere and then
		// filtered in detectedSwipe.
		UISwipeDetector mapSwipeDetector = UISwipeDetector.create(new Rect(0, 0, Screen.width, Screen.height), 1);
		mapSwipeDetector.onSwipe += detectedSwipe;
		
		//level buttons
		for(int i = 0; i < levelBtns.Length; ++i) {
			// All ten buttons start hidden and disabled; hideLevelButtons(false) later reveals and
			// positions the ones the current world uses.
			levelBtns[i] = UIButton.create(guiToolkit, "level_" + (i+1) + "_open.png", "level_" + (i+1) + "_down.png", 0, 0, mapButtonsDepth);
			levelBtns[i].highlightedTouchOffsets = new UIEdgeOffsets(20);
			levelBtns[i].zIndex = mapButtonsDepth;
			// UIValue is 1-based: for button index 2 it is 3, which levelButtonHandler reads back
			// as levelsUnlocked[2] and selectedLevel 3.
			levelBtns[i].UIValue = 1 + i;
			levelBtns[i].onTouchUpInside += levelButtonHandler;
			levelBtns[i].hidden = true;
			levelBtns[i].disabled = true;
		}
		
		btnBack = UIButton.create(guiToolkit, "btn_back_up.png", "btn_back_down.png",0,0, mapButtonsDepth);
		btnBack.positionFromTopLeft(0.025f, 0.025f);
		btnBack.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnBack.zIndex = mapButtonsDepth;
		btnBack.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		btnBack.onTouchUpInside += loadMainMenu;	
		
		btnLeft = UIButton.create(guiToolkit, "btn_left_up.png", "btn_left_down.png",0,0, mapButtonsDepth);
		btnLeft.positionFromTopLeft(0, 0.025f);
		btnLeft.positionCenterY();
		btnLeft.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnLeft.zIndex = mapButtonsDepth;
		btnLeft.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		btnLeft.onTouchUpInside += MapsToLeft;
		
		btnRight = UIButton.create(guiToolkit, "btn_right_up.png", "btn_right_down.png",0,0, mapButtonsDepth);
		btnRight.positionFromTopRight(0, 0.025f);
		btnRight.positionCenterY();
		btnRight.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnRight.zIndex = mapButtonsDepth;
		btnRight.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		btnRight.onTouchUpInside += MapsToRight;
		
		// The arrows are hidden at the ends of the world range; MoveMaps repeats this check after
		// every slide.
		if(currentWorld == firstWorld){									//first world
			btnLeft.hidden = true;
		}else{
			btnLeft.hidden = false;
		}
		if(currentWorld == maxWorlds){									//last world
			btnRight.hidden = true;
		}else{
			btnRight.hidden = false;
		}
		
		btnLevelLock = UIButton.create(guiToolkit, "buy_world.png", "buy_world.png", 0, 0, mapButtonsDepth);
		btnLevelLock.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnLevelLock.positionCenter();
		btnLevelLock.zIndex = mapButtonsDepth;
		btnLevelLock.hidden = true;
		btnLevelLock.disabled = true;
		btnLevelLock.onTouchUpInside += WorldLockClick;
		
		// Drawn while a purchase is pending, sitting two steps past the button depth; the error
		// label sits two steps on the other side.
		animatedLoadingSprite = guiToolkit.addSprite("loading_label_000.png", 0, 0, mapButtonsDepth + 2);
		animatedLoadingSprite.addSpriteAnimation("anim", 0.15f, "loading_label_000.png", 
			"loading_label_001.png", "loading_label_002.png", "loading_label_003.png");
		animatedLoadingSprite.positionCenter();
		animatedLoadingSprite.zIndex = mapButtonsDepth + 2;
		animatedLoadingSprite.hidden = true;
		
		errorSprite = guiToolkit.addSprite("PurchaseErrorLabel.png", 0, 0, mapButtonsDepth - 2);
		errorSprite.positionCenter();
		errorSprite.zIndex = mapButtonsDepth - 2;
		errorSprite.hidden = true;
		
		//popup
		bgBlack = guiToolkit.addSprite("bg_blackfade.png", 0, 0, mapBlackDepth);
		bgBlack.centerize();
		// Scaled by 100 so the fade sprite covers the whole screen behind the popup.
		bgBlack.localScale = new Vector3(100.0f, 100.0f, 1.0f);
		bgBlack.positionCenter();
		bgBlack.zIndex = mapBlackDepth;
		
		layoutLevel = new UIBackgroundLayout(guiToolkit, "bg_plate.png");
		layoutLevel.positionCenter();
		layoutLevel.zIndex = mapBgPlaneDepth;
		
		initLevelDetails();
		
		btnClose = UIButton.create(guiToolkit, "btn_close_up.png", "btn_close_down.png", 0, 0, popupButtonsDepth);
		btnClose.centerize();
		// The Close button is placed from the plate's position and size: x is the plate centre
		// plus half the plate width plus half the button width, y is one plate height below the
		// plate's top plus half the button height.
		btnClose.position = new Vector3(layoutLevel.position.x + layoutLevel.width * 0.5f + btnClose.width * 0.5f,
			layoutLevel.position.y - layoutLevel.height + btnClose.height * 0.5f, layoutLevel.position.z);
		btnClose.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnClose.onTouchUpInside += closeMenu;
		btnClose.zIndex = popupButtonsDepth;
		
		btnPlay = UIButton.create(guiToolkit, "btn_play_up.png", "btn_play_down.png", 0, 0, popupButtonsDepth);
		btnPlay.centerize();
		// The Play button uses the same y as Close, but x is set half a button width inside the
		// plate's centre-right point, so it sits just to the left of Close.
		btnPlay.position = new Vector3(layoutLevel.position.x + layoutLevel.width * 0.5f - btnPlay.width * 0.5f,
			layoutLevel.position.y - layoutLevel.height + btnPlay.height * 0.5f, layoutLevel.position.z);
		btnPlay.highlightedTouchOffsets = new UIEdgeOffsets(20);
		btnPlay.onTouchUpInside += StartGame;
		btnPlay.zIndex = popupButtonsDepth;
		
		btnClose.disabled = true;
		btnClose.hidden = true;
		btnPlay.disabled = true;
		btnPlay.hidden = true;
		
		bgBlack.hidden = true;
		
		// The gamestart flag asks for purchases to be restored; OntransactionsRestoredEvent clears
		// it, so the restore runs only until one succeeds.
		if(PlayerPrefs.HasKey("gamestart")){
			if(PlayerPrefs.GetBool("gamestart")){
				IABAndroid.restoreTransactions();
			}
		}
		
		if(levels.isWorldUnlocked(currentWorld))
			hideLevelButtons(false);
		else
			createLockSymbol();
	}
	
	/// <summary>
	/// A left swipe moves to the next world and a right swipe to the previous one, only while no
	/// popup is open and no slide is running.
	/// </summary>
	void detectedSwipe(UISwipeDetector sender, SwipeDirection direction){
		if(!levelMenuOpen && direction == SwipeDirection.Left && currentWorld < maxWorlds && !mapStillMoving){
			audio.PlayOneShot(soundSlide, settingsVolumeSound);
			changeMap(currentWorld+1);
			FlurryAndroid.logEvent("SWIPE_TO_RIGHT");
		}else if(!levelMenuOpen && direction == SwipeDirection.Right && currentWorld > firstWorld && !mapStillMoving){
			audio.PlayOneShot(soundSlide, settingsVolumeSound);
			changeMap(currentWorld-1);
			FlurryAndroid.logEvent("SWIPE_TO_LEFT");
		}
	}
	
	/// <summary>
	/// The click and slide sounds play even when the move is refused at the first world or during a
	/// slide.
	/// </summary>
	void MapsToLeft(UIButton sender){
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		audio.PlayOneShot(soundSlide, settingsVolumeSound);
		if(currentWorld > firstWorld && !mapStillMoving){
			int newWorld = currentWorld - 1;
			changeMap(newWorld);
		}
		FlurryAndroid.logEvent("MAPS_TO_LEFT");
	}
	void MapsToRight(UIButton sender){
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		audio.PlayOneShot(soundSlide, settingsVolumeSound);
		if(currentWorld < maxWorlds && !mapStillMoving){
			int newWorld = currentWorld + 1;
			changeMap(newWorld);
		}
		FlurryAndroid.logEvent("MAPS_TO_RIGHT");
	}
		
	/// <summary>
	/// The Escape key closes the popup if one is open, otherwise it leaves for the main menu;
	/// emptyBtn is never assigned, and these handlers do not read their sender.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(levelMenuOpen)
				closeMenu(emptyBtn);
			else
			    loadMainMenu(emptyBtn);
		}
	}
	
	/// <summary>
	/// Builds the centre map for currentWorld and, where they exist, its neighbours, placed one
	/// screen width off to each side so a slide only has to move them by one width.
	/// </summary>
	private void initMaps(){
		string mapName = "bg_map" + currentWorld + ".png";
		bgMapCenter = guiToolkit.addSprite(mapName, 0, 0, mapDepth);
		bgMapCenter.centerize();
		bgMapCenter.positionFromTopLeft(0.5f, 0.5f);
		
		if(Screen.width >= 800 && Screen.width < 960 ){ //800x600
			bgMapCenter.localScale = new Vector3(mapScale800x600, mapScale800x600,1.0f);
		}else if(Screen.width >= 960 && Screen.width < 1280 ){ //960x640
		    bgMapCenter.localScale = new Vector3(mapScale960x640, mapScale960x640,1.0f);
		}else if(Screen.width >= 1280){ //1280x800
			bgMapCenter.localScale = new Vector3(mapScale1280x800, mapScale1280x800,1.0f);
		}
		bgMapCenter.zIndex = mapDepth;
		


		bgPositionCenter = bgMapCenter.position;
		
		//calculate Left and right background position
		bgPositionLeft = new Vector3(bgPositionCenter.x-Screen.width, bgPositionCenter.y, bgPositionCenter.z);
		bgPositionRight = new Vector3(bgPositionCenter.x+Screen.width, bgPositionCenter.y, bgPositionCenter.z);
		
		// No left sprite is created on the first world and no right sprite on the last; changeMap
		// and MoveMaps depend on this when they destroy or move the side sprites.
		if(currentWorld > firstWorld){
			mapName = "bg_map" + (currentWorld-1) + ".png";
			bgMapLeft = guiToolkit.addSprite(mapName, 0, 0, mapDepth);
			bgMapLeft.centerize();
			bgMapLeft.zIndex = mapDepth;
			if(Screen.width >= 800 && Screen.width < 960 ){ //800x600
				bgMapLeft.localScale = new Vector3(mapScale800x600, mapScale800x600,1.0f);
			}else if(Screen.width >= 960 && Screen.width < 1280 ){ //960x640
			    bgMapLeft.localScale = new Vector3(mapScale960x640, mapScale960x640,1.0f);
			}else if(Screen.width >= 1280){ //1280x800
				bgMapLeft.localScale = new Vector3(mapScale1280x800, mapScale1280x800,1.0f);
			}
			bgMapLeft.position = bgPositionLeft;
		}
			
		if(currentWorld < maxWorlds){
			mapName = "bg_map" + (currentWorld+1) + ".png";
			bgMapRight = guiToolkit.addSprite(mapName, 0, 0, mapDepth);
			bgMapRight.centerize();
			bgMapRight.zIndex = mapDepth;
			
			if(Screen.width >= 800 && Screen.width < 960 ){ //800x600
				bgMapRight.localScale = new Vector3(mapScale800x600, mapScale800x600,1.0f);
			}else if(Screen.width >= 960 && Screen.width < 1280 ){ //960x640
			    bgMapRight.localScale = new Vector3(mapScale960x640, mapScale960x640,1.0f);
			}else if(Screen.width >= 1280){ //1280x800
				bgMapRight.localScale = new Vector3(mapScale1280x800, mapScale1280x800,1.0f);
			}
			bgMapRight.position = bgPositionRight;
		}
	}
	
	/// <summary>
	/// Shows and enables the buy-world button, which stands in for the level buttons on a locked
	/// world.
	/// </summary>
	private void createLockSymbol(){
		btnLevelLock.hidden = false;
		btnLevelLock.disabled = false;
	}
	void OnbillingSupportedEvent( bool isSupported ){
		if(isSupported){
			canBuy = true;
		}else{
			canBuy = false;
		}
	}
	void OntransactionsRestoredEvent(){
		PlayerPrefs.SetBool("gamestart", false);
	}
	void OntransactionRestoreFailedEvent(string error){
	}
	/// <summary>
	/// The product id is compared in both upper and lower case; unlockWorld(2) returns whether the
	/// unlock took, and only then are the level buttons revealed and the preferences flushed,
	/// otherwise the buy button and error label return.
	/// </summary>
	void OnpurchaseSucceededEvent( string productId ){
		if(productId == "CHEEZIA_W2" || productId == "cheezia_w2"){
			bool proceed = levels.unlockWorld(2);
			if(proceed){
				FlurryAndroid.logEvent("PURCHASE_OK");
				
				setLevelUnlocks();
				
				btnLevelLock.hidden = true;
				btnLevelLock.disabled = true;
				hideLevelButtons(false);
				animatedLoadingSprite.hidden = true;
				errorSprite.hidden = true;
				
				PlayerPrefs.Flush();
			}else{
				btnLevelLock.disabled = false;
				btnLevelLock.hidden = false;
				animatedLoadingSprite.hidden = true;
				errorSprite.hidden = false;
			}
		}
	}
	void OnpurchaseSignatureVerifiedEvent( string signedData, string signature ){
	}
	/// <summary>
	/// A cancelled purchase removes the saved w2 key, recomputes the unlocks, hides the level
	/// buttons and shows the buy button again; the refund handler below does the same.
	/// </summary>
	public void OnpurchaseCancelledEvent( string productId ){
		if(productId == "CHEEZIA_W2" || productId == "cheezia_w2"){
			if(PlayerPrefs.HasKey("w2")){
				PlayerPrefs.DeleteKey("w2");
				PlayerPrefs.Flush();
			}
			setLevelUnlocks();
			hideLevelButtons(true);
			btnLevelLock.disabled = false;
			btnLevelLock.hidden = false;
			animatedLoadingSprite.hidden = true;
			errorSprite.hidden = true;
			
			FlurryAndroid.logEvent("PURCHASE_CANCELLED");
		}
	}
	public void OnpurchaseRefundedEvent( string productId ){
		if(productId == "CHEEZIA_W2" || productId == "cheezia_w2"){
			if(PlayerPrefs.HasKey("w2")){
				PlayerPrefs.DeleteKey("w2");
				PlayerPrefs.Flush();
			}
			setLevelUnlocks();
			hideLevelButtons(true);
			btnLevelLock.disabled = false;
			btnLevelLock.hidden = false;
			animatedLoadingSprite.hidden = true;
			errorSprite.hidden = true;
			
			FlurryAndroid.logEvent("PURCHASE_REFUND");
		}
	}
	/// <summary>
	/// Runs for any product id: it restores the buy button and shows the error label.
	/// </summary>
	void OnpurchaseFailedEvent( string productId ){
		btnLevelLock.disabled = false;
		btnLevelLock.hidden = false;
		animatedLoadingSprite.hidden = true;
		errorSprite.hidden = false;
		
		FlurryAndroid.logEvent("PURCHASE_ERROR");
	}
	/// <summary>
	/// Outside debug mode, the buy button is hidden and the looping loading animation is shown
	/// before the purchase request; the billing events later hide the animation again.
	/// </summary>
	void WorldLockClick(UIButton sender){
		FlurryAndroid.logEvent("BUY_WORLD");
		if(DebugLevelsUnlocked){
			
			setLevelUnlocks();
			
			btnLevelLock.hidden = true;
			btnLevelLock.disabled = true;
			hideLevelButtons(false);
			
			levels.unlockWorld(2);
			
		}else if(!levelMenuOpen) {
			errorSprite.hidden = true;
			btnLevelLock.disabled = true;
			btnLevelLock.hidden = true;
			animatedLoadingSprite.hidden = false;
			animatedLoadingSprite.playSpriteAnimation("anim", 999);
			if(canBuy){
				FlurryAndroid.logEvent("CAN_BUY");
				IABAndroid.purchaseProduct("cheezia_w2"); 
			}else{
				FlurryAndroid.logEvent("CAN_NOT_BUY");
			}
		}
	}
	
	/// <summary>
	/// true hides all ten buttons. false shows and positions the buttons of currentWorld: world 1
	/// (and any world other than 2) uses 6 buttons with level 1 always open, and world 2 uses 8
	/// buttons that are each gated by levelsUnlocked.
	/// </summary>
	private void hideLevelButtons(bool state){
		if(state == true){
			for(int i = 0; i < levelBtns.Length; ++i) {
				levelBtns[i].hidden = true;
			}
		}else{
			switch(currentWorld) {
	            case 1:
	            default:
						//level #1
						levelBtns[0].setSpriteImage("level_1_open.png");
						levelBtns[0].disabled = false;
						levelBtns[0].positionFromTopLeft(world1LevelBtnPositions[0,0], world1LevelBtnPositions[0,1]);
					    levelBtns[0].hidden = false;
					
						// Buttons i = 1..5 take the open image and are enabled only if
						// levelsUnlocked[i] is set; otherwise they are shown disabled with the
						// closed image.
						for(int i = 1; i < 6; ++i) {
							if(levelsUnlocked[i])
							{
								levelBtns[i].disabled = false;
								levelBtns[i].setSpriteImage("level_" + (i+1) + "_open.png");
							}else{
								levelBtns[i].disabled = true;
								levelBtns[i].setSpriteImage("level_" + (i+1) + "_closed.png");
							}
							levelBtns[i].positionFromTopLeft(world1LevelBtnPositions[i,0], world1LevelBtnPositions[i,1]);
					        levelBtns[i].hidden = false;
						}
					break;
				case 2:
						for(int i = 0; i < 8; ++i) {
							if(levelsUnlocked[i])
							{
								levelBtns[i].disabled = false;
								levelBtns[i].setSpriteImage("level_" + (i+1) + "_open.png");
							}else{
								levelBtns[i].disabled = true;
								levelBtns[i].setSpriteImage("level_" + (i+1) + "_closed.png");
							}
							levelBtns[i].positionFromTopLeft(world2LevelBtnPositions[i,0], world2LevelBtnPositions[i,1]);
					        levelBtns[i].hidden = false;
						}
					break;
			}
		}
	}
	
	/// <summary>
	/// Creates the popup texts and icons once and lays them out inside layoutLevel; the placeholder
	/// strings give each text a size to lay out from, and showMenu later replaces the strings and
	/// re-centres the texts.
	/// </summary>
	void initLevelDetails(){
		textLevelName = textFont.addTextInstance("testtesttesttest",0.0f,0.0f, 1.0f, popupContentDepth);
		textLevelName.depth = popupContentDepth;
		
		textRecipesTitle = textFont.addTextInstance("Recipes",0.0f,0.0f, 0.66f, popupContentDepth);
		textRecipesTitle.setColorForAllLetters(titleColor);
		textRecipesTitle.depth = popupContentDepth;
		
		recipe1on = hudToolkit.addSprite("RecipeIcon.png", 0, 0, popupContentDepth);
		recipe1on.zIndex = popupContentDepth;
		
		recipe2on = hudToolkit.addSprite("RecipeIcon.png", 0, 0, popupContentDepth);
		recipe2on.zIndex = popupContentDepth;
		
		recipe3on = hudToolkit.addSprite("RecipeIcon.png", 0, 0, popupContentDepth);
		recipe3on.zIndex = popupContentDepth;
		
		textTimeTitle = textFont.addTextInstance("Time",0.0f,0.0f, 0.66f, popupContentDepth);
		textTimeTitle.setColorForAllLetters(titleColor);
		textTimeTitle.depth = popupContentDepth;
		
		textTime = textFont.addTextInstance("0:00",0.0f,0.0f, 0.75f, popupContentDepth);
		textTime.setColorForAllLetters(textColor);
		textTime.depth = popupContentDepth;
		
		textTimeTarget = textFont.addTextInstance("(0:00)",0.0f,0.0f, 0.5f, popupContentDepth);
		textTimeTarget.setColorForAllLetters(targetColor);
		textTimeTarget.depth = popupContentDepth;
		
		textCoinsTitle = textFont.addTextInstance("Coins",0.0f,0.0f, 0.66f, popupContentDepth);
		textCoinsTitle.setColorForAllLetters(titleColor);
		textCoinsTitle.depth = popupContentDepth;
		
		textCoins = textFont.addTextInstance("- / -",0.0f,0.0f, 0.75f, popupContentDepth);
		textCoins.setColorForAllLetters(textColor);
		textCoins.depth = popupContentDepth;
		
		star1on = hudToolkit.addSprite("StarSprite_full.png", 0, 0, popupContentDepth);
		star1on.zIndex = popupContentDepth;
		
		star2on = hudToolkit.addSprite("StarSprite_full.png", 0, 0, popupContentDepth);
		star2on.zIndex = popupContentDepth;
		
		star3on = hudToolkit.addSprite("StarSprite_full.png", 0, 0, popupContentDepth);
		star3on.zIndex = popupContentDepth;
		
		//Do layouts
		layoutLevel.beginUpdates();

		layoutLevel.addTextInstanceChild(textLevelName);
		layoutLevel.addTextInstanceChild(textRecipesTitle);
		layoutLevel.addTextInstanceChild(textTimeTitle);
		layoutLevel.addTextInstanceChild(textTime);
		layoutLevel.addTextInstanceChild(textTimeTarget);
		layoutLevel.addTextInstanceChild(textCoinsTitle);
		layoutLevel.addTextInstanceChild(textCoins);
		layoutLevel.addChild(recipe1on,recipe2on,recipe3on,star1on,star2on,star3on);
		
		//calculate positions
		textLevelName.localPosition = new Vector3(textLevelName.localPosition.x + layoutLevel.width * 0.5f - textLevelName.size.x * 0.5f,
			textLevelName.localPosition.y - (textLevelName.size.y  * 1.85f), textLevelName.position.z);
		
		textRecipesTitle.localPosition = new Vector3(textRecipesTitle.localPosition.x + layoutLevel.width * 0.5f  - textRecipesTitle.size.x * 0.5f,
			textLevelName.localPosition.y - textRecipesTitle.size.y * 1.8f, textRecipesTitle.position.z);
		
		// The time column is centred at 15% of the plate width and the coins column at 85%, both
		// on the Recipes title's row.
		textTimeTitle.localPosition = new Vector3((textTimeTitle.localPosition.x + layoutLevel.width * 0.15f) - textTimeTitle.size.x * 0.5f, textRecipesTitle.localPosition.y, 
			textTimeTitle.position.z);
		
		textTime.localPosition = new Vector3((textTimeTitle.localPosition.x)- textTime.size.x * 0.5f, textTimeTitle.localPosition.y - textTime.size.y, 
			textTime.position.z);
		
		// The target time sits 10 units to the right of the time text and is lowered by half its
		// own height.
		textTimeTarget.localPosition = new Vector3(textTime.localPosition.x + textTime.size.x + 10.0f, textTime.localPosition.y - (textTimeTarget.size.y * 0.5f), 
			textTimeTarget.position.z);
		
		textCoinsTitle.localPosition = new Vector3((layoutLevel.width * 0.85f) - textCoinsTitle.size.x * 0.5f, textRecipesTitle.localPosition.y, 
			textTimeTitle.position.z);
		
		textCoins.localPosition = new Vector3((textCoinsTitle.localPosition.x + textCoinsTitle.size.x * 0.5f)- textCoins.size.x * 0.5f, textTime.localPosition.y, 
			textCoins.position.z);
		
		// Three recipe icons in a row: recipe1on centred, recipe2on one icon width to its left,
		// recipe3on one width to its right; the stars below follow the same pattern.
		recipe1on.localPosition = new Vector3(layoutLevel.width * 0.5f - recipe1on.width * 0.5f, textRecipesTitle.localPosition.y - recipe1on.height * 0.85f,0.0f);
		recipe2on.localPosition = new Vector3(recipe1on.localPosition.x - recipe2on.width, recipe1on.localPosition.y, 0.0f);
		recipe3on.localPosition = new Vector3(recipe1on.localPosition.x + recipe3on.width, recipe1on.localPosition.y, 0.0f);
		
		star1on.localPosition = new Vector3(layoutLevel.width * 0.5f - star1on.width * 0.5f, recipe1on.localPosition.y - star1on.height * 0.65f,0.0f);
		star2on.localPosition = new Vector3(star1on.localPosition.x - star2on.width, star1on.localPosition.y, 0.0f);
		star3on.localPosition = new Vector3(star1on.localPosition.x + star3on.width, star1on.localPosition.y, 0.0f);
		
		layoutLevel.endUpdates();
		
		layoutLevel.hidden = true;
		
	}
	
	/// <summary>
	/// Ignored while a popup is open or fading out, and for locked levels, so a disabled button
	/// cannot open a popup.
	/// </summary>
	public void levelButtonHandler(UIButton sender){
		if(!levelMenuOpen && levelsUnlocked[sender.UIValue-1]){
			levelMenuOpen = true;
			selectedLevel = sender.UIValue;
			openMenu(sender);
		}
	}
	
	private void setUnlockValues(bool b){
		for(int i = 0; i < levelsUnlocked.Length; ++i){
			levelsUnlocked[i] = b;
		}
	}
	
	/// <summary>
	/// Clears every flag, then sets them from the mode. Debug mode, or a world above 1 that is not
	/// unlocked, sets all flags true; a locked world shows the buy button instead of level buttons
	/// anyway. Otherwise level 1 is open on world 1, or when the last level of the previous world
	/// has a saved time; for example with 6 levels, key "1-6_time" opens level 1 of world 2. Index
	/// i (level i+1) is open when level i of this world has a saved time, so "2-3_time" opens level
	/// 4.
	/// </summary>
	private void setLevelUnlocks(){
		setUnlockValues(false);
		if(DebugLevelsUnlocked){
			setUnlockValues(true);
		}else if(currentWorld > 1 && !levels.isWorldUnlocked(currentWorld)){
			setUnlockValues(true);
		}else{
			if(currentWorld == 1 || (currentWorld > 1 && PlayerPrefs.HasKey((currentWorld-1)+"-"+levels.getLevelCount(currentWorld-1)+"_time"))){
				levelsUnlocked[0] = true;
			}
			for(int i = 1; i < levelsUnlocked.Length; ++i){
				if(PlayerPrefs.HasKey(currentWorld+"-"+i+"_time")){
					levelsUnlocked[i] = true;
				}
			}	
		}
	}
	
	/// <summary>
	/// Hides the arrows, level buttons, buy button and error label for the slide, then destroys the
	/// side sprite moving away from view. Going to a lower world removes the right map, going
	/// higher removes the left one; each destroy is guarded because that sprite exists only if
	/// there is a world on that side.
	/// </summary>
	private void changeMap(int map){
		mapStillMoving = true;
		btnRight.hidden = true;
		btnLeft.hidden = true;
		hideLevelButtons(true);
		btnLevelLock.hidden = true;
		errorSprite.hidden = true;
		btnLevelLock.disabled = true;
		if(map < currentWorld){
			//right-to-left-swipe -> right
			if(currentWorld < maxWorlds){
				bgMapRight.destroy();
			}
			MoveMaps("right",map);
		}else{
			//left-to-right-swipe -> left
			if(currentWorld > firstWorld){
				bgMapLeft.destroy();
			}
			MoveMaps("left",map);
		}
		
	}
	//Buttons ///////////////////////////////////
	public void openMenu(UIButton sender){
		FlurryAndroid.logEvent("OPEN_MENU");
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		bgBlack.hidden = false;
		btnLeft.disabled = true;
		btnRight.disabled = true;
		btnBack.disabled = true;
		hideLevelButtons(true);
		showMenu();
	}
	
	/// <summary>
	/// Handlers are removed first so no tap can act during the fade; the FadeOut coroutine then
	/// loads the selected level.
	/// </summary>
	public void StartGame(UIButton sender){
		DisableAllButtons();
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		StartCoroutine("FadeOut");
	}
	
	/// <summary>
	/// Hides the popup at once and brings the level buttons back; the arrows, back button and
	/// levelMenuOpen are restored only after the fade in hideMenu ends.
	/// </summary>
	public void closeMenu(UIButton sender){
		FlurryAndroid.logEvent("CLOSE_MENU");
		audio.PlayOneShot(soundCancel, settingsVolumeSound);
		textLevelName.hidden = true;
		btnClose.disabled = true;
		btnClose.hidden = true;
		btnPlay.hidden = true;
		layoutLevel.hidden = true;
		
		hideLevelButtons(false);
		hideMenu();
	}
	
	//Animation /////////////////////////////////
	private void showMenu(){
		// Fades the black layer to alpha 0.75 over 0.25 seconds; the popup content is filled and
		// shown only when the fade ends.
		UIAnimation showBlack = bgBlack.alphaTo(0.25f, 0.75f, Easing.Linear.easeIn);
		showBlack.onComplete = delegate(){
			layoutLevel.hidden = false;
			btnClose.hidden = false;
			btnPlay.hidden = false;
			btnClose.disabled = false;
			btnPlay.disabled = false;
			
			showHideText(false);
			recipe1on.hidden = true;
			recipe2on.hidden = true;
			recipe3on.hidden = true;
			star1on.hidden = true;
			star2on.hidden = true;
			star3on.hidden = true;
			
			// selectedLevel is 1-based and is used both for LevelData and for the save keys, e.g.
			// world 2 level 3 reads "2-3_time".
			Level currentLevel = levels.getLevel(currentWorld, selectedLevel);
			
			textLevelName.text = currentLevel.name;
			textLevelName.localPosition = new Vector3(layoutLevel.width * 0.5f - textLevelName.size.x * 0.5f,
				textLevelName.localPosition.y, textLevelName.position.z);
			
			string saveNameTime = currentWorld + "-" + selectedLevel + "_time";
			string saveNameCoins = currentWorld + "-" + selectedLevel + "_coins";
			string saveNameRecipe1 = currentWorld + "-" + selectedLevel + "_recipe1";
			string saveNameRecipe2 = currentWorld + "-" + selectedLevel + "_recipe2";
			string saveNameRecipe3 = currentWorld + "-" + selectedLevel + "_recipe3";
			
			int levelTime = 0;
			int levelCoins = 0;
			bool levelRecipe1 = false;
			bool levelRecipe2 = false;
			bool levelRecipe3 = false;
			
			if(PlayerPrefs.HasKey(saveNameTime)){
				levelTime = PlayerPrefs.GetInt(saveNameTime);
			}
			if(PlayerPrefs.HasKey(saveNameCoins)){
				levelCoins = PlayerPrefs.GetInt(saveNameCoins);
			}
			if(PlayerPrefs.HasKey(saveNameRecipe1)){
				levelRecipe1 = PlayerPrefs.GetBool(saveNameRecipe1);
			}
			if(PlayerPrefs.HasKey(saveNameRecipe2)){
				levelRecipe2 = PlayerPrefs.GetBool(saveNameRecipe2);
			}
			if(PlayerPrefs.HasKey(saveNameRecipe3)){
				levelRecipe3 = PlayerPrefs.GetBool(saveNameRecipe3);
			}
			
			// Seconds become m:ss: a saved 125 gives 125/60 = 2 and 125%60 = 5, padded to "2:05";
			// 0 or no saved value shows "-".
			string textLevelTime = "";
			if(levelTime > 0){
				textLevelTime = levelTime/60+":";
				int timeLeft = levelTime%60;
				if(timeLeft < 10){
					textLevelTime += "0"+timeLeft;
				}else{
					textLevelTime += timeLeft;
				}
			}else{
				textLevelTime = "-";
			}
			
			textTime.text = textLevelTime;
			// The text is re-centred under the Time title because its width changes with the new
			// string.
			textTime.localPosition = new Vector3(textTimeTitle.localPosition.x - textTime.size.x * 0.5f,
				textTime.localPosition.y, textTime.position.z);
			
			textCoins.text = levelCoins+" / "+currentLevel.coins;
			textCoins.localPosition = new Vector3(textCoinsTitle.localPosition.x + textCoinsTitle.size.x * 0.5f - textCoins.size.x * 0.5f,
				textTime.localPosition.y, textCoins.position.z);
			
			
			// The target time uses the same m:ss format without the "-" case: a target of 90 shows
			// "(1:30)".
			string textLevelTimeTarget = currentLevel.targetTime/60+":";
			int targetTimeLeft = currentLevel.targetTime%60;
			if(targetTimeLeft < 10){
				textLevelTimeTarget += "0"+targetTimeLeft;
			}else{
				textLevelTimeTarget += targetTimeLeft;
			}
			
			textTimeTarget.text = "("+textLevelTimeTarget+")";
			textTimeTarget.localPosition = new Vector3(textTimeTarget.localPosition.x, textTimeTarget.localPosition.y, 
				textTimeTarget.position.z);
			
			star1on.hidden = recipe3on.hidden = recipe2on.hidden = recipe1on.hidden = star3on.hidden = star2on.hidden = false;
			// Star 1 needs all three recipes, star 2 a saved time greater than 0 and no more than
			// the target, star 3 at least the level's coin count.
			if(levelRecipe1 && levelRecipe2 && levelRecipe3){
				star1on.setSpriteImage("StarSprite_full.png");
			}else{
				star1on.setSpriteImage("StarSprite_empty.png");
			}
			if(levelTime <= currentLevel.targetTime && levelTime > 0){
				star2on.setSpriteImage("StarSprite_full.png");
			}else{
				star2on.setSpriteImage("StarSprite_empty.png");
			}
			if(levelCoins >= currentLevel.coins){
				star3on.setSpriteImage("StarSprite_full.png");
			}else{
				star3on.setSpriteImage("StarSprite_empty.png");
			}
			
			// Recipe flag 1 drives recipe2on (the left icon), flag 2 drives recipe1on (the centre
			// icon), and flag 3 drives recipe3on (the right icon).
			if(levelRecipe1){
				recipe2on.setSpriteImage("RecipeIcon.png");
			}else{
				recipe2on.setSpriteImage("RecipeIcon_empty.png");
			}
			if(levelRecipe2){
				recipe1on.setSpriteImage("RecipeIcon.png");
			}else{
				recipe1on.setSpriteImage("RecipeIcon_empty.png");
			}
			if(levelRecipe3){
				recipe3on.setSpriteImage("RecipeIcon.png");
			}else{
				recipe3on.setSpriteImage("RecipeIcon_empty.png");
			}
			
			showHideText(false);
		};
		
	}
	private void showHideText(bool b){
		textLevelName.hidden = textTimeTitle.hidden = textTimeTarget.hidden = textTime.hidden = textCoinsTitle.hidden = textCoins.hidden = textRecipesTitle.hidden = b;
	}
	private void hideMenu(){
		// Fades the black layer out over 0.5 seconds; levelMenuOpen stays true until it finishes,
		// so no level button can reopen the popup mid-fade.
		UIAnimation hideBlack = bgBlack.alphaTo(0.5f, 0.00f, Easing.Linear.easeIn);
		hideBlack.onComplete = delegate(){
			btnBack.disabled = false;
			btnLeft.disabled = false;
			btnRight.disabled = false;

			bgBlack.hidden = true;
		
			levelMenuOpen = false;
		};
	}
	
	/// <summary>
	/// Slides the centre map and the neighbour on the opposite side by one slot over 0.25 seconds.
	/// When the centre map arrives, it sets currentWorld, saves it as selectedWorld, recomputes
	/// unlocks and arrows, and shifts the sprite references so left, centre and right match the new
	/// world. A new far-side sprite is created when another world lies beyond.
	/// </summary>
	private void MoveMaps(string direction, int map){
		UIAnimation mapCenter;
		if(direction == "left"){
			mapCenter = bgMapCenter.positionTo(0.25f, bgPositionLeft, Easing.Linear.easeIn);
			bgMapRight.positionTo(0.25f, bgPositionCenter, Easing.Linear.easeIn);
		}else{
			mapCenter = bgMapCenter.positionTo(0.25f, bgPositionRight, Easing.Linear.easeIn);
			bgMapLeft.positionTo(0.25f, bgPositionCenter, Easing.Linear.easeIn);
		}
		mapCenter.onComplete = delegate() {
			currentWorld = map;
			setLevelUnlocks();
			
			PlayerPrefs.SetInt("selectedWorld", currentWorld);
			
			if(currentWorld == firstWorld){									//first world
				btnLeft.hidden = true;
			}else{
				btnLeft.hidden = false;
			}
			if(currentWorld == maxWorlds){									//last world
				btnRight.hidden = true;
			}else{
				btnRight.hidden = false;
			}
			
			// After moving to a higher world the old centre becomes the left map and the old right
			// becomes the centre; without a further world bgMapRight still refers to the centre
			// sprite.
			if(direction == "left"){
				if(currentWorld < maxWorlds){
					bgMapLeft = bgMapCenter;
					bgMapCenter = bgMapRight;
					bgMapRight = guiToolkit.addSprite("bg_map3.png", 0, 0, mapDepth);
					bgMapRight.centerize();
					bgMapRight.zIndex = mapDepth;
					if(Screen.width >= 800 && Screen.width < 960 ){ //800x600
						bgMapRight.localScale = new Vector3(mapScale800x600, mapScale800x600,1.0f);
					}else if(Screen.width >= 960 && Screen.width < 1280 ){ //960x640
					    bgMapRight.localScale = new Vector3(mapScale960x640, mapScale960x640,1.0f);
					}else if(Screen.width >= 1280){ //1280x800
						bgMapRight.localScale = new Vector3(mapScale1280x800, mapScale1280x800,1.0f);
					}
					bgMapRight.position = bgPositionRight;
				}else{
					bgMapLeft = bgMapCenter;
					bgMapCenter = bgMapRight;
				}
			}else{
				// The mirror case for a lower world: the old centre becomes the right map and the
				// old left becomes the centre.
				if(currentWorld > firstWorld){
					bgMapRight = bgMapCenter;
					bgMapCenter = bgMapLeft;
					bgMapLeft = guiToolkit.addSprite("bg_map1.png", 0, 0, mapDepth);
					bgMapLeft.centerize();
					bgMapLeft.zIndex = mapDepth;
					if(Screen.width >= 800 && Screen.width < 960 ){ //800x600
						bgMapLeft.localScale = new Vector3(mapScale800x600, mapScale800x600,1.0f);
					}else if(Screen.width >= 960 && Screen.width < 1280 ){ //960x640
					    bgMapLeft.localScale = new Vector3(mapScale960x640, mapScale960x640,1.0f);
					}else if(Screen.width >= 1280){ //1280x800
						bgMapLeft.localScale = new Vector3(mapScale1280x800, mapScale1280x800,1.0f);
					}
					bgMapLeft.position = bgPositionLeft;
				}else{
					bgMapRight = bgMapCenter;
					bgMapCenter = bgMapLeft;
				}
			}
			
			// Cleared only after the references are swapped, so a swipe cannot start a second
			// slide while the sprites are still in their old roles.
			mapStillMoving = false;
			
			if(levels.isWorldUnlocked(currentWorld))
				hideLevelButtons(false);
			else
				createLockSymbol();
		};
	}
	
	//////////// /////////////////////////
	
	public void loadMainMenu(UIButton sender){
		DisableAllButtons();
		audio.PlayOneShot(soundClick, settingsVolumeSound);
		StartCoroutine("FadeOutAndLoadMainMenu");
	}
	
	/// <summary>
	/// Removes every button handler so taps during the fade do nothing, and removes this object
	/// from the static billing events so they no longer call it after the scene changes.
	/// </summary>
	private void DisableAllButtons(){
		btnLeft.onTouchUpInside -= MapsToLeft;
		btnRight.onTouchUpInside -= MapsToRight;
		btnClose.onTouchUpInside -= closeMenu;
		btnPlay.onTouchUpInside -= StartGame;
		btnBack.onTouchUpInside -= loadMainMenu;
		btnLevelLock.onTouchUpInside -= WorldLockClick;
		for(int i = 0; i < levelBtns.Length; ++i) {
			levelBtns[i].onTouchUpInside -= levelButtonHandler;
		}
		IABAndroidManager.billingSupportedEvent -= OnbillingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= OnpurchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent -= OnpurchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= OnpurchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent -= OnpurchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= OnpurchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= OntransactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= OntransactionRestoreFailedEvent;
	}
	
	/// <summary>
	/// Scene names follow "World{world}_Level{level}", e.g. "World2_Level3".
	/// </summary>
	public void playLevel(int world, int level){
		
		FlurryAndroid.logEvent("PLAYLEVEL_"+world+"-"+level);
		
		Application.LoadLevel("World"+world+"_Level"+level);
	}
	
	/// <summary>
	/// Waits fadeTime so the OnGUI fade reaches full black, then destroys the menu animation and
	/// title music objects so they do not carry into the level scene.
	/// </summary>
	private IEnumerator FadeOut(){
		fadeOut = true;
		showLoadIcon = true;
		yield return new WaitForSeconds(fadeTime);
		Destroy(GameObject.Find("NewMenuAnimation"));
		Destroy(GameObject.Find("TitleMusic"));
		playLevel(currentWorld, selectedLevel);
		
	}
	/// <summary>
	/// Same fade and wait, but TitleMusic and NewMenuAnimation are kept when returning to the main
	/// menu.
	/// </summary>
	private IEnumerator FadeOutAndLoadMainMenu(){
		fadeOut = true;
		showLoadIcon = true;
		yield return new WaitForSeconds(fadeTime);
		
		FlurryAndroid.logEvent("OPEN_MAINMENU");
		Application.LoadLevel("MenuMain");
	}
	void OnApplicationQuit() {
		IABAndroid.stopBillingService();
		
		FlurryAndroid.logEvent("APP_QUIT");
		FlurryAndroid.onEndSession();		
	}
	void OnApplicationPause(){
		FlurryAndroid.logEvent("APP_PAUSE");
		FlurryAndroid.onEndSession();	
	}
	
	/// <summary>
	/// The fade-in lowers alpha to 0 and then stops; the fade-out raises it toward 1 until the
	/// scene loads. Both draw blackTexture over the whole screen, tinted by the alpha; at 60 frames
	/// per second each frame changes alpha by about 1/90.
	/// </summary>
	void OnGUI(){
		if(fadeIn){
			if(alphaFadeValue > 0){ 
				alphaFadeValue = Mathf.Clamp01(alphaFadeValue - Time.deltaTime / fadeTime);
			}else{
				fadeIn = false;
			}
		}
		if(fadeOut){
			alphaFadeValue = Mathf.Clamp01(alphaFadeValue + Time.deltaTime / fadeTime);
		}
		if(fadeIn || (fadeOut && alphaFadeValue != 0)){
			GUI.color = new Color(alphaFadeValue, alphaFadeValue, alphaFadeValue, alphaFadeValue);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
		}
		// From the moment a fade-out starts, the loading icon is drawn over the black layer in the
		// centred rectangle.
		if(showLoadIcon){ 
			GUI.DrawTexture(loadIconRect, loadIcon, ScaleMode.StretchToFill, true, 0.677f);
		}
	}
}
