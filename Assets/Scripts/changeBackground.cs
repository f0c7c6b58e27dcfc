using UnityEngine;
using System;

[Serializable]
public class changeBackground : MonoBehaviour  {
	
	public Texture2D imageNormale;
	public Texture2D imageWin;
	
	
	//Changement du fond si toutes les etoiles du monde 3 ont ete obtenues
	public virtual void Update () {
		// Checked every frame; once above 2 the win texture stays, since imageNormale is never
		// reassigned here.
		if(PlayerData.progression[3,5] > 2)
			(this.GetComponent("GUITexture") as GUITexture).texture = imageWin;
	}
	
	// Requires a GUI Texture
}
