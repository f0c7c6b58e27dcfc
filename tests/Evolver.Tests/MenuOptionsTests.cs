/*
 * Drives the game in a separate process through Play.Run, cuts its printed log into screens with
 * Menu.Screens, and checks the pause menu, the options bar and the achievements against those
 * screens and against PlayerPrefs.txt in the run's data folder. A second Run on the same Play
 * starts a new process on the same folder, so any setting or achievement seen there came back from
 * the save. The last test also hosts the game in the test process so it can change the screen size
 * between frames.
 */
using System.IO;
using Xunit;

// The pause menu, the options bar and the achievements, with what they save.
public class MenuOptionsTests
{
	[Fact]
	public void PauseStopsTheClockAndItsButtonsResumeToggleSoundReturnAndQuit()
	{
		using var play = new Play("progression_1_3=1");
		var output = play.Run(Play.ToLevels + ";press nextButtonStyle;press nextButtonStyle;wait 1;click 492 403;wait 2;screen;key Escape;wait 3;screen;press closeCrossButtonStyle;frames 1;screen"
			+ ";press menuButonStyle;press Quit;frames 1;screen;press Return to game;frames 1;screen;click 766 568;press Return to menu;wait 1;screen;press quitStyle;press Quit;screen");
		var screens = Menu.Screens(output);
		Assert.Contains("\"00:02\"", screens[0]);
		Assert.Contains("bgMenu", screens[1]);
		Assert.Contains("\"Return to menu\" style=menuitemBoutonLargeStyle", screens[1]);
		// Three seconds pass with the pause menu open, and the clock is hidden while it is shown.
		Assert.DoesNotContain("\"00:0", screens[1]);
		// After the menu closes the clock still reads 00:02, so no time passed while paused.
		Assert.Contains("\"00:02\"", screens[2]);
		Assert.DoesNotContain("bgMenu", screens[2]);
		Assert.Contains("\"Return to game\" style=menuitemBoutonStyle", screens[3]);
		Assert.DoesNotContain("Return to game", screens[4]);
		Assert.Contains("\"Return to menu\"", screens[4]);
		// The click at 766 568 is logged as heard, then the press of Return to menu, at most one
		// line later, is logged muted, so that click turned the sound off.
		Assert.Matches(@"\[sound\] clickMenu\n> press Return to menu\n(.*\n)?\[sound muted\] clickMenu", screens[4]);
		Assert.Contains("\"Play\" style=playButtonStyle", screens[5]);
		// Seven screen commands are sent, but the final press of Quit ends the game before the
		// seventh, so exactly six screens come back.
		Assert.Equal(6, screens.Length);
	}

	[Fact]
	public void OptionsBarTogglesSavedSoundAndGraphicsWithTooltipsCreditsAndPublisherButtons()
	{
		using var play = new Play();
		// As screens 1 and 2 show, the click at 66 497 turns the sound button's style to normal
		// and the one at 66 572 does the same for the video button.
		var output = play.Run(Play.ToMenu + ";press Options;wait 2.5;screen;click 66 497;wait 0.1;screen;click 66 572;press creditButtonStyle;wait 1;screen;press closeCrossButtonStyle;wait 1;screen"
			+ ";press Tell a Friend;press Support;press Options;wait 2.5;screen");
		var screens = Menu.Screens(output);
		Assert.Contains("texture    (25,458 77x238)        optionsBarBg", screens[0]);
		Assert.Contains("soundButtonStyle.hover", screens[0]);
		Assert.Contains("videoButtonStyle.hover", screens[0]);
		Assert.Contains("soundButtonStyle.normal", screens[1]);
		Assert.Contains("\"Sound on/off\" style=tooltipStyle", screens[1]);
		Assert.Contains("videoButtonStyle.normal", screens[2]);
		Assert.Contains("creditsImage", screens[2]);
		Assert.Contains("blackAlphaTexture", screens[2]);
		Assert.DoesNotContain("creditsImage", screens[3]);
		// Pressing Options a second time closes the bar, so after the wait it is no longer drawn.
		Assert.DoesNotContain("optionsBarBg", screens[4]);
		Assert.Contains("[sound muted] clickMenu", output);
		Assert.Contains("[BFG] _tellAFriend()", output);
		Assert.Contains("[BFG] _activateSupport()", output);
		// A new process on the same folder starts with the muted sound and the video setting read
		// back from the save.
		var again = play.Run(Play.ToMenu + ";press Options;wait 2.5;screen");
		Assert.Contains("soundButtonStyle.normal", again);
		Assert.Contains("videoButtonStyle.normal", again);
		Assert.Contains("[sound muted] clickMenu", again);
	}

	// Level 1 is won with the debug key a+p (next type) once the tutorial's second step lets the time run.
	const string WinLevel1 = ";press nextButtonStyle;wait 0.5;press nextButtonStyle;wait 4;key a+p;key a+p;key a+p;wait 7";

	[Fact]
	public void AchievementIsPostedOnceWithAPopupAndListedInTheWindow()
	{
		using var play = new Play();
		// Level 1 is won twice with Replay in between; screens are taken right after the first
		// win, four seconds later, and after the second win.
		var screens = Menu.Screens(play.Run(Play.ToLevels + ";click 492 403;wait 1;press Skip;wait 1" + WinLevel1 + ";screen;wait 4;screen;press Replay;wait 1" + WinLevel1 + ";screen"));
		Assert.Contains("bgPopup", screens[0]);
		Assert.Contains("\"First Steps\" style=skin", screens[0]);
		Assert.DoesNotContain("First Steps", screens[1]);
		Assert.Contains("bgWin", screens[2]);
		// The second win shows the win screen without the popup, so the achievement is posted only
		// once.
		Assert.DoesNotContain("First Steps", screens[2]);
		Assert.Contains("ach_level1=100", File.ReadAllText(Path.Combine(play.dataPath, "PlayerPrefs.txt")));

		var window = Menu.Screens(play.Run(Play.ToMenu + ";press Achievements;wait 1;screen;click 255 137;wait 0.1;screen;click 952 45;wait 1;screen"));
		Assert.Contains("texture    (80,115 44x44)         level1", window[0]);
		Assert.Contains("\"100\" style=skin", window[0]);
		Assert.Contains("world1locked", window[0]);
		// Split returns one piece more than there are matches, so twelve bgNot100 entries give
		// thirteen pieces.
		Assert.Equal(12, window[0].Split("bgNot100").Length - 1);
		// The click at 255 137 brings up the description text, and the one at 952 45 then closes
		// the window.
		Assert.Contains("\"Finish level 1.\" style=skinDesc", window[1]);
		Assert.DoesNotContain("bgWindow", window[2]);

		// the screen's size changed (fullscreen toggled): the window opens to the new size
		var host = play.InProcess();
		// InProcess has already reset the static state and reloaded the save; Start boots the
		// game, and the menu is reached before the size changes.
		host.Start("Boot");
		Play.Run(host, Play.ToMenu);
		(UnityEngine.Screen.width, UnityEngine.Screen.height) = (800, 600);
		Play.Run(host, "frames 1;press Achievements;wait 1");
		// The window's background covers the whole new 800x600 screen, so the size in effect when
		// the window opens is the one used.
		Assert.Contains("(0,0 800x600)          bgWindow", Host.ScreenText());
	}
}
