/*
 * Loads the scene named Menus as soon as this component starts.
 */
using UnityEngine;
using System;

[Serializable]
public class menu : MonoBehaviour {
	
	public virtual void Start () {
		Application.LoadLevel("Menus");
	}
}
