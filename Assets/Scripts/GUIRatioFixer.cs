using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


[ExecuteInEditMode()]
[Serializable]
public class GUIRatioFixer : MonoBehaviour {

	public float xScale;

	// Use this for initialization
	public void Start () {
	
		float texRatio = (float)guiTexture.texture.width / guiTexture.texture.height;
		float guiTextureRatio =  (float)Screen.width / Screen.height;
		
		float skX = xScale*texRatio/guiTextureRatio;
		
		
		Vector3 scale = transform.localScale;
		scale.x = skX;
		transform.localScale = scale;
		scale = transform.localScale;
		scale.y = xScale;
		transform.localScale = scale;
	}
}
