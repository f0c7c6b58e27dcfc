/*
 * Hides and shows a GameObject with iTween. Hiding stops running tweens and plays hideEvents;
 * showing first moves the object back to the position captured in Awake, and iTween's oncomplete
 * then calls appearsEventsStarted to play events.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CreatureInfo : MonoBehaviour {
	
	private Vector3 originalPos;
	
	public iTweenEvent[] hideEvents;
	public iTweenEvent[] events;
	
	
	// Use this for initialization
	public void Awake () {
		originalPos = gameObject.transform.position;
	}

	public void launchEvents(bool appears){
		if(!appears){
			iTween.Stop(gameObject);
			foreach(iTweenEvent ie in hideEvents)
			ie.Play();

		}else{
			Hashtable transitionHash = new Hashtable();
		
			transitionHash.Add("speed", 10);
			transitionHash.Add("position", originalPos);
			transitionHash.Add("oncomplete", "appearsEventsStarted");
			iTween.MoveTo(gameObject,transitionHash);	
		}
	}
	
	public void appearsEventsStarted(){
		iTween.Stop(gameObject);
		foreach(iTweenEvent ie in events)
			ie.Play();
	}

}
