using Xunit;

public class BootTests
{
	[Fact]
	public void BootLoadsTheMenusAndKeepsTheObjectsMarkedToStay()
	{
		using var play = new Play();
		var output = play.Run(Play.ToMenu + ";screen");
		Assert.Contains("\"Play\" style=playButtonStyle", output);
		Assert.Contains("\"Background\" menuBackground", output);
	}
}
