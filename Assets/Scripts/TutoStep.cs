using System;
using System.Collections;
using UnityEngine;

// One step of the tutorial, set in the scene: where its text goes, its arrows, and how it ends.
[Serializable]
public class TutoStep {
	
	public Vector2 textPos;
	public Vector2 textSize;
	
	public bool showNext;
	public bool autoNext;
	public bool stopClick;
	public bool stopTime;
	
	public Vector2[] arrowPos;
	public float[] arrowRotation;
}
