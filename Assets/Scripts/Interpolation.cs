/*
 * Static easing helpers. Each maps the time since startTime, as a fraction of duration, through a
 * curve into Mathf.Lerp, which clamps that fraction to 0..1, so results hold at the end values
 * once duration has passed.
 */
using System;
using UnityEngine;

[Serializable]
public class Interpolation : MonoBehaviour {

	public static float linearInterpolate(float from, float to, float duration, float startTime){
		
		float valueEllapsed = (Time.time - startTime) / duration;
		float res = Mathf.Lerp(from, to, valueEllapsed);
		return res;
	}
	
	
	public static float cubicInterpolate(float from, float to, float duration, float startTime){
		// Squares the elapsed fraction.
		float valueEllapsed = Mathf.Pow((Time.time - startTime) / duration, 2);
		float res = Mathf.Lerp(from, to, valueEllapsed);
		return res;
	}
	
	public static float sqrtInterpolate(float from, float to, float duration, float startTime){
		float valueEllapsed = Mathf.Sqrt((Time.time - startTime) / duration);
		float res = Mathf.Lerp(from, to, valueEllapsed);
		return res;
	}
	
	public static Rect cubicRectangleInterpolate(Rect from, Rect to, float duration, float startTime){
		
		float valueEllapsed = Mathf.Pow((Time.time - startTime) / duration, 3);
		
		float xTmp = Mathf.Lerp(from.x, to.x, valueEllapsed);
		float yTmp = Mathf.Lerp(from.y, to.y, valueEllapsed);
		float wTmp = Mathf.Lerp(from.width, to.width, valueEllapsed);
		float hTmp = Mathf.Lerp(from.height, to.height, valueEllapsed);
		return new Rect(xTmp, yTmp, wTmp, hTmp); 
	}
	
	/// <summary>
	/// Divides the cubed fraction by 3, so at duration the value is only a third of the way. It
	/// reaches to when the fraction is the cube root of 3, about 1.44.
	/// </summary>
	public static float oneThirdCubicInterpolate(float from, float to, float duration, float startTime){
		float valueEllapsed = Mathf.Max(0, Mathf.Min(Mathf.Pow((Time.time - startTime) / duration, 3)/3, 1));
		float res = Mathf.Lerp(from, to, valueEllapsed);
		return res;
	}
}
