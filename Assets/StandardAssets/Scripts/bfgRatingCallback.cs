/*
 * Survives scene loads; NotInterested, Later and Rated each only log their name and ignore the
 * string argument.
 */
using UnityEngine;

public class bfgRatingCallback : MonoBehaviour
{
	private void Start(){
		DontDestroyOnLoad(this.transform.gameObject);
	}

	private void NotInterested(string s)
	{
		Debug.Log ("bfgRatingCallback.NotInterested");
	}
	
	private void Later(string s)
	{
		Debug.Log ("bfgRatingCallback.Later");
	}
	
	private void Rated(string s)
	{
		Debug.Log ("bfgRatingCallback.Rated");
	}
	
}
