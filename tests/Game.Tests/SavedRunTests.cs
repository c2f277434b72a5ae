/*
 * Checks that a run saved mid-game survives a restart. PlayAndRestart starts a new game with the
 * chosen demon lord and overwrites the day and the gold. It then saves the way a finished day does
 * and boots again without new data, so the saved file is the only source of the run. One test
 * continues the run and compares the monsters and the values on screen. The other retires the run
 * and checks the score popup, the leaderboard report, the growth-level steps and the growth data
 * after a reload.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SavedRunTests
{
	// 새 판을 열어 며칠을 보낸 것처럼 하고, 하루를 마칠 때처럼 저장한 뒤 프로그램을 다시 띄움
	static void PlayAndRestart(string strMawang, int nDay, long nGold)
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle SelectMW " + strMawang, "tap pageTitle InitSuccession",
			"tap pageTitle OnNewGame", "wait 2");
		GC.nDay = nDay;
		GC.nGold = nGold;
		pageDefence.obj.SaveData();
		// Boot(false) keeps GAME_DATA_DIR but replaces GC.current and GC.option, so the Continue
		// menu and the state that follows must come from this save.
		TestGame.Boot(false);
	}

	[Fact]
	public void ARunStoppedAndStartedAgainContinuesWithTheSameState()
	{
		PlayAndRestart("ScrollItemMawang#1", 3, 180);
		// Takes the monsters' uID:sID pairs in dictionary order and compares them after
		// continuing, which shows the same monsters came back in the same order.
		string[] aryMonster = GC.current.dictMonster.Values.Select(mon => mon.uID + ":" + mon.sID).ToArray();
		Assert.Equal(4, aryMonster.Length);
		string strOut = TestGame.Do("touch", "wait 3", "screen");
		Assert.Contains("textContinue: Continue", strOut);
		Assert.Contains("textRetire: Retire", strOut);
		Assert.DoesNotContain("textNewGame", strOut);

		strOut = TestGame.Do("tap pageTitle OnContinuingGame", "wait 2", "screen");
		Assert.Contains("page: pageDefence", strOut);
		Assert.Contains("textMawangName: Elizabeth", strOut);
		Assert.Contains("textMawangHP: 260/260", strOut);
		Assert.Contains("textDay: D+3", strOut);
		Assert.Contains("textGoldText: 180", strOut);
		Assert.Equal(aryMonster, GC.current.dictMonster.Values.Select(mon => mon.uID + ":" + mon.sID));
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void RetiringScoresTheRunRaisesTheGrowthAndReturnsToNewGame()
	{
		PlayAndRestart("ScrollItemMawang#0", 12, 100);
		TestGame.Do("touch", "wait 3");
		// 장비를 두 번 얻은 판, 마왕 성장 경험치는 Lv 0에서 그다음 레벨까지의 합에 조금 모자람
		GC.AddLong(CALMENO.ValueKey.eGetMonEquipment, 2);
		GC.dataRebirth.nRebirthExp = 800;
		string strOut = TestGame.Do("tap pageTitle OnRetire", "screen");
		Assert.Contains("textMsg: Retiring ends the current game. Retire?", strOut);
		// Answering No must leave the run active and the demon lord's HP at 300.
		strOut = TestGame.Do("tap PopupMsg ClickNo", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.Contains("textContinue: Continue", strOut);
		Assert.True(GC.current.bActive);
		Assert.Equal(300f, (float)GC.current.fMWHP);

		strOut = TestGame.Do("tap pageTitle OnRetire", "tap PopupMsg ClickYes", "wait 1", "screen");
		Assert.Contains("page: PopupGameOver", strOut);
		Assert.Contains("goBattleInfo/listItem0/txtDesc: Days survived", strOut);
		Assert.Contains("goBattleInfo/listItem0/txtPt: 12", strOut);
		Assert.Contains("txtDesc: Equipment gained", strOut);
		// The same total of 310 must also appear as the score line for LEADERBOARD_ID_MAWANG_1 in
		// PlayGamesReports.txt under the persistent data path.
		Assert.Contains("goBattleInfo/txtTotalPt: 310", strOut);
		Assert.Contains("score\tLEADERBOARD_ID_MAWANG_1\t310", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayGamesReports.txt")));

		// 마왕 성장 단계: 오른 레벨의 능력을 알림
		strOut = TestGame.Do("tap PopupGameOver GoToTitle", "wait 2", "screen");
		Assert.Contains("goMWInfo/txtName: Demon Lord Lilith", strOut);
		Assert.Contains("textTitle: Lilith's growth level rose!", strOut);
		Assert.Contains("PopupCongratulation(Clone)/listText0: <color='orange'>Sweet Pain</color>", strOut);

		strOut = TestGame.Do("tap popupCongratulation OnClose", "tap PopupGameOver GoToTitle", "screen");
		Assert.Contains("goRebirthInfo/txtUserRebirthTitle: Account Level", strOut);

		// 뒤로 돌아간 성장 단계는 레벨 줄을 한 벌만 보임
		strOut = TestGame.Do("tap PopupGameOver OnBack", "wait 2", "screen");
		// Regex.Matches counts every occurrence, so Assert.Single fails if going back duplicates
		// the cloned Lv.1 row.
		Assert.Single(Regex.Matches(strOut, "goMWInfo/txtLv\\(Clone\\): Lv.1\n"));
		strOut = TestGame.Do("tap popupCongratulation OnClose", "tap PopupGameOver GoToTitle", "tap PopupGameOver GoToTitle", "wait 4", "screen");
		Assert.Contains("textNewGame: New Game", strOut);
		Assert.False(GC.current.bActive);

		// Booting again on the same data folder shows whether the growth gained by retiring was
		// saved.
		TestGame.Boot(false);
		strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "screen");
		// The menu shows growth level 2 while the stored nRebirthLv reads 1. The experience is
		// 860, up from the 800 set before retiring.
		Assert.Contains("txtMWRebirthLv: <color=white>Growth Lv 2</color> (75 %)", strOut);
		Assert.Equal(1, (int)GC.dataRebirth.nRebirthLv);
		Assert.Equal(860, (int)GC.dataRebirth.nRebirthExp);
		Assert.DoesNotContain("Exception", strOut);
	}
}
