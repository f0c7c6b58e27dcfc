/*
 * Checks the publisher's buttons, the buy wall, the SDK bridge's calls and its callbacks by
 * reading the log of a separate game process, where each SDK call shows up as a [BFG] line. Two
 * tests start the BFG_Demo scene instead of the game and pass a bundle id through the environment,
 * one of them adding OSXEditor to the scene argument.
 */
using Xunit;

// The publisher's buttons, the buy wall, the SDK bridge and its callbacks.
public class MenuPublisherTests
{
	[Fact]
	public void PublisherButtonsCallTheSdkAndTheBuyWallHoldsWorldTwo()
	{
		// World 2 is opened in the save but the game is not bought, so picking it shows the buy
		// wall.
		using var play = new Play("progression_2_1=1");
		var output = play.Run(Play.ToMenu + ";press More Big Fish Games;press saveStyle;press evolver2Style;wait 1;screen;press closeCrossButtonStyle;wait 1;screen"
			+ ";press Buy the full game;wait 1;screen;press Buy the full game;wait 1;press closeCrossButtonStyle;wait 1"
			+ ";press Play;wait 1;press nextButtonStyle;wait 1;click 511 383;wait 1;screen;press closeCrossButtonStyle;wait 1"
			+ ";send Controller setAsPurchased ok;wait 1;press Play;wait 1;click 511 383;wait 1;screen");
		var screens = Menu.Screens(output);
		Assert.Contains("rateWallpaper", screens[0]);
		Assert.Contains("\"Play\" style=playButtonStyle", screens[1]);
		Assert.Contains("buyWallpaper", screens[2]);
		Assert.Contains("\"You have reached the end of the free trial.", screens[2]);
		Assert.Contains("buyWallpaper", screens[3]);
		// the example sends nothing but the SDK's callbacks: the purchase message is refused, world 2 stays behind the wall
		Assert.Contains("not sent: the SDK sends messages only to bfgDashboardCallback, bfgRatingCallback, bfgSplashCallback", output);
		Assert.Contains("buyWallpaper", screens[4]);
		// Even after the purchase message, none of world 2's levels is drawn.
		Assert.DoesNotContain("earthLevel0", screens[4]);
		// Each call only has to appear somewhere in the log; which press made it is not checked.
		foreach (var call in new[] { "_activateMoreGames()", "_activateSplash()", "_activateRating()", "_buyFullGame()" })
			Assert.Contains("[BFG] " + call, output);
	}

	[Fact]
	public void DemoSceneButtonsReachTheSdkWithTheParametersJoined()
	{
		using var play = new Play();
		var output = play.Run("frames 1;press Rating;press iSplash;press More Games;press Ads On;press Ads Off;press Log Event;press Log Param Event;press Bundle ID", "BFG_Demo", "com.example.evolver");
		foreach (var call in new[] { "_activateRating()", "_activateSplash()", "_activateMoreGames()", "_activateAds()", "_deactivateAds()", "_logEvent(\"TestEvent\")" })
			Assert.Contains("[BFG] " + call, output);
		// The event's parameters reach the SDK as one comma-joined string, key and value
		// alternating.
		Assert.Contains("[BFG] _logEventWithParams(\"TestEventWithParams\", \"key1,val1,key2,val2,key3,val3\")", output);
		Assert.Contains("Bundle ID: com.example.evolver", output);
	}

	[Fact]
	public void OnOSXEditorTheBridgeSkipsTheSdk()
	{
		using var play = new Play();
		var output = play.Run("frames 1;press Rating;press Log Param Event;press Bundle ID", "BFG_Demo OSXEditor", "com.example.evolver");
		// With OSXEditor the bundle id prints empty, with the newline right after the colon,
		// though BFG_BUNDLE_ID is set.
		Assert.Contains("Bundle ID: \n", output);
		Assert.DoesNotContain("[BFG]", output);
	}

	[Fact]
	public void SdkCallbacksLogEachMessageAfterSceneLoads()
	{
		using var play = new Play();
		// The callbacks are sent once the level picker has loaded.
		var output = play.Run(Play.ToLevels + ";send bfgDashboardCallback AppStart x;send bfgDashboardCallback AppResume x;send bfgRatingCallback NotInterested x"
			+ ";send bfgRatingCallback Later x;send bfgRatingCallback Rated x;send bfgSplashCallback Sent x;send bfgSplashCallback Canceled x");
		foreach (var line in new[] { "bfgDashboardCallback.AppStart", "bfgDashboardCallback.AppResume", "bfgRatingCallback.NotInterested", "bfgRatingCallback.Later",
			"bfgRatingCallback.Rated", "bfgSplashCallback.Sent", "bfgSplashCallback.Canceled" })
			Assert.Contains(line + "\n", output);
	}
}
