/*
 * Drives the defence page through taps, waits and screen dumps to check the action cards of the
 * dungeon tree: resting, room and monster upgrades, events, treasure and the start option after a
 * boss run. Each test first sets up its own run through TestGame, then asserts on text in the
 * dumped screen and on GC state. The Game collection keeps these tests from running in parallel
 * with the other tests in that collection, since they share the static GC state.
 */
using System.Linq;
using CALMENO;
using Xunit;

[Collection("Game")]
public class ActionCardTests
{
	[Fact]
	public void RestHealsThirtyPercentAndTheSavedRunGoesOnFromTheTree()
	{
		TestGame.EnterDefence(TaskKey.eDungeon);
		// Start at 100 HP so the heal shows: 30 % of the 300 maximum is 90, which gives the
		// 190/300 checked below.
		GC.current.fMWHP = 100;
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "screen");
		Assert.Contains("textDay: D+1", strOut);
		Assert.Contains("glgCardSelect/ActionCardItem(Clone)/txtActionName: Rest", strOut);
		Assert.Contains("glgCardSelect/ActionCardItem(Clone)/txtActionName: Upgrade Room", strOut);
		Assert.Contains("glgCardSelect/ActionCardItem(Clone)/txtActionName: Upgrade Monster", strOut);
		Assert.DoesNotContain("textCardSkip", strOut);
		// Taking the first card moves the run onto row 0 of the tree.
		Assert.Equal(0, GC.nNowTaskTreeY);

		strOut = TestGame.Do("tap ActionCard#0 OnClick", "screen");
		Assert.Contains("textMsg: Resting restores <color='#00ff00'>90</color> HP to the Demon Lord. Rest?", strOut);
		strOut = TestGame.Do("tap PopupMsg ClickYes", "wait 3", "screen");
		Assert.Contains("textMawangHP: 190/300", strOut);
		// After resting, the screen goes back to the action card tree.
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.DoesNotContain("Exception", strOut);

