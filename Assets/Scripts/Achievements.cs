/*
 * Shows achievement progress on screen: a timed popup when a stored completion value changes, and
 * an animated full-screen window listing every AchievementName entry with its image, localized
 * name and percentage. The static postAchievement and displayAchievementPopup write static popup
 * state that this component's OnGUI reads, so one live instance draws popups raised from anywhere.
 * displayAchievements and the window's close button set start and end rectangles, fade values and
 * a start time. Update then interpolates them over achPopDuration and clears achDisplayed once a
 * fade-out finishes. Start must run before drawing, since the window reads _texts and
 * nbAchievements set there.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Achievements : MonoBehaviour
{
    private ViewController view;

    public Texture2D[] achImages;

    public Texture2D[] achImagesLocked;

    /// <summary>
    /// Set in Start to the number of AchievementName members; displayAch uses half of it as the row
    /// count.
    /// </summary>
    public int nbAchievements;

    [NonSerialized]
    private static int completion = 0;

    /// <summary>
    /// Both the popup's vertical offset in pixels and its on/off switch: OnGUI draws the popup only
    /// while this is above 0.
    /// </summary>
    [NonSerialized]
    private static int displayPopup = 0;

    [NonSerialized]
    public static bool displayWindowBool = false;

    [NonSerialized]
    private static float popupTimer = 0;

    [NonSerialized]
    private static string achId = String.Empty;

    [NonSerialized]
    private static string achText = String.Empty;

    /// <summary>
    /// Moved 5 at a time toward 0 or toward -Screen.height on each window draw, following
    /// displayWindowBool.
    /// </summary>
    [NonSerialized]
    private static int displayWindow = -1100;

    private string achDesc = String.Empty;

    private Texture2D img;

    public Texture2D bgPopup;

    public Texture2D bgNot100;

    public Texture2D bgWindow;

    public Texture2D reflexion;

    public GUIStyle skin;

    public GUIStyle skinDesc;

    public GUIStyle titleStyle;

    public GUIStyle closeButtonStyle;

    public Texture2D bubbleColored;

    public Texture2D bubbleGray;

    /// <summary>
    /// Start time of the window transition; -1 means none is running, and Update then leaves the
    /// window as it is.
    /// </summary>
    private float achPopTimer = -1;

    private float achPopDuration = 0.5f;

    private float achPopCurrentFadeValue;

    private float achPopOldFadeValue;

    private float achPopNewFadeValue = 1;

    /// <summary>
    /// Zero-size rectangle at the screen centre, the collapsed state; like achEnableRect it is
    /// recomputed from Screen on every read.
    /// </summary>
    private Rect achDisableRect => new Rect(Screen.width/2, Screen.height/2, 0, 0);

    private Rect achEnableRect => new Rect(0, 0, Screen.width, Screen.height);
    
    private Rect achOldRect;
    private Rect achNewRect;
    private Rect achCurrentRect;

    public bool achDisplayed;

    private texts _texts;

    public void Awake() {
        // Keeps this object alive across scene loads so popups keep drawing after a scene change.
        GameObject.DontDestroyOnLoad(gameObject);
        // Starts collapsed at the centre; displayAchievements sets these again before each
        // opening.
        achOldRect = achDisableRect;
        achNewRect = achEnableRect;
        achCurrentRect = achOldRect;

    }


    public void Start() {
        PlayerData.GetInstance().loadAchievements();
        // Needs a GameObject named Controller with a ViewController in the scene; getText and
        // getDesc read from _texts.
        _texts = (GameObject.Find("Controller").GetComponent(typeof(ViewController)) as ViewController).texts;
        nbAchievements = Enum.GetValues(typeof(AchievementName)).Length;
    }

    // Update is called once per frame
    public void Update()
    {
        if (achDisplayed == true && achPopTimer != -1.0f) {

            
            // Within achPopDuration each axis eases differently from the old to the new rectangle:
            // x by t cubed, y linearly, width by the square root of t and height by t squared. At
            // t = 0.5 that is 0.125, 0.5, about 0.707 and 0.25 of the way.
            if (Time.time - achPopTimer < achPopDuration) {
                
                float transitionValue = (Time.time - achPopTimer) / achPopDuration;
                
                achPopCurrentFadeValue = Mathf.Lerp(achPopOldFadeValue, achPopNewFadeValue, transitionValue);

                float xTmp = Mathf.Lerp(achOldRect.x, achNewRect.x, Mathf.Pow(transitionValue, 3));
                float yTmp = Mathf.Lerp(achOldRect.y, achNewRect.y, transitionValue);
                float wTmp = Mathf.Lerp(achOldRect.width, achNewRect.width, Mathf.Pow(transitionValue, 0.5f));
                float hTmp = Mathf.Lerp(achOldRect.height, achNewRect.height, Mathf.Pow(transitionValue, 2));
                achCurrentRect = new Rect(xTmp, yTmp, wTmp, hTmp); 
				
		
            } else if (achDisplayed == true && achPopTimer != -1.0f) {
            
                // Past the duration the timer is cleared and the end values are applied exactly,
                // so the last partial step does not linger.
                achPopTimer = -1;

                achPopCurrentFadeValue = achPopNewFadeValue;

                achCurrentRect = achNewRect;

                // A finished fade to 0 is a close, so the window stops being drawn.
                if (achPopCurrentFadeValue == 0) {
                    achDisplayed = false;
                }
            }
        }
    }


    /// <summary>
    /// Compares the stored value with the new percentage through Boo's runtime equality, since the
    /// stored entry is an object. Only a change shows the popup (when textPopup is not empty) and
    /// saves, so repeated calls with the same percentage do nothing.
    /// </summary>
    public static void postAchievement(string id, int completionPercent, string textPopup)
    {
        if (!RuntimeServices.EqualityOperator(PlayerData.GetInstance().achievements[id], completionPercent))
        {
            if (textPopup != String.Empty)
            {
                displayAchievementPopup(id, completionPercent, textPopup);
            }
            PlayerData.GetInstance().saveAchievement(id, completionPercent);
        }
    }

    /// <summary>
    /// Only records popup data and the start time; displayAchievementPopupGUI does the drawing on
    /// later OnGUI calls. A call while a popup is showing replaces its text and restarts its
    /// 3-second timer without resetting the offset.
    /// </summary>
    public static void displayAchievementPopup(string id, int completionPercent, string text)
    {
    	achId = id;
    	achText = text;
        completion = completionPercent;
        displayPopup = 1;
        popupTimer = Time.time;
    }
    
    public void displayAchievements()
    {
	    // Ignored while the window is showing, including during a close transition, since
	    // achDisplayed stays true until the fade-out ends.
	    if(!achDisplayed){
		    achPopTimer = Time.time;
		    achOldRect = achDisableRect;
		    achNewRect = achEnableRect;
		    achCurrentRect = achOldRect;
		    achPopOldFadeValue = 0;
		    achPopNewFadeValue = 1;
		    
		    achPopCurrentFadeValue = achPopOldFadeValue;
		    achDisplayed = true;
	    }

    }

    public void OnGUI()
    {
        GUI.depth = 0;

        if (displayPopup > 0)
        {
            displayAchievementPopupGUI();
        }

        if (achDisplayed) {
        	
            displayAchievementsWindow();

        }
    }

    public void displayAchievementsWindow(){
		// Everything inside the group is placed relative to achCurrentRect and clipped to it, so
		// the contents scale and move with the opening animation.
		GUI.BeginGroup(achCurrentRect);
		Color oldColor = GUI.color;
		Color fadeColor = GUI.color;
	    fadeColor.a = achPopCurrentFadeValue;
	    GUI.color = fadeColor;
	    GUI.DrawTexture(new Rect(0, 0, achCurrentRect.width, achCurrentRect.height) ,bgWindow);
	   
	    
	    // The title is centred and spans half the group width, with its height set to that width
	    // divided by 3.195; it is lifted by 3% of the group height.
	    GUI.Label(new Rect(achCurrentRect.width/2-((achCurrentRect.width * 0.5f)/2), -achCurrentRect.height * 0.03f, achCurrentRect.width * 0.5f, (achCurrentRect.width * 0.5f)/3.195f),_texts.achievements,titleStyle);
	    
	    
	    // The close button uses screen coordinates, so it lines up with the screen only when the
	    // group is full-screen. A click runs the opening transition in reverse.
	    if(GUI.Button(new Rect(Screen.width - (Screen.width * 0.1f), Screen.height * 0.05f, Screen.height * 0.08f, Screen.height * 0.08f), String.Empty, closeButtonStyle)){
			
		    achPopTimer = Time.time;
		    achOldRect = achEnableRect;
		    achNewRect = achDisableRect;
		    achCurrentRect = achOldRect;
		    achPopOldFadeValue = 1;
		    achPopNewFadeValue = 0;
		    
		    achPopCurrentFadeValue = achPopOldFadeValue;
		    
	    }

	    // count is the entry's position in the enum, which sets its column and row in displayAch.
	    int count = 0;

        foreach (System.Object id in Enum.GetValues(typeof(AchievementName)))
        {
            displayAch(count, id.ToString());
            count++;
        }
	    
	    // achDesc is set by clicking an entry and stays until another entry is clicked.
	    if (achDesc != String.Empty) {
		    GUI.Label(new Rect(achCurrentRect.width/2-((Screen.width * 0.8f)/2), achCurrentRect.height * 0.9f, Screen.width * 0.8f, Screen.height * 0.1f),achDesc,skinDesc);
		}

		if (displayWindowBool == true && displayWindow < 0) {
            displayWindow += 5;
        }
        if (displayWindowBool == false && displayWindow > -Screen.height) {
            displayWindow -= 5;
        }

        
        // Restores the colour before EndGroup so the fade does not carry into GUI drawn later.
        GUI.color = oldColor;
	    GUI.EndGroup();
    }

    public void displayAch(int count, string id){
 		string name = getText(id);
	   	System.Object score = PlayerData.GetInstance().achievements[id];

      	float sizeX = achCurrentRect.width*0.3f;
      	// Odd positions go in the right column, centred at 75% of the width, and even ones in the
      	// left column, centred at 25%; each bar is 30% of the width.
      	float posX = (count % 2 != 0) ? achCurrentRect.width*0.75f-sizeX/2 : achCurrentRect.width/4-sizeX/2;

 		// count/2 is already integer division. With 12 achievements rBorder is 6, so rows are
 		// 0.7*height/6 apart and row 3 starts 0.35*height below the header offset
 		// sizeX/3.195*1.15.
 		int row = Mathf.FloorToInt(count/2);
 		float rBorder = Mathf.FloorToInt(nbAchievements/2);

      	float posY = sizeX / 3.195f * 1.15f +  row*achCurrentRect.height * 0.7f / rBorder;

      	Texture2D achImage = null; bool found = false;
      	
      	// A completed entry (exactly 100) looks for an image whose name equals the id, ignoring
      	// case; any other entry looks for the id plus "locked". When several match, the last one
      	// wins; when none match, the array's first image is used.
      	if(RuntimeServices.EqualityOperator(score, 100)){
	      	foreach(Texture2D tx in achImages){
                if(tx.name.ToLower()==id.ToLower()){

	               	 achImage = tx; found = true;
	            }
            }   
			if(!found) achImage = achImages[0];
		}else{
			foreach(Texture2D tx in achImagesLocked){
                if(tx.name.ToLower()==(id.ToLower()+"locked")){
            		
	               	 achImage = tx; found = true;
	            } 
            }   
			if(!found)achImage = achImagesLocked[0];
		}
		// The round bubble is centred on the bar's left edge and vertically on the bar; the image
		// is 55% of the bubble and centred in it.
		float rBubbleSize = sizeX / 4.38f * 0.75f;
		float bubbleSize = sizeX * 0.26f;
		float bubbleY = posY + rBubbleSize/2 - bubbleSize * 0.5f;
		float imgSize = bubbleSize * 0.55f;
		if(RuntimeServices.EqualityOperator(score, 100)){
	      	GUI.DrawTexture(new Rect(posX, posY, sizeX, rBubbleSize), bgPopup);
	      	GUI.DrawTexture(new Rect(posX - bubbleSize*0.5f, bubbleY, bubbleSize, bubbleSize), bubbleColored);
	    }else{
	    	GUI.DrawTexture(new Rect(posX, posY, sizeX, rBubbleSize), bgNot100);
	    	GUI.DrawTexture(new Rect(posX - bubbleSize*0.5f, bubbleY, bubbleSize, bubbleSize), bubbleGray);
	    }
		GUI.DrawTexture(new Rect(posX - imgSize / 2, bubbleY + bubbleSize / 2 - imgSize / 2, imgSize, imgSize), achImage);
      	GUI.Label( new Rect(posX + bubbleSize/2, posY + rBubbleSize/2 - rBubbleSize * 0.7f/2, sizeX*0.7f, rBubbleSize*0.7f), name, skin);
      	

      	// The percentage is hidden only when it equals 0.
      	if(!RuntimeServices.EqualityOperator(score, 0)) GUI.Label( new Rect(posX + sizeX - sizeX*0.1f, posY + rBubbleSize/2 - rBubbleSize * 0.7f/2, sizeX*0.1f, rBubbleSize*0.7f), score.ToString(), skin);
      	
      	// An invisible button over the whole bar selects this entry's description for the footer.
      	if(GUI.Button(new Rect(posX, posY, sizeX, rBubbleSize), String.Empty, new GUIStyle())){
      			achDesc = getDesc(id);
		}
    }

    /// <summary>
    /// Picks the image the same way displayAch does for completed entries, then draws at a top of
    /// displayPopup minus 10% of the screen height, so the popup slides down as displayPopup grows.
    /// </summary>
    public void displayAchievementPopupGUI()
    {
		bool found = false;
        foreach(Texture2D tx in achImages){
	        if(tx.name.ToLower()==achId.ToLower()){
            	
               	 img=tx; found = true;
            }
        }
		if(!found)img = achImages[0];
        GUI.DrawTexture(new Rect(Screen.width*0.3f, displayPopup-Screen.height*0.1f, Screen.width*0.4f, Screen.height*0.14f), bgPopup);
        GUI.DrawTexture(new Rect(Screen.width*0.33f, displayPopup-Screen.height*0.085f, Screen.height*0.1f, Screen.height*0.1f), img);
      	GUI.Label( new Rect(Screen.width*0.42f, displayPopup-Screen.height*0.085f, Screen.width*0.2f, Screen.height*0.1f), achText, skin);
			
        // For 3 seconds after popupTimer the offset grows by 1 per OnGUI call, which can be
        // several per frame, up to 10% of the screen height. After that it shrinks by 1 per call
        // until it reaches 0, and OnGUI then stops calling this method.
        if (displayPopup < Screen.height*0.1f)
        {
            if (Time.time - popupTimer < 3)
            {
                displayPopup += 1;
            }
        }

        if (Time.time - popupTimer > 3)
        {
            if (displayPopup >= 0)
            {
                displayPopup -= 1;
            }
        }
    }
    
    /// <summary>
    /// Maps an achievement id, which is an AchievementName member name, to its localized title; an
    /// unknown id returns an empty string.
    /// </summary>
    public string getText(string id){
	    string name = String.Empty;
	    
	    switch(id){
	    
		    case "level1":
			    name = _texts.achLevel1;
			    break;
		    case "world1":
			    name = _texts.achworld1;
			    break;
		    case "world2":
			    name = _texts.achworld2;
			    break;
		    case "world3":
			    name = _texts.achworld3;
			    break;
		    case "all3starsWorld1":
			    name = _texts.achallstarsworld1;
			    break;
		    case "all3starsWorld2":
			    name = _texts.achallstarsworld2;
			    break;
		    case "all3starsWorld3":
			    name = _texts.achallstarsworld3;
			    break;
		    case "bonusLvlScore":
			    name = _texts.achbonusLvlScore;
			    break;
			case "ultimateAnimalWorld1":
			    name = _texts.achultimateAnimalWorld1;
			    break;
		    case "ultimateAnimalWorld2":
			    name = _texts.achultimateAnimalWorld2;
			    break;
		    case "ultimateAnimalWorld3":
			    name = _texts.achultimateAnimalWorld3;
			    break;
		    case "noEvolutionUse":
			    name = _texts.achnoEvolutionUse;
			    break;
			case "useEvolution10Times":
			    name = _texts.ach10EvolutionUse;
			    break;
	    }
	    return name;
    }

    /// <summary>
    /// Same mapping as getText, but to the description shown in the window footer.
    /// </summary>
    public string getDesc(string id){
	    string name = String.Empty;
	    
	    switch(id){
	    
		    case "level1":
			    name = _texts.achLevel1Desc;
			    break;
		    case "world1":
			    name = _texts.achworld1Desc;
			    break;
		    case "world2":
			    name = _texts.achworld2Desc;
			    break;
		    case "world3":
			    name = _texts.achworld3Desc;
			    break;
		    case "all3starsWorld1":
			    name = _texts.achallstarsworld1Desc;
			    break;
		    case "all3starsWorld2":
			    name = _texts.achallstarsworld2Desc;
			    break;
		    case "all3starsWorld3":
			    name = _texts.achallstarsworld3Desc;
			    break;
		    case "bonusLvlScore":
			    name = _texts.achbonusLvlScoreDesc;
			    break;
			case "ultimateAnimalWorld1":
			    name = _texts.achultimateAnimalWorld1Desc;
			    break;
		    case "ultimateAnimalWorld2":
			    name = _texts.achultimateAnimalWorld2Desc;
			    break;
		    case "ultimateAnimalWorld3":
			    name = _texts.achultimateAnimalWorld3Desc;
			    break;
		    case "noEvolutionUse":
			    name = _texts.achnoEvolutionUseDesc;
			    break;
			case "useEvolution10Times":
			    name = _texts.ach10EvolutionUseDesc;
			    break;
	    }
	    return name;
    }
}
