/*
 * Checks the room-building phase and how a room affects monster stats. Rooms are queued in
 * GC.listDungeonSetData and the page is switched straight to eDungeonSet. Tapping an area selects
 * it, and OnClickBuildArea then builds, upgrades or replaces the room depending on what the area
 * already holds. Both the blueprint in GC.current and the page's dictRoom are checked, since the
 * data and the built room objects are kept apart.
 */
using System.Linq;
using CALMENO;
using Xunit;

[Collection("Game")]
public class DungeonSetTests
{
	[Fact]
	public void WaitingRoomsAreBuiltUpgradedChangedAndSkippedOnTheMap()
	{
		TestGame.EnterDefence();
		// 카드로 얻은 방 넷이 기다림 (Area#0은 빈 칸 1, Area#4는 전투방 5)
		Assert.Equal(RoomKey.eNone, GC.GetPlayerAreaData(1).eRoomID);
		Assert.Equal(RoomKey.eBattle, GC.GetPlayerAreaData(5).eRoomID);
		// Two of each kind are queued: the second Arena upgrades the first, and a Rock replaces
		// the battle room.
		foreach (RoomKey eKey in new[] { RoomKey.eArena, RoomKey.eArena, RoomKey.eRock, RoomKey.eRock })
			GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(eKey, 0, 0));
		pageDefence.obj.SettingUI(UIActionType.eDungeonSet);

		string strOut = TestGame.Do("tap pageDefence CloseTutorial", "screen");
		Assert.Contains("itemLeftCard/txtName: Arena", strOut);
		Assert.Contains("goUIDungeonSet/textBuildSkip: Next", strOut);

		// Area#0 is area 1.
		strOut = TestGame.Do("tap Area#0 OnMouseUpAsButton", "screen");
		Assert.Contains("btnDungeonSet/txtDungeonSet: Build", strOut);
		Assert.Contains("itemDungeonSet/txtName: Arena", strOut);
		TestGame.Do("tap pageDefence OnClickBuildArea", "wait 0.1");
		Assert.Equal(RoomKey.eArena, GC.current.dictAreaBlueprint[1].eRoomID);
		Assert.False(GC.current.dictAreaBlueprint[1].bRoomUpgrade);
		Assert.Equal(RoomKey.eArena, pageDefence.obj.dictRoom[1].eRoom);

		// The same room kind on an area that already holds it becomes an upgrade, not a second
		// build.
		strOut = TestGame.Do("screen", "tap Area#0 OnMouseUpAsButton", "screen");
		Assert.Contains("btnDungeonUpg/txtDungeonUpg: Upgrade", strOut);
		Assert.DoesNotContain("txtDungeonSet: Build", strOut);
		TestGame.Do("tap pageDefence OnClickBuildArea", "wait 0.1");
		Assert.True(GC.current.dictAreaBlueprint[1].bRoomUpgrade);

		// Area#4 is battle room 5. A different room kind offers Change, which replaces the room.
		strOut = TestGame.Do("screen", "tap Area#4 OnMouseUpAsButton", "screen");
		Assert.Contains("itemDungeonChn/txtName: Falling Rocks", strOut);
		Assert.Contains("btnDungeonChn/txtDungeonChn: Change", strOut);
		TestGame.Do("tap pageDefence OnClickBuildArea", "wait 0.1");
		Assert.Equal(RoomKey.eRock, GC.current.dictAreaBlueprint[5].eRoomID);
		Assert.Equal(RoomKey.eRock, pageDefence.obj.dictRoom[5].eRoom);

		// Skipping drops the remaining Rock card: the queue empties and only the one placed Rock
		// stays in the blueprint.
		strOut = TestGame.Do("tap pageDefence SkipBuild", "screen");
		Assert.Contains("PopupMsg(Clone)/textMsg: Skip without building the room?", strOut);
		strOut = TestGame.Do("tap PopupMsg ClickYes", "wait 2", "screen");
		Assert.Empty(GC.listDungeonSetData);
		Assert.Single(GC.current.dictAreaBlueprint.Values, data => data.eRoomID == RoomKey.eRock);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.DoesNotContain("textBuildSkip", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void ALoungeRaisesEachMonstersAttackAndDefenceByItsValueOnce()
	{
		TestGame.EnterDefence();
		PlayerMonsterData dataMon = GC.current.dictMonster.Values.First(data => data != GC.current.dataMW);
		BattleStat statBefore = GC.GetBaseStat(dataMon, false);
		GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eLounge, 0, 0));
		pageDefence.obj.SettingUI(UIActionType.eDungeonSet);

		TestGame.Do("tap pageDefence CloseTutorial", "tap Area#0 OnMouseUpAsButton", "tap pageDefence OnClickBuildArea", "wait 0.1");
		PlayerAreaData dataLounge = GC.current.dictAreaBlueprint[1];
		Assert.Equal(RoomKey.eLounge, dataLounge.eRoomID);
		BattleStat statAfter = GC.GetBaseStat(dataMon, false);
		// The lounge adds fValue1 to attack and fValue2 to defence, and each is added only once.
		Assert.Equal(statBefore.fCalcAtk + dataLounge.fValue1, statAfter.fCalcAtk);
		Assert.Equal(statBefore.fCalcDef + dataLounge.fValue2, statAfter.fCalcDef);
	}
}