		// After booting again, the healed HP and the day count must come back as they were saved.
		TestGame.Boot(false);
		Assert.Equal(190f, (float)GC.current.fMWHP);
		Assert.Equal(1, GC.nDay);
	}

	[Fact]
	public void RoomUpgradeListsTheRoomsGoesBackAndUpgradesThePickedOne()
	{
		TestGame.EnterDefence(TaskKey.eDungeon);
		// ActionCard#1 here is the room upgrade, as the prompt checked next shows.
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "tap ActionCard#1 OnClick", "screen");
		Assert.Contains("txtTopDesc: Choose a room to upgrade", strOut);
		Assert.Contains("listPlayerCardItem0/txtName: Battle Room", strOut);
		// Going back must restore the card row and drop the room list.
		strOut = TestGame.Do("tap pageDefence ReturnToDungeonCardSelector", "wait 1", "screen");
		Assert.Contains("txtActionName: Upgrade Room", strOut);
		Assert.DoesNotContain("listPlayerCardItem0", strOut);

		strOut = TestGame.Do("tap ActionCard#1 OnClick", "tap ScrollItemCard#0 OnClick", "tap pageDefence OnSelectCard", "wait 1", "screen");
		Assert.Contains("rtTopBoard/CardItem(Clone)/txtName: Battle Room+", strOut);
		strOut = TestGame.Do("wait 3", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		// Some battle room must carry the upgrade flag; which one is not checked.
		Assert.Contains(GC.current.dictAreaBlueprint.Values, area => area.eRoomID == RoomKey.eBattle && area.bRoomUpgrade);
		Assert.Equal(1, GC.nDay);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void MonsterUpgradeStrengthensThePickedMonster()
	{
		TestGame.EnterDefence(TaskKey.eDungeon);
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "tap ActionCard#2 OnClick", "screen");
		Assert.Contains("txtTopDesc: Choose a monster to upgrade", strOut);
		Assert.Contains("listPlayerCardItem0/textMonDescR: 60\\n10\\n2", strOut);
		PlayerMonsterData data = pageDefence.obj.listPlayerCardItem[0].dataPlayerMonster;

		strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "tap pageDefence OnSelectCard", "wait 1", "screen");
		Assert.Contains("rtTopBoard/CardItem(Clone)/txtName: Goblin+", strOut);
		// The upgrade raises the first two shown values by a fifth, 60 to 72 and 10 to 12, and
		// leaves the third at 2.
		Assert.Contains("rtTopBoard/CardItem(Clone)/textMonDescR: <color='#00ff00'>72\\n12\\n2</color>", strOut);
		strOut = TestGame.Do("wait 3", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		Assert.True(GC.GetPlayerMonster(data.uID).bUpgrade);
		// Exactly one monster in the run is upgraded, the one that was picked.
		Assert.Single(GC.current.dictMonster.Values, mon => mon.bUpgrade);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void EventChoicesChangeGoldAndMonstersOverTwoDays()
	{
		TestGame.EnterDefence(TaskKey.eEvent, TaskKey.eEvent);
		// 날이 바뀔 때 다시 뿌리는 판의 씨앗: 첫날은 보물 상자(열면 금화), 이튿날은 떠돌이 몬스터, 전투로 바뀌지 않음
		GC.SetInt(ValueKey.eRandomKey, 1002);
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "screen");
		Assert.Contains("txtEventDesc: You find an old chest in a corner of the dungeon.", strOut);
		Assert.Contains("listEventItem0/txtDesc: <size='24'><Open it></size>", strOut);
		Assert.Contains("txtDesc: <size='24'><Leave></size>", strOut);
		strOut = TestGame.Do("tap EventDistItem#0 OnSelect", "wait 3", "screen");
		Assert.Contains("textGoldText: 140", strOut);
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: Event", strOut);
		Assert.Equal(140, GC.nGold);

		strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "screen");
		Assert.Contains("txtEventDesc: A wandering monster comes looking for work.", strOut);
		strOut = TestGame.Do("tap EventDistItem#0 OnSelect", "wait 1", "screen");
		// Taking the wandering monster lowers gold by 20, from 140 to 120.
		Assert.Contains("textGoldText: 120", strOut);
		Assert.Contains("rtTopBoard/CardItem(Clone)/textType: Monster", strOut);
		strOut = TestGame.Do("wait 3", "screen");
		Assert.Contains("textDay: D+2", strOut);
		Assert.Equal(120, GC.nGold);
		Assert.Equal(5, GC.current.dictMonster.Count);
		// Both days' events are recorded in the order they happened.
		Assert.Equal(new[] { EventKey.eTreasureChest, EventKey.eWanderingMonster }, GC.current.listEvent);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void RandomEventCommandsThatAskForMoreThanThereIsStopAtWhatThereIs()
	{
		TestGame.EnterDefence();
		// Counted before the events so the number of new traps can be compared afterward.
		int nEmpty = GC.current.dictAreaBlueprint.Values.Count(area => area.eRoomID == RoomKey.eNone);
		Assert.Equal(4, GC.current.dictMonster.Count);

		// 빈 칸보다 많은 함정, 가진 것보다 많은 몬스터 파괴, 몬스터가 없을 때의 변신
		pageDefence.obj.CalcActionEvent(new[] { "eRandomGainTrap," + (nEmpty + 2), "eDestroyRandMonster,5", "eChangeRandMonster,1" });
		// Asking for two more traps than there are empty slots fills every empty slot and places
		// no more, so the trap count equals nEmpty.
		Assert.Equal(0, GC.current.dictAreaBlueprint.Values.Count(area => area.eRoomID == RoomKey.eNone));
		Assert.Equal(nEmpty, GC.current.dictAreaBlueprint.Values.Count(area => area.eRoomID != RoomKey.eNone && BData.GetRoom(area.eRoomID).eRoomType == RoomType.eTrap));
		// Destroying five monsters when four exist removes all of them, and changing a monster
		// when none are left must not throw.
		Assert.Empty(GC.current.dictMonster);
	}

	[Fact]
	public void TreasureGivesThePickedRelicAndShowsIt()
	{
		TestGame.EnterDefence(TaskKey.eTreasure);
		string strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "screen");
		// The treasure offers three relic cards; the first one is the relic picked below.
		Assert.Equal(3, pageDefence.obj.listCardSelectItem.Count);
		RelicKey eKey = pageDefence.obj.listCardSelectItem[0].GetComponent<ScrollItemCard>().eRelicKey;
		string strName = BData.GetRelic(eKey).strName;
		Assert.Contains("glgCardSelect/CardItem(Clone)/txtName: " + strName, strOut);
		// The Select label appears only once a card has been picked.
		Assert.DoesNotContain("textCardSelect", strOut);

		strOut = TestGame.Do("tap ScrollItemCard#0 OnClick", "screen");
		Assert.Contains("goCardSelectSave/textCardSelect: Select", strOut);
		strOut = TestGame.Do("tap pageDefence OnSelectCard", "wait 1", "screen");
		Assert.Contains("itemGetRelic/textName: " + strName, strOut);
		Assert.Contains("txtRelicCnt: 1", strOut);
		strOut = TestGame.Do("wait 3", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: ", strOut);
		// Exactly one relic is owned afterwards, and it is the picked one.
		Assert.True(GC.CheckRelic(eKey));
		Assert.Single(GC.current.dictRelic);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void AfterABossBattleTheNewRunStartsWithAChosenStartOption()
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle InitSuccession");
		// 지난 판이 우두머리 전투까지 갔음
		GC.current.bBossKill = true;
		string strOut = TestGame.Do("tap pageTitle OnNewGame", "wait 4", "screen");
		Assert.Contains("txtEventDesc: Choose one before you set out", strOut);
		Assert.Contains("txtDesc: \\n\\nGold +<color=yellow>50</color>", strOut);
		Assert.Contains("txtDesc: \\n\\nDemon Lord max HP +<color=green>20</color>", strOut);
		Assert.Contains("txtDesc: \\n\\nA random relic", strOut);
		// The gold option is found by its text rather than by its position.
		int nGoldItem = pageDefence.obj.listEventItem.FindIndex(item => item.txtDesc.text.Contains("Gold"));

		strOut = TestGame.Do("tap EventDistItem#" + nGoldItem + " OnSelect", "screen");
		Assert.Contains("txtEventDesc: You are ready", strOut);
		// Choosing the gold option adds 50, so the run shows 150.
		Assert.Contains("textGoldText: 150", strOut);
		strOut = TestGame.Do("tap EventDistItem#0 OnSelect", "wait 4", "screen");
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: Battle", strOut);
		Assert.Contains("textDay: D+0", strOut);
		Assert.Equal(150, GC.nGold);
		// Starting the new run clears the boss flag.
		Assert.False(GC.current.bBossKill);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.DoesNotContain("Exception", strOut);
	}
}
