/*
 * Each frame, optionally nudges the object along x and turns it one degree about each enabled
 * axis.
 */
using UnityEngine;
using System;

[Serializable]
public class rotation : MonoBehaviour {
	public bool left = false;
	public bool up = false;
	public bool forward = false;
	public bool translateLeft = true;
	public bool translateTop = false;
	
	public virtual void Update () {
		if(this.translateLeft){
			// The integer overload of Range excludes its maximum, so it returns -1 or 0, giving a
			// delta of -0.1 or 0 units per frame.
			float delta = UnityEngine.Random.Range(-1,1) / 10f;
			float newPos = this.transform.position.x + delta;
			Vector3 pos = this.transform.position;
			pos.x = newPos;
			this.transform.position = pos;
		}
		if( this.left )
			this.transform.Rotate(Vector3.left);
		if( this.up )
			this.transform.Rotate(Vector3.up);
		if( this.forward )
			this.transform.Rotate(Vector3.forward);
	}
}
