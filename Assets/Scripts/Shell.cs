using System;
using System.Collections;
using UnityEngine;

// One cell of the board (a component on every cell prefab): its place and its animal.
[Serializable]
public class Shell : MonoBehaviour {
	
	public int x;
	public int y;
	public int value; // the animal's level, -1 for the empty cell
	
	// True for the four neighbours only (not diagonal, not the cell itself).
	public bool isAdjacent(Shell other) {
		// (2,3) and (3,3) give 1, so they are adjacent. The diagonal (3,4) gives 2, and the cell
		// itself gives 0.
		return Math.Abs(x - other.x) + Math.Abs(y - other.y) == 1;
	}
	
	/// <summary>
	/// Compares the place only. Two shells at the same x,y are equal whatever their value.
	/// </summary>
	public bool equals(Shell other) {
		return x == other.x && y == other.y;
	}
	
	public void OnMouseDown() {
		(GameObject.Find("Controller").GetComponent(typeof(ViewController)) as ViewController).cellClicked(this);
	}
}
