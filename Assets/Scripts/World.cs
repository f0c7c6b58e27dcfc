/*
 * Serializable data for one world: its index, levels and level thumbnails.
 */
using UnityEngine;
using System;

[Serializable]
public class World{
	
	public int index;
	public Level[] levels;
	
	//Gui
	public Texture2D[] levelThumbs;
	public Texture2D[] levelWinThumbs;
}
