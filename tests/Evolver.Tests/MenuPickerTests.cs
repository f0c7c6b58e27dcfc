/*
 * Checks the world picker, the level picker and the level intro by driving a separate game process
 * from a saved PlayerPrefs.txt and reading the screens it prints. Slot coordinates tell entries
 * apart: x 358 holds the current entry and x 870 the one after it. The last test wins world 1's
 * final level, reads the saved file, then starts a new process on the same folder to see world 2
 * open.
 */
using System.IO;
using Xunit;

// The world and level pickers, the intro, and the progression they rest on.
public class MenuPickerTests
{
	[Fact]
	public void WorldPickerSlidesShowsFinishedAndLockedWorldsAndGoesBack()
	{
		using var play = new Play("progression_1_5=120");
		// The click at 0 383, on the screen's left edge, slides back to world 1.
		var screens = Menu.Screens(play.Run(Play.ToMenu + ";press Play;wait 1;screen;press nextButtonStyle;wait 1;screen;click 0 383;wait 1;screen;press backButton;wait 1;screen"));
		Assert.Contains("texture    (358,230 307x307)      worldsFinishedImages0", screens[0]);
		// World 2 waits in the next slot behind a lock, since world 1 is the only world in the
		// save.
		Assert.Contains("texture    (870,230 307x307)      forbiddenTexture", screens[0]);
		Assert.Contains("[sound] slide", screens[0]);
		Assert.Contains("texture    (358,230 307x307)      worldsImages1", screens[1]);
		// After one next, world 2 is centred with its plain image under the lock.
		Assert.Contains("texture    (358,230 307x307)      forbiddenTexture", screens[1]);
		Assert.Contains("texture    (358,230 307x307)      worldsFinishedImages0", screens[2]);
		Assert.Contains("\"Play\" style=playButtonStyle", screens[3]);
		Assert.DoesNotContain("worldsImages", screens[3]);
	}

	[Fact]
	public void LevelPickerLoadsTheWorldAndShowsNamesStarsBestTimesAndLocks()
	{
		// Level 1 is saved at 95 with two stars and level 2 at 1; the 95 shows as the best time
		// 01:35.
		using var play = new Play("progression_1_1=95", "stars_1_1=2", "progression_1_2=1");
		var output = play.Run(Play.ToLevels + ";screen;press nextButtonStyle;press nextButtonStyle;press nextButtonStyle;press nextButtonStyle;wait 1;screen;press backButton;wait 1;screen");
		var screens = Menu.Screens(output);
		// The world's ambience loop is the last line before the first screen, so it starts as the
		// level picker loads.
		Assert.Contains("[sound] ambiances0 (loop)\n> screen", output);
		Assert.Contains("texture    (358,269 269x269)      seaLevelWin0", screens[0]);
		Assert.Contains("\"Level 1\"", screens[0]);
		Assert.Contains("\"01:35\"", screens[0]);
		// Exactly two star icons, one for each star in stars_1_1=2.
		Assert.Equal(2, screens[0].Split("starIcons0").Length - 1);
		Assert.Contains("texture    (870,269 269x269)      seaLevel1", screens[0]);
		Assert.DoesNotContain("forbiddenTexture", screens[0]);
		Assert.Contains("\"Level 5\"", screens[1]);
		// Four nexts centre level 5, and the bonus entry after it is drawn locked.
		Assert.Contains("label      (870,192 269x58)       \"Bonus\"", screens[1]);
		Assert.Contains("texture    (870,269 269x269)      forbiddenTexture", screens[1]);
		Assert.Contains("\"Background\" menuBackground", screens[2]);
		Assert.Contains("\"Sea\"", screens[2]);
	}

	[Fact]
	public void IntroShowsTheWorldTutorialAndPlayLaunchesTheLevel()
	{
		using var play = new Play();
		// From step 1, prev goes back to step 0, then each click on the picture advances one step:
		// 0 to 1, then 1 to 2.
		var screens = Menu.Screens(play.Run(Play.ToLevels + ";click 492 403;frames 3;screen;press nextButtonStyle;wait 0.5;screen;press prevButtonStyle;wait 1;click 500 300;wait 1;click 500 300;wait 1;screen;press Play;wait 1;screen"));
		Assert.Contains("seaTuto0", screens[0]);
		Assert.Contains("\"Skip\" style=playButtonStyle", screens[0]);
		Assert.DoesNotContain("prevButtonStyle", screens[0]);
		// Half a second after next, the second picture is drawn at alpha 0.50.
		Assert.Contains("seaTuto1 alpha=0.50", screens[1]);
		Assert.Contains("prevButtonStyle", screens[1]);
		Assert.Contains("seaTuto2", screens[2]);
		Assert.Contains("\"Play\" style=playButtonStyle", screens[2]);
		Assert.DoesNotContain("nextButtonStyle", screens[2]);
		// The clickPlay sound is in this screen's text because each screen holds the log up to the
		// next screen command, which includes the press of Play.
		Assert.Contains("[sound] clickPlay", screens[2]);
		Assert.Contains("board row 4:", screens[3]);
		Assert.DoesNotContain("seaTuto", screens[3]);
	}

	// Winning world 1's last level opens its bonus level and world 2, saved for the next start;
	// Next then shows the buy wall, since the game is not bought.
	[Fact]
	public void WinningWorldOnesLastLevelOpensWorldTwoAndNextShowsTheBuyWall()
	{
		using var play = new Play("progression_1_5=1");
		const string next = ";press nextButtonStyle";
		const string evolve = ";key a+p;key a+p;key a+p;key a+p;key a+p";
		// The save opens level 5; five presses of the debug key a+p win it.
		var screens = Menu.Screens(play.Run(Play.ToLevels + next + next + next + next + ";wait 1;click 492 403;wait 4" + evolve + ";wait 7;screen;press Next;wait 1;screen"));
		Assert.Contains("\"Level 5\"", screens[0]);
		Assert.Contains("\"Next\" style=menuitemBoutonStyle", screens[0]);
		Assert.Contains("buyWallpaper", screens[1]);
		var saved = File.ReadAllText(Path.Combine(play.dataPath, "PlayerPrefs.txt"));
		// The trailing newline pins each value to exactly 1, so a line such as progression_1_6=12
		// would not match.
		Assert.Contains("progression_1_6=1\n", saved);
		Assert.Contains("progression_2_1=1\n", saved);
		var again = Menu.Screens(play.Run(Play.ToMenu + ";press Play;wait 1" + next + ";wait 1;screen"));
		Assert.Contains("texture    (358,230 307x307)      worldsImages1", again[0]);
		// The position limits the check to the centred slot, so a lock drawn elsewhere does not
		// fail it.
		Assert.DoesNotContain("(358,230 307x307)      forbiddenTexture", again[0]);
	}
}
