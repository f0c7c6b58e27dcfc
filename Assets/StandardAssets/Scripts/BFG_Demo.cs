/*
 * Provides a test panel for the BFG calls. Start stops the screen from auto-rotating into either
 * portrait orientation. OnGUI draws one row of eight buttons, and each button makes one BFG or
 * NativeMethods call when clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class BFG_Demo : MonoBehaviour
{
	private void Start()
	{
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	
	private void Update()
	{
		
	}
	
	
	public void OnGUI()
	{
		// Integer division splits the screen width into eight equal columns. At 1024 px, w is 128
		// and the buttons start at 0, 128 and so on up to 896. Any leftover pixels stay blank on
		// the right.
		int w = Screen.width/8;

		if (GUI.Button(new Rect(0,0,w,50), "Rating"))
		{
			BFG.activateRating();
		}
		
		if (GUI.Button(new Rect(w,0,w,50), "iSplash"))
		{
			BFG.activateSplash();
		}
		
		if(GUI.Button(new Rect(2*w,0,w,50), "More Games"))
		{
			BFG.activateMoreGames();
		}

		if(GUI.Button(new Rect(3*w,0,w,50), "Ads On"))
		{
			BFG.activateAds();
		}
		
		if(GUI.Button(new Rect(4*w,0,w,50), "Ads Off"))
		{
			BFG.deactivateAds();
		}

		if(GUI.Button(new Rect(5*w,0,w,50), "Log Event"))
		{
			BFG.logEvent("TestEvent");
		}
		
		if(GUI.Button(new Rect(6*w,0,w,50), "Log Param Event"))
		{
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams["key1"] = "val1";
			eventParams["key2"] = "val2";
			eventParams["key3"] = "val3";
			
			BFG.logEventWithParams("TestEventWithParams", eventParams);
		}

		if(GUI.Button(new Rect(7*w,0,w,50), "Bundle ID"))
		{
			Debug.Log("Bundle ID: " + NativeMethods.GetBundleId ());
		}
	}
}
