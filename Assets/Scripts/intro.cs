/*
 * Shows a slideshow of tutorial images with captions for world 1, 2 or 3, then launches a level.
 * displayTuto picks the image set, stores the level and starts at step 0. Update decides which
 * arrow buttons appear, and OnGUI draws the fading image, the caption and the buttons. The play or
 * skip button sets a static flag shared by every instance and asks the ViewController to launch
 * the stored level. The object survives scene loads.
 */
using UnityEngine;
using System;

[Serializable]
public class intro : MonoBehaviour{
	
	private SoundController soundController;
	
	public Texture2D background;
	public GUIStyle playButtonStyle;
	public GUIStyle nextButtonStyle;
	public GUIStyle prevButtonStyle;
	public Texture2D backgroundHelp;
	public Texture2D tooltipBackground;
	public Texture2D[] tutoImagesWorld1;
	public Texture2D[] tutoImagesWorld2;
	public Texture2D[] tutoImagesWorld3;
	private Texture2D[] images;
	public Texture2D textsBG;
	
	private bool play;
	private float timer = 0;
	private float fadeTimer = 0;
	private bool introOver = false;
	private int currentStep = 0;
	[NonSerialized]private static bool alreadyPlayed;
	[NonSerialized]private static int currentWorld;
	private int level;
	private float presOffsetY;
	
	//Skin
	public GUIStyle style;
	
	private bool displayNext = true;
	private bool displayPrev = true;
	
	private ViewController view;
	
	public virtual void Awake () {
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
	
	public virtual void Start () {
		// The controller references are looked up only while the static flag is unset, so once a
		// slideshow has been completed, a newly started instance does not fetch them.
		if( !alreadyPlayed )
		{
			this.timer = Time.time;
			this.fadeTimer = Time.time;
			this.view = (GameObject.Find("Controller").GetComponent("ViewController") as ViewController);
			this.soundController = (GameObject.Find("SoundController").GetComponent("SoundController") as SoundController);
		}
	}
	
	public virtual void Update () {
		if( this.play )
		{
			// Next is hidden on the last image, so the step index cannot run past the end of
			// images. Prev is hidden on the first image.
			if( this.currentStep == this.images.Length - 1 )
				this.displayNext = false;
			else
				this.displayNext = true;
			
			if( this.currentStep == 0 )
				this.displayPrev = false;
			else
				this.displayPrev = true;
		}
	}
	
	public virtual void OnGUI () {
		if( this.play )
		{
			GUI.DrawTexture(new Rect((Screen.width * 0.13f), (Screen.height * 0.11f), (Screen.width * 0.74f), (Screen.height * 0.74f)), this.textsBG);
			
			GUI.DrawTexture(new Rect(0,(Screen.height * 0.85f), Screen.width, (Screen.height * 0.125f)), this.textsBG);
			
			Rect imgRect = new Rect((Screen.width * 0.15f), (Screen.height * 0.13f), (Screen.width * 0.7f), (Screen.height * 0.7f));
			Rect texts = new Rect((Screen.width * 0.1f), (Screen.height * 0.85f), (Screen.width * 0.8f), (Screen.height * 0.12f));
			
			//Gestion du fade
			Color tempCol = GUI.color;
			// Alpha rises linearly from 0 to 1 during the first second after fadeTimer was reset.
			// For example, 0.25 s after a click the image is drawn at alpha 0.25, and Lerp holds
			// it at 1 after that.
			tempCol.a = Mathf.Lerp(0, 1, Time.time - this.fadeTimer);
			GUI.color = tempCol;
			
			GUI.DrawTexture(imgRect, this.images[this.currentStep]);
			// All three world cases read the same caption array by step index, so captions line up
			// with whichever image set displayTuto chose.
			switch(this.view.currentWorld)
			{
			case 1:
				GUI.Label(texts, this.view.texts.textsTutos[this.currentStep], style);
				break;
			case 2:
				GUI.Label(texts, this.view.texts.textsTutos[this.currentStep], style);
				break;
			case 3:
				GUI.Label(texts, this.view.texts.textsTutos[this.currentStep], style);
				break;
			}
			
			// Alpha goes back to fully opaque so the buttons below are not faded with the image.
			tempCol = GUI.color;
			tempCol.a = 1;
			GUI.color = tempCol;
			
			if( this.displayPrev && GUI.Button(new Rect((Screen.width * 0.05f), (Screen.height * 0.1f), (Screen.width * 0.08f), (Screen.width * 0.08f)), "", this.prevButtonStyle) )
			{
				if( this.currentStep > 0 )
					this.currentStep--;
				
				this.fadeTimer = Time.time;
				this.soundController.PlayClickMenu();
			}
			if( this.displayNext )
			{
				if( GUI.Button(new Rect((Screen.width * 0.87f), (Screen.height * 0.1f), (Screen.width * 0.08f), (Screen.width * 0.08f)), "", this.nextButtonStyle) )
				{
					this.currentStep++;
					this.fadeTimer = Time.time;
					this.soundController.PlayClickMenu();
				}
				// Image clickable for next too
				if( GUI.Button(imgRect, "", new GUIStyle()) )
				{
					this.currentStep++;
					this.fadeTimer = Time.time;
					this.soundController.PlayClickMenu();
				}
			}
			
			// The label reads skip until the last image, then play. The button's top sits above
			// the screen edge, at -5% of the height.
			String playButtonText = this.view.texts.skip;
			if( !this.displayNext )
				playButtonText = this.view.texts.play;
			if( GUI.Button(new Rect((Screen.width * 0.4f), (-Screen.height * 0.05f), (Screen.width * 0.2f), (Screen.width * 0.15f)), playButtonText, this.playButtonStyle ) )
			{
				this.play = false;
				this.timer = Time.time;
				
				alreadyPlayed = true;
				
				this.view.launchLevel(this.level);
				this.soundController.PlayClickPlay();
			}
		}
	}
	
	public virtual void displayTuto ( int world , int lvl  ) {
		this.level = lvl;
		
		switch(world)
		{
		case 1:
			this.images = this.tutoImagesWorld1;
			break;
		case 2:
			this.images = this.tutoImagesWorld2;
			break;
		case 3:
			this.images = this.tutoImagesWorld3;
			break;
		}
		
		this.currentStep = 0;
		this.play = true;
	}
}
