/*
 * Runs the game's whole on-screen flow with Unity's immediate-mode GUI: a timed splash sequence,
 * the main menu with its options bar and popups, a sliding world picker and level picker, the
 * in-game HUD and pause menu, and the win, lose, world-complete and game-complete screens. Update
 * advances every time-based animation (splash alpha, popup fade and rect tweens), polls touch
 * gestures and re-reads stored settings, while OnGUI reads those same fields to draw and to react
 * to clicks. Boolean flags such as menuEnabled, worldDisplayed, levelsDisplayed, isPlaying,
 * winScreen and loseScreen pick which screens OnGUI draws. A level runs from launchLevel until
 * enableWinScreen or enableLose is called, after which the win screen's buttons lead to
 * loadNextLevel or returnToMenu, with progress and stars kept in PlayerData.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Popups follow one pattern: a click sets the popup's timer to Time.time along with its start and
/// target rects and alphas, Update tweens the current rect and alpha, and when a close tween ends
/// at alpha 0 Update clears the popup's displayed flag.
/// </summary>
public class ViewController : MonoBehaviour
{
	private bool viewEnabled;
	/// <summary>
	/// The main menu is drawn only while this flag and splashDisplayed are both true.
	/// </summary>
	private bool menuEnabled = true;
	
	
	private SoundController soundController;
	private Achievements achievements;
	/// <summary>
	/// Overwritten in Start with the tutorial component found on the "Controller" object, so any
	/// value set in the Inspector is replaced.
	/// </summary>
	public tutorial tutorial;
	
	/// <summary>
	/// worlds[i] is world number i + 1, because currentWorld is 1-based and is turned into an array
	/// index by subtracting one.
	/// </summary>
	public World[] worlds;
	
	/// <summary>
	/// Added to by addScore and reset to zero by launchLevel; shown in the HUD and on the win
	/// screen only for score-attack levels.
	/// </summary>
	private int score;
	
	public GUISkin labelSkin;
	public texts texts;
	
	public GameObject smoke;
	
	public GameObject help;
	
	/// <summary>
	/// Counts raycast hits since the current touch began; checkGestures resets it at
	/// TouchPhase.Began and sends OnMouseDown only while it is 0, so each touch delivers at most
	/// one press.
	/// </summary>
	public int touches = 0;
	
	/// <summary>
	/// Set once a swipe has produced a move, so one drag moves only one step; reset when the next
	/// touch begins.
	/// </summary>
	public bool moved;
	/// <summary>
	/// While true, swipes are ignored and a tap is sent to the touched object when the finger lifts
	/// instead of when it lands.
	/// </summary>
	public bool evolveTouch;
	
	private Shell lastCellClicked;
	private Shell shellToClick;
	
	/// <summary>
	/// The pending scene load; while its progress is below 1, OnGUI draws only the gridAlpha
	/// overlay and the world picker stays hidden.
	/// </summary>
	private AsyncOperation @async;
	private float loadTimer;
	
	public bool pause;
	
	public GameObject[] earthAnimals;
	public GameObject[] seaAnimals;
	public GameObject[] airAnimals;
	
	
	//icons
	
	public Texture2D[] earthIcons;
	public Texture2D[] seaIcons;
	public Texture2D[] airIcons;
	
	public Texture2D[] earthUndiscoIcons;
	public Texture2D[] seaUndiscoIcons;
	public Texture2D[] airUndiscoIcons;
	
	public Texture2D[] earthHoverIcons;
	public Texture2D[] seaHoverIcons;
	public Texture2D[] airHoverIcons;
	
	public Texture2D cursorIcon;
	
	public Texture2D loseAnimal;
	//Style
	public GUIStyle menuButonStyle;
	public GUIStyle retourButonStyle;
	public GUIStyle nextButtonStyle;
	public GUIStyle menuitemBoutonStyle;
	public GUIStyle menuitemBoutonLargeStyle;
	public GUIStyle scoreStyle;
	public GUIStyle quitStyle;
	
	public Texture2D bgMenu;
	public GUIStyle backButton;
	
	public Texture2D[] starIcons;
	
	public Texture2D flashArrow;
	
	public Texture2D gridAlpha;
	
	/// <summary>
	/// Time.time at which the title logo's three-second fade-in began; OnGUI derives the logo alpha
	/// from it.
	/// </summary>
	private float splashFadeTimer = 0f;
	
	public Texture2D gameLogo;
	public Texture2D DorveliaSplash;
	public Texture2D duoSplash;
	public bool splashDisplayed;
	private Texture2D splash;
	public GUIStyle playButtonStyle;
	public GUIStyle achButtonStyle;
	
	float cellSize;
	/// <summary>
	/// Fraction of the screen kept as a left margin; Start turns it into cellSize = (0.99 - 0.3) /
	/// 9, about 0.0767.
	/// </summary>
	float screenOffSetX = 0.3f;
	float screenOffSetY = 0.05f;
	
	
	public GUIStyle boardStyle;
	public GUIStyle buyStyle;
	public GUIStyle goalStyle;
	
	public GUIStyle optionButtonStyle;
	public GUIStyle soundButtonStyle;
	public GUIStyle videoButtonStyle;
	public GUIStyle creditButtonStyle;
	public GUIStyle closeCrossButtonStyle;
	
	/// <summary>
	/// Pixel y of the sliding options bar; it begins at the bottom edge (hidden) and displayOptions
	/// moves it 5 pixels per call toward 0.6 of the screen height when opened.
	/// </summary>
	private int optionsY = Screen.height;
	/// <summary>
	/// Slides between -0.5 of the screen height and 0 in 5-pixel steps as creditOptionsEnabled is
	/// toggled.
	/// </summary>
	private int creditsY;
	
	public Texture2D optionsBarBg;
	
	private bool optionsEnabled;
	private bool soundOptionsEnabled;
	private bool videoOptionsEnabled = true;
	private bool creditOptionsEnabled;
	
	public Texture2D creditsImage;
	
	public GUIStyle fsStyle;
	public GUIStyle tooltipStyle;
	
	private bool worldDisplayed = false;
	
	/// <summary>
	/// Group rect that holds every world thumbnail, each half a screen width apart; only its x
	/// changes, which slides the whole strip.
	/// </summary>
	private Rect pickerArea;
	
	/// <summary>
	/// 1-based number of the world centred in the picker, changed by moveWorld.
	/// </summary>
	public int currentWorld = 1;
	
	/// <summary>
	/// 0-based index into worlds of the world that was opened; stays -1 until a world is entered.
	/// </summary>
	private int selectedWorld = -1;
	private float oldPosition;
	/// <summary>
	/// Start and target x for the world picker slide; moveWorld shifts the target by half a screen
	/// width per step.
	/// </summary>
	private float newPosition;
	
	public Texture2D[] worldsImages;
	public Texture2D[] worldsFinishedImages;
	public Texture[] worldsTutos;
	
	public Texture2D forbiddenTexture;
	
	public Texture2D[] worldWinImage;
	public Texture2D gameWinImage;
	
	/// <summary>
	/// Time a picker slide began, shared by the world and level pickers; -1 until the first slide.
	/// </summary>
	private float translationStartTime = -1;
	
	private Rect pickerAreaLvl;
	private bool levelsDisplayed;
	private bool isPlaying;
	
	private int selectedLvl = -1;
	/// <summary>
	/// 1-based number of the level centred in the level picker, while currentlyPlayedLvl is the
	/// 0-based index passed to launchLevel.
	/// </summary>
	private int currentLvl = 1;
	private int currentlyPlayedLvl;
	
	private float oldPositionLvl;
	private float newPositionLvl;
	
	private Level lvlgo;
	
	/// <summary>
	/// Time.time when the level clock started; pauseGame shifts it on resume so time spent paused
	/// is not counted.
	/// </summary>
	public float levelTime;
	private float ellapsedTime;
	
	/// <summary>
	/// Whole seconds taken on a timed level, or the final score on a score-attack level; it feeds
	/// both progression and star thresholds.
	/// </summary>
	private int winTime;
	private bool winScreen;
	private bool loseScreen;
	
	public Texture2D bgWin;
	public Texture2D bgLose;
	
	private bool displayWorldWin;
	private bool displayGameWin;
	
	
	private bool hideTuto;
	
	//Evolver...
	public Texture2D[] evolveBarBackEmpty;
	public Texture2D[] evolveBarFrontEmpty;
	public Texture2D[] evolveBarFull;
	public Texture2D[] malusBarBottomEmpty;
	public Texture2D[] malusBarFrontEmpty;
	public Texture2D[] malusBarFull;
	public Texture2D[] malusPictures;
	public Texture2D[] malusFlashingPictures;
	
	private bool displayConfirmExit;
	
	//Lang
	private int selectedLanguage;
	public Texture2D[] flags;
	public Texture2D flagCorner;
	public bool changeCountry;
	/// <summary>
	/// The flag button wraps at this count, so with the default of 5 it cycles only through the
	/// first five cases of Update's switch (EN to ES).
	/// </summary>
	public int numberOfLangages = 5;
	public languages defaultLanguage;
	
	public Font JPFont;
	public Font JPFontSmall;
	public Font normalFont;
	public Font normalSmallFont;
	public Font KRFont;
	
	//Splash

	
	public bool displayBFGSplash = true;
	
	public Texture2D BFSplash;
	/// <summary>
	/// Time.time when the current splash fade began, or -1 while no fade is running; the alpha
	/// moves from splashOldAlphaValue to splashNewAlphaValue over splashFadeDuration seconds.
	/// </summary>
	private float splashStartFadeTimer = -1f;
	private float splashFadeDuration = 1f;
	private float splashOldAlphaValue;
	private float splashNewAlphaValue = 1f;
	private float splashCurrentAlphaValue;
	
	public Texture2D[] splashes;
	/// <summary>
	/// Starts at -1 so the first nextSplash call selects splashes[0].
	/// </summary>
	private int splashIndex = -1;
	
	/// <summary>
	/// Time.time when a splash finished fading in; after splashDisplayDuration seconds Update
	/// starts its fade-out, and -1 means no hold is running.
	/// </summary>
	private float splashDisplayTimer = -1f;
	private float splashDisplayDuration = 2f;
	
	//Credits
	
	private float creditsPopTimer = -1f;
	private float creditsPopDuration = 0.5f;
	private float creditsPopCurrentFadeValue;
	private float creditsPopOldFadeValue;
	private float creditsPopNewFadeValue = 1f;
	
	Rect creditsDisableRect => new Rect(Screen.width / 2, Screen.height / 2, 0, 0);
	/// <summary>
	/// Shown credits rect: 85% of screen width with a width-to-height ratio of 2.645, centred. On
	/// 1280x720 that is 1088 by about 411.3 at x 96, y about 154.3; the hidden rect is a zero-size
	/// point at the centre.
	/// </summary>
	Rect creditsEnableRect => new Rect(Screen.width / 2 - Screen.width * 0.85f / 2, Screen.height / 2 - Screen.width * 0.85f / 2.645f / 2, Screen.width * 0.85f, Screen.width * 0.85f / 2.645f);
	Rect creditsOldRect;
	Rect creditsNewRect;
	Rect creditsCurrentRect;
	
	private bool creditsDisplayed;
	
	//Achievements
	
	private Achievements globalAchievements;
	
	public Texture2D blackAlphaTexture;
	
	//BFG Options
	
	public GUIStyle bfOptionStyle;
	private float bfgOptionsPopTimer = -1f;
	private float bfgOptionsPopDuration = 0.5f;
	private float bfgOptionsPopCurrentFadeValue;
	private float bfgOptionsPopOldFadeValue;
	private float bfgOptionsPopNewFadeValue = 1f;
	
	/// <summary>
	/// Hidden and shown BFG options rects differ only in x: the hidden one sits one panel width off
	/// the left edge, the shown one at 0.152 of the screen height, so the panel slides in
	/// horizontally. Its height fits two buttons of width / 4.084 plus a gap.
	/// </summary>
	Rect bfgOptionsDisableRect => new Rect(-Screen.width * 0.18f, Screen.height - (Screen.width * 0.18f / 4.084f * 2 + Screen.height * 0.04f), Screen.width * 0.18f, (Screen.width * 0.18f / 4.084f * 2 + Screen.height * 0.04f));
	Rect bfgOptionsEnableRect => new Rect(Screen.height * 0.032f + Screen.height * 0.12f, Screen.height - (Screen.width * 0.18f / 4.084f * 2 + Screen.height * 0.04f), Screen.width * 0.18f, (Screen.width * 0.18f / 4.084f * 2 + Screen.height * 0.04f));
	Rect bfgOptionsOldRect;
	Rect bfgOptionsNewRect;
	Rect bfgOptionsCurrentRect;
	
	private bool bfgOptionsDisplayed;
	
	public GUIStyle moreBfButtonStyle;
	
	//More EVVONEX Games
	
	public GUIStyle saveStyle;
	public GUIStyle evolver2Style;
	
	//PopRate
	
	private float ratePopTimer = -1f;
	private float ratePopDuration = 0.5f;
	private float ratePopCurrentFadeValue;
	private float ratePopOldFadeValue;
	private float ratePopNewFadeValue = 1f;
	
	/// <summary>
	/// Rate popup grows from a zero-size point at the screen centre to the full screen.
	/// </summary>
	Rect rateDisableRect => new Rect(Screen.width / 2, Screen.height / 2, 0, 0);
	Rect rateEnableRect => new Rect(0, 0, Screen.width, Screen.height);
	Rect rateOldRect;
	Rect rateNewRect;
	Rect rateCurrentRect;
	
	private bool rateDisplayed;
	
	//PopBuy
	
	private float buyPopTimer = -1f;
	private float buyPopDuration = 0.5f;
	private float buyPopCurrentFadeValue;
	private float buyPopOldFadeValue;
	private float buyPopNewFadeValue = 1f;
	
	/// <summary>
	/// Buy popup uses the same centre-point to full-screen growth as the rate popup.
	/// </summary>
	Rect buyDisableRect => new Rect(Screen.width / 2, Screen.height / 2, 0, 0);
	Rect buyEnableRect => new Rect(0, 0, Screen.width, Screen.height);
	Rect buyOldRect;
	Rect buyNewRect;
	Rect buyCurrentRect;
	
	private bool buyDisplayed;
	
	public Texture2D buyWallpaper;
	public Texture2D rateWallpaper;
	
	//Scripts
	public bool globalAchDisplayed;
	
	public bool BFG_VERSION;
	public bool FREEMIUM_VERSION;
	/// <summary>
	/// When true, the freemium gates in the world picker and on the win screen stop asking for a
	/// purchase; setAsPurchased sets it.
	/// </summary>
	public bool ALREADY_BOUGHT;
	
	public bool canChangeSplash;
	public bool canDefineLang;
	
	/// <summary>
	/// While false, the next Update reapplies selectedLanguage and sets it back to true; the flag
	/// button clears it to switch language.
	/// </summary>
	public bool languageApplied;
	
	/// <summary>
	/// Places every popup in its hidden state, with the shown rect as the next target. The rect
	/// properties read Screen at this moment; each later open or close reads them again.
	/// </summary>
	public ViewController (){
		creditsOldRect = creditsDisableRect;
		creditsNewRect = creditsEnableRect;
		creditsCurrentRect = creditsOldRect;
		
		bfgOptionsOldRect = bfgOptionsDisableRect;
		bfgOptionsNewRect = bfgOptionsEnableRect;
		bfgOptionsCurrentRect = bfgOptionsOldRect;
		
		rateOldRect = rateDisableRect;
		rateNewRect = rateEnableRect;
		rateCurrentRect = rateOldRect;
		
		buyOldRect = buyDisableRect;
		buyNewRect = buyEnableRect;
		buyCurrentRect = buyOldRect;
	}
	
	/// <summary>
	/// Moves to the next splash image or, after the last one, ends the splash phase and starts the
	/// title logo fade. Every image but the last fades in from 0 to 1, is held, then fades out. The
	/// last one starts fully opaque and fades straight to 0. With three images: image 0 and image 1
	/// each fade in for 1 s, hold for 2 s and fade out for 1 s; image 2 then fades out, and the
	/// next call lands in the else branch.
	/// </summary>
	public virtual void  nextSplash (){
		if (splashIndex + 1 < splashes.Length) {
			splashIndex++;
			// The last image starts opaque, which lets Update switch on the menu background
			// beneath it before it fades away.
			if (splashIndex + 1 == splashes.Length){
				splashOldAlphaValue = 1f;
				splashNewAlphaValue = 0f;
			} else {
				splashOldAlphaValue = 0f;
				splashNewAlphaValue = 1f;
			}
			splashCurrentAlphaValue = splashOldAlphaValue;
			splashStartFadeTimer = Time.time;
		} else {
			// Clearing both timers stops Update's splash logic; splashDisplayed then lets OnGUI
			// draw the menu.
			splashStartFadeTimer = -1f;
			splashDisplayTimer = -1f;
			splashDisplayed = true;
			splashFadeTimer = Time.time;
		}
	}
	//===== SPLASH END ======
	
	public virtual void  checkSplashClick (){
		if (Input.GetMouseButtonUp(0) && splashIndex + 1 < splashes.Length && splashDisplayTimer != -1f) {
			splashOldAlphaValue = 1f;
			splashNewAlphaValue = 0f;
			splashCurrentAlphaValue = splashOldAlphaValue;
			
			splashDisplayTimer = -1f;
			splashStartFadeTimer = Time.time;
		}
	}
	
	/// <summary>
	/// Calls launchEvents(b) on each CreatureInfo under the "Creatures" object; does nothing if
	/// that object is not in the current scene.
	/// </summary>
	public virtual void  enableCreatures ( bool b  ){
		if (GameObject.Find("Creatures")){
			foreach (Component i in GameObject.Find("Creatures").GetComponentsInChildren(typeof(CreatureInfo))) {
				(i as CreatureInfo).launchEvents(b);
			}
		}
	}
	
	/// <summary>
	/// Each frame: advances the splash, popup and gesture state that OnGUI reads, applies a pending
	/// language change, handles Escape for pause, and reapplies sound and graphics settings from
	/// PlayerData.
	/// </summary>
	public virtual void  Update (){
		
		// Mirrors whether the achievements panel is open, so the menu buttons can ignore clicks
		// while it is open.
		if (globalAchievements != null && globalAchievements.achDisplayed != globalAchDisplayed) {
			globalAchDisplayed = globalAchievements.achDisplayed;
		}
		
		//Splash
		if (!splashDisplayed) {
			checkSplashClick();
		}
		
		// While the last splash is fully opaque, the "Background" texture and every creature
		// GUITexture are enabled beneath it, so they are already visible as it fades. Both objects
		// must exist in the scene at that moment.
		if (splashCurrentAlphaValue == 1f && splashIndex + 1 == splashes.Length) {
			GameObject.Find("Background").guiTexture.enabled = true;
			foreach (Component i in GameObject.Find("Creatures").GetComponentsInChildren(typeof(GUITexture))) {
				(i as GUITexture).enabled = true;
			}
		}
		
		// A fade has run its full duration: snap to the target alpha and start the hold timer. A
		// fade that ended at 0 moves on to the next image.
		if (splashStartFadeTimer != -1f && Time.time - splashStartFadeTimer >= splashFadeDuration) {
			splashDisplayTimer = Time.time;
			splashCurrentAlphaValue = splashNewAlphaValue;
			splashStartFadeTimer = -1f;
			if (splashCurrentAlphaValue == 0){
				nextSplash();
			}
		} else if (splashStartFadeTimer != -1f && Time.time - splashStartFadeTimer < splashFadeDuration) {
			// Linear fade progress; with a 1 s duration and 0.25 s elapsed, factor is 0.25 and a
			// 0-to-1 fade gives alpha 0.25.
			var factor = (Time.time - splashStartFadeTimer) / splashFadeDuration;
			splashCurrentAlphaValue = Mathf.Lerp(splashOldAlphaValue, splashNewAlphaValue, factor);
		}
		
		// The hold is over, so the current image starts fading from 1 to 0.
		if (splashDisplayTimer != -1f && Time.time - splashDisplayTimer >=  splashDisplayDuration) {
			splashOldAlphaValue = 1f;
			splashNewAlphaValue = 0f;
			splashCurrentAlphaValue = splashOldAlphaValue;
			
			splashDisplayTimer = -1f;
			splashStartFadeTimer = Time.time;
		}
		
		//==== Credits Pop ====
		if (creditsDisplayed && creditsPopTimer != -1f && (Time.time - creditsPopTimer < creditsPopDuration)) {
			var factorPop = (Time.time - creditsPopTimer) / creditsPopDuration;
			
			creditsPopCurrentFadeValue = Mathf.Lerp(creditsPopOldFadeValue, creditsPopNewFadeValue, factorPop);
			
			var factorX = Mathf.Pow(factorPop, 3);
			var factorY = factorPop;
			var factorWidth = Mathf.Pow(factorPop, 0.5f);
			var factorHeight = Mathf.Pow(factorPop, 2);
			
			var xPos = Mathf.Lerp(creditsOldRect.x, creditsNewRect.x, factorX);
			var yPos = Mathf.Lerp(creditsOldRect.y, creditsNewRect.y, factorY);
			var width = Mathf.Lerp(creditsOldRect.width, creditsNewRect.width, factorWidth);
			var height = Mathf.Lerp(creditsOldRect.height, creditsNewRect.height, factorHeight);
			
			creditsCurrentRect = new Rect(xPos, yPos, width, height);
			
		} else if (creditsDisplayed && creditsPopTimer != -1f && Time.time - creditsPopTimer >= creditsPopDuration) {
			creditsPopTimer = -1f;
			creditsPopCurrentFadeValue = creditsPopNewFadeValue;
			if (creditsPopCurrentFadeValue == 0){
				creditsDisplayed = false;
			}
		}
		
		//==== BFGGames Options Pop ====
		if (bfgOptionsDisplayed && bfgOptionsPopTimer != -1f && (Time.time - bfgOptionsPopTimer) < bfgOptionsPopDuration) {
			var factorPop = (Time.time - bfgOptionsPopTimer) / bfgOptionsPopDuration;
			
			bfgOptionsPopCurrentFadeValue = Mathf.Lerp(bfgOptionsPopOldFadeValue, bfgOptionsPopNewFadeValue, factorPop);
			
			var xPos = Mathf.Lerp(bfgOptionsOldRect.x, bfgOptionsNewRect.x, factorPop);
			
			
			bfgOptionsCurrentRect = new Rect(xPos, bfgOptionsNewRect.y, bfgOptionsNewRect.width, bfgOptionsNewRect.height);
			
		} else if (bfgOptionsDisplayed && bfgOptionsPopTimer != -1f && Time.time - bfgOptionsPopTimer >= bfgOptionsPopDuration) {
			bfgOptionsPopTimer = -1f;
			bfgOptionsPopCurrentFadeValue = bfgOptionsPopNewFadeValue;
			bfgOptionsCurrentRect = bfgOptionsNewRect;
			if (bfgOptionsPopCurrentFadeValue == 0){
				bfgOptionsDisplayed = false;
			}
		}
		
		//==== Rate Pop ====
		if (rateDisplayed && ratePopTimer != -1f && (Time.time - ratePopTimer < ratePopDuration)) {
			var factorPop = (Time.time - ratePopTimer) / ratePopDuration;
			
			ratePopCurrentFadeValue = Mathf.Lerp(ratePopOldFadeValue, ratePopNewFadeValue, factorPop);
			
			var factorX = Mathf.Pow(factorPop, 3);
			var factorY = factorPop;
			var factorWidth = Mathf.Pow(factorPop, 0.5f);
			var factorHeight = Mathf.Pow(factorPop, 2);
			
			var xPos = Mathf.Lerp(rateOldRect.x, rateNewRect.x, factorX);
			var yPos = Mathf.Lerp(rateOldRect.y, rateNewRect.y, factorY);
			var width = Mathf.Lerp(rateOldRect.width, rateNewRect.width, factorWidth);
			var height = Mathf.Lerp(rateOldRect.height, rateNewRect.height, factorHeight);
			
			rateCurrentRect = new Rect(xPos, yPos, width, height);
			
		} else if (rateDisplayed && ratePopTimer != -1f && Time.time - ratePopTimer >= ratePopDuration) {
			rateCurrentRect = rateNewRect;
			ratePopTimer = -1f;
			ratePopCurrentFadeValue = ratePopNewFadeValue;
			if (ratePopCurrentFadeValue == 0){
				rateDisplayed = false;
			}
		}
		
		//==== Buy Pop ====
		if (buyDisplayed && buyPopTimer != -1f && (Time.time - buyPopTimer < buyPopDuration)) {
			var factorPop = (Time.time - buyPopTimer) / buyPopDuration;
			
			buyPopCurrentFadeValue = Mathf.Lerp(buyPopOldFadeValue, buyPopNewFadeValue, factorPop);
			
			var factorX = Mathf.Pow(factorPop, 3);
			var factorY = factorPop;
			var factorWidth = Mathf.Pow(factorPop, 0.5f);
			var factorHeight = Mathf.Pow(factorPop, 2);
			
			var xPos = Mathf.Lerp(buyOldRect.x, buyNewRect.x, factorX);
			var yPos = Mathf.Lerp(buyOldRect.y, buyNewRect.y, factorY);
			var width = Mathf.Lerp(buyOldRect.width, buyNewRect.width, factorWidth);
			var height = Mathf.Lerp(buyOldRect.height, buyNewRect.height, factorHeight);
			
			buyCurrentRect = new Rect(xPos, yPos, width, height);
			
		} else if (buyDisplayed && buyPopTimer != -1f && Time.time - buyPopTimer >= buyPopDuration) {
			buyCurrentRect = buyNewRect;
			buyPopTimer = -1f;
			buyPopCurrentFadeValue = buyPopNewFadeValue;
			if (buyPopCurrentFadeValue == 0){
				buyDisplayed = false;
				returnToMenu();
			}
		}
		
		// Touch input is handled here for every screen, before OnGUI draws.
		checkGestures ();
		
		// Maps selectedLanguage to the languages enum; values outside 0 to 9 match no case and
		// keep the current texts.
		if (!languageApplied) {
			languageApplied = true;
			switch (selectedLanguage) {
			case 0 :
				selectLangage(languages.EN);
				break;
			case 1 : 
				selectLangage(languages.FR);
				break;
			case 2 : 
				selectLangage(languages.DE);
				break;
			case 3 : 
				selectLangage(languages.IT);
				break;
			case 4 : 
				selectLangage(languages.ES);
				break;
			case 5 : 
				selectLangage(languages.JP);
				break;
			case 6 : 
				selectLangage(languages.PT);
				break;
			case 7 : 
				selectLangage(languages.RU);
				break;
			case 8 : 
				selectLangage(languages.CN);
				break;
			case 9 : 
				selectLangage(languages.KR);
				break;
			}
		}
		
		// Escape toggles pause only while a level is running; in menus it does nothing here.
		if (isPlaying && Input.GetKeyUp(KeyCode.Escape)) {
			pauseGame();
		}
		
		//Options
		
		soundOptionsEnabled = PlayerData.soundActive;
		
		if (!soundOptionsEnabled) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
		
		videoOptionsEnabled = PlayerData.graphics;
		if (videoOptionsEnabled) {
			// The two values are indices into the project's Quality Settings list, chosen by the
			// stored graphics flag.
			QualitySettings.SetQualityLevel(4);
		} else {
			QualitySettings.SetQualityLevel(1);
		}
	}
	
	/// <summary>
	/// DontDestroyOnLoad keeps this controller and its state alive through the "Menus" and "World"
	/// scene loads; sleepTimeout is a number of seconds.
	/// </summary>
	public virtual void  Awake (){
		DontDestroyOnLoad(this);
		Screen.sleepTimeout = 100000;
	}
	
	/// <summary>
	/// Computes the layout, finds the shared components by object name, applies the starting
	/// language, starts the optional file loaders and shows the first splash. "Controller",
	/// "Achievements" and "SoundController" must exist when Start runs.
	/// </summary>
	public virtual void  Start (){
		this.cellSize = (.99f - screenOffSetX) / 9f;
		
		
		
		// The strip is worlds.Length half-screens wide, and its x puts the first thumbnail (0.4 of
		// screen height square) centred: on 1280x720, x = 640 - 144 = 496 and the thumbnail spans
		// 496 to 784.
		this.pickerArea = new Rect(Screen.width / 2 - Screen.height * 0.2f, Screen.height * 0.3f, Screen.width * (this.worlds.Length / 2f), Screen.height * 0.4f);
		this.pickerAreaLvl = new Rect(Screen.width / 2 - Screen.height * 0.2f, Screen.height * 0.25f, Screen.width * 3, Screen.height * 0.5f);
		
		tutorial = GameObject.Find("Controller").GetComponent("tutorial") as tutorial;
		
		achievements = GameObject.Find("Achievements").GetComponent("Achievements") as Achievements;
		
		soundController = GameObject.Find("SoundController").GetComponent("SoundController") as SoundController;
		
		// Language comes from the saved player setting when the flag selector is enabled,
		// otherwise from defaultLanguage; applying it here makes texts non-null before the first
		// OnGUI.
		if (changeCountry) {
			selectedLanguage = PlayerData.language;
		} else {
			selectedLanguage = (int)defaultLanguage;
		}
		selectLangage((languages)selectedLanguage);
		
		// Optional overrides read from files next to the data folder; each coroutine finishes some
		// frames later.
		if (canChangeSplash){
			StartCoroutine(LoadSplash());
		}
		
		if (canDefineLang){
			StartCoroutine(LoadLanguage());
		}
		
		nextSplash();
		
		// An absolute time of 3 s; until the splash phase sets splashFadeTimer again, the logo's
		// alpha is measured from that point.
		splashFadeTimer = 3f;
	}
	
	public virtual IEnumerator LoadSplash(){
		var url = "file://" + Application.dataPath + "/Splash.jpg";
		var img = new WWW (url);
		yield return img;
		if (img.error == null) {
			splashes[0] = img.texture;
		}
	}
	
	/// <summary>
	/// Reads Lang.txt and applies a language only on an exact match with one of the ten codes, so
	/// extra whitespace or a newline in the file matches nothing. selectedLanguage is left
	/// unchanged, so a later reapply from Update uses selectedLanguage instead.
	/// </summary>
	public virtual IEnumerator LoadLanguage(){
		var url = "file://" + Application.dataPath + "/Lang.txt";

		var lang = new WWW (url);
		yield return lang;
		if (lang.error == null) {
			var langue = lang.text;
			if (langue == "EN") {selectLangage(languages.EN);}
			if (langue == "FR") {selectLangage(languages.FR);}
			if (langue == "DE") {selectLangage(languages.DE);}
			if (langue == "IT") {selectLangage(languages.IT);}
			if (langue == "ES") {selectLangage(languages.ES);}
			if (langue == "JP") {selectLangage(languages.JP);}
			if (langue == "PT") {selectLangage(languages.PT);}
			if (langue == "RU") {selectLangage(languages.RU);}
			if (langue == "CN") {selectLangage(languages.CN);}
			if (langue == "KR") {selectLangage(languages.KR);}
		}
	}
	
	public virtual void  init (){
		viewEnabled = true;
	}
	
	/// <summary>
	/// Shows the main menu again and restarts the title logo's fade-in from this moment.
	/// </summary>
	public virtual void  displayMenu (){
		menuEnabled = true;
		
		splashFadeTimer = Time.time;
	}
	
	/// <summary>
	/// Points texts at the component on the "Texts-XX" object for the chosen language, which must
	/// exist in the scene, and sets fonts on shared styles. Korean switches every listed style to
	/// KRFont; every other language, Japanese included, sets the normal fonts. tutorial and
	/// achievements must already be assigned, as Start does before its first call.
	/// </summary>
	public virtual void selectLangage (languages lang){
		var kr = false;
		//Select Language
		if (lang == languages.DE) {this.texts = GameObject.Find("Texts-DE").GetComponent("texts") as texts;}
		if (lang == languages.FR) {this.texts = GameObject.Find("Texts-FR").GetComponent("texts") as texts;}
		if (lang == languages.EN) {this.texts = GameObject.Find("Texts-EN").GetComponent("texts") as texts;}
		if (lang == languages.IT) {this.texts = GameObject.Find("Texts-IT").GetComponent("texts") as texts;}
		if (lang == languages.ES) {this.texts = GameObject.Find("Texts-ES").GetComponent("texts") as texts;}
		if (lang == languages.PT) {this.texts = GameObject.Find("Texts-PT").GetComponent("texts") as texts;}
		if (lang == languages.RU) {this.texts = GameObject.Find("Texts-RU").GetComponent("texts") as texts;}
		if (lang == languages.CN) {this.texts = GameObject.Find("Texts-CN").GetComponent("texts") as texts;}
		if (lang == languages.KR) {
			this.texts = GameObject.Find("Texts-KR").GetComponent("texts") as texts;
			
			Debug.Log("changing font");
			labelSkin.label.font = KRFont;
			labelSkin.font = KRFont;
			
			tooltipStyle.font = KRFont;
			tutorial.tutoStyle.font = KRFont;
			achievements.skin.font = KRFont;
			achievements.skinDesc.font = KRFont;
			goalStyle.font = KRFont;
			playButtonStyle.font = KRFont;
			fsStyle.font = KRFont;
			quitStyle.font = KRFont;
			menuButonStyle.font = KRFont;
			backButton.font = KRFont;
			nextButtonStyle.font = KRFont;
			retourButonStyle.font = KRFont;
			menuitemBoutonStyle.font = KRFont;
			menuitemBoutonLargeStyle.font = KRFont;
			boardStyle.font = KRFont;
			kr = true;
		}
		if (lang == languages.JP) {
			this.texts = GameObject.Find("Texts-JP").GetComponent("texts") as texts;
		}
		
		// The styles are shared objects, so the fonts must be set back here or a previous Korean
		// choice would stay on them.
		if (!kr){
			labelSkin.label.font = normalFont;
			labelSkin.font = normalFont;
			
			tooltipStyle.font = normalFont;
			tutorial.tutoStyle.font = normalSmallFont;
			achievements.skin.font = normalSmallFont;
			achievements.skinDesc.font = normalSmallFont;
			goalStyle.font = normalFont;
			playButtonStyle.font = normalSmallFont;
			fsStyle.font = normalSmallFont;
			quitStyle.font = normalFont;
			menuButonStyle.font = normalSmallFont;
			backButton.font = normalSmallFont;
			nextButtonStyle.font = normalSmallFont;
			retourButonStyle.font = normalSmallFont;
			menuitemBoutonStyle.font = normalSmallFont;
			menuitemBoutonLargeStyle.font = normalSmallFont;
			boardStyle.font = normalFont;
		}
	}
	
	/// <summary>
	/// Reads single-finger input only: a tap sends OnMouseDown to the object under the finger, and
	/// a drag larger than 10 pixels in one frame moves the level or slides a picker. Horizontal
	/// swipes are checked before vertical ones, and moved lets one drag cause just one move.
	/// </summary>
	public virtual void  checkGestures (){
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				touches = 0;
				moved = false;
			}
			// Raycasts from the touch point each frame until something is hit; touches then
			// becomes 1, so the rest of the touch sends nothing more.
			if (touches == 0 && isPlaying && !evolveTouch) {
				RaycastHit hit = new RaycastHit();
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				
				if (Physics.Raycast (ray, out hit)){
					
					hit.transform.gameObject.SendMessage("OnMouseDown");
					
					touches ++;
				}
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Moved && !evolveTouch){
				var deltaX = Input.GetTouch(0).deltaPosition.x;
				var deltaY = Input.GetTouch(0).deltaPosition.y;
				
				shellToClick = new Shell();
				
				// deltaPosition is the movement since the previous frame, so a 14-pixel leftward
				// drag in one frame gives deltaX = -14 and triggers the left action. In the
				// pickers, a left swipe calls moveWorld(-1) or moveLvl(-1), which advances to the
				// next world or level.
				if (deltaX < -10) {
					if (isPlaying && !moved) {
						lvlgo.moveLeft();
					} else if (worldDisplayed && !moved && currentWorld < worlds.Length){
						moveWorld(-1);
					} else if (levelsDisplayed && !moved && currentLvl < worlds[0].levels.Length){
						moveLvl(-1);
					}
					moved = true;
				}
				
				if (deltaX > 10) {
					if (isPlaying && !moved) {
						lvlgo.moveRight();
					} else if (worldDisplayed && !moved && currentWorld > 1){
						moveWorld(1);
					} else if (levelsDisplayed && !moved && currentLvl > 1){
						moveLvl(1);
					}
					moved = true;
				}
				
				// Vertical moves apply only in game and only if this drag has not already moved
				// horizontally.
				if (deltaY > 10 && !moved && isPlaying) {
					lvlgo.moveUp();
					moved = true;
				}
				if (deltaY < -10 && !moved && isPlaying) {
					lvlgo.moveDown();
					moved = true;
				}
			}
			
			// With evolveTouch on, the tap is sent when the finger lifts, at its final position.
			if (Input.GetTouch(0).phase == TouchPhase.Ended && evolveTouch){
				RaycastHit hit = new RaycastHit();
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				
				if (Physics.Raycast (ray, out hit)){
					hit.transform.gameObject.SendMessage("OnMouseDown");
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the active screens each GUI pass. The buy and rate popups come first and, while either
	/// is displayed, the method returns after them, which makes them modal. Otherwise it draws
	/// either the loading overlay or the splash, menu, pickers, HUD, result screens and credits,
	/// with later draws on top of earlier ones.
	/// </summary>
	public virtual void  OnGUI (){
		if (BFG_VERSION && buyDisplayed) {
			// GUI.color is saved and restored around each faded element so its alpha does not
			// carry over to what is drawn next.
			var backupBuyColor = GUI.color;
			var buyColor = GUI.color;
			buyColor.a = buyPopCurrentFadeValue;
			GUI.color = buyColor;
			// Inside BeginGroup, coordinates are relative to buyCurrentRect, and every size is a
			// fraction of that rect, so the contents grow with the popup tween.
			GUI.BeginGroup(buyCurrentRect);
			GUI.DrawTexture(new Rect(0, 0, buyCurrentRect.width, buyCurrentRect.height), buyWallpaper);
			// Close starts the reverse tween from shown to hidden; Update hides the popup and
			// calls returnToMenu when it ends.
			if (GUI.Button(new Rect(buyCurrentRect.width - buyCurrentRect.height * 0.095f, buyCurrentRect.width * 0.025f, buyCurrentRect.height * 0.08f, buyCurrentRect.height * 0.08f), "", closeCrossButtonStyle)) {
				buyPopTimer = Time.time;
				buyOldRect = buyEnableRect;
				buyNewRect = buyDisableRect;
				buyCurrentRect = buyOldRect;
				buyPopOldFadeValue = 1f;
				buyPopNewFadeValue = 0f;
				buyPopCurrentFadeValue = buyPopOldFadeValue;
			}
			GUI.TextArea(new Rect(buyCurrentRect.width * 0.45f, buyCurrentRect.height * 0.4f, buyCurrentRect.width * 0.3f, buyCurrentRect.height * 0.25f), texts.buyWall, buyStyle);
			if (GUI.Button(new Rect(buyCurrentRect.width * 0.59f, buyCurrentRect.height * 0.72f, buyCurrentRect.width * 0.3f, buyCurrentRect.width * 0.3f / 3.118f), texts.buy, playButtonStyle)) {
				BFG.buyFullGame();
			}
			GUI.EndGroup();
			GUI.color = backupBuyColor;
		}
		
		if (BFG_VERSION && rateDisplayed) {
			var backupRateColor = GUI.color;
			var rateColor = GUI.color;
			rateColor.a = ratePopCurrentFadeValue;
			GUI.color = rateColor;
			GUI.BeginGroup(rateCurrentRect);
			GUI.DrawTexture(new Rect(0, 0, rateCurrentRect.width, rateCurrentRect.height), rateWallpaper);
			// Starts the rate popup's reverse tween; Update clears rateDisplayed when its alpha
			// reaches 0.
			if (GUI.Button(new Rect(rateCurrentRect.width - rateCurrentRect.height * 0.095f, rateCurrentRect.width * 0.025f, rateCurrentRect.height * 0.08f, rateCurrentRect.height * 0.08f), "", closeCrossButtonStyle)) {
				ratePopTimer = Time.time;
				rateOldRect = rateEnableRect;
				rateNewRect = rateDisableRect;
				rateCurrentRect = rateOldRect;
				ratePopOldFadeValue = 1f;
				ratePopNewFadeValue = 0f;
				ratePopCurrentFadeValue = ratePopOldFadeValue;
			}
			GUI.EndGroup();
			GUI.color = backupRateColor;
		}
		if (buyDisplayed || rateDisplayed) {
			return;
		}
		// While a scene is still loading, only a full-screen overlay is drawn.
		if (@async != null && @async.progress != 1){
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), gridAlpha);
		} else {
			GUI.skin = labelSkin;

			//SPLASH
			if (!splashDisplayed){
				var splashBackupColor = GUI.color;
				var splashColor = GUI.color;
				splashColor.a = splashCurrentAlphaValue;
				GUI.color = splashColor;
			
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashes[splashIndex]);
			
				GUI.color = splashBackupColor;
			}

			//MENU
			if (menuEnabled && splashDisplayed) {
				//Play
				var otherElementsOffsetX = Screen.height * 0.005f;
				var playButtonWidth = Screen.width * 0.26f;
				var playButtonHeight = playButtonWidth / 3.118f;
				var playButtonY = (Screen.height - playButtonHeight - (playButtonHeight * 2) - (Screen.width * 0.26f / 3.117f) - otherElementsOffsetX * 3);
				var playButtonX = Screen.width * 0.02f;
				var playButtonRect = new Rect(Screen.width - playButtonX - playButtonWidth,playButtonY,playButtonWidth,playButtonHeight);
				// GUI.Button is evaluated first, so the button is always drawn; the conditions
				// after it only block the action while credits or achievements are open.
				if (GUI.Button(playButtonRect, texts.play, playButtonStyle) && !creditsDisplayed && !globalAchDisplayed) {
					enableCreatures(false);
					if (!globalAchDisplayed && !displayConfirmExit) {
						
						worldDisplayed = true;
						// Setting the target to the current x means the picker opens without
						// sliding.
						newPosition = this.pickerArea.x;
						menuEnabled = false;
						optionsEnabled = false;
						optionsY = Screen.height;
						soundController.PlayClickPlay();
					}
				}
				//More games
				var moreBfButtonWidth = Screen.width * 0.26f;
				var moreBfButtonHeight = moreBfButtonWidth / 3.117f;
				var moreBfButtonY = playButtonY + playButtonHeight + otherElementsOffsetX;
				var moreBfButtonRect = new Rect(Screen.width - playButtonX - moreBfButtonWidth,moreBfButtonY,moreBfButtonWidth,moreBfButtonHeight);
				if (BFG_VERSION) {
					if (GUI.Button(moreBfButtonRect, texts.moreBfGames, moreBfButtonStyle) && !creditsDisplayed && !globalAchDisplayed) {
						BFG.activateMoreGames();
					}
				}
				//ACHIEVEMENTS
				var achButtonX = Screen.width * 0.25f;
				var achButtonY = moreBfButtonY + moreBfButtonHeight + otherElementsOffsetX;
				var achButtonRect = new Rect(Screen.width - playButtonX - achButtonX,achButtonY,achButtonX,achButtonX / 3.117f);
				if (GUI.Button(achButtonRect, texts.achievements, playButtonStyle) && !creditsDisplayed && !globalAchDisplayed) {
					globalAchievements = GameObject.Find("Achievements").GetComponent("Achievements") as Achievements;
					globalAchievements.displayAchievements();
				}
				var buyY = achButtonY + achButtonX/3.117f + otherElementsOffsetX;
				//BUY BUTTON
				var buyRect = new Rect(Screen.width - playButtonX - achButtonX,buyY, achButtonX, achButtonX / 3.117f);
				// GUI.Button comes after both version flags, so the buy button is neither drawn
				// nor clickable unless both are set.
				if (BFG_VERSION && FREEMIUM_VERSION && GUI.Button(buyRect, texts.buy, playButtonStyle) && !creditsDisplayed && !globalAchDisplayed && !rateDisplayed) {
					buyPopTimer = Time.time;
					buyOldRect = buyDisableRect;
					buyNewRect = buyEnableRect;
					buyCurrentRect = buyOldRect;
					buyPopOldFadeValue = 0f;
					buyPopNewFadeValue = 1f;
					buyPopCurrentFadeValue = buyPopOldFadeValue;
					buyDisplayed = true;
				}
				if (BFG_VERSION) {
					if (GUI.Button(new Rect(Screen.width - Screen.width * 0.12f - Screen.width * 0.015f, Screen.height * 0.075f, Screen.width * 0.12f, Screen.width * 0.12f / 1.87f), "", saveStyle) && !creditsDisplayed && !globalAchDisplayed && !buyDisplayed) {
						BFG.activateSplash();
					}
				}
				if (!creditsDisplayed) {
					if (BFG_VERSION) {
						// The rate popup is opened with the buy popup's rects, whose values are
						// the same as its own.
						if (GUI.Button(new Rect(Screen.width - Screen.width * 0.12f - Screen.width * 0.015f, Screen.height * 0.075f + Screen.width * 0.12f / 1.87f + Screen.height * 0.01f, Screen.width * 0.12f, Screen.width * 0.12f / 1.87f), "", evolver2Style) && !globalAchDisplayed) {
							BFG.activateRating();
							ratePopTimer = Time.time;
							rateOldRect = buyDisableRect;
							rateNewRect = buyEnableRect;
							rateCurrentRect = rateOldRect;
							ratePopOldFadeValue = 0f;
							ratePopNewFadeValue = 1f;
							ratePopCurrentFadeValue = ratePopOldFadeValue;
							rateDisplayed = true;
						}
					}
				}
				//Title logo
				var splashAlpha = Mathf.Clamp01((Time.time - splashFadeTimer) / 3f);
				var titleColor = GUI.color;
				titleColor.a = splashAlpha;
				GUI.color = titleColor;
				GUI.DrawTexture(new Rect(Screen.width * 0.05f, Screen.height * 0.08f, Screen.width * 0.55f, Screen.width * 0.55f / 2.8f), gameLogo);
				
				// Alpha is reset to 1 so the flag and every later element are opaque whatever the
				// logo fade is.
				var flagColor = GUI.color;
				flagColor.a = 1;
				GUI.color = flagColor;
				// Each click moves to the next language, wraps at numberOfLangages (4 becomes 0
				// when the count is 5), saves the choice and clears languageApplied so the next
				// Update applies it.
				if (changeCountry && !creditsDisplayed && !globalAchDisplayed) {
					GUI.DrawTexture(new Rect(Screen.width * 0.93f, Screen.height * 0, Screen.width * 0.07f, Screen.width * 0.06f), flagCorner);
					var flagRect = new Rect(Screen.width * 0.95f, Screen.height * 0.005f, Screen.width * 0.045f, Screen.height * 0.045f);
					GUI.DrawTexture(flagRect, flags[selectedLanguage]);
					if (GUI.Button(new Rect(Screen.width * 0.93f, Screen.height * 0.01f, Screen.width * 0.07f, Screen.height * 0.06f), "", new GUIStyle()) && !creditsDisplayed && !globalAchDisplayed) {
						languageApplied = false;
						selectedLanguage++;
						soundController.PlayClickMenu();
						if (selectedLanguage == numberOfLangages) {selectedLanguage = 0;}
						PlayerData.saveLanguage(selectedLanguage);
					}
				}
				
				//Buttons
				Rect sButtonRect;
				//FullScreen
				sButtonRect = new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.height * 0.06f, Screen.height * 0.06f);
				if (GUI.Button(sButtonRect, "", fsStyle) && !creditsDisplayed && !globalAchDisplayed) {
					Screen.fullScreen = !Screen.fullScreen;
					soundController.PlayClickMenu();
				}
				//Quit
				sButtonRect = new Rect(Screen.width * 0.06f, Screen.height * 0.01f, Screen.height * 0.06f, Screen.height * 0.06f);
				if (GUI.Button(sButtonRect, "", quitStyle) && !creditsDisplayed && !globalAchDisplayed) {
					displayConfirmExit = true;
					soundController.PlayClickMenu();
				}
				
				// A black overlay fades in with the credits to dim the menu behind them.
				if (creditsDisplayed) {
					var buMenuColor = GUI.color;
					var creditsColor = GUI.color;
					creditsColor.a = creditsPopCurrentFadeValue;
					GUI.color = creditsColor;
					
					GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blackAlphaTexture);
					
					GUI.color = buMenuColor;
				}
				
				displayOptions();
			}
			
			// Order matters: later draws sit on top, so the result screens, quit confirmation and
			// credits cover the pickers and HUD.
			if (worldDisplayed) DisplayWorldsMenu();
			if (levelsDisplayed) DisplayLevelsMenu();
			
			inGameDisplays();
			
			if (winScreen) displayWinScreen(true);
			if (loseScreen) displayWinScreen(false);
			if (displayConfirmExit) displayConfirmBox();
			
			if (displayWorldWin) displayWorldWinFunc(currentWorld);
			if (displayGameWin) displayGameWinFunc();
			
			if (creditsDisplayed) {
				var backupCreditsColor = GUI.color;
				var creditsColor = GUI.color;
				creditsColor.a = creditsPopCurrentFadeValue;
				GUI.color = creditsColor;
				
				GUI.DrawTexture(creditsCurrentRect, creditsImage);
				
				// The close cross sits on the credits image's top-right corner and acts only at
				// full alpha, so it cannot interrupt the opening tween.
				if (GUI.Button(new Rect(creditsCurrentRect.x + creditsCurrentRect.width - creditsCurrentRect.width * 0.05f / 2, creditsCurrentRect.y - creditsCurrentRect.width * 0.05f / 2, creditsCurrentRect.width * 0.05f, creditsCurrentRect.width * 0.05f), "", closeCrossButtonStyle) && creditsPopCurrentFadeValue == 1f) {
					creditsPopTimer = Time.time;
					creditsOldRect = creditsEnableRect;
					creditsNewRect = creditsDisableRect;
					creditsCurrentRect = creditsOldRect;
					creditsPopOldFadeValue = 1f;
					creditsPopNewFadeValue = 0f;
					creditsPopCurrentFadeValue = creditsPopOldFadeValue;
				}
				GUI.color = backupCreditsColor;
			}
		}
	}
	
	/// <summary>
	/// A separate splash chain that uses iTween as a timer: each call picks the next of three
	/// splash textures and starts a 2-second MoveTo on this object with endSplash as its
	/// oncomplete, so the method calls itself every 2 s. The first texture depends on
	/// displayBFGSplash, and after the third the chain sets splashDisplayed and stops.
	/// </summary>
	public virtual void  endSplash (){
		if (splash == null) {
			if (displayBFGSplash){
				splash = BFSplash;
			} else {
				splash = DorveliaSplash;
			}
		} else if (splash == BFSplash) {
			splash = DorveliaSplash;
		} else if (splash == DorveliaSplash) {
			splash = duoSplash;
		} else if (splash == duoSplash) {
			splashDisplayed = true;
			splashFadeTimer = Time.time;
		}
		
		if (!splashDisplayed) {
			var authorSplashface = new Hashtable();
			authorSplashface.Add("oncomplete","endSplash");
			authorSplashface.Add("time",2);
			iTween.MoveTo(this.gameObject, authorSplashface);
		}
	}
	
	/// <summary>
	/// Modal quit confirmation: one button closes the box, the other calls Application.Quit, which
	/// has no effect in the editor.
	/// </summary>
	public virtual void  displayConfirmBox (){
		Debug.Log("confirm");
		var x = Screen.width * 0.3f;
		var y = Screen.height * 0.3f;
		var width = Screen.width * 0.45f;
		var height = Screen.height * 0.4f;
		
		GUI.DrawTexture(new Rect(x, y, width, height), bgMenu);
		
		if (GUI.Button(new Rect(x + width * 0.15f, y + height * 0.45f, width * 0.3f, height * 0.25f), texts.returnToGame, menuitemBoutonStyle)) {
				displayConfirmExit = false;
		}
		
		if (GUI.Button(new Rect(x + width * 0.55f, y + height * 0.45f, width * 0.3f, height * 0.25f), texts.quit, menuitemBoutonStyle)) {
			Application.Quit();
		}
		
	}
	
	/// <summary>
	/// Draws the BFG options panel and the sliding options bar with the sound, graphics and credits
	/// buttons and their tooltip, plus the Options button that opens and closes both. It runs only
	/// from the main menu branch of OnGUI.
	/// </summary>
	public virtual void  displayOptions (){
		//BFGM Options POPUP
		
		if (bfgOptionsDisplayed) {
			var backupColor = GUI.color;
			var bfgOptionsColor = GUI.color;
			bfgOptionsColor.a = bfgOptionsPopCurrentFadeValue;
			GUI.color = bfgOptionsColor;
			
			GUI.BeginGroup(bfgOptionsCurrentRect);
			
			if (GUI.Button(new Rect(0, 0, bfgOptionsCurrentRect.width, (bfgOptionsCurrentRect.width / 4.084f)), texts.tellAFriend, bfOptionStyle)) {
				BFG.tellAFriend();
			}
			
			if (GUI.Button(new Rect(0, ((bfgOptionsCurrentRect.width / 4.084f)) + (Screen.height * 0.04f / 2), bfgOptionsCurrentRect.width, (bfgOptionsCurrentRect.width / 4.084f)), texts.assistance, bfOptionStyle)) {
				BFG.activateSupport();
			}
			
			GUI.EndGroup();
			
			GUI.color = backupColor;
		}
		
		// The bar moves 5 pixels per call, and OnGUI can run more than once per frame (layout and
		// repaint events), so its speed depends on how many GUI events arrive.
		if (optionsEnabled) {
			if (optionsY > Screen.height * 0.6f) {
				optionsY -= 5;
			}
			
		} else {
			if (optionsY < Screen.height) {
				optionsY += 5;
			}
			// Closing the options bar also collapses the credits slide.
			creditOptionsEnabled = false;
		}
		//OptionsBar
		GUI.DrawTexture(new Rect(Screen.height * 0.032f, optionsY, Screen.height * 0.1f, Screen.height * 0.31f),optionsBarBg);
		
		//SoundButton
		var xButton = Screen.height * 0.044f;
		
		Texture2D soundTexture = null;
		// The drawn icon reflects the current state; a transparent button over it carries the
		// tooltip text and handles the click.
		if (soundOptionsEnabled) {
			soundTexture = soundButtonStyle.normal.background;
		} else {
			soundTexture = soundButtonStyle.hover.background;
		}
		GUI.DrawTexture(new Rect(xButton, optionsY + Screen.height * 0.01f, Screen.height * 0.08f, Screen.height * 0.08f), soundTexture);
		
		if (GUI.Button(new Rect(Screen.width * 0.035f, optionsY + Screen.height * 0.01f, Screen.height * 0.08f, Screen.height * 0.08f), new GUIContent("", texts.soundButton), new GUIStyle())) {
			soundOptionsEnabled = !soundOptionsEnabled;
			PlayerData.saveSound(soundOptionsEnabled);
			soundController.PlayClickMenu();
		}
		//VideoButton
		
		Texture2D videoTexture = null;
		if (videoOptionsEnabled) {
			videoTexture = videoButtonStyle.hover.background;
		} else {
			videoTexture = videoButtonStyle.normal.background;
		}
		GUI.DrawTexture(new Rect(xButton, optionsY + Screen.height * 0.09f, Screen.height * 0.08f, Screen.height * 0.08f), videoTexture);
		
		if (GUI.Button(new Rect(Screen.width * 0.035f, optionsY + Screen.height * 0.11f, Screen.height * 0.08f, Screen.height * 0.08f), new GUIContent("", texts.graphicsButton), new GUIStyle())) {
			videoOptionsEnabled = !videoOptionsEnabled;
			PlayerData.saveGraphics(videoOptionsEnabled);
			soundController.PlayClickMenu();
		}

		//CreditButton
		if (GUI.Button(new Rect(xButton + Screen.height * 0.005f, optionsY + Screen.height * 0.18f, Screen.height * 0.07f, Screen.height * 0.07f), new GUIContent("", texts.credits), creditButtonStyle)) {
			creditOptionsEnabled = !creditOptionsEnabled;
			soundController.PlayClickMenu();
			// Credits open only when fully closed (alpha 0), so a click during a tween or while
			// they are shown does not restart the pop.
			if (creditsPopCurrentFadeValue == 0){
				creditsDisplayed = true;
				creditsPopTimer = Time.time;
				creditsOldRect = creditsDisableRect;
				creditsNewRect = creditsEnableRect;
				creditsCurrentRect = creditsOldRect;
				creditsPopOldFadeValue = 0f;
				creditsPopNewFadeValue = 1f;
				creditsPopCurrentFadeValue = creditsPopOldFadeValue;
			}
		}
		
		if (creditOptionsEnabled) {
			if (creditsY < 0) {
				creditsY += 5;
			}
		} else {
			if (creditsY > -Screen.height * 0.5f) {
				creditsY -= 5;
			}
		}
		// The hovered button's tooltip is shown only once the bar is almost fully up, 0.61 of the
		// screen height or higher.
		if (optionsY < Screen.height * 0.61f){
			GUI.Label(new Rect(Screen.width * 0.07f, optionsY + Screen.height * 0.01f, Screen.width * 0.35f, Screen.height * 0.10f), GUI.tooltip, tooltipStyle);
		}
		
		if (GUI.Button(new Rect(Screen.width * 0.0f, Screen.height * 0.85f, Screen.height * 0.16f, Screen.height * 0.16f), "Options", optionButtonStyle)) {
			optionsEnabled = !optionsEnabled;
			soundController.PlayClickMenu();
			
			// In the BFG version the side panel opens when it is hidden and idle; every other
			// click, including one during its opening tween, starts a close from the shown rect.
			if (BFG_VERSION && !bfgOptionsDisplayed && bfgOptionsPopTimer == -1f){
				bfgOptionsDisplayed = true;
				bfgOptionsPopTimer = Time.time;
				bfgOptionsOldRect = bfgOptionsDisableRect;
				bfgOptionsNewRect = bfgOptionsEnableRect;
				bfgOptionsCurrentRect = bfgOptionsOldRect;
				bfgOptionsPopOldFadeValue = 0f;
				bfgOptionsPopNewFadeValue = 1f;
				bfgOptionsPopCurrentFadeValue = bfgOptionsPopOldFadeValue;
			} else if (BFG_VERSION){
				bfgOptionsPopTimer = Time.time;
				bfgOptionsOldRect = bfgOptionsEnableRect;
				bfgOptionsNewRect = bfgOptionsDisableRect;
				bfgOptionsCurrentRect = bfgOptionsOldRect;
				bfgOptionsPopOldFadeValue = 1f;
				bfgOptionsPopNewFadeValue = 0f;
				bfgOptionsPopCurrentFadeValue = bfgOptionsPopOldFadeValue;
			}
		}
	}
	
	/// <summary>
	/// Toggles pause by setting Time.timeScale to 0 or 1 and keeps the level clock steady across
	/// the pause. For example, pausing at Time.time 40 with levelTime 10 stores 30; resuming at
	/// time T sets levelTime to T - 30, so the displayed clock carries on from 30 s.
	/// </summary>
	public virtual void  pauseGame (){
		pause = !pause;
		if (pause) {
			Time.timeScale = 0;
			ellapsedTime = Time.time - levelTime;
		} else {
			Time.timeScale = 1;
			levelTime = Time.time - ellapsedTime;
		}
	}
	
	/// <summary>
	/// While a level runs, draws the pause button, then either the score and clock or, when paused,
	/// the pause menu, unless the quit confirmation is open.
	/// </summary>
	public virtual void  inGameDisplays (){
		if (isPlaying) {
			if (GUI.Button(new Rect(Screen.width - Screen.height * 0.1f, Screen.height * 0.01f, Screen.height * 0.1f, Screen.height * 0.1f), "", menuButonStyle)) {
				pauseGame();
				soundController.PlayClickMenu();
			}
			if (!pause){
				//Score
				if (worlds[currentWorld - 1].levels[currentLvl - 1].scoreAttackLvl) {
					GUI.Label(new Rect(Screen.width * 0, Screen.height * 0, Screen.width * 0.2f, Screen.height * 0.1f), score.ToString());
				}
				
				//temps
				if (!lvlgo.tutoMode && !lvlgo.stopTime) GUI.Label(new Rect(Screen.width * 0.4f, 0f, Screen.width * 0.2f, Screen.height * 0.1f), getLevelTime(Time.time - levelTime));
			} else if (!displayConfirmExit) {
				drawMenu();
			}
		}
	}
	
	/// <summary>
	/// Formats seconds as zero-padded minutes and seconds, dropping fractions: 125.7 gives "02:05".
	/// Minutes are not capped (6000 gives "100:00"), and above 7000 the raw number is returned
	/// unformatted.
	/// </summary>
	public virtual String getLevelTime(float time){
		if (time > 7000){
			return time.ToString();
		}
		int intTime = (int)time;
		var minutes = intTime / 60;
		int seconds = intTime % 60;
		var outputStr= minutes.ToString("00") + ":";
		outputStr += seconds.ToString("00");
		return outputStr;
	}

	/// <summary>
	/// Draws the level strip for the opened world. Each slot shows a thumbnail, a name, three star
	/// icons, a lock or click target, and the best time. Clicking a side slot slides it to the
	/// centre, and only a click on the centred slot starts the level.
	/// </summary>
	public virtual void  DisplayLevelsMenu (){
		if (this.levelsDisplayed) {
			this.pickerAreaLvl.x = Interpolation.cubicInterpolate(this.oldPositionLvl, this.newPositionLvl, 0.8f, this.translationStartTime);
			GUI.BeginGroup(pickerAreaLvl);
			
			Rect levelRect;
			Rect nameRect;


			for (var i = 0; i < this.worlds[this.selectedWorld].levels.Length; i++) {
				levelRect = new Rect(i * (Screen.width / 2), pickerAreaLvl.height * 0.2f,pickerAreaLvl.height * 0.7f,pickerAreaLvl.height * 0.7f);
				nameRect = new Rect(i * (Screen.width / 2), 0, pickerAreaLvl.height * 0.7f, pickerAreaLvl.height * 0.15f);

				// Progression values per slot: 0 or less is locked, 1 is unlocked but not yet
				// beaten, and larger values are the best time in seconds, written by
				// enableWinScreen.
				if (PlayerData.progression[currentWorld, i + 1] > 2) {
					GUI.DrawTexture(levelRect, worlds[selectedWorld].levelWinThumbs[i]);
				} else {
					GUI.DrawTexture(levelRect, worlds[selectedWorld].levelThumbs[i]);
				}
				var x = i + 1;
				// The last level in a world is labelled as the bonus level; the rest are numbered
				// from 1.
				if (x == worlds[currentWorld - 1].levels.Length) {
					GUI.Label(nameRect, texts.bonus);
				} else {
					GUI.Label(nameRect, texts.level + x);
				}
				for (var j = 0; j < 3; j++) {
					if (j < PlayerData.stars[selectedWorld + 1, i + 1]) {
						GUI.DrawTexture(new Rect(i * (Screen.width / 2) + (pickerAreaLvl.height * ((0.15f * j) + 0.1f)), pickerAreaLvl.height * 0.85f, pickerAreaLvl.height * 0.15f, pickerAreaLvl.height * 0.15f), starIcons[0]);
					} else {
						GUI.DrawTexture(new Rect(i * (Screen.width / 2) + (pickerAreaLvl.height * ((0.15f * j) + 0.1f)), pickerAreaLvl.height * 0.85f, pickerAreaLvl.height * 0.15f, pickerAreaLvl.height * 0.15f), starIcons[1]);
					}
				}
				if (PlayerData.progression[currentWorld, x] <= 0) {
					GUI.DrawTexture(levelRect, forbiddenTexture);
				} else if (GUI.Button(levelRect, new GUIContent("",""), new GUIStyle())){
					if (currentLvl < worlds[selectedWorld].levels[i].index){
						moveLvl(-1);
					} else if (currentLvl != worlds[selectedWorld].levels[i].index) {
						moveLvl(1);
					} else if (currentLvl == worlds[selectedWorld].levels[i].index) {
						// On the first level of a world that has never been beaten, the intro
						// tutorial is shown in place of launchLevel. The else binds only to
						// launchLevel, so the click sound and clock reset run in both cases.
						if (i == 0 && PlayerData.progression[currentWorld, 1] == 1) { levelsDisplayed = false; (GetComponent("intro") as intro).displayTuto(currentWorld, i); } else
						launchLevel(i);
						soundController.PlayClickLevel();
						levelTime = Time.time;
					}
					
				}
				if (PlayerData.progression[currentWorld, i + 1] > 1) {
					GUI.Label(new Rect(i * (Screen.width / 2), pickerAreaLvl.height * 0.11f, pickerAreaLvl.height * 0.7f, pickerAreaLvl.height * 0.15f), getLevelTime(PlayerData.progression[currentWorld, i + 1]));
				}
			}

			GUI.EndGroup();
		
			// Back returns to the world picker and reloads the "Menus" scene with creature events
			// turned off.
			if (GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.height * 0.15f, Screen.height * 0.15f), "", backButton)) {
				levelsDisplayed = false;
				worldDisplayed = true;
				soundController.PlayClickMenu();
				StartCoroutine(loadMenus(false));
			}
			if (currentLvl < worlds[currentWorld - 1].levels.Length && GUI.Button(new Rect(Screen.width * 0.71f, Screen.height * 0.75f,Screen.width * 0.08f,Screen.width * 0.08f), "", nextButtonStyle)) {
				moveLvl(-1);
			}
			if (currentLvl > 1 && GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.75f,Screen.width * 0.08f,Screen.width * 0.08f), "", retourButonStyle)) {
				moveLvl(1);
			}
		}
	}
	
	public virtual IEnumerator loadMenus (bool b){
		@async = Application.LoadLevelAsync("Menus");
		yield return @async;
		enableCreatures(b);
		GameObject.Find("Background").guiTexture.enabled = true;
		foreach (Component i in GameObject.Find("Creatures").GetComponentsInChildren(typeof(GUITexture))) (i as GUITexture).enabled = true;
	}
	
	/// <summary>
	/// Draws the world strip with arrows, thumbnails, names and locks. Clicking a side world slides
	/// the strip; clicking the centred one either opens the buy popup or loads that world's scene
	/// and switches to the level picker.
	/// </summary>
	public virtual void  DisplayWorldsMenu (){
		if (worldDisplayed) {
			if (@async != null && @async.progress != 1){
				return;
			}
			pickerArea.x = Interpolation.cubicInterpolate(oldPosition, newPosition, 0.8f, translationStartTime);

			if (currentWorld < worlds.Length && GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.75f,Screen.width * 0.08f,Screen.width * 0.08f), "", nextButtonStyle)) {
				moveWorld(-1);
			}
			if (currentWorld > 1 && GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.75f,Screen.width * 0.08f,Screen.width * 0.08f), "", retourButonStyle)) {
				moveWorld(1);
			}

			GUI.BeginGroup(pickerArea);
			
			Rect levelRect;
			Rect nameRect;

			for (var i = 0; i < worlds.Length; i++) {
				levelRect = new Rect(i * (Screen.width / 2), 0, pickerArea.height, pickerArea.height);
				nameRect = new Rect(i * (Screen.width / 2), pickerArea.height * 0.1f, pickerArea.height, pickerArea.height * 0.3f);
				
				// A world counts as finished when its last non-bonus level (index levels.Length -
				// 1) has a best time stored.
				if (PlayerData.progression[i + 1, worlds[i].levels.Length - 1] > 2) {
					GUI.DrawTexture(levelRect, worldsFinishedImages[i]);
				} else {
					GUI.DrawTexture(levelRect, worldsImages[i]);
				}
				var x = i + 1;
				GUI.Label(nameRect, texts.worldnames[x - 1]);
				
					if (PlayerData.progression[i + 1, 1] <= 0) {
						GUI.DrawTexture(levelRect, forbiddenTexture);
					} else if (!buyDisplayed && GUI.Button(levelRect, "", new GUIStyle())){
						if (currentWorld < worlds[i].index){
						moveWorld(-1);
						} else if (currentWorld != worlds[i].index) {
						moveWorld(1);
						} else if (currentWorld == worlds[i].index) {
							// In a freemium build that has not been bought, the second world (i ==
							// 1) opens the purchase popup instead of loading.
							if (i == 1 && FREEMIUM_VERSION && !ALREADY_BOUGHT) {
								buyPopTimer = Time.time;
								buyOldRect = buyDisableRect;
								buyNewRect = buyEnableRect;
								buyCurrentRect = buyOldRect;
								buyPopOldFadeValue = 0f;
								buyPopNewFadeValue = 1f;
								buyPopCurrentFadeValue = buyPopOldFadeValue;
								buyDisplayed = true;
							} else {
								soundController.PlayClickWorld();
								loadTimer = Time.time;
								setSelectedWorld(worlds[i].index - 1);
								// The scene name is built from the world number: a world with
								// index 3 sets selectedWorld to 2 and loads "World3".
								@async = Application.LoadLevelAsync("World" + (this.selectedWorld + 1));
								// Resets the level strip target so the first level slot is
								// centred, matching currentLvl = 1.
								newPositionLvl = Screen.width / 2 - (Screen.height * 0.2f);
								currentLvl = 1;
								this.levelsDisplayed = true;
								this.worldDisplayed = false;
								this.soundController.StartCoroutine(this.soundController.PlayAmbiance(x));
							}
							
						}
					}
			}
			
			GUI.EndGroup();
			
			if (GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.height * 0.15f, Screen.height * 0.15f), "", backButton)) {
				returnToMenu();
				soundController.PlayClickMenu();
			}
		}
	}
	
	/// <summary>
	/// Pause menu panel: the cross resumes, the other buttons return to the menu, ask to quit,
	/// toggle sound or toggle full screen.
	/// </summary>
	public virtual void  drawMenu (){
		var menuX = Screen.width * 0.2f;
		var menuY = Screen.height * 0.2f;
		var menuWidth = Screen.width * 0.6f;
		var menuHeight = Screen.height * 0.6f;
		GUI.DrawTexture(new Rect(menuX, menuY, menuWidth, menuHeight), bgMenu);
		
		if (GUI.Button(new Rect(menuX + menuWidth * 0.95f, menuY - menuHeight * 0.03f, menuWidth * 0.08f, menuWidth * 0.08f), "", closeCrossButtonStyle)) {
			pauseGame();
			soundController.PlayClickMenu();
		}
		
		if (GUI.Button(new Rect(menuX + menuWidth * 0.25f, menuY + menuHeight * 0.4f, menuWidth * 0.5f, menuHeight * 0.2f), texts.ruturnToMenu, menuitemBoutonLargeStyle)) {
			returnToMenu();
			soundController.PlayClickMenu();
		}
		
		if (GUI.Button(new Rect(menuX + menuWidth * 0.25f, menuY + menuHeight * 0.61f, menuWidth * 0.5f, menuHeight * 0.2f), texts.quit, menuitemBoutonLargeStyle)) {
			displayConfirmExit = true;
		}
		
		Texture2D soundTexture = null;
		var sRect = new Rect(menuX + menuWidth * 0.87f, menuY + menuHeight * 0.84f, menuWidth * 0.09f, menuWidth * 0.09f);
		if (soundOptionsEnabled) {
			soundTexture = soundButtonStyle.normal.background;
		} else {
			soundTexture = soundButtonStyle.hover.background;
		}
		GUI.DrawTexture(sRect, soundTexture);
		
		if (GUI.Button(sRect, "", new GUIStyle())) {
			soundOptionsEnabled = !soundOptionsEnabled;
			PlayerData.saveSound(soundOptionsEnabled);
			soundController.PlayClickMenu();
		}
		
		var fsRect = new Rect(menuX + menuWidth * 0.04f, menuY + menuHeight * 0.82f, menuWidth * 0.09f, menuWidth * 0.09f);
		if (GUI.Button(fsRect, "", fsStyle)) {
			Screen.fullScreen = !Screen.fullScreen;
			soundController.PlayClickMenu();
		}
	}
	
	/// <summary>
	/// Result panel for a won or lost level. It shows the level number, time or score, stars, and
	/// the next-star target, with menu, replay and (on a win) next buttons. It is hidden while the
	/// buy popup is open.
	/// </summary>
	public virtual void  displayWinScreen ( bool win  ){
		if (buyDisplayed) {
			return;
		}
		var menuX = Screen.width * 0.25f;
		var menuY = Screen.height * 0.2f;
		var menuWidth = Screen.width * 0.5f;
		var menuHeight = Screen.height * 0.6f;
		
		if (win) {GUI.DrawTexture(new Rect(menuX, menuY, menuWidth, menuHeight), bgWin);}
		else {GUI.DrawTexture(new Rect(menuX, menuY, menuWidth, menuHeight), bgLose);}
		
		
		
		var lvlTitleRect = new Rect(menuX - menuWidth * 0.02f, menuY + menuHeight * 0.28f, menuWidth * 0.33f, menuHeight * 0.2f);
		var x = currentlyPlayedLvl + 1;
		// RotateAroundPivot changes GUI.matrix cumulatively, so the -45 degree turn for the tilted
		// label is undone by the +45 turn right after it.
		GUIUtility.RotateAroundPivot(-45, new Vector2(menuX, menuY + menuHeight * 0.28f));
		GUI.Label(lvlTitleRect, texts.level + x);
		GUIUtility.RotateAroundPivot(45, new Vector2(menuX, menuY + menuHeight * 0.28f));
		
		if (win) {
			var scoreRect = new Rect(menuX + menuWidth * 0.33f, menuY + menuHeight * 0.01f, menuWidth * 0.33f, menuHeight * 0.2f);
			
			
			if (!worlds[currentWorld - 1].levels[currentLvl - 1].scoreAttackLvl) {
				GUI.Label(scoreRect, getLevelTime(winTime));
			} else {
				GUI.Label(scoreRect, score.ToString());
			}
		}
		
		if (win) {
			GUI.DrawTexture(new Rect(menuX + menuWidth * 0.28f, menuY + menuHeight * 0.18f, menuHeight * 0.6f, menuHeight * 0.6f), worlds[currentWorld - 1].levelWinThumbs[currentLvl - 1]);
		} else {
			GUI.DrawTexture(new Rect(menuX + menuWidth * 0.28f, menuY + menuHeight * 0.18f, menuHeight * 0.55f, menuHeight * 0.55f), loseAnimal);
			GUI.Label(new Rect(menuX + menuWidth * 0.25f, menuY + menuHeight * 0.6f, menuWidth * 0.5f, menuWidth * 0.15f), texts.lose);
		}
		if (win) {
			for (var i = 0; i < 3; i++){
				if (i < PlayerData.stars[currentWorld,currentlyPlayedLvl + 1]) {
					GUI.DrawTexture(new Rect(menuX + menuWidth * 0.37f + menuHeight * 0.11f * i , menuY + menuHeight * 0.73f, menuHeight * 0.11f, menuHeight * 0.11f), starIcons[0]);
				} else {
					GUI.DrawTexture(new Rect(menuX + menuWidth * 0.37f + menuHeight * 0.11f * i , menuY + menuHeight * 0.73f, menuHeight * 0.11f, menuHeight * 0.11f), starIcons[1]);
				}
			}
		}
		// With fewer than 3 stars, the tilted label shows the third threshold,
		// starsTimesInSeconds[2], as a time.
		if (PlayerData.stars[currentWorld, currentlyPlayedLvl + 1] < 3) {
			if (win) {
				GUIUtility.RotateAroundPivot(-45, new Vector2(menuX + menuWidth * 0.36f + menuHeight * 0.25f, menuY + menuHeight * 0.8f));
				GUI.Label(new Rect(menuX + menuWidth * 0.38f + menuHeight * 0.25f, menuY + menuHeight * 0.8f, menuWidth * 0.25f, menuWidth * 0.11f), getLevelTime(worlds[currentWorld - 1].levels[currentLvl - 1].starsTimesInSeconds[2]));
				GUIUtility.RotateAroundPivot(45, new Vector2(menuX + menuWidth * 0.36f + menuHeight * 0.25f, menuY + menuHeight * 0.8f));
			}
		}
		if (GUI.Button(new Rect(menuX + menuWidth * 0.025f, menuY + menuHeight * 0.83f, menuWidth * 0.3f, menuHeight * 0.15f), texts.menu, menuitemBoutonStyle)) {
			winScreen = false;
			loseScreen = false;
			// returnToMenu sets menuEnabled to true, so it is cleared straight after so that the
			// world picker opens instead of the main menu.
			returnToMenu();
			
			worldDisplayed = true;
			newPosition = this.pickerArea.x;
			menuEnabled = false;
			soundController.PlayClickMenu();
		}
		if (GUI.Button(new Rect(menuX + menuWidth * 0.33f, menuY + menuHeight * 0.83f, menuWidth * 0.34f, menuHeight * 0.15f), texts.replay, menuitemBoutonStyle)) {
			winScreen = false;
			loseScreen = false;
			launchLevel(currentlyPlayedLvl);
			levelTime = Time.time;
			soundController.PlayClickPlay();
		}
		if (win && GUI.Button(new Rect(menuX + menuWidth * 0.67f, menuY + menuHeight * 0.83f, menuWidth * 0.3f, menuHeight * 0.15f), texts.next, menuitemBoutonStyle)) {
			soundController.PlayClickPlay();
			// Reaching levels.Length - 1 means the last non-bonus level was just beaten; in a
			// world of 10 levels, that happens at currentLvl 9.
			if (currentLvl == worlds[currentWorld - 1].levels.Length - 1) {
				// In a freemium build not yet bought, finishing world 1 opens the buy popup and
				// returns before anything else on the win screen runs.
				if (FREEMIUM_VERSION && currentWorld == 1 && !ALREADY_BOUGHT) {
					buyPopTimer = Time.time;
					buyOldRect = buyDisableRect;
					buyNewRect = buyEnableRect;
					buyCurrentRect = buyOldRect;
					buyPopOldFadeValue = 0f;
					buyPopNewFadeValue = 1f;
					buyPopCurrentFadeValue = buyPopOldFadeValue;
					buyDisplayed = true;
					winScreen = false;
					return;
				} else if (!FREEMIUM_VERSION || ALREADY_BOUGHT) {
					winScreen = false;
					displayWorldWin = true;
					soundController.PlayWin();
					// In the last world the game-complete panel replaces the world-complete one.
					if (currentWorld == worlds.Length) {
						soundController.PlayWin();
						displayGameWin = true;
						displayWorldWin = false;
					}
				}
			} else {
				winScreen = false;
				loadNextLevel();
				levelTime = Time.time;
			}
		}
		
		// On the first level of the first world, a tutorial bubble about scoring is shown until
		// its skip button sets hideTuto.
		if (currentLvl == 1 && currentWorld == 1 && !hideTuto) {
			GUI.DrawTexture(new Rect(menuX + menuWidth * 0.8f, menuY * 0.7f, menuWidth * 0.5f, menuHeight * 0.5f), tutorial.background);
			GUI.Label(new Rect(menuX + menuWidth * 0.8f, menuY * 0.7f, menuWidth * 0.5f, menuHeight * 0.5f), texts.tutoScore, tutorial.tutoStyle);
			if (GUI.Button(new Rect(menuX + menuWidth * 1.25f, menuY * 0.45f, menuHeight * 0.15f, menuHeight * 0.15f), "", tutorial.skipButtonStyle)) {
					hideTuto = true;
			}
		}
	}
	
	/// <summary>
	/// The parameter hides the field of the same name. "Next world" goes back to the world picker,
	/// while "bonus level" calls loadNextLevel, which launches the world's last level.
	/// </summary>
	public virtual void  displayWorldWinFunc ( int currentWorld  ){
		var menuX = Screen.width * 0.2f;
		var menuY = Screen.height * 0.2f;
		var menuWidth = Screen.width * 0.6f;
		var menuHeight = Screen.height * 0.6f;
		
		GUI.DrawTexture(new Rect(menuX, menuY, menuWidth, menuHeight), worldWinImage[currentWorld - 1]);
		GUI.Label(new Rect(menuX + menuWidth * 0.1f, menuY + menuHeight * 0.05f, menuWidth * 0.8f, menuHeight * 0.15f), texts.endWorld);
		
		if (GUI.Button(new Rect(menuX + menuWidth * 0.15f, menuY + menuHeight * 0.83f, menuWidth * 0.3f, menuHeight * 0.15f), texts.nextWorld, menuitemBoutonStyle)) {
			returnToMenu();
			worldDisplayed = true;
			newPosition = this.pickerArea.x;
			menuEnabled = false;
			displayWorldWin = false;
			soundController.PlayClickMenu();
		}
		if (GUI.Button(new Rect(menuX + menuWidth * 0.55f, menuY + menuHeight * 0.83f, menuWidth * 0.3f, menuHeight * 0.15f), texts.bonusLevel, menuitemBoutonStyle)) {
			loadNextLevel();
			levelTime = Time.time;
			displayWorldWin = false;
			soundController.PlayClickPlay();
		}
	}
	
	/// <summary>
	/// Final panel after the last world: return to the world picker, or play the bonus level
	/// through loadNextLevel.
	/// </summary>
	public virtual void  displayGameWinFunc (){
		var menuX = Screen.width * 0.2f;
		var menuY = Screen.height * 0.2f;
		var menuWidth = Screen.width * 0.6f;
		var menuHeight = Screen.height * 0.6f;
		GUI.DrawTexture(new Rect(menuX, menuY, menuWidth, menuHeight), gameWinImage);
		GUI.Label(new Rect(menuX + menuWidth * 0.1f, menuY + menuHeight * 0.05f, menuWidth * 0.8f, menuHeight * 0.1f), texts.endGame);
		if (GUI.Button(new Rect(menuX + menuWidth * 0.1f, menuY + menuHeight * 0.83f, menuWidth * 0.35f, menuHeight * 0.15f), texts.ruturnToMenu, menuitemBoutonStyle)) {
			returnToMenu();
			worldDisplayed = true;
			newPosition = this.pickerArea.x;
			menuEnabled = false;
			displayGameWin = false;
			soundController.PlayClickMenu();
		}
		if (GUI.Button(new Rect(menuX + menuWidth * 0.55f, menuY + menuHeight * 0.83f, menuWidth * 0.35f, menuHeight * 0.15f), texts.bonusLevel, menuitemBoutonStyle)) {
			loadNextLevel();
			levelTime = Time.time;
			displayGameWin = false;
			soundController.PlayClickPlay();
		}
	}
	
	/// <summary>
	/// Starts the level at 0-based index i of the opened world: it sets the playing state, shows a
	/// tutorial page for the first two levels of world 1, instantiates the level prefab at the
	/// origin and initialises it. selectedWorld must already be set.
	/// </summary>
	public virtual void  launchLevel ( int i  ){
		levelTime = Time.time;
		selectedLvl = worlds[selectedWorld].levels[i].index;
		isPlaying = true;
		currentlyPlayedLvl = i;
		levelsDisplayed = false;
		if (i == 0 && selectedWorld == 0) this.tutorial.displayTuto(0);
		else if (i == 1 && selectedWorld == 0) this.tutorial.displayTuto(9);
		
		lvlgo = Instantiate(worlds[selectedWorld].levels[i], Vector3.zero, Quaternion.identity) as Level;
		lvlgo.init();
		// Score is reset after init, so any points added during init are discarded.
		score = 0;
	}
	
	/// <summary>
	/// Advances to the next level slot if there is one; otherwise it loads "Menus" directly and
	/// flags the world picker for display.
	/// </summary>
	public virtual void  loadNextLevel (){
		if (currentlyPlayedLvl + 1 < worlds[selectedWorld].levels.Length) {
			currentLvl++;
			launchLevel(currentlyPlayedLvl + 1);
		} else {
			worldDisplayed = true;
			Application.LoadLevel("Menus");
		}
	}
	
	/// <summary>
	/// Records a finished level. It computes winTime, posts achievements, updates the best time and
	/// unlocks in PlayerData, awards stars, and unlocks the next world's first level after the last
	/// non-bonus level. For example, with levelTime 100 and Time.time 165.5, a timed level gets
	/// winTime (int)61.5 = 61.
	/// </summary>
	public virtual void  enableWinScreen (){
		
		if (!worlds[currentWorld - 1].levels[currentLvl - 1].scoreAttackLvl) {
			winTime = (int)(Time.time - levelTime - 4);
		} else {	
			winTime = score;
			if (score >= 350000) Achievements.postAchievement(AchievementName.bonusLvlScore.ToString(), 100, texts.achbonusLvlScore);
		}
		if (currentLvl == 1 && currentWorld == 1) Achievements.postAchievement(AchievementName.level1.ToString(), 100, texts.achLevel1);
		
		winScreen = true;
		isPlaying = false;
		// A slot still at 1 (unlocked but never beaten) takes the first time; after that, only a
		// lower time replaces it.
		if (PlayerData.progression[currentWorld, currentlyPlayedLvl + 1] == 1) {
			PlayerData.progression[currentWorld, currentlyPlayedLvl + 1] = winTime;
		}
		if (winTime < PlayerData.progression[currentWorld, currentlyPlayedLvl + 1]) {
			PlayerData.progression[currentWorld, currentlyPlayedLvl + 1] = winTime;
		}
		// Unlocks the next slot in the same world only if it is still locked (0), so a stored best
		// time there is left alone.
		if (currentLvl < worlds[currentWorld - 1].levels.Length && PlayerData.progression[currentWorld, currentLvl + 1] == 0) {
			PlayerData.progression[currentWorld, currentLvl + 1] = 1;
		}
		
		var stars = 0;
		// Timed levels earn a star for each threshold the time is at or below, and score-attack
		// levels for each threshold the score reaches. With thresholds {120, 90, 60} and winTime
		// 75, only 120 and 90 pass, giving 2 stars.
		if (!worlds[currentWorld - 1].levels[currentLvl - 1].scoreAttackLvl) {
			for (var i = 0; i < 3; i++){
				if (winTime <= worlds[currentWorld - 1].levels[currentLvl - 1].starsTimesInSeconds[i]) {
					stars++;
				}
			}
		} else {
			for (var i = 0; i < 3; i++){
				if (winTime >= worlds[currentWorld - 1].levels[currentLvl - 1].starsTimesInSeconds[i]) {
					stars++;
				}
			}
		}
		// The stored star count only ever rises, and the all-stars check runs only when it does.
		if (stars > PlayerData.stars[currentWorld, currentlyPlayedLvl + 1]) {
			PlayerData.stars[currentWorld, currentlyPlayedLvl + 1] = stars;
			checkStarsAch();
		}
		
		PlayerData.saveProgression();
		
		if (currentWorld < worlds.Length) {
			if (currentLvl == worlds[currentWorld - 1].levels.Length -  1 && PlayerData.progression[currentWorld + 1, 1] <= 0) {
				PlayerData.progression[currentWorld + 1, 1] = 1;
			}
			PlayerData.saveProgression();
		}
		// Finishing the last non-bonus level posts that world's achievement; only worlds 1 to 3
		// have one.
		if (currentLvl == worlds[currentWorld - 1].levels.Length -  1) {
			switch (currentWorld) {
			case 1 :
				Achievements.postAchievement(AchievementName.world1.ToString(), 100, texts.achworld1);
				break;
			case 2 :
				Achievements.postAchievement(AchievementName.world2.ToString(), 100, texts.achworld2);
				break;
			case 3 :
				Achievements.postAchievement(AchievementName.world3.ToString(), 100, texts.achworld3);
				break;
			}
		}
	}
	
	/// <summary>
	/// Shows the lose panel; clearing isPlaying also hides the HUD and stops in-game gestures.
	/// </summary>
	public virtual void  enableLose (){
		loseScreen = true;
		isPlaying = false;
	}
	
	/// <summary>
	/// Resets to the main menu from any screen: clears the picker and playing flags, unpauses with
	/// timeScale 1, restarts menu ambiance, hides the tutorial, calls quit on the current level if
	/// there is one, and reloads "Menus" with creature events on.
	/// </summary>
	public virtual void  returnToMenu (){
		
		worldDisplayed = false;
		levelsDisplayed = false;
		menuEnabled = true;
		splashFadeTimer = Time.time;
		isPlaying = false;
		pause = false;
		Time.timeScale = 1;
		soundController.StartCoroutine(soundController.PlayMenuAmbiance());
		tutorial.hide();
		if (lvlgo != null){
			lvlgo.quit();
		}
		
		StartCoroutine(loadMenus(true));
	}
	
	/// <summary>
	/// Forwards a clicked cell to the running level and keeps it as the last cell clicked; a level
	/// must be running.
	/// </summary>
	public virtual void  cellClicked ( Shell shell  ){
		lvlgo.cellClicked(shell);
		lastCellClicked = shell;
	}
	
	public virtual void  addScore ( int points  ){
		score += points;
	}
	
	/// <summary>
	/// A factor of -1 moves to the next world and shifts the strip target half a screen to the
	/// left; +1 does the reverse. The slide starts from the strip's current x, so a new move during
	/// a slide continues smoothly. On a 1280-pixel-wide screen, each step moves the target by 640,
	/// with integer division.
	/// </summary>
	public virtual void  moveWorld ( int factor  ){
		soundController.PlaySlide();
		this.currentWorld += -factor;
		this.oldPosition = this.pickerArea.x;
		this.newPosition += factor * Screen.width / 2;
		this.translationStartTime = Time.time;
	}
	
	/// <summary>
	/// Same stepping as moveWorld, applied to the level strip; it shares translationStartTime with
	/// it.
	/// </summary>
	public virtual void  moveLvl ( int factor  ){
		soundController.PlaySlide();
		this.currentLvl += -factor;
		this.oldPositionLvl = this.pickerAreaLvl.x;
		this.newPositionLvl += factor * Screen.width / 2;
		this.translationStartTime = Time.time;
	}
	
	public virtual void  setSelectedWorld ( int index  ){
		selectedWorld = index;
	}
	
	/// <summary>
	/// Returns as soon as any level of the current world, bonus included (1 to levels.Length), has
	/// fewer than 3 stars; otherwise it posts that world's all-stars achievement for worlds 1 to 3.
	/// </summary>
	public virtual void  checkStarsAch (){
		for (var i = 1; i <= worlds[currentWorld - 1].levels.Length; i++) {
			if (PlayerData.stars[currentWorld, i] < 3) {
				return;
			}
		}
		switch (currentWorld) {
		case 1 :
			Achievements.postAchievement(AchievementName.all3starsWorld1.ToString(), 100, texts.achallstarsworld1);
			break;
		case 2 :
			Achievements.postAchievement(AchievementName.all3starsWorld2.ToString(), 100, texts.achallstarsworld2);
			break;
		case 3 :
			Achievements.postAchievement(AchievementName.all3starsWorld3.ToString(), 100, texts.achallstarsworld3);
			break;
		}
	}
	
	/// <summary>
	/// Marks the game as bought, which lifts the freemium gates, and returns to the main menu.
	/// </summary>
	public virtual void  setAsPurchased ( String state  ){
		ALREADY_BOUGHT = true;
		returnToMenu ();
	}
	
	public virtual void  Main (){}
}
