/*
 * Passes scripted commands to the inherited Start helper and checks the text output: it must begin
 * with the Intro scene, later reach About, and show a disabled Game button.
 */
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartBeginsAtIntroAndEndsOnAboutWhenNoLicenceIsStored()
	{
		string output = Start("show", "frames 120", "show");
		Assert.StartsWith("scene: Intro", output);
		Assert.Contains("scene: About", output);
		Assert.Contains("Button \"Validate\"", output);
		// Because this matches the whole line text, changing the button's numbers or dropping its
		// disabled flag fails the test.
		Assert.Contains("Button \"Game\" (380, 5, 120, 40) disabled", output);
	}
}
