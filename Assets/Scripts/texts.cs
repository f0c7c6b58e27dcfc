/*
 * Holds the localized interface strings, set in the Inspector, and keeps them across scene loads.
 * It also declares numbered enums for achievements and languages.
 */
using UnityEngine;
using System;

[Serializable]
public class texts : MonoBehaviour {
	
	/// <summary>
	/// The length of three is only a starting size; an array saved in the Inspector replaces it.
	/// </summary>
	public String[] worldnames = new String[3];
	
	public String moreBfGames;
	public String tellAFriend;
	public String assistance;
	public String achievementsTitle;
	public String buy;
	public String rateForSequel;
	public String buyWall;
	public String play;
	public String next;
	public String replay;
	public String menu;
	public String level;
	public String ruturnToMenu;
	public String bonusLevel;
	public String quit;
	public String returnToGame;
	public String world;
	public String endWorld;
	public String endGame;
	public String lose;
	/// <summary>
	/// Bonus and Credits are only defaults; a value saved in the Inspector takes their place.
	/// </summary>
	public String bonus = "Bonus";
	public String soundButton;
	public String graphicsButton;
	public String credits = "Credits";
	public String skip;
	public String nextWorld;
	public String goal;
	public String tutoScore;
	
	public String[] textsTutos;
	
	public String achievements;
	public String achLevel1;
	public String achworld1;
	public String achworld2;
	public String achworld3;
	public String achallstarsworld1;
	public String achallstarsworld2;
	public String achallstarsworld3;
	public String achallstars;
	public String achbonusLvlScore;
	public String achultimateAnimalWorld1;
	public String achultimateAnimalWorld2;
	public String achultimateAnimalWorld3;
	public String achnoEvolutionUse;
	public String ach10EvolutionUse;
	public String achLevel1Desc;
	public String achworld1Desc;
	public String achworld2Desc;
	public String achworld3Desc;
	public String achallstarsworld1Desc;
	public String achallstarsworld2Desc;
	public String achallstarsworld3Desc;
	public String achallstarsDesc;
	public String achbonusLvlScoreDesc;
	public String achultimateAnimalWorld1Desc;
	public String achultimateAnimalWorld2Desc;
	public String achultimateAnimalWorld3Desc;
	public String achnoEvolutionUseDesc;
	public String ach10EvolutionUseDesc;
	
	/// <summary>
	/// Keeps this component when a new scene loads, so the strings stay reachable after scene
	/// changes.
	/// </summary>
	public virtual void Awake () {
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
}
/// <summary>
/// The explicit values run from 0 to 12 in declaration order, so each member's integer matches its
/// position in the list.
/// </summary>
[Serializable]
public enum AchievementName{level1 = 0,world1 = 1,world2 = 2,world3 = 3,all3starsWorld1 = 4,all3starsWorld2 = 5,all3starsWorld3 = 6,bonusLvlScore = 7,ultimateAnimalWorld1 = 8,ultimateAnimalWorld2 = 9,ultimateAnimalWorld3 = 10,noEvolutionUse = 11,useEvolution10Times = 12}
/// <summary>
/// EN is 0 even though FR is listed first, so default(languages) and an uninitialized field both
/// mean EN.
/// </summary>
public enum languages{FR = 1,EN = 0,DE = 2,IT = 3,ES = 4,JP = 5,PT = 6,RU = 7,CN = 8,KR = 9}
