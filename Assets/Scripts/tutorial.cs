/*
 * Runs an in-level tutorial as a series of steps taken from tutoStepsWorld1. Each step gives its
 * text box position and size as screen fractions, optional arrows, and flags. displayStep shows a
 * step, restarts the arrow bounce, copies the step's stopClick flag and, for stopTime steps,
 * freezes the game through Time.timeScale. The next button calls waitForNextStep, which restores
 * time, hides the box and advances only for autoNext steps. Otherwise the box stays hidden until
 * nextStep or displayStep is called again. skip and hide end the tutorial.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class tutorial : MonoBehaviour{
	
	public int currentStep;
	public TutoStep[] tutoStepsWorld1;
	public bool play;
	private SoundController soundController;
	
	public Texture2D background;
	public Texture2D arrow;
	public GUIStyle playButtonStyle;
	public GUIStyle nextButtonStyle;
	public GUIStyle skipButtonStyle;
	public GUIStyle prevButtonStyle;
	public GUIStyle tutoStyle;
	public bool display;
	
	private float timer = 0;
	private float fadeTimer = 0;
	private bool tutoOver = false;
	public bool stopClick;
	[NonSerialized]private static bool alreadyPlayed;
	[NonSerialized]private static int currentWorld;
	private int level;
	private float arrowDelta = 0;
	private float presOffsetY;
	
	//Skin
	public GUIStyle style;
	
	private bool displayNext = true;
	private bool displayPrev = true;
	
	private ViewController view;
	
	public virtual void Start () {
		this.timer = Time.time;
		this.fadeTimer = Time.time;
		this.view = (GameObject.Find("Controller").GetComponent("ViewController") as ViewController);
		this.soundController = (GameObject.Find("SoundController").GetComponent("SoundController") as SoundController);
	}
	
	public virtual void OnGUI () {
		// Nothing is drawn while the view is paused, even if a step is active.
		if( this.display && !view.pause )
		{
			GUI.DrawTexture(new Rect((Screen.width * this.tutoStepsWorld1[this.currentStep].textPos.x), 
			                         (Screen.height * this.tutoStepsWorld1[this.currentStep].textPos.y), 
			                         (Screen.width * this.tutoStepsWorld1[this.currentStep].textSize.x), 
			                         (Screen.height * this.tutoStepsWorld1[this.currentStep].textSize.y)), 
				this.background);
			
			// The label is inset by 1% of the screen and uses 95% of the box size, so the text
			// stays inside the background drawn above.
			GUI.Label(new Rect((Screen.width * (this.tutoStepsWorld1[this.currentStep].textPos.x + 0.01f)),
			                   (Screen.height * (this.tutoStepsWorld1[this.currentStep].textPos.y + 0.01f)),
			                   (Screen.width * this.tutoStepsWorld1[this.currentStep].textSize.x * 0.95f),
			                   (Screen.height * this.tutoStepsWorld1[this.currentStep].textSize.y * 0.95f)),
				this.view.texts.textsTutos[this.currentStep], this.tutoStyle);
			
			// The square button sits at the box's bottom-right. For textPos (0.1, 0.6) and
			// textSize (0.8, 0.3) on a 1000x800 screen, it lands at x = 100 + 760 = 860 and y =
			// 480 + 216 = 696, with a size of 50x50.
			if( this.tutoStepsWorld1[this.currentStep].showNext && GUI.Button(new Rect((Screen.width * this.tutoStepsWorld1[this.currentStep].textPos.x + Screen.width * this.tutoStepsWorld1[this.currentStep].textSize.x * 0.95f),
			             (Screen.height * this.tutoStepsWorld1[this.currentStep].textPos.y + Screen.height * this.tutoStepsWorld1[this.currentStep].textSize.y * 0.9f),
			             (Screen.width * 0.05f),
			             (Screen.width * 0.05f)), "", this.nextButtonStyle) )
					waitForNextStep();
			// The skip button appears only on steps 0 and 9, just above the box's right edge.
			if( this.currentStep == 0  || this.currentStep == 9)
			{
				if( GUI.Button(new Rect((Screen.width * this.tutoStepsWorld1[this.currentStep].textPos.x + Screen.width * this.tutoStepsWorld1[this.currentStep].textSize.x * 0.95f),
				                       			(Screen.height * this.tutoStepsWorld1[this.currentStep].textPos.y - Screen.height * this.tutoStepsWorld1[this.currentStep].textSize.y * 0.2f),
				                       			(Screen.width * 0.05f),
				                       			(Screen.width * 0.05f)), "", this.skipButtonStyle))
					skip();
			}
			
			int arrowIndex = 0;
			// arrowRotation is read in parallel with arrowPos, so it needs at least as many
			// entries as there are arrows.
			foreach(Vector2 pos in this.tutoStepsWorld1[this.currentStep].arrowPos){
				// The GUI matrix is rotated around a point offset by 5% of the screen from the
				// arrow position before the arrow is drawn.
				GUIUtility.RotateAroundPivot(this.tutoStepsWorld1[this.currentStep].arrowRotation[arrowIndex], new Vector2((Screen.width * (0.05f + pos.x)), (Screen.height * (0.05f + pos.y))));
				
				// arrowDelta shifts the arrow diagonally. With pos (0.5, 0.5), a delta of -0.03
				// and a 1000x800 screen, the arrow is drawn at (470, 376) with a size of 96x96.
				GUI.DrawTexture(new Rect((Screen.width * (pos.x + this.arrowDelta)), (Screen.height * (pos.y + this.arrowDelta)), (Screen.height * 0.12f), (Screen.height * 0.12f)), this.arrow);
				
				// The same angle is undone after each arrow, so later arrows and widgets are not
				// left rotated.
				GUIUtility.RotateAroundPivot(-this.tutoStepsWorld1[this.currentStep].arrowRotation[arrowIndex], new Vector2((Screen.width * (0.05f + pos.x)), (Screen.height * (0.05f + pos.y))));	// Reset, else click on gui crash
				
				arrowIndex ++;
			}
		}
	}
	
	public virtual void skip () {
		// Time is restored here because a stopTime step may have set the time scale to 0.
		Time.timeScale = 1;
		this.play = false;
		this.display = false;
	}
	
	public virtual void nextStep () {
		this.displayStep(this.currentStep + 1);
	}
	
	public virtual void waitForNextStep () {
		// The current step's autoNext flag is read before any advance, so it decides whether the
		// next step appears at once.
		Time.timeScale = 1;
		this.display = false;
		if(this.tutoStepsWorld1[this.currentStep].autoNext)
			this.displayStep(this.currentStep + 1);
	}
	
	public virtual void displayStep ( int num  ) {
		this.display = true;
		this.currentStep = num;
		
		// Every shown step restarts the bounce from -0.03.
		this.bounceArrow();
		
		// stopClick is overwritten on every step, so it always matches the step being shown.
		if(this.tutoStepsWorld1[this.currentStep].stopClick)
			this.stopClick = true;
		else
			this.stopClick = false;
		
		if(this.tutoStepsWorld1[this.currentStep].stopTime)
			this.waitClick();
	}
	
	public virtual void hide () {
		this.play = false;
		this.display = false;
	}
	
	public virtual void bounceArrow () {
		// The tween moves a value from -0.03 to 0 over 3 seconds with a bounce ease, loops it, and
		// sends each value to updateDeltaArrow.
		Hashtable tweenConfig = new Hashtable();
		tweenConfig.Add("time", 3);
		tweenConfig.Add("easetype", iTween.EaseType.easeOutBounce);
		tweenConfig.Add("from", -0.03f);
		tweenConfig.Add("to", 0);
		tweenConfig.Add("onupdate", "updateDeltaArrow");
		tweenConfig.Add("looptype", iTween.LoopType.loop);
		// Stopping earlier tweens on this object first keeps repeated displayStep calls from
		// stacking bounce loops.
		iTween.Stop(this.gameObject);
		iTween.ValueTo( this.gameObject, tweenConfig);
	}
	
	public virtual void updateDeltaArrow ( float value  ) {
		this.arrowDelta = value;
	}
	
	public virtual void waitClick () {
		// A time scale of 0 freezes time-scaled game time until skip or waitForNextStep sets it
		// back to 1.
		Time.timeScale = 0;
	}
	
	public virtual void displayTuto ( int step  ) {
		// currentStep is set before displayStep reads it. Both play and display become true.
		this.currentStep = step;
		this.play = true;
		displayStep(this.currentStep);
	}
}
