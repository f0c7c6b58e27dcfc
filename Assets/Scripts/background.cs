/*
 * Each GUI pass draws the ViewController's gridAlpha texture over most of the screen, using the
 * ViewController that Start finds on the object named Controller.
 */
using UnityEngine;
using System;


[Serializable]
public class background : MonoBehaviour {
	public ViewController view;
	
	public virtual void Start () {
		this.view = (GameObject.Find("Controller").GetComponent(typeof(ViewController)) as ViewController);
	}
	
	public virtual void OnGUI () {
		GUI.DrawTexture(new Rect((Screen.width * 0.15f), (Screen.height * 0.1f), (Screen.width * 0.75f), (Screen.height * 0.8f)), this.view.gridAlpha);
	}
}
