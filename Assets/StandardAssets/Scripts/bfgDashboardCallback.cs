/*
 * Persists across scene loads; AppStart and AppResume only log their own name and ignore the
 * string.
 */
using UnityEngine;

public class bfgDashboardCallback : MonoBehaviour
{
	private void Start(){
		DontDestroyOnLoad(this.transform.gameObject);
	}

	private void AppStart(string s)
	{
		Debug.Log ("bfgDashboardCallback.AppStart");
	}
	
	private void AppResume(string s)
	{
		Debug.Log ("bfgDashboardCallback.AppResume");
	}
}
