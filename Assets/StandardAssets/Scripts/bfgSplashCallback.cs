/*
 * Survives scene loads; Sent and Canceled each only log their name and discard the string
 * argument.
 */
using UnityEngine;

public class bfgSplashCallback : MonoBehaviour
{
	private void Start(){
		DontDestroyOnLoad(this.transform.gameObject);
	}

	private void Sent(string s)
	{
		Debug.Log ("bfgSplashCallback.Sent");
	}

	private void Canceled(string s)
	{
		Debug.Log ("bfgSplashCallback.Canceled");
	}
	
}
