using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the level jobs rest on, in-process: the example's host starts the game, the test calls the game's own methods.</summary>
public class LevelRulesTests
{
	/// <summary>From the start into world 1's level <paramref name="level"/> (opened in the saved game), as the player clicks there.</summary>
	static Level Start(Host host, int level)
	{
		// A fixed seed makes the generated board and every random draw repeat from run to run.
		UnityEngine.Random.seed = 7;
		host.Start("Boot");
		// Opens the level for this run, so the picker lets it be played.
		PlayerData.progression[1, level] = 1;
		Play.Run(host, LevelPlayTests.World1Level(level));
		return Host.PlayedLevel();
	}

	static ViewController View => GameObject.Find("Controller").GetComponent<ViewController>();

	/// <summary>Fills the board with types 0-2 and no line of three: (x + 2y) % 3, or the given type per cell.</summary>
	static void Fill(Level level, System.Func<int, int, int> type = null)
	{
		// Along a row the type steps by 1 and down a column by 2, both cycling through 0-2, so no
		// three alike line up. Row 8 reads (x + 16) % 3: 1 2 0 1 2 0...
		for (int x = 0; x < level.boardWidth; x++)
			for (int y = 0; y < level.boardHeight; y++)
				level.addShell(x, y, type?.Invoke(x, y) ?? (x + 2 * y) % 3);
		// Rebuilds the list of possible swaps for the rewritten board. Tests that change cells
		// afterwards call it again.
		level.getPossibleMatches();
	}

	static void Click(Level level, int x, int y) => level.cellClicked(level.getXY(x, y));

	static int[] Row(Level level, int y, int count) => Enumerable.Range(0, count).Select(x => level.getXY(x, y).value).ToArray();

	/// <summary>What the last frame drew: the label at the top-left corner (the score-attack score), the evolve bar's fill (0-1).</summary>
	static string ScoreLabel => GUI.drawn.First(i => i.kind == "label" && i.rect.x == 0 && i.rect.y == 0).text;
	/// <summary>
	/// The full bar is 0.8 of the screen height. On a 600-pixel screen that is 480, so a fill 12
	/// pixels tall reads 0.025.
	/// </summary>
	static float EvolveBar => GUI.drawn.Single(i => i.texture == "evolveBarFull0").rect.height / (0.8f * Screen.height);

	[Fact]
	public void SwapsNeedNeighboursAndAMatchAndAHintShowsWhenIdle()
	{
		using var play = new Play();
		var host = play.InProcess();
		var level = Start(host, 5);
		Assert.Null(GameObject.Find("help(Clone)"));
		host.Execute("wait 6");
		Assert.NotNull(GameObject.Find("help(Clone)"));

		Fill(level);
		level.addShell(0, 8, 5);
		level.addShell(1, 8, 5);
		level.addShell(2, 7, 5);
		level.getPossibleMatches();
		Click(level, 0, 8); Click(level, 2, 8); // not neighbours: (2,8) becomes the selection
		Assert.Equal(new[] { 5, 5, 0, 1 }, Row(level, 8, 4));
		Click(level, 3, 8); // neighbours, but no line of three
		Assert.Equal(new[] { 5, 5, 0, 1 }, Row(level, 8, 4));
		Click(level, 2, 7); Click(level, 2, 8); // neighbours making 5 5 5
		Assert.Equal(new[] { 5, 5, 5, 1 }, Row(level, 8, 4));
		// The 0 that sat at (2,8) moved up into the 5's old cell.
		Assert.Equal(0, level.getXY(2, 7).value);

		// a full board of three types with no line, but more than 100 possible swaps: all are listed
		Fill(level, (x, y) => (x + y) / 2 % 3);
		// Slot 100 being set means at least 101 swaps are listed.
		Assert.NotNull(level.getPossibleMatches()[100, 0]);
	}

