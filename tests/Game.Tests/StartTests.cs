/*
 * Boots fresh data and checks the start text, then checks that a touch opens the English title
 * menu with New Game, no Continue and no exceptions.
 */
using Xunit;

[Collection("Game")]
public class StartTests
{
	[Fact]
	public void TouchOnTheStartScreenBringsUpTheTitleMenuInEnglish()
	{
		string strBoot = TestGame.Boot();
		Assert.Contains("pageStart/textStart: Touch to start", strBoot);

		string strOut = TestGame.Do("touch", "wait 3", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.Contains("textNewGame: New Game", strOut);
		Assert.DoesNotContain("textContinue", strOut);
		Assert.DoesNotContain("Exception", strBoot + strOut);
	}
}
