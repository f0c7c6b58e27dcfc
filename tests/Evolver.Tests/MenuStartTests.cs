/*
 * Menu.Screens cuts a run's log at each echoed screen command and drops the text before the first
 * one, so the menu tests can index screens in order. The tests follow the game from boot through
 * the splashes to the main menu, checking languages kept between runs, Lang.txt, the menu
 * creatures and backgrounds, and the text file written at start. One test also hosts the game in
 * the test process to read an object's position directly.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>What the menu tests share: the printed screens of a run, in order.</summary>
static class Menu
{
	/// <summary>The text printed after each `screen` command (up to the next one).</summary>
	public static string[] Screens(string output) => output.Split("> screen\n").Skip(1).ToArray();
}

// From the start to the main menu: boot, splashes, languages, creatures, backgrounds, GetTexts.
public class MenuStartTests
{
	[Fact]
	public void BootLoadsMenusKeepingOnlyTheObjectsMarkedToStay()
	{
		using var play = new Play();
		// Both send commands name boot-time objects, and the log reports neither found once the
		// menu is up, while Play still responds.
		var output = play.Run(Play.ToMenu + ";screen;press Play;send GetTexts Update;send menu Start");
		Assert.Contains("\"Play\" style=playButtonStyle", output);
		Assert.Contains("[sound] clickPlay", output);
		Assert.Contains("no object GetTexts", output);
		Assert.Contains("no object menu", output);
	}

	[Fact]
	public void SplashesFadeAClickSkipsOneAndSplashJpgReplacesTheFirst()
	{
		using var play = new Play();
		// A Splash.jpg in the data folder is shown as the first splash, in place of the
		// publisher's.
		File.WriteAllText(Path.Combine(play.dataPath, "Splash.jpg"), "jpeg");
		var screens = Menu.Screens(play.Run("wait 0.5;screen;wait 1;screen;click 500 500;wait 0.5;screen;wait 1;screen;wait 1.5;screen"));
		// Half a second in, the first splash is at alpha 0.47; a second later its line ends at
		// Splash, with no alpha printed.
		Assert.Contains("Splash alpha=0.47", screens[0]);
		Assert.Contains("Splash\n", screens[1]);
		// The click at 1.5 s moves the splashes on, and half a second later the splash is at alpha
		// 0.50.
		Assert.Contains("Splash alpha=0.50", screens[2]);
		Assert.Contains("splashStudio alpha=0.", screens[3]);
		Assert.Contains("\"Background\" menuBackground", screens[3]);
		Assert.Contains("\"Play\" style=playButtonStyle", screens[4]);
		Assert.Contains("gameLogo alpha=0.", screens[4]);
		Assert.DoesNotContain("splashPublisher", string.Join("", screens));
	}

	[Fact]
	public void FlagCyclesTheLanguagesAndTheNextStartOpensInTheSavedOne()
	{
		using var play = new Play();
		const string flag = ";click 988 31;wait 0.1";
		// One flag click gives flags1, and three more reach flags4.
		var first = Menu.Screens(play.Run(Play.ToMenu + flag + ";screen" + flag + flag + flag + ";screen"));
		Assert.Contains("\"Jouer\"", first[0]);
		Assert.Contains("flags1", first[0]);
		Assert.Contains("\"Jugar\"", first[1]);
		Assert.Contains("flags4", first[1]);
		// A new process opens in the saved language, and one more click wraps from flags4 back to
		// flags0.
		var second = Menu.Screens(play.Run(Play.ToMenu + ";screen" + flag + ";screen"));
		Assert.Contains("\"Jugar\"", second[0]);
		Assert.Contains("\"Play\"", second[1]);
		Assert.Contains("flags0", second[1]);
	}

	[Fact]
	public void LangTxtSelectsTheLanguageAndKoreanSwitchesTheFonts()
	{
		using var play = new Play();
		File.WriteAllText(Path.Combine(play.dataPath, "Lang.txt"), "KR");
		var output = play.Run(Play.ToMenu + ";screen");
		Assert.Contains("\"플레이\" style=playButtonStyle font=KRFont", output);
		Assert.Contains("\"업적\" style=playButtonStyle font=KRFont", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void CreaturesHideWhenPlayIsPressedAndSwimFromHomeBackAtTheMenu()
	{
		using var play = new Play();
		// Fish y positions: 538 at the menu, 645 six frames after Play, gone a second later, back
		// at 538 one frame after back, then 518 a second after that.
		var screens = Menu.Screens(play.Run(Play.ToMenu + ";screen;press Play;frames 6;screen;wait 1;screen;press backButton;frames 1;screen;wait 1;screen"));
		Assert.Contains("guitexture (179,538 154x154)      \"fish\" fish", screens[0]);
		Assert.Contains("guitexture (179,645 154x154)      \"fish\" fish", screens[1]);
		Assert.DoesNotContain("\"fish\"", screens[2]);
		Assert.Contains("guitexture (179,538 154x154)      \"fish\" fish", screens[3]);
		Assert.Contains("guitexture (179,518 154x154)      \"fish\" fish", screens[4]);
	}

	[Fact]
	public void BackgroundsFitTheScreenShowTheWinImageAfterWorldThreeAndTheWorldGrid()
	{
		using var play = new Play("progression_3_5=200");
		// With world 3's level 5 saved at 200, the menu shows its win background.
		var screens = Menu.Screens(play.Run(Play.ToMenu + ";screen;" + "press Play;wait 1;click 511 383;wait 1;screen"));
		Assert.Contains("guitexture (128,0 768x768)        \"Background\" menuBackgroundWin", screens[0]);
		Assert.Contains("texture    (154,77 768x614)       gridAlpha", screens[1]);

		// rotation: the creatures' parent drifts to the left
		var host = play.InProcess();
		// InProcess has reset the static state; Boot starts the game in this process so the
		// Creatures object can be found.
		host.Start("Boot");
		Play.Run(host, Play.ToMenu);
		var creatures = UnityEngine.GameObject.Find("Creatures").transform;
		var x = creatures.position.x;
		host.Frames(30);
		// The test only requires x to decrease at some point over the 30 frames.
		Assert.True(creatures.position.x < x);
	}

	[Fact]
	public void GetTextsWritesEveryTextFieldToItsFile()
	{
		using var play = new Play();
		play.Run("frames 1");
		// One frame is enough for the file to be written.
		var written = File.ReadAllText(Path.Combine(play.dataPath, "textes_de_merde_du_cosmos.txt"));
		// Each field is written as its bracketed name, its text lines and a blank line; worldnames
		// holds three lines.
		Assert.StartsWith("[worldnames]\nSea\nEarth\nAir\n\n[moreBfGames]\nMore Big Fish Games\n", written);
		Assert.Contains("[play]\nPlay\n", written);
		Assert.Contains("[ach10EvolutionUseDesc]\n", written);
		// A field named enabled gets no section.
		Assert.DoesNotContain("[enabled]", written);
	}
}
