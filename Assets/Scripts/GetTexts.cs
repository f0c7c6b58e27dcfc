using System;
using System.IO;
using System.Reflection;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


[Serializable]
public class GetTexts : MonoBehaviour {

	public texts textModaFucka;

	// Update is called once per frame
	public void Update () {
	
	}
	
	// Use this for initialization
	public void Start () {
		
		StreamWriter sw = File.CreateText("textes_de_merde_du_cosmos.txt");


		FieldInfo[] infos = textModaFucka.GetType().GetFields();
		for(int i=0; i<infos.Length; i++){
			Debug.Log(infos[i].FieldType+" "+(infos[i].FieldType.ToString()=="System.String[]"));
			if(infos[i].FieldType.ToString()=="System.String[]"){
				sw.WriteLine("["+infos[i].Name+"]");
				string[] table = infos[i].GetValue(textModaFucka) as string[];
				for(int j=0; j<table.Length; j++)sw.WriteLine(table[j]);
				sw.WriteLine(String.Empty);
			}else{
				sw.WriteLine("["+infos[i].Name+"]");
				sw.WriteLine(infos[i].GetValue(textModaFucka).ToString());
				sw.WriteLine(String.Empty);
			}
		}

		sw.Close();
	}

}
