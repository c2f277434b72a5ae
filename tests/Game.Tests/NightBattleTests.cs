/*
 * Runs night battles in real time on the defence page. The tests tap powers and heroes, raise
 * Time.timeScale to 4, and poll with TestGame.WaitFor until a hero is ready, the battle result
 * appears or the game over popup opens. They then step through rewards to the next day. FirstHero
 * returns the hero that a plain tap Hero hits, so that hero's HP can be compared.
 */
using CALMENO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class NightBattleTests
{
	// tap Hero가 누르는 용사: 켜진 첫 용사
	static Hero FirstHero()
	{
		// Passing false leaves out inactive heroes. The method returns null while none is active.
		Hero[] aryHero = pageDefence.obj.HeroGrp.GetComponentsInChildren<Hero>(false);
		return aryHero.Length > 0 ? aryHero[0] : null;
	}

	[Fact]
	public void BattleWonWithAPowerOnAHeroGivesResultRewardsAndTheNextDay()
	{
		TestGame.EnterDefence();
		string strOut = TestGame.Do("tap ActionCard OnClick", "wait 3", "screen");
		Assert.Equal(UIActionType.eBattle, GC.eDungeonUIType);
		Assert.Contains("listPower0/textMana: 2", strOut);

		// 마나가 모자라면 권능은 쓰이지 않음
		float fMana = GC.fMana;
		// Mana is asserted to be under 4 first, so the Charm tap runs while mana is short and must
		// change nothing.
		Assert.True(fMana < 4);
		strOut = TestGame.Do("tap PowerElt#1 OnClick", "screen");
		Assert.Contains("AlertBox/txtAlertMsg: <color='orange'>Power : Charm</color>", strOut);
		Assert.Equal(fMana, GC.fMana);

		// 던전 안의 용사를 눌러 채찍질
		TestGame.WaitFor(() => GC.fMana >= 2 && FirstHero() != null && FirstHero().nowArea != null);
		Hero hero = FirstHero();
		float fHP = hero.fCurrentHP;
		fMana = GC.fMana;
		strOut = TestGame.Do("tap Hero OnMouseUpAsButton", "screen");
		Assert.Contains("AlertBox/txtAlertMsg: <color='orange'>Power : Whip</color>", strOut);
		// 채찍질 값 2 (쓰러뜨리면 마나가 조금 돌아옴)
		Assert.True(GC.fMana < fMana - 1);
		Assert.True(hero.fCurrentHP < fHP);

		strOut = TestGame.Do("tap pageDefence ChageAttach", "screen");
		Assert.Contains("goUIBattle/AttachTxt: x2", strOut);
		Time.timeScale = 4;
		// The waited output is appended so the Exception check sees it.
		strOut += TestGame.WaitFor(() => GC.eDungeonUIType == UIActionType.eBattleResult);
		strOut += TestGame.Do("wait 1", "screen");
		Assert.Contains("txtBattleResultTitle: - Battle Result -", strOut);
		Assert.Contains("listBattleResultItem0/textTitle: Monster", strOut);
		Assert.Contains("listBattleResultItem0(Clone)/textTitle: Rooms", strOut);
		Assert.True(GC.current.fMWHP > 0);

		// 보상: 금화와 보상 카드
		strOut = TestGame.Do("tap pageDefence ViewBattleResult", "screen");
		Assert.Contains("listBattleRewardItem0/txtName: " + (long)pageDefence.obj.nBattleGold + " Gold", strOut);
		Assert.Contains("txtName: Reward Cards", strOut);
		long nGold = GC.nGold;
		TestGame.Do("tap ScrollItemCard OnClick");
		// The first reward tap collects nBattleGold. The second opens the reward card selector and
		// empties listBattleReward.
		Assert.Equal(nGold + (long)pageDefence.obj.nBattleGold, GC.nGold);
		strOut = TestGame.Do("tap ScrollItemCard OnClick", "wait 1", "screen");
		Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
		Assert.Contains("glgCardSelect/CardItem(Clone)/txtName", strOut);
		Assert.Empty(GC.listBattleReward);

		strOut = TestGame.Do("tap pageDefence SkipCardSelect", "tap PopupMsg ClickYes", "tap pageDefence NextDay", "wait 3", "screen");
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.Contains("cvTree1/listActionCardD10/txtActionName", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void DemonLordFallingInBattleEndsInTheGameOverScreen()
	{
		TestGame.EnterDefence();
		// 여러 날 싸워 지친 마왕, 막아설 몬스터는 배치되지 않음
		GC.current.fMWHP = 1;
		// Unplacing every monster leaves nothing between the heroes and the demon lord with 1 HP.
		foreach (CALMENO.PlayerMonsterData data in GC.current.dictMonster.Values)
			data.uBattleArea = 0;
		string strOut = TestGame.Do("tap ActionCard OnClick", "wait 3", "tap pageDefence ChageAttach");
		Time.timeScale = 4;
		strOut += TestGame.WaitFor(() => UIMgr.focused is PopupGameOver);
		strOut += TestGame.Do("screen");
		// HP stops at 0 rather than going negative.
		Assert.Equal(0f, (float)GC.current.fMWHP);
		Assert.True(pageDefence.obj.MWUnit.isDead);
		Assert.Contains("page: PopupGameOver", strOut);
		Assert.Contains("textMawangHP: 0/300", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void ARestAfterTheDemonLordLevelledUpHealsUpToHisNewMaxHP()
	{
		// 첫날은 전투, 이튿날은 던전. 마왕은 다음 레벨 바로 앞
		TestGame.EnterDefence(TaskKey.eGeneralBattle, TaskKey.eDungeon);
		PlayerMonsterData dataMW = GC.current.dataMW;
		// One exp short of the next level, so the first battle's exp levels him up.
		dataMW.nExp = GC.CalcNeedExpMonster(dataMW.nLevel, dataMW.byGrade) - 1;
		int nLevel = dataMW.nLevel;
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 3", "tap pageDefence ChageAttach");
		Time.timeScale = 4;
		strOut += TestGame.WaitFor(() => GC.eDungeonUIType == UIActionType.eBattleResult);
		// Speed goes back to normal before the menus are stepped through with timed waits.
		Time.timeScale = 1;
		strOut += TestGame.Do("wait 1", "tap pageDefence ViewBattleResult", "tap ScrollItemCard OnClick", "tap ScrollItemCard OnClick", "wait 1",
			"tap pageDefence SkipCardSelect", "tap PopupMsg ClickYes", "tap pageDefence NextDay", "wait 3");
		Assert.True(dataMW.nLevel > nLevel);
		float fMax = GC.statMW.fCalcHP;
		// HP is set 60 below the new maximum, so a full heal must reach fMax, which was read after
		// the level-up.
		GC.current.fMWHP = fMax - 60;

		strOut += TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "tap ActionCard#0 OnClick", "tap PopupMsg ClickYes", "wait 3", "screen");
		Assert.Contains("textMawangHP: " + fMax.ToString("N0") + "/" + fMax.ToString("N0"), strOut);
		Assert.Equal(fMax, (float)GC.current.fMWHP);
		Assert.DoesNotContain("Exception", strOut);
	}
}