	[Fact]
	public void MatchesOfThreeFourAndFiveMergeIntoTheNextTypeWithTheirPoints()
	{
		using var play = new Play();
		var host = play.InProcess();
		var level = Start(host, 6); // the score-attack level shows the score
		void Line(int type, int length)
		{
			Fill(level);
			for (int x = 0; x < length; x++) level.addShell(x, 8, type);
			Assert.True(level.destroyMatches());
			host.Frames(1);
		}
		// the bottom row is 1 2 0 1 2 0 1 2 0 around each line
		Line(0, 3);
		Assert.Equal(new[] { -1, 1, -1, 1 }, Row(level, 8, 4)); // merged into the middle cell
		Assert.Equal("100", ScoreLabel);
		Line(1, 4);
		Assert.Equal(new[] { -1, 2, -1, -1, 2 }, Row(level, 8, 5));
		// A line of four pays 200: 100 + 200 = 300.
		Assert.Equal("300", ScoreLabel);
		Line(1, 5);
		Assert.Equal(new[] { -1, -1, 2, -1, -1, 0 }, Row(level, 8, 6));
		// A line of five pays 500: 300 + 500 = 800.
		Assert.Equal("800", ScoreLabel);
		Line(2, 3); // a new type, 3: 1000 points per its level
		// 800 + 100 for the line + 3 × 1000 for discovering type 3 = 3900.
		Assert.Equal("3900", ScoreLabel);
		Line(8, 3); // the ultimate animal stays 8: 20000 more, its achievement, and 8000 for the new type
		Assert.Equal(new[] { -1, 8, -1 }, Row(level, 8, 3));
		// 3900 + 100 + 20000 + 8000 = 32000.
		Assert.Equal("32000", ScoreLabel);
		Assert.Equal(100, PlayerData.GetInstance().achievements["ultimateAnimalWorld1"]);
		// two lines of three in one step: each counts its own points once
		Fill(level);
		for (int x = 0; x < 3; x++) { level.addShell(x, 0, 2); level.addShell(x, 8, 0); }
		Assert.True(level.destroyMatches());
		host.Frames(1);
		// 32000 + 100 + 100 = 32200.
		Assert.Equal("32200", ScoreLabel);
	}

	[Fact]
	public void GravityPullsTowardsEachOfTheFourCorners()
	{
		using var play = new Play();
		var level = Start(play.InProcess(), 5);
		// a hole in the middle rises against the gravity: down-left, down-right, up-right, up-left (the next one per a+o)
		foreach (var (x, y) in new[] { (8, 0), (0, 0), (0, 8), (8, 8) })
		{
			Fill(level);
			level.addShell(4, 4, 10);
			level.shellFall();
			Assert.Equal(-1, level.getXY(x, y).value);
			// The board has 9 × 9 = 81 cells. Exactly one stays empty, so the fall moved the hole
			// and lost no shell.
			Assert.Equal(1, Enumerable.Range(0, 81).Count(i => level.getXY(i % 9, i / 9).value == -1));
			level.nextGravity();
		}
	}

	[Fact]
	public void TheEarthquakeTakesNoShellBeforeItStrikes()
	{
		using var play = new Play();
		var host = play.InProcess();
		var level = Start(host, 5); // the earthquake strikes after 10 s
		Fill(level);
		level.addShell(0, 8, 5); // one possible swap: no repop
		level.addShell(1, 8, 5);
		level.addShell(2, 7, 5);
		level.addShell(8, 1, 10); // next to a corner: not lost
		host.Execute("wait 6");
		Assert.Null(GameObject.Find("earthQuake(Clone)"));
		// After 6 s the earthquake, due at 10 s, has not struck, so there is still only the one
		// empty cell.
		Assert.Equal(1, Enumerable.Range(0, 81).Count(i => level.getXY(i % 9, i / 9).value == -1));
	}

