/*
 * Drives the main menu with Unity's immediate-mode GUI. Start restores the saved sound, graphics
 * and language settings, Update advances the time-based animations, and OnGUI draws controls and
 * handles clicks on each GUI event. Every popup (credits, store options panel, rate, buy) follows
 * one pattern: a start time that is -1 when idle, old/new/current rectangles and old/new/current
 * alpha. A click sets the endpoints and the time, Update interpolates over 0.5 s, and a finished
 * fade to alpha 0 clears the displayed flag. The flags menuEnabled, worldDisplayed and
 * levelsDisplayed move the screen from menu to world picker to level picker, and returnToMenu and
 * the back buttons lead back. Both pickers are horizontal strips of tiles spaced half a screen
 * width apart, and the strip slides when a tile that is not centred is clicked.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenuGUIController : MonoBehaviour
{
    /// <summary>
    /// Copied from Achievements.achDisplayed in each Update; while it is true, most menu buttons
    /// ignore clicks.
    /// </summary>
    public bool globalAchDisplayed;
    public texts texts;
    /// <summary>
    /// The buy and rate popups, the store buttons and the extra options panel are drawn only when
    /// this is true.
    /// </summary>
    public bool BFG_VERSION;
    /// <summary>
    /// With this set and ALREADY_BOUGHT clear, clicking the centred second world opens the buy
    /// popup instead of that world's levels.
    /// </summary>
    public bool FREEMIUM_VERSION;
    public bool ALREADY_BOUGHT;
    /// <summary>
    /// Null until the achievements button is first pressed; Update checks for null before reading
    /// it.
    /// </summary>
    private Achievements globalAchievements;
    /// <summary>
    /// Saved sound flag; soundOptionProcess mutes the listener when it is true.
    /// </summary>
    private bool soundOptionsEnabled;
    private bool videoOptionsEnabled;
    private bool worldDisplayed;
    private bool levelsDisplayed;
    private bool menuEnabled;
    private bool optionsEnabled;
    private bool creditOptionsEnabled;
    private SoundController soundController;
    /// <summary>
    /// While this is non-null and its progress is not 1, DisplayWorldsMenu draws nothing.
    /// </summary>
    private AsyncOperation async;
    public GUIStyle fsStyle;
    public GUIStyle quitStyle;
    public GUIStyle nextButtonStyle;
    public GUIStyle retourButonStyle;
    /// <summary>
    /// Index into flags and into the order of the languages enum; the flag button cycles it from 0
    /// to numberOfLangages - 1.
    /// </summary>
    private int selectedLanguage;
    public Texture2D[] flags;
    public Texture2D flagCorner;
    public bool changeCountry;
    /// <summary>
    /// Wrap point for the flag button, so with the default of 5 only EN, FR, DE, IT and ES can be
    /// reached; flags needs at least this many textures.
    /// </summary>
    public int numberOfLangages = 5;
    public MainMenuGUIController.languages defaultLanguage;
    private bool displayConfirmExit;
    public World[] worlds;
    /// <summary>
    /// Group rectangle of the world strip; after Start only its x changes, driven by oldPosition,
    /// newPosition and translationStartTime.
    /// </summary>
    private Rect pickerArea;
    private Rect pickerAreaLvl;
    private float oldPositionLvl;
    private float newPositionLvl;
    private float oldPosition;
    private float newPosition;
    /// <summary>
    /// Shared by both strips, so starting a world slide also restarts the timing the level strip
    /// reads, and the reverse.
    /// </summary>
    private float translationStartTime = -1f;
    public Texture2D[] worldsImages;
    public Texture2D[] worldsFinishedImages;
    public Texture2D forbiddenTexture;
    /// <summary>
    /// One-based number of the world tile centred in the strip; each moveWorld call changes it by
    /// one.
    /// </summary>
    public int currentWorld = 1;
    private float loadTimer;
    /// <summary>
    /// Zero-based index into worlds used by the level strip; it is set to currentWorld - 1 when a
    /// world is entered.
    /// </summary>
    private int selectedWorld = -1;
    /// <summary>
    /// One-based number of the level centred in the level strip.
    /// </summary>
    private int currentLvl = 1;
    public Texture2D[] starIcons;
    /// <summary>
    /// Vertical pixel position of the options bar: Screen.height means hidden below the screen, and
    /// about Screen.height * 0.6 means fully open.
    /// </summary>
    private int optionsY = Screen.height;
    private int creditsY;
    /// <summary>
    /// Time from which the logo fades in over 3 s; Start sets 3, so the logo stays transparent
    /// until about 3 s after launch.
    /// </summary>
    private float splashFadeTimer;
    public GUISkin labelSkin;
    /// <summary>
    /// Start time of the credits pop animation, or -1 when none runs; bfgOptionsPopTimer,
    /// ratePopTimer and buyPopTimer use the same convention.
    /// </summary>
    private float creditsPopTimer = -1f;
    private float creditsPopDuration = 0.5f;
    private float creditsPopCurrentFadeValue;
    private float creditsPopOldFadeValue;
    private float creditsPopNewFadeValue = 1f;
    /// <summary>
    /// Zero-size point at the screen centre; the credits panel grows from this collapsed state and
    /// shrinks back to it.
    /// </summary>
    private Rect creditsDisableRect => new Rect((float) (Screen.width / 2), (float) (Screen.height / 2), 0.0f, 0.0f);
    /// <summary>
    /// Centred panel 85% of the screen width with a width-to-height ratio of 2.645; on a
    /// 1920-pixel-wide screen it measures 1632 by about 617 pixels.
    /// </summary>
    private Rect creditsEnableRect => new Rect((float) (Screen.width / 2) - Screen.width * 0.85f / 2f, (float) (Screen.height / 2) - Screen.width * 0.85f / 2.645f / 2f, Screen.width * 0.85f, Screen.width * 0.85f / 2.645f);
    private Rect creditsOldRect;
    private Rect creditsNewRect;
    private Rect creditsCurrentRect;
    private bool creditsDisplayed;
    public Texture2D blackAlphaTexture;
    private float bfgOptionsPopTimer = -1f;
    private float bfgOptionsPopDuration = 0.5f;
    private float bfgOptionsPopCurrentFadeValue;
    private float bfgOptionsPopOldFadeValue;
    private float bfgOptionsPopNewFadeValue = 1f;
    /// <summary>
    /// Position of the options panel off the left edge of the screen; its height fits two buttons
    /// of width/4.084 plus a gap of 4% of the screen height.
    /// </summary>
    private Rect bfgOptionsDisableRect => new Rect(-Screen.width * 0.18f, Screen.height - (Screen.width * 0.18f / 4.084f * 2f + Screen.height * 0.04f), Screen.width * 0.18f, Screen.width * 0.18f / 4.084f * 2f + Screen.height * 0.04f);
    /// <summary>
    /// Same size as the disabled rectangle, but slid in to x = 0.152 * Screen.height, to the right
    /// of the options bar.
    /// </summary>
    private Rect bfgOptionsEnableRect => new Rect(Screen.height * 0.032f + Screen.height * 0.12f, Screen.height - (Screen.width * 0.18f / 4.084f * 2f + Screen.height * 0.04f), Screen.width * 0.18f, Screen.width * 0.18f / 4.084f * 2f + Screen.height * 0.04f);
    private Rect bfgOptionsOldRect;
    private Rect bfgOptionsNewRect;
    private Rect bfgOptionsCurrentRect;
    private bool bfgOptionsDisplayed;
    private float ratePopTimer = -1f;
    private float ratePopDuration = 0.5f;
    private float ratePopCurrentFadeValue;
    private float ratePopOldFadeValue;
    private float ratePopNewFadeValue = 1f;
    private Rect rateDisableRect => new Rect((float) (Screen.width / 2), (float) (Screen.height / 2), 0.0f, 0.0f);
    /// <summary>
    /// The rate popup grows to cover the full screen.
    /// </summary>
    private Rect rateEnableRect => new Rect(0.0f, 0.0f, Screen.width, Screen.height);
    private Rect rateOldRect;
    private Rect rateNewRect;
    private Rect rateCurrentRect;
    private bool rateDisplayed;
    private float buyPopTimer = -1f;
    private float buyPopDuration = 0.5f;
    private float buyPopCurrentFadeValue;
    private float buyPopOldFadeValue;
    private float buyPopNewFadeValue = 1f;
    private Rect buyDisableRect => new Rect((float) (Screen.width / 2), (float) (Screen.height / 2), 0.0f, 0.0f);
    private Rect buyEnableRect => new Rect(0.0f, 0.0f, Screen.width, Screen.height);
    private Rect buyOldRect;
    private Rect buyNewRect;
    private Rect buyCurrentRect;
    private bool buyDisplayed;
    public Texture2D buyWallpaper;
    public Texture2D rateWallpaper;
    public Texture2D creditsImage;
    public Texture2D gameLogo;
    /// <summary>
    /// Start time of the black intro fade, set to -1 once it finishes; OnGUI draws the black
    /// overlay only while the value is not -1.
    /// </summary>
    private float introStarted = -1f;
    private float introDuration = 2f;
    private float currentIntroAlpha = 1f;
    private float oldIntroAlpha = 1f;
    private float newIntroAlpha;
    public Texture2D blackTexture;
    public Texture2D optionsBarBg;

    /// <summary>
    /// Puts every popup in its collapsed rectangle, so the first opening animates from the centre,
    /// or from off screen for the options panel. Graphics default to high until Start reads the
    /// saved value.
    /// </summary>
    public MainMenuGUIController()
    {
      this.videoOptionsEnabled = true;
      this.menuEnabled = true;
      this.creditsOldRect = this.creditsDisableRect;
      this.creditsNewRect = this.creditsEnableRect;
      this.creditsCurrentRect = this.creditsOldRect;
      this.bfgOptionsOldRect = this.bfgOptionsDisableRect;
      this.bfgOptionsNewRect = this.bfgOptionsEnableRect;
      this.bfgOptionsCurrentRect = this.bfgOptionsOldRect;
      this.rateOldRect = this.rateDisableRect;
      this.rateNewRect = this.rateEnableRect;
      this.rateCurrentRect = this.rateOldRect;
      this.buyOldRect = this.buyDisableRect;
      this.buyNewRect = this.buyEnableRect;
      this.buyCurrentRect = this.buyOldRect;
      this.oldIntroAlpha = 1f;
    }

    /// <summary>
    /// Applies the saved sound and graphics settings, picks the text set (the saved language when
    /// changeCountry is set, otherwise defaultLanguage) and starts the logo and intro fades. A
    /// GameObject named SoundController carrying that component must exist, because the click
    /// handlers call soundController directly.
    /// </summary>
    public virtual void Start()
    {
      this.soundOptionsEnabled = PlayerData.soundActive;
      this.videoOptionsEnabled = PlayerData.graphics;
      this.soundOptionProcess();
      this.videoOptionsProcess();
      if (this.changeCountry)
        this.selectedLanguage = PlayerData.language;
      else
        this.selectedLanguage = (int) this.defaultLanguage;
      this.selectLangage((MainMenuGUIController.languages) this.selectedLanguage);
      this.splashFadeTimer = 3f;
      this.soundController = ((SoundController) GameObject.Find("SoundController").GetComponent("SoundController"));
      // World tiles are pickerArea.height (0.4 * Screen.height) wide, so an x of Screen.width/2 -
      // 0.2 * Screen.height centres the first tile; a width of 1.5 screens holds three tiles half
      // a screen apart.
      this.pickerArea = new Rect((float) (Screen.width / 2) - (float) Screen.height * 0.2f, (float) Screen.height * 0.3f, (float) Screen.width * 1.5f, (float) Screen.height * 0.4f);
      // The level strip uses the same starting offset and is three screens wide.
      this.pickerAreaLvl = new Rect((float) (Screen.width / 2) - (float) Screen.height * 0.2f, (float) Screen.height * 0.25f, (float) (Screen.width * 3), (float) Screen.height * 0.5f);
      this.introStarted = Time.time;
      this.oldIntroAlpha = 1f;
      this.newIntroAlpha = 0.0f;
      Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Advances the intro fade and each popup animation from elapsed time. Each one has a running
    /// branch that interpolates and a finishing branch that snaps to the end values and resets its
    /// timer to -1.
    /// </summary>
    public virtual void Update()
    {
      if ((double) this.introStarted != -1.0 && (double) Time.time - (double) this.introStarted < (double) this.introDuration)
      {
        // t runs from 0 to 1 over introDuration; for example, 0.5 s into the 2 s fade t is 0.25,
        // and the black overlay alpha is 0.75.
        float t = (Time.time - this.introStarted) / this.introDuration;
        this.currentIntroAlpha = Mathf.Lerp(this.oldIntroAlpha, this.newIntroAlpha, t);
      }
      else if ((double) this.introStarted != -1.0 && (double) Time.time - (double) this.introStarted >= (double) this.introDuration)
      {
        this.introStarted = -1f;
        this.currentIntroAlpha = this.newIntroAlpha;
        // Resets the endpoints so a later fade would again go from opaque to clear.
        this.oldIntroAlpha = 1f;
        this.newIntroAlpha = 0.0f;
      }
      if ((UnityEngine.Object) this.globalAchievements != (UnityEngine.Object) null && this.globalAchievements.achDisplayed != this.globalAchDisplayed)
        this.globalAchDisplayed = this.globalAchievements.achDisplayed;
      if (this.creditsDisplayed && (double) this.creditsPopTimer != -1.0 && (double) Time.time - (double) this.creditsPopTimer < (double) this.creditsPopDuration)
      {
        float t = (Time.time - this.creditsPopTimer) / this.creditsPopDuration;
        this.creditsPopCurrentFadeValue = Mathf.Lerp(this.creditsPopOldFadeValue, this.creditsPopNewFadeValue, t);
        // Each axis eases differently: x follows t cubed, y is linear, width follows the square
        // root of t and height follows t squared. At t = 0.5 they are 12.5%, 50%, about 71% and
        // 25% of the way.
        float x = Mathf.Lerp(this.creditsOldRect.x, this.creditsNewRect.x, Mathf.Pow(t, 3f));
        float y = Mathf.Lerp(this.creditsOldRect.y, this.creditsNewRect.y, t);
        float width = Mathf.Lerp(this.creditsOldRect.width, this.creditsNewRect.width, Mathf.Pow(t, 1f / 2f));
        float height = Mathf.Lerp(this.creditsOldRect.height, this.creditsNewRect.height, Mathf.Pow(t, 2f));
        this.creditsCurrentRect = new Rect(x, y, width, height);
      }
      else if (this.creditsDisplayed && (double) this.creditsPopTimer != -1.0 && (double) Time.time - (double) this.creditsPopTimer >= (double) this.creditsPopDuration)
      {
        this.creditsPopTimer = -1f;
        this.creditsPopCurrentFadeValue = this.creditsPopNewFadeValue;
        // Only a finished fade to 0 hides the panel, so creditsDisplayed stays true during the
        // closing animation.
        if ((double) this.creditsPopCurrentFadeValue == 0.0)
          this.creditsDisplayed = false;
      }
      if (this.bfgOptionsDisplayed && (double) this.bfgOptionsPopTimer != -1.0 && (double) Time.time - (double) this.bfgOptionsPopTimer < (double) this.bfgOptionsPopDuration)
      {
        float t = (Time.time - this.bfgOptionsPopTimer) / this.bfgOptionsPopDuration;
        this.bfgOptionsPopCurrentFadeValue = Mathf.Lerp(this.bfgOptionsPopOldFadeValue, this.bfgOptionsPopNewFadeValue, t);
        float x = Mathf.Lerp(this.bfgOptionsOldRect.x, this.bfgOptionsNewRect.x, t);
        // Only x animates for the options panel, so it slides sideways at full size.
        this.bfgOptionsCurrentRect = new Rect(x, this.bfgOptionsNewRect.y, this.bfgOptionsNewRect.width, this.bfgOptionsNewRect.height);
      }
      else if (this.bfgOptionsDisplayed && (double) this.bfgOptionsPopTimer != -1.0 && (double) Time.time - (double) this.bfgOptionsPopTimer >= (double) this.bfgOptionsPopDuration)
      {
        this.bfgOptionsPopTimer = -1f;
        this.bfgOptionsPopCurrentFadeValue = this.bfgOptionsPopNewFadeValue;
        this.bfgOptionsCurrentRect = this.bfgOptionsNewRect;
        if ((double) this.bfgOptionsPopCurrentFadeValue == 0.0)
          this.bfgOptionsDisplayed = false;
      }
      if (this.rateDisplayed && (double) this.ratePopTimer != -1.0 && (double) Time.time - (double) this.ratePopTimer < (double) this.ratePopDuration)
      {
        float t = (Time.time - this.ratePopTimer) / this.ratePopDuration;
        this.ratePopCurrentFadeValue = Mathf.Lerp(this.ratePopOldFadeValue, this.ratePopNewFadeValue, t);
        float x = Mathf.Lerp(this.rateOldRect.x, this.rateNewRect.x, Mathf.Pow(t, 3f));
        float y = Mathf.Lerp(this.rateOldRect.y, this.rateNewRect.y, t);
        float width = Mathf.Lerp(this.rateOldRect.width, this.rateNewRect.width, Mathf.Pow(t, 1f / 2f));
        float height = Mathf.Lerp(this.rateOldRect.height, this.rateNewRect.height, Mathf.Pow(t, 2f));
        this.rateCurrentRect = new Rect(x, y, width, height);
      }
      else if (this.rateDisplayed && (double) this.ratePopTimer != -1.0 && (double) Time.time - (double) this.ratePopTimer >= (double) this.ratePopDuration)
      {
        // Snaps to the exact target rectangle, since the last interpolated frame may stop short of
        // t = 1.
        this.rateCurrentRect = this.rateNewRect;
        this.ratePopTimer = -1f;
        this.ratePopCurrentFadeValue = this.ratePopNewFadeValue;
        if ((double) this.ratePopCurrentFadeValue == 0.0)
          this.rateDisplayed = false;
      }
      if (this.buyDisplayed && (double) this.buyPopTimer != -1.0 && (double) Time.time - (double) this.buyPopTimer < (double) this.buyPopDuration)
      {
        float t = (Time.time - this.buyPopTimer) / this.buyPopDuration;
        this.buyPopCurrentFadeValue = Mathf.Lerp(this.buyPopOldFadeValue, this.buyPopNewFadeValue, t);
        float x = Mathf.Lerp(this.buyOldRect.x, this.buyNewRect.x, Mathf.Pow(t, 3f));
        float y = Mathf.Lerp(this.buyOldRect.y, this.buyNewRect.y, t);
        float width = Mathf.Lerp(this.buyOldRect.width, this.buyNewRect.width, Mathf.Pow(t, 1f / 2f));
        float height = Mathf.Lerp(this.buyOldRect.height, this.buyNewRect.height, Mathf.Pow(t, 2f));
        this.buyCurrentRect = new Rect(x, y, width, height);
      }
      else
      {
        // This last block ends Update with return statements, so code added after it would run
        // only on the frame the buy popup finishes closing; put new per-frame work above it.
        if (!this.buyDisplayed || (double) this.buyPopTimer == -1.0 || (double) Time.time - (double) this.buyPopTimer < (double) this.buyPopDuration)
          return;
        this.buyCurrentRect = this.buyNewRect;
        this.buyPopTimer = -1f;
        this.buyPopCurrentFadeValue = this.buyPopNewFadeValue;
        if ((double) this.buyPopCurrentFadeValue != 0.0)
          return;
        this.buyDisplayed = false;
        // A finished close of the buy popup also sends the player back to the main menu, even from
        // the world picker.
        this.returnToMenu();
      }
    }

    /// <summary>
    /// Maps selectedLanguage, taken in enum order, to selectLangage; any value outside 0 to 9 falls
    /// back to English.
    /// </summary>
    public virtual void chooseLanguage()
    {
      switch (this.selectedLanguage)
      {
        case 0:
          this.selectLangage(MainMenuGUIController.languages.EN);
          break;
        case 1:
          this.selectLangage(MainMenuGUIController.languages.FR);
          break;
        case 2:
          this.selectLangage(MainMenuGUIController.languages.DE);
          break;
        case 3:
          this.selectLangage(MainMenuGUIController.languages.IT);
          break;
        case 4:
          this.selectLangage(MainMenuGUIController.languages.ES);
          break;
        case 5:
          this.selectLangage(MainMenuGUIController.languages.JP);
          break;
        case 6:
          this.selectLangage(MainMenuGUIController.languages.PT);
          break;
        case 7:
          this.selectLangage(MainMenuGUIController.languages.RU);
          break;
        case 8:
          this.selectLangage(MainMenuGUIController.languages.CN);
          break;
        case 9:
          this.selectLangage(MainMenuGUIController.languages.KR);
          break;
        default:
          this.selectLangage(MainMenuGUIController.languages.EN);
          break;
      }
    }

    /// <summary>
    /// True mutes all audio by setting the listener volume to 0; false sets the volume to 1.
    /// </summary>
    public virtual void soundOptionProcess()
    {
      if (!this.soundOptionsEnabled)
        AudioListener.volume = 1f;
      else
        AudioListener.volume = 0.0f;
    }

    /// <summary>
    /// Switches between entries 4 and 1 of the project's QualitySettings list.
    /// </summary>
    public virtual void videoOptionsProcess()
    {
      if (this.videoOptionsEnabled)
        QualitySettings.SetQualityLevel(4);
      else
        QualitySettings.SetQualityLevel(1);
    }

    /// <summary>
    /// Finds the scene object named Texts- plus the language code and uses its texts component for
    /// every label. Only DE, FR, EN, IT, ES, PT and JP have a branch; other values leave texts
    /// unchanged. The object for the chosen language must exist.
    /// </summary>
    public virtual void selectLangage(MainMenuGUIController.languages lang)
    {
      if (lang == MainMenuGUIController.languages.DE)
        this.texts = ((texts) GameObject.Find("Texts-DE").GetComponent("texts"));
      if (lang == MainMenuGUIController.languages.FR)
        this.texts = ((texts) GameObject.Find("Texts-FR").GetComponent("texts"));
      if (lang == MainMenuGUIController.languages.EN)
        this.texts = ((texts) GameObject.Find("Texts-EN").GetComponent("texts"));
      if (lang == MainMenuGUIController.languages.IT)
        this.texts = ((texts) GameObject.Find("Texts-IT").GetComponent("texts"));
      if (lang == MainMenuGUIController.languages.ES)
        this.texts = ((texts) GameObject.Find("Texts-ES").GetComponent("texts"));
      if (lang == MainMenuGUIController.languages.PT)
        this.texts = ((texts) GameObject.Find("Texts-PT").GetComponent("texts"));
      if (lang != MainMenuGUIController.languages.JP)
        return;
      this.texts = ((texts) GameObject.Find("Texts-JP").GetComponent("texts"));
    }

    /// <summary>
    /// Calls launchEvents(b) on every CreatureInfo under the object named Creatures, and does
    /// nothing when that object is absent.
    /// </summary>
    public virtual void enableCreatures(bool b)
    {
      if (!GameObject.Find("Creatures"))
        return;
      Debug.Log("ici");
      int index = 0;
      Component[] componentsInChildren = ((GameObject) GameObject.Find("Creatures")).GetComponentsInChildren(typeof (CreatureInfo));
      for (int length = componentsInChildren.Length; index < length; ++index)
        ((CreatureInfo) componentsInChildren[index]).launchEvents(b);
    }

    /// <summary>
    /// Drawing order matters. The buy and rate popups come first, then an early return while either
    /// is shown, so the menu underneath neither draws nor takes clicks. Next come the menu, the
    /// pickers, the confirm box and the credits, with the intro overlay drawn last, on top.
    /// </summary>
    public virtual void OnGUI()
    {
      GUI.skin = this.labelSkin;
      if (this.BFG_VERSION && this.buyDisplayed)
      {
        // The popup alpha is applied through GUI.color and restored afterwards, so later controls
        // are drawn opaque.
        Color backupBuyColor = GUI.color;
        Color buyColor = GUI.color;
        buyColor.a = this.buyPopCurrentFadeValue;
        GUI.color = buyColor;
        GUI.BeginGroup(this.buyCurrentRect);
        GUI.DrawTexture(new Rect(0.0f, 0.0f, this.buyCurrentRect.width, this.buyCurrentRect.height), (UnityEngine.Texture) this.buyWallpaper);
        // Close cross in the popup's top-right corner, sized from the current height so it scales
        // with the grow animation.
        if (GUI.Button(new Rect(this.buyCurrentRect.width - this.buyCurrentRect.height * 0.095f, this.buyCurrentRect.width * 0.025f, this.buyCurrentRect.height * 0.08f, this.buyCurrentRect.height * 0.08f), string.Empty, "closeCrossButtonStyle"))
        {
          // Swaps the endpoints to shrink and fade out; when alpha reaches 0, Update clears
          // buyDisplayed and calls returnToMenu.
          this.buyPopTimer = Time.time;
          this.buyOldRect = this.buyEnableRect;
          this.buyNewRect = this.buyDisableRect;
          this.buyCurrentRect = this.buyOldRect;
          this.buyPopOldFadeValue = 1f;
          this.buyPopNewFadeValue = 0.0f;
          this.buyPopCurrentFadeValue = this.buyPopOldFadeValue;
        }
        if (GUI.Button(new Rect(this.buyCurrentRect.width * 0.59f, this.buyCurrentRect.height * 0.72f, this.buyCurrentRect.width * 0.3f, this.buyCurrentRect.width * 0.3f / 3.118f), this.texts.buy, "playButtonStyle"))
          BFG.buyFullGame();
        GUI.EndGroup();
        GUI.color = backupBuyColor;
      }
      if (this.BFG_VERSION && this.rateDisplayed)
      {
        Color backupRateColor = GUI.color;
        Color rateColor = GUI.color;
        rateColor.a = this.ratePopCurrentFadeValue;
        GUI.color = rateColor;
        GUI.BeginGroup(this.rateCurrentRect);
        GUI.DrawTexture(new Rect(0.0f, 0.0f, this.rateCurrentRect.width, this.rateCurrentRect.height), (UnityEngine.Texture) this.rateWallpaper);
        if (GUI.Button(new Rect(this.rateCurrentRect.width - this.rateCurrentRect.height * 0.095f, this.rateCurrentRect.width * 0.025f, this.rateCurrentRect.height * 0.08f, this.rateCurrentRect.height * 0.08f), string.Empty, "closeCrossButtonStyle"))
        {
          this.ratePopTimer = Time.time;
          this.rateOldRect = this.rateEnableRect;
          this.rateNewRect = this.rateDisableRect;
          this.rateCurrentRect = this.rateOldRect;
          this.ratePopOldFadeValue = 1f;
          this.ratePopNewFadeValue = 0.0f;
          this.ratePopCurrentFadeValue = this.ratePopOldFadeValue;
        }
        GUI.EndGroup();
        GUI.color = backupRateColor;
      }
      // buyDisplayed and rateDisplayed stay true during the closing animation, so the menu
      // reappears only after the popup has fully faded.
      if (this.buyDisplayed || this.rateDisplayed)
        return;
      GUI.skin = this.labelSkin;
      if (this.menuEnabled)
      {
        float otherElementsOffsetX = Screen.height * 0.005f;
        float playButtonWidth = Screen.width * 0.26f;
        float playButtonHeight = playButtonWidth / 3.118f;
        // Starts the right-hand button column high enough to leave room below it for the
        // more-games, achievements and buy buttons, separated by otherElementsOffsetX.
        float playButtonY = Screen.height - playButtonHeight - playButtonHeight * 2f - Screen.width * 0.26f / 3.117f - otherElementsOffsetX * 3f;
        float moreBfButtonWidth = Screen.width * 0.26f;
        float moreBfButtonHeight = moreBfButtonWidth / 3.117f;
        float moreBfButtonY = playButtonHeight + playButtonY + otherElementsOffsetX;
        float playButtonX = Screen.width * 0.02f;
        Rect playButtonRect = new Rect(Screen.width - playButtonX - playButtonWidth, playButtonY, playButtonWidth, playButtonHeight);
        // GUI.Button is evaluated first, so the button is always drawn; the other conditions only
        // gate its action.
        if (GUI.Button(playButtonRect, this.texts.play, "playButtonStyle") && !this.creditsDisplayed && !this.globalAchDisplayed)
        {
          // Creatures stop even when the exit confirmation is open, but the world picker opens
          // only when it is not.
          this.enableCreatures(false);
          if (!this.globalAchDisplayed && !this.displayConfirmExit)
          {
            this.worldDisplayed = true;
            // Sends the world strip back to the offset from Start that centres the first tile.
            this.newPosition = this.pickerArea.x;
            this.menuEnabled = false;
            this.optionsEnabled = false;
            // Hides the options bar at once instead of sliding it out.
            this.optionsY = Screen.height;
            this.soundController.PlayClickPlay();
          }
        }
        Rect moreBfButtonRect = new Rect(Screen.width - playButtonX - moreBfButtonWidth, moreBfButtonY, moreBfButtonWidth, moreBfButtonHeight);
        if (this.BFG_VERSION && GUI.Button(moreBfButtonRect, this.texts.moreBfGames, "moreBfButtonStyle") && (!this.creditsDisplayed && !this.globalAchDisplayed))
          BFG.activateMoreGames();
        float achButtonWidth = Screen.width * 0.2f;
        float achButtonHeight = achButtonWidth / 3.117f;
        float achButtonY = moreBfButtonY + moreBfButtonHeight + otherElementsOffsetX;
        Rect achButtonRect = new Rect(Screen.width - playButtonX - achButtonWidth, achButtonY, achButtonWidth, achButtonHeight);
        if (GUI.Button(achButtonRect, this.texts.achievements, "playButtonStyle") && !this.creditsDisplayed && !this.globalAchDisplayed)
        {
          // Looked up again on each press; keeping the reference also lets Update track whether
          // the panel is open.
          this.globalAchievements = (Achievements) GameObject.Find("Achievements").GetComponent("Achievements");
          this.globalAchievements.displayAchievements();
        }
        float buyY = achButtonY + achButtonHeight + otherElementsOffsetX;
        Rect buyRect = new Rect(Screen.width - playButtonX - achButtonWidth, buyY, achButtonWidth, achButtonHeight);
        if (this.BFG_VERSION && GUI.Button(buyRect, this.texts.buy, "playButtonStyle") && (!this.creditsDisplayed && !this.globalAchDisplayed) && !this.rateDisplayed)
        {
          this.buyPopTimer = Time.time;
          this.buyOldRect = this.buyDisableRect;
          this.buyNewRect = this.buyEnableRect;
          this.buyCurrentRect = this.buyOldRect;
          this.buyPopOldFadeValue = 0.0f;
          this.buyPopNewFadeValue = 1f;
          this.buyPopCurrentFadeValue = this.buyPopOldFadeValue;
          this.buyDisplayed = true;
        }
        if (this.BFG_VERSION && GUI.Button(new Rect((float) Screen.width - (float) Screen.width * 0.12f - (float) Screen.width * 0.015f, (float) Screen.height * 0.075f, (float) Screen.width * 0.12f, (float) Screen.width * 0.12f / 1.87f), string.Empty, "saveStyle") && (!this.creditsDisplayed && !this.globalAchDisplayed) && !this.buyDisplayed)
          BFG.activateSplash();
        // Here creditsDisplayed is tested before GUI.Button, so this button, unlike the others, is
        // not drawn at all while the credits are open.
        if (!this.creditsDisplayed && this.BFG_VERSION && GUI.Button(new Rect((float) Screen.width - (float) Screen.width * 0.12f - (float) Screen.width * 0.015f, (float) Screen.height * 0.075f + (float) Screen.width * 0.12f / 1.87f + (float) Screen.height * 0.01f, (float) Screen.width * 0.12f, (float) Screen.width * 0.12f / 1.87f), string.Empty, "evolver2Style") && !this.globalAchDisplayed)
        {
          BFG.activateRating();
          this.ratePopTimer = Time.time;
          // The buy rectangles serve as endpoints here; their values are the same as the rate
          // rectangles.
          this.rateOldRect = this.buyDisableRect;
          this.rateNewRect = this.buyEnableRect;
          this.rateCurrentRect = this.rateOldRect;
          this.ratePopOldFadeValue = 0.0f;
          this.ratePopNewFadeValue = 1f;
          this.ratePopCurrentFadeValue = this.ratePopOldFadeValue;
          this.rateDisplayed = true;
        }
        // With splashFadeTimer at 3 from Start, alpha is 0 until 3 s, 0.5 at 4.5 s and 1 from 6 s
        // onward; returnToMenu restarts the fade from the current time.
        float splashAlpha = Mathf.Clamp01((Time.time - this.splashFadeTimer) / 3f);
        Color titleColor = GUI.color;
        titleColor.a = splashAlpha;
        GUI.color = titleColor;
        GUI.DrawTexture(new Rect((float) Screen.width * 0.05f, (float) Screen.height * 0.08f, (float) Screen.width * 0.55f, (float) Screen.width * 0.55f / 2.8f), (UnityEngine.Texture) this.gameLogo);
        Color flagColor = GUI.color;
        // The flag and every later control are drawn opaque, whatever the logo fade is.
        flagColor.a = 1f;
        GUI.color = flagColor;
        if (this.changeCountry && !this.creditsDisplayed && !this.globalAchDisplayed)
        {
          GUI.DrawTexture(new Rect((float) Screen.width * 0.93f, (float) Screen.height * 0.0f, (float) Screen.width * 0.07f, (float) Screen.width * 0.06f), (UnityEngine.Texture) this.flagCorner);
          Rect flagRect = new Rect(Screen.width * 0.95f, Screen.height * 0.005f, Screen.width * 0.045f, Screen.height * 0.045f);
          // Shows the flag of the current language; the invisible button below covers the same
          // corner.
          GUI.DrawTexture(flagRect, this.flags[this.selectedLanguage]);
          if (GUI.Button(new Rect((float) Screen.width * 0.93f, (float) Screen.height * 0.01f, (float) Screen.width * 0.07f, (float) Screen.height * 0.06f), string.Empty, "void") && !this.creditsDisplayed && !this.globalAchDisplayed)
          {
            // Increment, wrap, save, then apply: with 5 languages, index 4 becomes 5, wraps to 0,
            // and English is saved and loaded.
            ++this.selectedLanguage;
            this.soundController.PlayClickMenu();
            if (this.selectedLanguage == this.numberOfLangages)
              this.selectedLanguage = 0;
            PlayerData.saveLanguage(this.selectedLanguage);
            this.chooseLanguage();
          }
        }
        Rect fsButtonRect = new Rect(Screen.width * 0.01f, Screen.height * 0.01f, Screen.height * 0.06f, Screen.height * 0.06f);
        if (GUI.Button(fsButtonRect, string.Empty, this.fsStyle) && !this.creditsDisplayed && !this.globalAchDisplayed)
        {
          Screen.fullScreen = !Screen.fullScreen;
          this.soundController.PlayClickMenu();
        }
        Rect quitButtonRect = new Rect(Screen.width * 0.06f, Screen.height * 0.01f, Screen.height * 0.06f, Screen.height * 0.06f);
        if (GUI.Button(quitButtonRect, string.Empty, this.quitStyle) && !this.creditsDisplayed && !this.globalAchDisplayed)
        {
          this.displayConfirmExit = true;
          this.soundController.PlayClickMenu();
        }
        // Dims the menu with a black layer at the credits alpha; the credits panel itself is drawn
        // later, above the pickers.
        if (this.creditsDisplayed)
        {
          Color backupMenuColor = GUI.color;
          Color creditsColor = GUI.color;
          creditsColor.a = this.creditsPopCurrentFadeValue;
          GUI.color = creditsColor;
          GUI.DrawTexture(new Rect(0.0f, 0.0f, (float) Screen.width, (float) Screen.height), (UnityEngine.Texture) this.blackAlphaTexture);
          GUI.color = backupMenuColor;
        }
        // The options bar and panel are drawn only on the main menu.
        this.displayOptions();
      }
      if (this.worldDisplayed)
        this.DisplayWorldsMenu();
      if (this.levelsDisplayed)
        this.DisplayLevelsMenu();
      if (this.displayConfirmExit)
        this.displayConfirmBox();
      if (this.creditsDisplayed)
      {
        Color backupCreditsColor = GUI.color;
        Color creditsColor = GUI.color;
        creditsColor.a = this.creditsPopCurrentFadeValue;
        GUI.color = creditsColor;
        GUI.DrawTexture(this.creditsCurrentRect, (UnityEngine.Texture) this.creditsImage);
        // This close cross straddles the panel's top-right corner and responds only at full
        // opacity, once the opening animation has ended.
        if (GUI.Button(new Rect(this.creditsCurrentRect.x + this.creditsCurrentRect.width - this.creditsCurrentRect.width * 0.05f / 2f, this.creditsCurrentRect.y - this.creditsCurrentRect.width * 0.05f / 2f, this.creditsCurrentRect.width * 0.05f, this.creditsCurrentRect.width * 0.05f), string.Empty, "closeCrossButtonStyle") && (double) this.creditsPopCurrentFadeValue == 1.0)
        {
          this.creditsPopTimer = Time.time;
          this.creditsOldRect = this.creditsEnableRect;
          this.creditsNewRect = this.creditsDisableRect;
          this.creditsCurrentRect = this.creditsOldRect;
          this.creditsPopOldFadeValue = 1f;
          this.creditsPopNewFadeValue = 0.0f;
          this.creditsPopCurrentFadeValue = this.creditsPopOldFadeValue;
        }
        GUI.color = backupCreditsColor;
      }
      // The intro overlay is drawn last, so it covers everything until its fade ends.
      if ((double) this.introStarted == -1.0)
        return;
      Color backupIntroColor = GUI.color;
      Color introColor = GUI.color;
      introColor.a = this.currentIntroAlpha;
      GUI.color = introColor;
      GUI.DrawTexture(new Rect(0.0f, 0.0f, (float) Screen.width, (float) Screen.height), (UnityEngine.Texture) this.blackTexture);
      GUI.color = backupIntroColor;
    }

    /// <summary>
    /// Draws the store options panel, the sliding options bar with its sound, graphics and credits
    /// toggles, and the button that opens and closes them.
    /// </summary>
    public virtual void displayOptions()
    {
      if (this.bfgOptionsDisplayed)
      {
        Color backupColor = GUI.color;
        Color bfgOptionsColor = GUI.color;
        bfgOptionsColor.a = this.bfgOptionsPopCurrentFadeValue;
        GUI.color = bfgOptionsColor;
        GUI.BeginGroup(this.bfgOptionsCurrentRect);
        if (GUI.Button(new Rect(0.0f, 0.0f, this.bfgOptionsCurrentRect.width, this.bfgOptionsCurrentRect.width / 4.084f), this.texts.tellAFriend, "bfOptionStyle")) { }
        // The second button sits below the first, separated by half of the gap of 4% of the screen
        // height.
        if (GUI.Button(new Rect(0.0f, this.bfgOptionsCurrentRect.width / 4.084f + (float) Screen.height * 0.04f / 2f, this.bfgOptionsCurrentRect.width, this.bfgOptionsCurrentRect.width / 4.084f), this.texts.assistance, "bfOptionStyle"))
          BFG.activateSupport();
        GUI.EndGroup();
        GUI.color = backupColor;
      }
      if (this.optionsEnabled)
      {
        // The bar moves 5 pixels per OnGUI call, and OnGUI runs once per GUI event, so its speed
        // depends on how many events arrive each frame.
        if ((double) this.optionsY > (double) Screen.height * 0.6f)
          this.optionsY -= 5;
      }
      else
      {
        if (this.optionsY < Screen.height)
          this.optionsY += 5;
        // Closing the bar also starts pulling back the credits offset.
        this.creditOptionsEnabled = false;
      }
      GUI.DrawTexture(new Rect((float) Screen.height * 0.032f, (float) this.optionsY, (float) Screen.height * 0.1f, (float) Screen.height * 0.31f), (UnityEngine.Texture) this.optionsBarBg);
      float xButton = Screen.height * 0.044f;
      Texture2D soundTexture;
      // The sound icon uses the normal background when the flag is true (muted) and the hover
      // background when it is false; the video icon uses the opposite mapping.
      if (this.soundOptionsEnabled)
        soundTexture = this.labelSkin.GetStyle("soundButtonStyle").normal.background;
      else
        soundTexture = this.labelSkin.GetStyle("soundButtonStyle").hover.background;
      GUI.DrawTexture(new Rect(xButton, this.optionsY + Screen.height * 0.01f, Screen.height * 0.08f, Screen.height * 0.08f), soundTexture);
      // Invisible button over the sound icon; its tooltip text feeds GUI.tooltip, which the label
      // further down shows.
      if (GUI.Button(new Rect((float) Screen.width * 0.035f, (float) this.optionsY + (float) Screen.height * 0.01f, (float) Screen.height * 0.08f, (float) Screen.height * 0.08f), new GUIContent(string.Empty, this.texts.soundButton), "void"))
      {
        this.soundOptionsEnabled = !this.soundOptionsEnabled;
        PlayerData.saveSound(this.soundOptionsEnabled);
        this.soundController.PlayClickMenu();
        this.soundOptionProcess();
      }
      Texture2D videoTexture;
      if (this.videoOptionsEnabled)
        videoTexture = this.labelSkin.GetStyle("videoButtonStyle").hover.background;
      else
        videoTexture = this.labelSkin.GetStyle("videoButtonStyle").normal.background;
      GUI.DrawTexture(new Rect(xButton, this.optionsY + Screen.height * 0.09f, Screen.height * 0.08f, Screen.height * 0.08f), videoTexture);
      if (GUI.Button(new Rect((float) Screen.width * 0.035f, (float) this.optionsY + (float) Screen.height * 0.11f, (float) Screen.height * 0.08f, (float) Screen.height * 0.08f), new GUIContent(string.Empty, this.texts.graphicsButton), "void"))
      {
        this.videoOptionsEnabled = !this.videoOptionsEnabled;
        PlayerData.saveGraphics(this.videoOptionsEnabled);
        this.soundController.PlayClickMenu();
        this.videoOptionsProcess();
      }
      if (GUI.Button(new Rect(xButton + Screen.height * 0.005f, this.optionsY + Screen.height * 0.18f, Screen.height * 0.07f, Screen.height * 0.07f), new GUIContent(string.Empty, this.texts.credits), "creditButtonStyle"))
      {
        this.creditOptionsEnabled = !this.creditOptionsEnabled;
        this.soundController.PlayClickMenu();
        // Opens the credits only from fully closed (alpha 0, also the starting value), so a click
        // during an animation only toggles creditOptionsEnabled.
        if ((double) this.creditsPopCurrentFadeValue == 0.0)
        {
          this.creditsDisplayed = true;
          this.creditsPopTimer = Time.time;
          this.creditsOldRect = this.creditsDisableRect;
          this.creditsNewRect = this.creditsEnableRect;
          this.creditsCurrentRect = this.creditsOldRect;
          this.creditsPopOldFadeValue = 0.0f;
          this.creditsPopNewFadeValue = 1f;
          this.creditsPopCurrentFadeValue = this.creditsPopOldFadeValue;
        }
      }
      // creditsY moves between -0.5 * Screen.height and 0 in 5-pixel steps.
      if (this.creditOptionsEnabled)
      {
        if (this.creditsY < 0)
          this.creditsY += 5;
      }
      else if ((double) this.creditsY > -(double) Screen.height * 0.5)
        this.creditsY -= 5;
      // The tooltip appears only once the bar is nearly fully open.
      if ((double) this.optionsY < (double) Screen.height * 0.61f)
        GUI.Label(new Rect((float) Screen.width * 0.07f, (float) this.optionsY + (float) Screen.height * 0.01f, (float) Screen.width * 0.35f, (float) Screen.height * 0.1f), GUI.tooltip, "tooltipStyle");
      if (!GUI.Button(new Rect((float) Screen.width * 0.0f, (float) Screen.height * 0.85f, (float) Screen.height * 0.16f, (float) Screen.height * 0.16f), string.Empty, "optionButtonStyle"))
        return;
      this.optionsEnabled = !this.optionsEnabled;
      this.soundController.PlayClickMenu();
      // Opens the panel when it is hidden and idle; otherwise, even in the middle of opening, it
      // starts the slide-out.
      if (this.BFG_VERSION && !this.bfgOptionsDisplayed && (double) this.bfgOptionsPopTimer == -1.0)
      {
        this.bfgOptionsDisplayed = true;
        this.bfgOptionsPopTimer = Time.time;
        this.bfgOptionsOldRect = this.bfgOptionsDisableRect;
        this.bfgOptionsNewRect = this.bfgOptionsEnableRect;
        this.bfgOptionsCurrentRect = this.bfgOptionsOldRect;
        this.bfgOptionsPopOldFadeValue = 0.0f;
        this.bfgOptionsPopNewFadeValue = 1f;
        this.bfgOptionsPopCurrentFadeValue = this.bfgOptionsPopOldFadeValue;
      }
      else
      {
        if (!this.BFG_VERSION)
          return;
        this.bfgOptionsPopTimer = Time.time;
        // The slide-out always starts from the fully open rectangle, so cutting short an opening
        // makes the panel jump open before it slides away.
        this.bfgOptionsOldRect = this.bfgOptionsEnableRect;
        this.bfgOptionsNewRect = this.bfgOptionsDisableRect;
        this.bfgOptionsCurrentRect = this.bfgOptionsOldRect;
        this.bfgOptionsPopOldFadeValue = 1f;
        this.bfgOptionsPopNewFadeValue = 0.0f;
        this.bfgOptionsPopCurrentFadeValue = this.bfgOptionsPopOldFadeValue;
      }
    }

    /// <summary>
    /// Draws the three world tiles in the sliding strip: clicking a tile that is not centred slides
    /// the strip, and clicking the centred tile enters that world.
    /// </summary>
    public virtual void DisplayWorldsMenu()
    {
      if (!this.worldDisplayed)
        return;
      if (this.async != null && this.async.progress != 1f)
        return;
      // Moves x from oldPosition toward newPosition through Interpolation.cubicInterpolate, using
      // 0.8 and translationStartTime.
      this.pickerArea.x = Interpolation.cubicInterpolate(this.oldPosition, this.newPosition, 0.8f, this.translationStartTime);
      GUI.BeginGroup(this.pickerArea);
      for (int index = 0; index < 3; ++index)
      {
        Rect levelRect = new Rect((float) (index * (Screen.width / 2)), 0.0f, this.pickerArea.height, this.pickerArea.height);
        Rect nameRect = new Rect((float) (index * (Screen.width / 2)), this.pickerArea.height * 0.1f, this.pickerArea.height, this.pickerArea.height * 0.3f);
        // A world counts as finished when the progression of its last level is above 2;
        // progression is indexed by world and level, both one-based.
        if (PlayerData.progression[index + 1, this.worlds[index].levels.Length - 1] > 2)
          GUI.DrawTexture(levelRect, this.worldsFinishedImages[index]);
        else
          GUI.DrawTexture(levelRect, this.worldsImages[index]);
        int worldNumber = index + 1;
        GUI.Label(nameRect, this.texts.worldnames[worldNumber - 1]);
        // A world is locked when the progression of its first level is 0 or less: the forbidden
        // texture covers it and no button is made.
        if ((double) PlayerData.progression[index + 1, 1] <= 0.0)
          GUI.DrawTexture(levelRect, this.forbiddenTexture);
        else if (!this.buyDisplayed && GUI.Button(levelRect, string.Empty, "void"))
        {
          // worlds[index].index is compared with currentWorld as a one-based world number. For
          // example, with world 1 centred, clicking world 2 calls moveWorld(-1): currentWorld
          // becomes 2 and newPosition drops by half a screen width.
          if (this.currentWorld < this.worlds[index].index)
            this.moveWorld(-1);
          else if (this.currentWorld != this.worlds[index].index)
          {
            this.moveWorld(1);
          }
          else
          {
            if (this.currentWorld == this.worlds[index].index)
            {
              // Index 1 is the second world tile.
              if (index == 1 && this.FREEMIUM_VERSION && !this.ALREADY_BOUGHT)
              {
                this.buyPopTimer = Time.time;
                this.buyOldRect = this.buyDisableRect;
                this.buyNewRect = this.buyEnableRect;
                this.buyCurrentRect = this.buyOldRect;
                this.buyPopOldFadeValue = 0.0f;
                this.buyPopNewFadeValue = 1f;
                this.buyPopCurrentFadeValue = this.buyPopOldFadeValue;
                this.buyDisplayed = true;
              }
              else
              {
                this.soundController.PlayClickWorld();
                this.loadTimer = Time.time;
                // Keeps selectedWorld equal to currentWorld - 1; DisplayLevelsMenu relies on this
                // when it indexes with both.
                this.setSelectedWorld(this.worlds[index].index - 1);
                // Resets the level strip so level 1 is centred.
                this.newPositionLvl = (float) (Screen.width / 2) - (float) Screen.height * 0.2f;
                this.currentLvl = 1;
                this.levelsDisplayed = true;
                this.worldDisplayed = false;
                // Starts the world's ambiance coroutine on the sound controller, passing the
                // one-based world number.
                this.soundController.StartCoroutine_Auto(this.soundController.PlayAmbiance(worldNumber));
              }
            }
          }
        }
      }
      GUI.EndGroup();
      // The back button in the top-left corner returns to the main menu.
      if (!GUI.Button(new Rect((float) Screen.width * 0.01f, (float) Screen.height * 0.01f, (float) Screen.height * 0.15f, (float) Screen.height * 0.15f), string.Empty, "backButton"))
        return;
      this.returnToMenu();
      this.soundController.PlayClickMenu();
    }

    /// <summary>
    /// A factor of -1 moves one tile to the right (currentWorld + 1, strip shifts left by
    /// Screen.width/2), and a factor of 1 does the opposite. The current x is recorded as the
    /// start, so a new slide begins from wherever the strip is now.
    /// </summary>
    public virtual void moveWorld(int factor)
    {
      this.soundController.PlaySlide();
      this.currentWorld += -factor;
      this.oldPosition = this.pickerArea.x;
      this.newPosition += (float) (factor * Screen.width / 2);
      this.translationStartTime = Time.time;
    }

    public virtual void setSelectedWorld(int index)
    {
      this.selectedWorld = index;
    }

    /// <summary>
    /// Draws each level of the selected world with its thumbnail, name, three stars and lock state,
    /// plus the back and arrow buttons.
    /// </summary>
    public virtual void DisplayLevelsMenu()
    {
      if (!this.levelsDisplayed)
        return;
      this.pickerAreaLvl.x = Interpolation.cubicInterpolate(this.oldPositionLvl, this.newPositionLvl, 0.8f, this.translationStartTime);
      GUI.BeginGroup(this.pickerAreaLvl);
      for (int index = 0; index < this.worlds[this.selectedWorld].levels.Length; ++index)
      {
        Rect levelRect = new Rect((float) (index * (Screen.width / 2)), this.pickerAreaLvl.height * 0.2f, this.pickerAreaLvl.height * 0.7f, this.pickerAreaLvl.height * 0.7f);
        Rect nameRect = new Rect((float) (index * (Screen.width / 2)), 0.0f, this.pickerAreaLvl.height * 0.7f, this.pickerAreaLvl.height * 0.15f);
        // A progression above 2 selects the completed thumbnail, the same rule used for finished
        // worlds.
        if ((double) PlayerData.progression[this.currentWorld, index + 1] > 2.0)
          GUI.DrawTexture(levelRect, this.worlds[this.selectedWorld].levelWinThumbs[index]);
        else
          GUI.DrawTexture(levelRect, this.worlds[this.selectedWorld].levelThumbs[index]);
        int levelNumber = index + 1;
        // The last level shows the bonus text instead of a number.
        if (levelNumber == this.worlds[this.currentWorld - 1].levels.Length)
          GUI.Label(nameRect, this.texts.bonus);
        else
          GUI.Label(nameRect, this.texts.level + levelNumber);
        for (int star = 0; star < 3; ++star)
        {
          // Draws a filled icon for each star earned: with 2 stars, starIcons[0] is drawn twice
          // and starIcons[1] once.
          if (star < PlayerData.stars[this.selectedWorld + 1, index + 1])
            GUI.DrawTexture(new Rect((float) (index * (Screen.width / 2)) + this.pickerAreaLvl.height * (0.15f * star + 0.1f), this.pickerAreaLvl.height * 0.85f, this.pickerAreaLvl.height * 0.15f, this.pickerAreaLvl.height * 0.15f), this.starIcons[0]);
          else
            GUI.DrawTexture(new Rect((float) (index * (Screen.width / 2)) + this.pickerAreaLvl.height * (0.15f * star + 0.1f), this.pickerAreaLvl.height * 0.85f, this.pickerAreaLvl.height * 0.15f, this.pickerAreaLvl.height * 0.15f), this.starIcons[1]);
        }
        if ((double) PlayerData.progression[this.currentWorld, index + 1] <= 0.0)
          GUI.DrawTexture(levelRect, this.forbiddenTexture);
        else if (GUI.Button(levelRect, new GUIContent(string.Empty, string.Empty), "void"))
        {
          // Follows the same slide rule as the world strip; clicking the centred tile launches
          // that level with its zero-based index.
          if (this.currentLvl < index + 1)
          {
            this.moveLvl(-1);
          }
          else if (this.currentLvl != index + 1)
          {
            this.moveLvl(1);
          }
          else
          {
            this.launchLevel(index);
            this.soundController.PlayClickLevel();
          }
        }
      }
      GUI.EndGroup();
      if (GUI.Button(new Rect((float) Screen.width * 0.01f, (float) Screen.height * 0.01f, (float) Screen.height * 0.15f, (float) Screen.height * 0.15f), string.Empty, "backButton"))
      {
        this.levelsDisplayed = false;
        this.worldDisplayed = true;
        this.soundController.PlayClickMenu();
        // loadMenus(false) keeps the creatures stopped but turns the Background texture back on.
        this.loadMenus(false);
      }
      // The next arrow appears only while a level remains to the right; moveLvl(-1) advances
      // currentLvl.
      if (this.currentLvl < this.worlds[this.currentWorld - 1].levels.Length && GUI.Button(new Rect(Screen.width * 0.71f, Screen.height * 0.75f, Screen.width * 0.08f, Screen.width * 0.08f), string.Empty, this.nextButtonStyle))
        this.moveLvl(-1);
      // The previous arrow appears from level 2 onward.
      if (this.currentLvl <= 1 || !GUI.Button(new Rect((float) Screen.width * 0.22f, (float) Screen.height * 0.75f, (float) Screen.width * 0.08f, (float) Screen.width * 0.08f), string.Empty, this.retourButonStyle))
        return;
      this.moveLvl(1);
    }

    /// <summary>
    /// Level-strip counterpart of moveWorld; it uses the shared translationStartTime.
    /// </summary>
    public virtual void moveLvl(int factor)
    {
      this.soundController.PlaySlide();
      this.currentLvl += -factor;
      this.oldPositionLvl = this.pickerAreaLvl.x;
      this.newPositionLvl += (float) (factor * Screen.width / 2);
      this.translationStartTime = Time.time;
    }

    /// <summary>
    /// Receives the zero-based index of the centred level that was clicked.
    /// </summary>
    public virtual void launchLevel(int i) { }

    public virtual void displayConfirmBox() { }

    /// <summary>
    /// Hides both pickers, restarts the logo fade, starts the menu ambiance and turns the creatures
    /// and background back on.
    /// </summary>
    public virtual void returnToMenu()
    {
      this.worldDisplayed = false;
      this.levelsDisplayed = false;
      this.menuEnabled = true;
      this.splashFadeTimer = Time.time;
      this.soundController.StartCoroutine_Auto(this.soundController.PlayMenuAmbiance());
      this.loadMenus(true);
    }

    /// <summary>
    /// Needs a GameObject named Background that carries a legacy GUITexture.
    /// </summary>
    public virtual void loadMenus(bool b)
    {
      this.enableCreatures(b);
      ((Behaviour) GameObject.Find("Background").guiTexture).enabled = true;
    }

    /// <summary>
    /// The order sets the integer values used by selectedLanguage, flags and the saved language, so
    /// reordering changes which language a saved value stands for.
    /// </summary>
    [Serializable]
    public enum languages
    {
      EN,
      FR,
      DE,
      IT,
      ES,
      JP,
      PT,
      RU,
      CN,
      KR,
    }
}
