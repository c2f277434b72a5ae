/*
 * Checks options on the title and inside a run: sound, damage text and gentleman settings kept
 * after the popup closes, a language switch that reloads the title, and quitting from the title.
 * Boot(false) restarts while keeping saved data, so checks after it show what persisted.
 * Player.bEnd reports that the game quit.
 */
using Xunit;

[Collection("Game")]
public class OptionTests
{
	[Fact]
	public void OptionsSavedOnCloseHoldAfterARestartAndServeARun()
	{
		TestGame.Boot();
		// set writes a control's value directly, and the matching tap then runs the handler that
		// applies it.
		string strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnOption", "wait 1",
			"set pageOption toggleMusicSound false", "tap pageOption toggledMusicSound",
			"set pageOption sliderEffect 0.4", "tap pageOption ChangeEffectSoundVolume",
			"tap pageOption toggledShowDamageMode", "tap pageOption toggledGentlemanMode",
			"key Escape", "wait 1", "screen");
		// Escape는 팝업을 닫을 뿐 종료를 묻지 않음
		Assert.Contains("page: pageTitle", strOut);
		Assert.DoesNotContain("PopupMsg", strOut);

		TestGame.Boot(false);
		strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnOption", "wait 1", "screen");
		Assert.Contains("PopupOption(Clone)/sliderMusic: 0", strOut);
		Assert.Contains("PopupOption(Clone)/sliderEffect: 0.4", strOut);
		// The Retire entry appears only inside a run.
		Assert.DoesNotContain("textRetireMenu", strOut);
		// The toggles turned damage text off and gentleman mode on, and both survived the restart.
		Assert.False(GC.option.bShowDmageText);
		Assert.True(GC.option.bGentleman);

		// 판 안의 설정: 음량이 판의 소리에 닿고, 타이틀로와 은퇴가 보임
		strOut = TestGame.Do("key Escape", "tap pageTitle OnCharSelect", "tap pageTitle OnDiffSelect", "tap pageTitle OnNewGame", "wait 6",
			"tap pageDefence OnClickOptionMenu", "wait 1", "set pageOption sliderMusic 0.5", "tap pageOption ChangeBgmSoundVolume", "screen");
		Assert.Contains("goTitle/textTitleMenu: To Title", strOut);
		Assert.Contains("goRetire/textRetireMenu: Retire", strOut);
		// The in-run music slider sets the defence page's BGM source directly.
		Assert.Equal(0.5f, pageDefence.obj.aBgmAudio.volume);

		strOut = TestGame.Do("tap pageOption GotoMain", "tap PopupMsg ClickYes", "wait 5", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.Contains("textContinue: Continue", strOut);

		strOut = TestGame.Do("tap pageTitle OnContinuingGame", "wait 6", "tap pageDefence OnClickOptionMenu", "tap pageOption OnRetire",
			"tap PopupMsg ClickYes", "wait 1", "screen");
		// Retiring sets the demon lord's HP to 0 and opens the game over popup.
		Assert.Contains("page: PopupGameOver", strOut);
		Assert.Equal(0f, (float)GC.current.fMWHP);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void LanguageReloadsTheTitleInKoreanAndHolds()
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnclickLanuageButton");
		Assert.True(pageTitle.obj.goLanguageList.activeSelf);

		// Language index 0 reloads the title with Korean text and its own font.
		string strOut = TestGame.Do("tap pageTitle OnLanguage 0", "wait 4", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.Contains("goMainMenu/textNewGame: 새 게임", strOut);
		Assert.Equal("GyeonggiBatang", GC.fontText.name);

		TestGame.Boot(false);
		strOut = TestGame.Do("touch", "wait 3", "screen");
		Assert.Equal(0, GC.option.nLanguage);
		Assert.Contains("goMainMenu/textOption: 설정", strOut);
	}

	[Fact]
	public void EscapeOnTheTitleAsksAndYesQuitsWhileOnQuitQuitsAtOnce()
	{
		TestGame.Boot();
		string strOut = TestGame.Do("touch", "wait 3", "key Escape", "screen");
		Assert.Contains("PopupMsg(Clone)/textMsg: Quit the game?", strOut);
		// Answering No and pressing Escape again only reopens the prompt; the game quits only on
		// Yes.
		TestGame.Do("tap PopupMsg ClickNo", "wait 1", "key Escape", "wait 1");
		Assert.False(Player.bEnd);
		TestGame.Do("tap PopupMsg ClickYes");
		Assert.True(Player.bEnd);

		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnQuit");
		Assert.True(Player.bEnd);
	}
}