	[Fact]
	public void TheBoardIsLostWhenTheCellsAtItsCornersAreFull()
	{
		using var play = new Play();
		var level = Start(play.InProcess(), 5);
		Fill(level);
		Assert.True(level.checkLose());
		level.addShell(4, 4, 10); // inside: still lost
		Assert.True(level.checkLose());
		level.addShell(8, 1, 10); // next to a corner: not lost
		Assert.False(level.checkLose());
		Fill(level);
		level.addShell(0, 0, 10);
		Assert.False(level.checkLose());
	}

	[Fact]
	public void StarsByTimeAndByScoreKeepTheBest()
	{
		using (var play = new Play())
		{
			Start(play.InProcess(), 5); // stars at 300, 180 and 90 s; the win animation's 4 s are not counted
			// Backdates the level start so the clock, less the 4 s animation, shows the given
			// seconds: Time.time - levelTime - 4 = seconds.
			void Win(int seconds) { View.levelTime = Time.time - 4 - seconds; View.enableWinScreen(); }
			Win(100);
			// 100 s is under 180 but over 90, which gives 2 stars. The best time is kept in
			// progression, and level 6 is opened with 1.
			Assert.Equal((2, 100, 1), (PlayerData.stars[1, 5], PlayerData.progression[1, 5], PlayerData.progression[1, 6]));
			Win(40);
			Assert.Equal((3, 40), (PlayerData.stars[1, 5], PlayerData.progression[1, 5]));
			Win(200);
			Assert.Equal((3, 40), (PlayerData.stars[1, 5], PlayerData.progression[1, 5]));
		}
		using (var play = new Play())
		{
			Start(play.InProcess(), 6); // stars at 50000, 150000 and 350000 points
			// 160000 lies between 150000 and 350000, which gives 2 stars and leaves the
			// achievement at 0.
			View.addScore(160000);
			View.enableWinScreen();
			Assert.Equal(2, PlayerData.stars[1, 6]);
			Assert.Equal(0, PlayerData.GetInstance().achievements["bonusLvlScore"]);
			// Scores add up: 160000 + 190000 = 350000, the third star and the achievement.
			View.addScore(190000);
			View.enableWinScreen();
			Assert.Equal(3, PlayerData.stars[1, 6]);
			Assert.Equal(100, PlayerData.GetInstance().achievements["bonusLvlScore"]);
		}
	}

	[Fact]
	public void TheEvolveBarFillsUpToTheDiscoveredTypeAndPaysForEvolutions()
	{
		using var play = new Play();
		var host = play.InProcess();
		var level = Start(host, 2);
		View.tutorial.skip();
		host.Frames(1);
		Fill(level);
		level.addShell(5, 0, 10); // a free corner: the board is not lost
		// 3 / 2 is integer division, so 1 point goes in: 1/40 of the bar, 0.025.
		level.addPointsToEvolveBar(3 / 2); // a match of three, on level 2: 1 / 40
		host.Frames(1);
		Assert.Equal(0.025f, EvolveBar, 3);
		level.addPointsToEvolveBar(100); // no further than the highest type discovered, 2
		host.Frames(1);
		Assert.Equal(0.21f, EvolveBar, 3);
		level.evolveButton(1);
		Click(level, 0, 1); // a 2: not evolved into a 1
		Assert.Equal(2, level.getXY(0, 1).value);
		for (int i = 0; i < 10; i++)
		{
			level.addPointsToEvolveBar(100);
			level.evolveButton(1);
			// Level 2's board is 6 by 6. The first type-0 cell in row order is evolved.
			var cell = Enumerable.Range(0, 36).Select(c => level.getXY(c % 6, c / 6)).First(s => s.value == 0);
			var (x, y) = (cell.x, cell.y);
			Click(level, x, y);
			Assert.Equal(1, level.getXY(x, y).value);
			// The bar was held at 0.21, and one evolution into type 1 leaves 0.21 - 0.10 = 0.11.
			if (i == 0) { host.Frames(1); Assert.Equal(0.11f, EvolveBar, 3); }
		}
		Assert.Equal(100, PlayerData.GetInstance().achievements["useEvolution10Times"]);
	}
}
