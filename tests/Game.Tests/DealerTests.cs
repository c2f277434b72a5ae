using CALMENO;
using Xunit;

[Collection("Game")]
public class DealerTests
{
	// 새 게임으로 던전에 들어가, 첫날의 행동 카드를 모두 그 일로 채우고 가운데 카드를 고름
	static string EnterTask(TaskKey eTask, int nGold)
	{
		TestGame.EnterDefence(eTask);
		GC.nGold = nGold;
		return TestGame.Do("tap ActionCard#1 OnClick", "wait 3", "screen");
	}

	[Fact]
	public void TheDealerSellsABuildPackAndAnEggForTheirPricesAndEscapeLeaves()
	{
		string strOut = EnterTask(TaskKey.eDealer, 100);
		Assert.Contains("txtTopDesc: Dealer: pick what you want", strOut);
		// The Build Pack costs 30 now and 40 after one buy, so 100 gold becomes 70.
		Assert.Contains("listStoreCard0/txtPrice: 30G", strOut);
		Assert.Contains("listStoreCard0/itemCard/txtName: Build Pack", strOut);
		Assert.Contains("listStoreCard0(Clone)/itemCard/txtName: Monster Egg", strOut);

		// 건설 팩: 방 카드 셋, 고르지 않고 넘기면 상인에게 돌아옴
		strOut = TestGame.Do("tap ScrollItemActionStore#0 OnClick", "tap pageDefence BuyStoreItem", "wait 1", "screen");
		Assert.Equal(70, GC.nGold);
		Assert.Contains("textGoldText: 70", strOut);
		Assert.Contains("txtTopDesc: Choose a room to build", strOut);
		Assert.Contains("glgCardSelect/CardItem(Clone)/textType: ", strOut);
		strOut = TestGame.Do("tap pageDefence SkipCardSelect", "screen");
		Assert.Contains("textMsg: Skip without choosing a reward?", strOut);
		strOut = TestGame.Do("tap PopupMsg ClickYes", "wait 3", "screen");
		Assert.Contains("listStoreCard0/txtPrice: 40G", strOut);

		// 알: 몬스터 카드 셋
		strOut = TestGame.Do("tap ScrollItemActionStore#1 OnClick", "tap pageDefence BuyStoreItem", "wait 1", "screen");
		// The egg costs 20, taking 70 to 50. The buy is counted at once, before its reward is
		// chosen or skipped.
		Assert.Equal(50, GC.nGold);
		Assert.Contains("textGoldText: 50", strOut);
		Assert.Contains("txtTopDesc: Choose a monster to raise", strOut);
		Assert.Equal(1, GC.GetInt(ValueKey.eStoreBuyEgg));

		// Skipping the egg's reward returns to the dealer, and Escape then leaves for the tree.
		strOut = TestGame.Do("tap pageDefence SkipCardSelect", "tap PopupMsg ClickYes", "wait 3", "key Escape", "wait 3", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void TheDealerRefusesABuyWithTooLittleGold()
	{
		EnterTask(TaskKey.eDealer, 35);
		// 35 gold is below the Empower Demon Lord price. The button stays disabled, no gold is
		// spent, nothing is counted and the compose screen never opens.
		string strOut = TestGame.Do("tap ScrollItemActionStore#3 OnClick", "tap pageDefence BuyStoreItem", "wait 1", "screen");
		Assert.Contains("itemCard/txtName: Empower Demon Lord", strOut);
		Assert.False(pageDefence.obj.btnActionStoreSelect.interactable);
		Assert.Equal(35, GC.nGold);
		Assert.Equal(0, GC.GetInt(ValueKey.eStoreBuyMWCompose));
		Assert.Contains("textGoldText: 35", strOut);
		Assert.Contains("txtTopDesc: Dealer: pick what you want", strOut);
		Assert.DoesNotContain("goUIMWCompose", strOut);
	}

	[Fact]
	public void TheAstrologerChangesAMonstersSkillForGoldAndAsksBeforeLeavingWithoutAChange()
	{
		string strOut = EnterTask(TaskKey.eAstrologer, 100);
		Assert.Contains("txtTopDesc: Choose a monster whose skills to change", strOut);
		// 처음 몬스터는 기본 스킬이 없으니, 레벨업으로 배운 것처럼 하나씩
		foreach (PlayerMonsterData data in GC.current.dictMonster.Values)
			data.listSkill.Add(SkillKey.eShank);

		// Leaving without a change asks first, and No stays with the astrologer.
		strOut = TestGame.Do("tap pageDefence NextScene", "screen");
		Assert.Contains("textMsg: Skip without changing skills?", strOut);
		TestGame.Do("tap PopupMsg ClickNo");

		strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "tap pageDefence OnSelectCard", "tap ScrollItemSkill#0 OnClick", "screen");
		Assert.Contains("listSkillCngItem0/textName: Shank", strOut);
		// A change costs 15, so 100 becomes 85.
		Assert.Contains("textChangeUnitSkillPrice: 15", strOut);
		Assert.Contains("goSkillCng/textSkillCng: Change", strOut);
		PlayerMonsterData dataMon = pageDefence.obj.dataSkillCngMon;

		// 새 스킬은 배울 수 있는 스킬 가운데 무작위
		UnityEngine.Random.InitState(2);
		strOut = TestGame.Do("tap pageDefence OnChangeSkill", "wait 3", "screen");
		Assert.Equal(85, GC.nGold);
		// The new skill replaces Shank rather than adding to it.
		Assert.Single(dataMon.listSkill);
		Assert.NotEqual(SkillKey.eShank, dataMon.listSkill[0]);
		Assert.Contains(dataMon.listSkill[0], BData.listLearnableSkill);
		Assert.Contains("listSkillCngItem0/textName: " + BData.GetSkill(dataMon.listSkill[0]).strName, strOut);
		Assert.Contains("textGoldText: 85", strOut);

		// After a change, leaving asks nothing.
		strOut = TestGame.Do("tap pageDefence CancelChangeUnitSkill", "tap pageDefence NextScene", "wait 3", "screen");
		Assert.DoesNotContain("textMsg", strOut);
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}
}
