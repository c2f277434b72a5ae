/*
 * Checks the dealer's compose and reward flows on the defence page. EnterDealer enters a fresh
 * dungeon whose first-day action cards are all dealers and opens one. Buy then buys a shelf item
 * by index, and each test drives the card-selection UI from there. BackToDealer ends the monster
 * placement some purchases lead into, so the next purchase starts from the dealer again.
 * Assertions compare game state read through GC with the text that the screen command returns.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using Xunit;

[Collection("Game")]
public class ComposeTests
{
	// 새 게임으로 던전에 들어가, 첫날의 행동 카드를 모두 상인으로 채우고 가운데 카드를 고름
	static void EnterDealer(int nGold)
	{
		TestGame.EnterDefence(TaskKey.eDealer);
		// Gold is set after entering, so each test's gold arithmetic starts from a known amount,
		// for example 100 - 20 = 80 in the compose test.
		GC.nGold = nGold;
		TestGame.Do("tap ActionCard#1 OnClick", "wait 3");
	}

	// 상인의 n번째 물건을 삼
	static string Buy(int nItem)
	{
		// The index is the position among the dealer's shelf items. The returned screen text is
		// what callers assert on.
		return TestGame.Do("tap ScrollItemActionStore#" + nItem + " OnClick", "tap pageDefence BuyStoreItem", "wait 1", "screen");
	}

	// 몬스터 배치를 마치고 상인에게 돌아감
	static string BackToDealer()
	{
		// ClickYes answers the confirmation that SaveMonsterBatch raises when monsters are left
		// unplaced.
		return TestGame.Do("tap pageDefence SaveMonsterBatch false", "tap PopupMsg ClickYes", "wait 3", "screen");
	}

	[Fact]
	public void RewardCardsHatchAMonsterAndGiveEquipmentToTheChosenWearer()
	{
		EnterDealer(100);
		Buy(1);
		string strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "screen");
		// Tapping a reward card only marks it in objSeleItem and shows goCardSelectSave.
		// OnSelectCard then commits it.
		Assert.True(pageDefence.obj.goCardSelectSave.activeSelf);
		PlayerMonsterData dataNew = (PlayerMonsterData)pageDefence.obj.objSeleItem;
		strOut = TestGame.Do("tap pageDefence OnSelectCard", "screen");
		// The run had four monsters, so hatching makes five. Assert.Same shows that the stored
		// entry is the selected object itself.
		Assert.Equal(5, GC.current.dictMonster.Count);
		Assert.Same(dataNew, GC.GetPlayerMonster(dataNew.uID));
		Assert.Contains("txtTopDesc: Choose a monster, then tap a battle room", strOut);
		Assert.Contains("rtTopBoard/CardItem(Clone)/txtName: " + BData.GetUnit(dataNew.sID).strName, strOut);
		BackToDealer();

		// 전투 보상처럼 장비 카드 셋
		GC.listCardSelector.Add("eEquipment,3");
		pageDefence.obj.SettingUI(UIActionType.eCardSelector);
		strOut = TestGame.Do("wait 1", "screen");
		Assert.Contains("glgCardSelect/CardItem(Clone)/textType: Equipment", strOut);
		strOut = TestGame.Do("tap ScrollItemCard#1 OnClick", "tap pageDefence OnSelectCard", "wait 1", "screen");
		// dataTempEquipment holds the chosen equipment until a wearer is picked. The wearer list
		// that follows starts with the demon lord.
		PlayerEquipmentData dataEquip = GC.dataTempEquipment;
		Assert.Contains("txtTopDesc: Choose who gets the equipment", strOut);
		Assert.Contains("itemMWComposeCard/txtName: " + BData.GetEquipment(dataEquip.sID).strName, strOut);
		Assert.Contains("listMWComposeMon0/txtName: Lilith", strOut);

		strOut = TestGame.Do("tap ScrollItemCard#2 OnClick", "screen");
		// In this step objSeleItem holds the wearer's uID as a long rather than a data object.
		PlayerMonsterData dataWearer = GC.GetPlayerMonster((long)pageDefence.obj.objSeleItem);
		// Attack is read before equipping, so the later assert can require exactly the equipment's
		// nAttack on top. For example, 20 plus an nAttack of 5 must read 25.
		int nAtk = (int)GC.GetBaseStat(dataWearer, false).fCalcAtk;
		strOut = TestGame.Do("tap pageDefence OnSelectCard", "wait 3", "screen");
		Assert.Same(dataEquip, dataWearer.listNewEquipment[0]);
		Assert.Equal(nAtk + BData.GetEquipment(dataEquip.sID).nAttack, (int)GC.GetBaseStat(dataWearer, false).fCalcAtk);
		Assert.Contains("txtTopDesc: Dealer: pick what you want", strOut);
		Assert.DoesNotContain("Exception", strOut);

		// 배치된 몬스터가 스킬 달린 장비를 입음: 던전을 다시 세워 같은 유닛을 또 써도 장비의 스킬은 한 번만
		PlayerMonsterData dataPlaced = GC.current.dictMonster.Values.First(data => data.uBattleArea == 5);
		dataEquip.listSkill.Add(SkillKey.eVanguard);
		GC.AddMonsterEquipment(dataPlaced, dataEquip);
		pageDefence.obj.RefreshDungeon();
		pageDefence.obj.RefreshDungeon();
		// Only active pooled units are searched, because the pool can keep inactive units from
		// earlier rebuilds.
		Unit unitPlaced = pageDefence.obj.listMonsterPool.Find(unit => unit.gameObject.activeSelf && unit.uMonsterID == dataPlaced.uID);
		Assert.Equal(dataPlaced.listSkill.Count + dataEquip.listSkill.Count, unitPlaced.listSkill.Count);
	}

	[Fact]
	public void MonsterComposeTurnsTwoMonstersIntoOneWithoutTheChoiceMode()
	{
		EnterDealer(100);
		string strOut = Buy(2);
		// (0/2) counts the chosen materials out of two.
		Assert.Contains("txtTopDesc: Choose monsters to compose (0/2)", strOut);
		Assert.Contains("txtMonsterComposeList: By HP", strOut);
		// Sorting toggles from HP to ATK. Sorted by attack, a Goblin heads the list.
		strOut = TestGame.Do("tap pageDefence SortMonsterComposeList", "screen");
		Assert.Contains("txtMonsterComposeList: By ATK", strOut);
		Assert.Contains("listMonsterComposeTargetLists0/txtName: Goblin", strOut);

		// 고른 몬스터는 목록에서 빠져 첫째 칸으로
		strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "tap ScrollItemCard#2 OnClick", "screen");
		Assert.Contains("txtTopDesc: Choose monsters to compose (2/2)", strOut);
		Assert.Contains("monsterComposeSecond/txtName: ", strOut);
		// A copy is taken so the checks below use the materials chosen now, whatever the page
		// later does with listComposeMon.
		List<long> listMaterial = new List<long>(pageDefence.obj.listComposeMon);
		// 두 재료 카드가 모여 합성된 몬스터로 바뀜
		strOut = TestGame.Do("tap pageDefence OnSelectCard", "wait 1.5", "screen");
		Assert.False(pageDefence.obj.goUIChoiceMonCompose.activeSelf);
		// Four monsters minus two materials plus one result gives three.
		Assert.Equal(3, GC.current.dictMonster.Count);
		Assert.Null(GC.GetPlayerMonster(listMaterial[0]));
		Assert.Null(GC.GetPlayerMonster(listMaterial[1]));
		// The result is looked up by the value stored under eMonsterUID, which the test treats as
		// the newest monster's uID.
		PlayerMonsterData dataNew = GC.GetPlayerMonster(GC.GetLong(ValueKey.eMonsterUID));
		Assert.True(dataNew.byGrade >= 1);
		Assert.Equal(1, GC.GetLong(ValueKey.eMonsterCompose));
		Assert.Contains("rtTopBoard/CardItem(Clone)/txtName: " + BData.GetUnit(dataNew.sID).strName, strOut);
		// 100 gold minus 20 for this dealer item leaves 80.
		Assert.Equal(80, GC.nGold);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void TheChoiceModeOfTheRebirthStoreLetsThePlayerPickTheComposeResult()
	{
		EnterDealer(100);
		// The choice mode must be unlocked inside a bought pack. Without it, the compose resolves
		// directly, as the previous test shows.
		GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1);
		GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eChoiceComposeMode);
		Buy(2);
		string strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "tap ScrollItemCard#2 OnClick", "tap pageDefence OnSelectCard", "screen");
		Assert.Contains("txtTopDesc: Choose one composition result", strOut);
		Assert.Contains("listChoiceMonCom0(Clone)/txtName: Composed Monster", strOut);
		// Cancelling keeps both materials: there are still four monsters and the counter is back
		// at 0/2.
		strOut = TestGame.Do("tap pageDefence CancleMonComposeChoice", "screen");
		Assert.Contains("txtTopDesc: Choose monsters to compose (0/2)", strOut);
		Assert.Equal(4, GC.current.dictMonster.Count);

		strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "tap ScrollItemCard#2 OnClick", "tap pageDefence OnSelectCard", "tap ScrollItemCard#0 OnClick", "screen");
		Assert.Contains("btnChoiceConfirm/textChoiceConfirm: Select", strOut);
		// Result 0 was picked, so the new monster must keep this material's sID and end up above
		// its level.
		PlayerMonsterData dataFirst = GC.GetPlayerMonster(pageDefence.obj.listChoiceMaterial[0]);
		strOut = TestGame.Do("tap pageDefence OnChoiceMonCompose", "wait 1.5", "screen");
		Assert.Equal(3, GC.current.dictMonster.Count);
		PlayerMonsterData dataNew = GC.GetPlayerMonster(GC.GetLong(ValueKey.eMonsterUID));
		Assert.Equal(dataFirst.sID, dataNew.sID);
		Assert.True(dataNew.nLevel > dataFirst.nLevel);
		Assert.Contains("rtTopBoard/CardItem(Clone)/txtName: " + BData.GetUnit(dataNew.sID).strName, strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void TheDemonLordAbsorbsTwoMonstersOneAfterAnother()
	{
		EnterDealer(100);
		string strOut = Buy(3);
		// Item 3 composes a monster into the demon lord, who is shown as the target card.
		Assert.Contains("itemMWComposeCard/txtName: Lilith", strOut);
		strOut = TestGame.Do("tap pageDefence SortCompareMonster false", "screen");
		Assert.Contains("goUIMWCompose/BtCompareSortText: By ATK", strOut);

		for (int i = 0; i < 2; i++)
		{
			// Each absorb leads back through placement to the dealer, so the second round has to
			// buy again.
			if (i > 0)
				Buy(3);
			int nLevel = GC.current.dataMW.nLevel;
			int nMaxHP = (int)GC.statMW.fCalcHP;
			strOut = TestGame.Do("tap ScrollItemCard#" + (i + 1) + " OnClick", "screen");
			Assert.Contains("goMWComposeConfirm/textMWComposeConfirm: Select", strOut);
			long uMon = pageDefence.obj.listComposeMon[0];
			strOut = TestGame.Do("tap pageDefence OnSelectCard", "wait 3", "screen");
			Assert.Null(GC.GetPlayerMonster(uMon));
			Assert.True(GC.current.dataMW.nLevel > nLevel);
			Assert.True(GC.statMW.fCalcHP > nMaxHP);
			// Current HP stays at 300 while the maximum grows, so absorbing raises the cap without
			// healing.
			Assert.Contains("textMawangHP: 300/" + GC.statMW.fCalcHP.ToString("N0"), strOut);
			BackToDealer();
		}
		// Four monsters minus the two absorbed leaves two.
		Assert.Equal(2, GC.current.dictMonster.Count);
		// Two buys of item 3 took 90 of the 100 gold, so each cost 45.
		Assert.Equal(10, GC.nGold);
		Assert.DoesNotContain("Exception", strOut);
	}
}
