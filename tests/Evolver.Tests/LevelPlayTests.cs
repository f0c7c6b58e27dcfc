using System.IO;
using System.Linq;
using Xunit;

/// <summary>Playing levels (the board, winning, losing, maluses, score attack, the tutorial, touch, debug keys), from the start through the example's commands.</summary>
public class LevelPlayTests
{
	/// <summary>
	/// Each copy starts with ';' so the result appends to a command string: Repeat("a", 2) is
	/// ";a;a"; zero times gives "".
	/// </summary>
	static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(";" + commands, times));

	/// <summary>From the start into level <paramref name="level"/> of world 1 (the level picker's next arrow, then the centred level).</summary>
	internal static string World1Level(int level) => Play.ToLevels + Repeat("press nextButtonStyle;wait 1", level - 1) + ";click 492 403;wait 1";

	/// <summary>From the world picker (world 1 centred) into a level: next arrows, the centred world, next arrows, the centred level.</summary>
	static string Pick(int world, int level) => Repeat("press nextButtonStyle;wait 1", world - 1) + ";click 511 383;wait 1" + Repeat("press nextButtonStyle;wait 1", level - 1) + ";click 492 403;wait 1";

	/// <summary>Per `screen` command: what was printed since the previous screen, then this screen.</summary>
	static string[] Screens(string output)
	{
		// Each piece after the first begins with one screen's output. Each screen gets the
		// commands and output since the previous screen's output ended, up to the next prompt. For
		// "a\n> screen\nX\n> wait\nY\n> screen\nZ" this gives "a\n\nX" and "\n> wait\nY\n\nZ".
		var parts = output.Split("> screen");
		// With no later prompt, the rest of the piece belongs to this screen.
		int End(string part) => part.IndexOf("\n> ") is var e && e >= 0 ? e : part.Length;
		return Enumerable.Range(1, parts.Length - 1).Select(i => (i == 1 ? parts[0] : parts[i - 1][End(parts[i - 1])..]) + parts[i][..End(parts[i])]).ToArray();
	}

	[Fact]
	public void PlayingALevelSwapsOnlyIntoMatchesMergesFallsRepopsAndEvolves()
	{
		// Arguments have the saved key=value form; progression_1_5=1 opens level 5 of world 1, as
		// the saved lines checked in the win test show.
		using var play = new Play("progression_1_5=1");
		var screens = Screens(play.Run(World1Level(5) + ";cell 0 2;cell 0 3;frames 2;screen"
			+ ";cell 1 3;cell 1 2;wait 1;screen;key a+p;press seaIcons2;press seaIcons2;cell 1 4;frames 1;screen;wait 12;screen"));
		// the swap of (0,2) and (0,3) makes no match: refused, the board stays
		Assert.Contains("[sound] cellClickedRefused0", screens[0]);
		Assert.Contains("board row 2: 2 1 2 0 2 0 2 1 0", screens[0]);
		Assert.Contains("board row 3: 0 2 1 2 0 1 0 2 1", screens[0]);
		// (1,3) into (1,2) lines up three 2s: they merge into a 3 (a new type: evolveUp), the timer runs
		Assert.Contains("board row 2: . 3 . 0 2 0 2 1 0", screens[1]);
		Assert.Contains("[sound] explosions0", screens[1]);
		Assert.Contains("[sound] evolveUp", screens[1]);
		Assert.Contains("\"00:02\"", screens[1]);
		Assert.Contains("picture=seaIcons3", screens[1]);
		// the evolve button 2 (second click: the first toggles it on and off) turns (1,4)'s 0 into a 2; the row fell to the left
		Assert.Contains("[sound] cellEvolved0", screens[2]);
		Assert.Contains("board row 4: 2 2 2 0 2 0 1 0 2", screens[2]);
		Assert.Contains("board row 2: 3 0 2 0 2 1 0 . .", screens[2]);
		// the evolved row matched; new shells came in at the top (repop) and fell into row 1
		Assert.DoesNotContain("board row 4: 2 2 2", screens[3]);
		Assert.Contains("board row 0: . . . . . . . . .", screens[2]);
		Assert.DoesNotContain("board row 1: . . . . . . . . .", screens[3]);
	}

	[Fact]
	public void WinningShowsTimeAndStarsSavesThemOpensTheNextLevelAndWorldThenTheBuyWall()
	{
		using var play = new Play("progression_1_5=1");
		var discover = Repeat("key a+p", 5); // the debug key: up to the level's highest type, 7
		var screens = Screens(play.Run(World1Level(5) + discover + ";wait 1;screen;wait 5;screen;press Replay;wait 1;screen" + discover + ";wait 6;press Next;wait 1;screen"));
		// the win animation (the win sound, the board still shown), then the win screen with the time and three stars
		Assert.Contains("[sound] win", screens[0]);
		Assert.Contains("board row 2:", screens[0]);
		Assert.Contains("bgWin", screens[1]);
		Assert.Contains("\"Level 5\"", screens[1]);
		Assert.Contains("\"00:02\"", screens[1]);
		// Pieces minus one counts the occurrences: three stars.
		Assert.Equal(3, screens[1].Split("starIcons0").Length - 1);
		Assert.Contains("\"Next\" style=menuitemBoutonStyle", screens[1]);
		// Replay starts the level again
		Assert.Contains("\"00:00\" style=label", screens[2]);
		Assert.Contains("board row 8:", screens[2]);
		// Next after world 1's last regular level: the free trial ends at the buy wall
		Assert.Contains("buyWallpaper", screens[3]);
		// saved: best time and stars, the bonus level and world 2 open
		var saved = File.ReadAllText(Path.Combine(play.dataPath, "PlayerPrefs.txt"));
		// 1 marks a level open and 2 a level won, as the seed and the saved values here show.
		foreach (var line in new[] { "progression_1_5=2", "stars_1_5=3", "progression_1_6=1", "progression_2_1=1" })
			Assert.Contains(line, saved);
	}

	[Fact]
	public void TheBoughtGameOpensWorldTwoOnlyOnThePurchaseThenTheWorldAndGameWinScreens()
	{
		// hosted in the test process: the test confirms the purchase where the SDK would (the SDK stand-in never does)
		using var play = new Play("progression_2_1=1", "progression_2_5=1", "progression_3_5=1");
		var host = play.InProcess();
		// Seeding before Start makes the boards repeat, so level outcomes can be asserted.
		UnityEngine.Random.seed = 7;
		host.Start("Boot");
		// Runs the commands on the in-process host, then returns the screen as text.
		string Screen(string commands) { Play.Run(host, commands); return Host.ScreenText(); }
		var discover = Repeat("key a+p", 6); // up to the level's highest type, 8
		var wall = Screen(Play.ToMenu + ";press Play;wait 1;press nextButtonStyle;wait 1;click 511 383;wait 1");
		Play.Run(host, "press closeCrossButtonStyle;wait 1");
		// The purchase is confirmed only after the buy wall was seen and closed, so both sides of
		// it are checked.
		UnityEngine.GameObject.Find("Controller").SendMessage("setAsPurchased", "ok");
		var world2 = Screen("wait 1;press Play;wait 1;click 511 383;wait 1");
		// Substring(1) drops the leading ';' because this string starts the command list.
		var worldWin = Screen(Repeat("press nextButtonStyle;wait 1", 4).Substring(1) + ";click 492 403;wait 1" + discover + ";wait 6;press Next;wait 1");
		var gameWin = Screen("press Next world;wait 2;press nextButtonStyle;wait 1" + Pick(1, 5) + discover + ";wait 6;press Next;wait 1");
		var picker = Screen("press Return to menu;wait 2");
		// before the purchase, world 2 is behind the buy wall; after it, world 2's levels
		Assert.Contains("buyWallpaper", wall);
		Assert.DoesNotContain("earthLevel0", wall);
		Assert.Contains("earthLevel0", world2);
		// Next after world 2's last regular level: the world-win screen; world 3 is open and its last regular level ends the game
		Assert.Contains("\"Congratulations! You have completed this world!\"", worldWin);
		Assert.Contains("\"Bonus level\"", worldWin);
		Assert.Contains("gameWinImage", gameWin);
		Assert.Contains("\"Air\"", picker);
		// Read straight from the static game state, which this process shares with the hosted
		// game; indexes are world, then level, as in the saved keys.
		Assert.Equal(1, PlayerData.progression[2, 6]);
		Assert.Equal(3, PlayerData.stars[3, 5]);
	}

	[Fact]
	public void FillingTheCornersLosesWithReplayAndMenu()
	{
		using var play = new Play("progression_1_5=1");
		// Fifteen presses of five shells each, with time for the shells to fall between them.
		var fill = Repeat("key a+m;wait 0.3", 15); // the debug key: five new shells each time, until the corners are full
		var screens = Screens(play.Run(World1Level(5) + ";screen" + fill + ";screen;press Replay;wait 1;screen" + fill + ";press Menu;wait 2;screen"));
		Assert.Contains("board row 0: . . . . . . . . .", screens[0]);
		Assert.DoesNotContain("[sound] lose", screens[0]);
		Assert.Contains("[sound] lose", screens[1]);
		Assert.Contains("\"The corners are full! You lose.\"", screens[1]);
		Assert.Contains("\"Replay\"", screens[1]);
		Assert.DoesNotContain("\"Next\"", screens[1]);
		Assert.DoesNotContain("board row", screens[1]);
		// Replay: a new board; Menu: the world picker
		Assert.Contains("\"00:00\" style=label", screens[2]);
		Assert.Contains("board row 8:", screens[2]);
		Assert.Contains("\"Sea\"", screens[3]);
	}

	[Fact]
	public void MalusLevelsWavesFisherAndEarthquakeWithTheMalusBar()
	{
		using var play = new Play("progression_1_3=1", "progression_1_4=1", "progression_1_5=1");
		const string toPicker = ";press menuButonStyle;wait 1;press Return to menu;wait 2;press Play;wait 1";
		var screens = Screens(play.Run(World1Level(3) + ";screen;wait 3.5;screen;wait 8;screen"
			+ toPicker + Pick(1, 4) + ";screen;wait 20;screen;wait 6;screen"
			+ toPicker + Pick(1, 5) + ";screen;wait 19;screen;wait 7;screen"));
		// waves (level 3): the malus bar fills, its picture flashes near the end, then the gravity turns and the shells go up
		Assert.Contains("malusPictures2", screens[0]);
		Assert.Contains("board row 0: . . . . . . .", screens[0]);
		Assert.Contains("malusFlashingPictures2\n", screens[1]);
		Assert.Contains("malusPictures2 alpha=", screens[1]);
		Assert.Contains("board row 0: 2 1 2 0 1 2 2", screens[2]);
		Assert.Contains("board row 6: . . . . . . .", screens[2]);
		// the fisher (level 4): after 20 s it aims (crosshair), 5 s later it takes that shell
		Assert.Contains("malusPictures0", screens[3]);
		Assert.Contains("board row 2: 0 2 0 1 2 1 0 2", screens[4]);
		Assert.Contains("[sound] fisher", screens[4]);
		Assert.Contains("[sound] fisher", screens[5]);
		Assert.Contains("board row 2: 0 2 0 1 2 1 2 .", screens[5]);
		// the earthquake (level 5): every 10 s it strikes, 5 s later it takes two neighbouring shells (the first two fell on empty cells)
		Assert.Contains("malusPictures1", screens[6]);
		Assert.Contains("board row 2: 1 2 0 2 1 2 0 2 0", screens[6]);
		Assert.Contains("[sound] earthQuake", screens[7]);
		Assert.Contains("board row 2: 1 2 0 2 1 2 0 2 0", screens[7]);
		Assert.Contains("[sound] earthQuake", screens[8]);
		Assert.Contains("board row 2: 1 2 0 1 2 0 2 0 .", screens[8]);
	}

	[Fact]
	public void ScoreAttackShowsTheScoreAndEndsOnAFullBoardWithTheWinScreen()
	{
		using var play = new Play("progression_1_6=1");
		var screens = Screens(play.Run(World1Level(6) + ";screen;cell 1 3;cell 1 2;wait 1;screen" + Repeat("key a+m;wait 0.3", 40) + ";wait 6;screen"));
		Assert.Contains("label      (0,0 205x77)           \"0\"", screens[0]);
		// a match of three 2s: 100 points and 1000 per level of the new type (3)
		Assert.Contains("\"3100\"", screens[1]);
		// a full board is no loss here: the win screen with the score, no star under 50000, the third star's score
		Assert.DoesNotContain("[sound] lose", screens[2]);
		Assert.Contains("[sound] win", screens[2]);
		Assert.Contains("\"Level 6\"", screens[2]);
		Assert.Contains("\"4200\" style=label", screens[2]);
		Assert.Equal(3, screens[2].Split("starIcons1").Length - 1);
		Assert.Contains("\"350000\" style=label angle=-45", screens[2]);
	}

	[Fact]
	public void TutorialOfWorld1Levels1And2()
	{
		using var play = new Play();
		const string next = ";press nextButtonStyle;wait 1";
		var screens = Screens(play.Run(Play.ToLevels + ";click 492 403;wait 1;press Skip;wait 1;screen;cell 0 2;wait 1" + next + next + ";screen;wait 0.5;screen"
			+ next + ";cell 0 1;cell 3 3;wait 1;screen;cell 3 4;wait 2;screen" + Repeat("press nextButtonStyle;wait 1", 4) + ";wait 6;press Next;wait 1;screen"
			+ ";wait 1;screen" + next + ";screen" + next + ";screen"
			+ ";press menuButonStyle;wait 1;press Return to menu;wait 2;press Play;wait 1;click 511 383;wait 1;click 492 403;wait 1;press skipButtonStyle;wait 2;screen"));
		// Single throws unless a screen shows exactly one tutorial text line, and Arrow exactly
		// one arrow line.
		string Text(int i) => screens[i].Split('\n').Single(l => l.Contains("style=tutoStyle"));
		string Arrow(int i) => screens[i].Split('\n').Single(l => l.EndsWith(" arrow"));
		// level 1: the fixed 5x5 board, the first step with next and skip; clicks are stopped (no sound for (0,2))
		Assert.Contains("Welcome to Evolver!", Text(0));
		Assert.Contains("style=skipButtonStyle", screens[0]);
		Assert.Contains("board row 1: 0 2 1 0 2", screens[0]);
		// Only the output before the first press, that is, the click on (0,2).
		Assert.DoesNotContain("[sound]", screens[1].Split("> press")[0]);
		// the third step's arrow bounces
		Assert.Contains("The bar on the left", Text(1));
		Assert.NotEqual(Arrow(1), Arrow(2));
		// only (3,3), then (3,4) are taken; their swap makes the first match and the next step shows by itself
		Assert.Contains("Now click the neighbouring shell", Text(3));
		Assert.Contains("Well done!", Text(4));
		Assert.Contains("board row 3: 1 0 . 2 .", screens[4]);
		// level 2 (Next after level 1's win): the evolve bar steps; time stops on the first one (the arrow stays) until next
		Assert.Contains("This is the evolve bar", Text(5));
		Assert.Equal(Arrow(5), Arrow(6));
		Assert.Contains("Each match fills the evolve bar", Text(7));
		Assert.Contains("Make matches until the bar reaches the next animal.", Text(8));
		Assert.DoesNotContain("style=nextButtonStyle", screens[8]);
		// level 1 again: skip on the first step, which stopped time, ends the tutorial; the timer shows and runs
		Assert.DoesNotContain("tutoStyle", screens[9]);
		Assert.Contains("\"00:01\" style=label", screens[9]);
	}

	[Fact]
	public void TouchSwipesThePickerTapsAndSwipesShellsAndEvolves()
	{
		using var play = new Play("progression_1_5=1");
		var screens = Screens(play.Run(Play.ToLevels + Repeat("swipe 600 400 -100 0;wait 1", 4) + ";screen;click 492 403;wait 1"
			+ ";tap 600 500;swipe 172 334 0 -83;wait 1;screen;key a+p;swipe 62 524 324 -107;frames 1;screen"));
		// four swipes to the left slide the level picker to level 5
		Assert.Equal(4, screens[0].Split("[sound] slide").Length - 1);
		Assert.Contains("label      (358,192 269x58)       \"Level 5\"", screens[0]);
		// a tap selects (5,5); a swipe up from (1,3) selects it and swaps it with (1,2): three 2s merge
		Assert.Equal(3, screens[1].Split("[sound] cellClicked0").Length - 1);
		Assert.Contains("board row 2: . 3 . 0 2 0 2 1 0", screens[1]);
		// a touch on the evolve button 2, released over (3,4): its 0 becomes a 2, which lines up with the 2s around it (they merge into a 3)
		Assert.Contains("[sound] cellEvolved0", screens[2]);
		Assert.Contains("board row 4: 2 0 . 3 . 0 1 0 2", screens[2]);
	}

	[Fact]
	public void DebugKeysTurnGravityDiscoverRepopSpeedUpAndHighlight()
	{
		using var play = new Play("progression_1_5=1");
		var output = play.Run(World1Level(5) + ";key Tab;cell 1 3;cell 1 2;wait 1;key a+o;wait 1;screen;key a+p;screen;key a+m;frames 1;screen" + Repeat("key a+k", 20) + ";wait 10;screen");
		var screens = Screens(output);
		// Tab highlights the possible moves (no exception); a+o turns the gravity: the merged row falls to the right, not the left
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("board row 2: . . 3 0 2 0 2 1 0", screens[0]);
		// a+p discovers the next type (4) and fills the evolve bar up to it
		Assert.Contains("picture=seaUndiscoIcons4", screens[0]);
		Assert.Contains("picture=seaIcons4", screens[1]);
		// First throws if no line holds the evolve bar's rectangle.
		Assert.Contains("evolveBarFull0", screens[1].Split('\n').First(l => l.Contains("(-5,432 154x252)")));
		// a+m brings five new shells; a+k, twenty steps of the score attack's difficulty: the repop fills the board in seconds
		Assert.Contains("board row 1: . . . . . 2 2 1 1", screens[2]);
		Assert.Contains("\"The corners are full! You lose.\"", screens[3]);
	}
}
