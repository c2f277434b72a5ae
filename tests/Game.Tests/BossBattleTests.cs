/*
 * Plays a full boss battle from a run placed just before it, then checks the reward screen and the
 * next day. The setup jumps ahead by setting the boss count, tree position, level and HP directly,
 * so the next card offered is the boss card. The test then starts the fight, checks the goddess
 * effects, lets the battle run to its result and moves on to the next day.
 */
using CALMENO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BossBattleTests
{
	[Fact]
	public void BossBattleWithItsGoddessIsWonAndANewTreeIsDealt()
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle OnDiffSelect", "tap pageTitle OnNewGame");
		// 대군 둘을 물리치고 셋째 나무의 끝(대군 전날)까지 걸어와 그동안 자란 마왕
		GC.nBossBattle = 2;
		GC.SetTaskTreePoint(5, 18);
		GC.current.dataMW.nLevel = 40;
		GC.current.fMWHP = GC.statMW.fCalcHP;
		string strOut = TestGame.Do("wait 5", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: The Host", strOut);

		strOut = TestGame.Do("tap ActionCard OnClick", "wait 3", "screen");
		Assert.Equal(TaskKey.eBossBattle, pageDefence.obj.eBattleKind);
		Assert.Contains("txtGoddess: Goddess's Wind: everyone moves 70 % faster\\nGoddess's Venom: monsters start with <color='orange'>Poison</color> 7", strOut);
		Assert.Contains("BossAlertBox/txtAlertMsg: The heroes' leader appears!", strOut);
		// The 70 % and Poison 7 in the goddess text must match the values the page reports.
		Assert.Equal(0.7f, pageDefence.obj.GetGoddessValue01(GoddessType.eGoddessSpeed));
		Assert.Equal(7, pageDefence.obj.GetGoddessValue01ToInt(GoddessType.eGoddessPoison));
		Assert.Contains(pageDefence.obj.listAllUnit, unit => unit.isBoss && unit.sUnitID == BData.GetBossBattleData(2).sBossID);

		TestGame.Do("tap pageDefence ChageAttach");
		// Game time runs four times faster so the fight can end within the loop's 40 one-second
		// waits; the loop stops as soon as the result screen is up.
		Time.timeScale = 4;
		for (int i = 0; i < 40 && GC.eDungeonUIType != UIActionType.eBattleResult; ++i)
			strOut += TestGame.Do("wait 1");
		strOut += TestGame.Do("wait 1", "tap pageDefence ViewBattleResult", "screen");
		Assert.Contains("txtName: Rare Relic", strOut);
		Assert.True(GC.isBossKilled);

		// 보상을 두고 다음 날로: 회복, 대군 격퇴 수 + 1, 새 나무
		strOut = TestGame.Do("tap pageDefence NextDay", "screen");
		Assert.Contains("PopupMsg(Clone)/textMsg: Some rewards are unclaimed. Go on to the next day?", strOut);
		strOut = TestGame.Do("tap PopupMsg ClickYes", "wait 4", "screen");
		Assert.Equal(3, GC.nBossBattle);
		// A new tree starts before its first row, with the boss count raised to 3 and HP back to
		// full.
		Assert.Equal(-1, GC.nNowTaskTreeY);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.Contains("page: pageDefence", strOut);
		Assert.Contains("textMawangHP: 1,500/1,500", strOut);
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: Battle", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}
}
