/*
 * Keeps the saved game in static arrays and fields that the static constructor fills from
 * PlayerPrefs the first time the class is used, so readers never need to call a load first. Each
 * setting's save method updates its static field, writes PlayerPrefs and calls PlayerPrefs.Save at
 * once. Progression and stars are written only together, by saveProgression, from whatever the
 * arrays hold at that moment. Achievements belong to the one object that GetInstance makes lazily,
 * and its table stays empty until loadAchievements runs.
 */
using System;
using System.Collections;
using UnityEngine;

// The saved game, kept through PlayerPrefs: progression, stars, options and achievements.
[Serializable]
public class PlayerData {
	
	// [world, level], worlds 1-3, levels from 1: 0 locked, 1 open, more than 1 the best time in seconds.
	public static int[,] progression = new int[4, 10];
	// [world, level]: 0 to 3 stars.
	public static int[,] stars = new int[4, 10];
	
	public static bool soundActive = false; // true: the sound is off
	public static bool graphics = true;
	public static int language = 0;
	
	private static PlayerData instance;
	
	// AchievementName (as its string name) -> percent
	public Hashtable achievements = new Hashtable();
	
	static PlayerData() {
		load();
	}
	
	public static PlayerData GetInstance() {
		if (instance == null) {
			instance = new PlayerData();
		}
		return instance;
	}
	
	private static void load() {
		// Index 0 of both dimensions is skipped here and in saveProgression, so the arrays hold
		// levels 1 to 9 of worlds 1 to 3.
		for (int world = 1; world < progression.GetLength(0); world++) {
			for (int level = 1; level < progression.GetLength(1); level++) {
				// Keys look like progression_2_5. A missing key reads as 1 only for world 1 level
				// 1, so a fresh save opens that level and leaves every other level at 0.
				progression[world, level] = PlayerPrefs.GetInt("progression_" + world + "_" + level, (world == 1 && level == 1) ? 1 : 0);
				stars[world, level] = PlayerPrefs.GetInt("stars_" + world + "_" + level, 0);
			}
		}
		soundActive = PlayerPrefs.GetInt("soundActive", 0) == 1;
		graphics = PlayerPrefs.GetInt("graphics", 1) == 1;
		language = PlayerPrefs.GetInt("language", 0);
	}
	
	public void loadAchievements() {
		// One entry per AchievementName member, keyed by its name, so saveAchievement must be
		// given that same name string to update the matching key.
		foreach (string id in Enum.GetNames(typeof(AchievementName))) {
			achievements[id] = PlayerPrefs.GetInt("ach_" + id, 0);
		}
	}
	
	public void saveAchievement(string id, int percent) {
		achievements[id] = percent;
		PlayerPrefs.SetInt("ach_" + id, percent);
		PlayerPrefs.Save();
	}
	
	public static void saveLanguage(int value) {
		language = value;
		PlayerPrefs.SetInt("language", value);
		PlayerPrefs.Save();
	}
	
	public static void saveSound(bool value) {
		soundActive = value;
		PlayerPrefs.SetInt("soundActive", value ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static void saveGraphics(bool value) {
		graphics = value;
		PlayerPrefs.SetInt("graphics", value ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static void saveProgression() {
		for (int world = 1; world < progression.GetLength(0); world++) {
			for (int level = 1; level < progression.GetLength(1); level++) {
				PlayerPrefs.SetInt("progression_" + world + "_" + level, progression[world, level]);
				PlayerPrefs.SetInt("stars_" + world + "_" + level, stars[world, level]);
			}
		}
		PlayerPrefs.Save();
	}
}
