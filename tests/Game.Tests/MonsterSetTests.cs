/*
 * Checks monster placement. An Arena is created in the empty area 1 and two unplaced monsters are
 * added. Areas and units are then tapped to place and remove monsters, the auto-placer fills in
 * the rest, and the batch is saved. CountIn counts monsters by uBattleArea, where 0 means
 * unplaced.
 */
using System.Linq;
using CALMENO;
using Xunit;

[Collection("Game")]
public class MonsterSetTests
{
	static int CountIn(long uArea)
	{
		return GC.current.dictMonster.Values.Count(data => data.uBattleArea == uArea);
	}

	[Fact]
	public void MonstersArePlacedRemovedAutoPlacedAndKeptWithinEachRoomsCapacity()
	{
		TestGame.EnterDefence();
		// 전투방(5)에 셋이 차 있고, 빈 칸 1에 투기장, 미배치 몬스터 셋
		GC.CreateNewPlayerRoom(1, GC.GetNewPlayerRoom(RoomKey.eArena, 0, 0));
		GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(101), false);
		GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(104), false);
		pageDefence.obj.RefreshDungeon();
		pageDefence.obj.SettingUI(UIActionType.eMonsterSet);
		Assert.Equal(3, CountIn(5));
		// One monster was already unplaced, and the two new ones make three.
		Assert.Equal(3, CountIn(0));

		string strOut = TestGame.Do("wait 0.1", "tap pageDefence CloseTutorial", "tap pageDefence RefreshBatchMonsterListSort false", "screen");
		Assert.Contains("goUIMonsterSet/textBatchSave: Next", strOut);
		Assert.Contains("btTextMonsterBatchSort: By ATK", strOut);
		Assert.Contains("itemLeftCard/txtName: ", strOut);

		// 가득 찬 방은 하나 더 받지 않음
		strOut = TestGame.Do("tap Area#4 OnMouseUpAsButton", "screen");
		Assert.Contains("PopupMsg(Clone)/textMsg: This room is full", strOut);
		Assert.Equal(3, CountIn(0));

		// 배치된 몬스터를 누르면 빠짐, 그리고 두 방에 하나씩
		TestGame.Do("tap PopupMsg ClickYes", "wait 0.1", "tap Unit#1 OnMouseUpAsButton");
		Assert.Equal(2, CountIn(5));
		Assert.Equal(4, CountIn(0));
		// Selecting a list item and then an area places that monster. Area 5 is back to its full
		// three.
		TestGame.Do("tap ScrollItemPlayerMonster#0 SetBattleDisposition", "tap Area#0 OnMouseUpAsButton",
			"tap ScrollItemPlayerMonster#1 SetBattleDisposition", "tap Area#4 OnMouseUpAsButton");
		Assert.Equal(1, CountIn(1));
		Assert.Equal(3, CountIn(5));

		strOut = TestGame.Do("tap pageDefence SaveMonsterBatch false", "screen");
		Assert.Contains("PopupMsg(Clone)/textMsg: Some monsters are not placed. Finish anyway?", strOut);
		// Refusing the warning keeps placement open, and the auto-placer then puts all three
		// unplaced monsters in the Arena.
		TestGame.Do("tap PopupMsg ClickNo", "wait 0.1", "tap pageDefence OnClickAutoBatch");
		Assert.Equal(3, CountIn(1));
		Assert.Equal(0, CountIn(0));

		TestGame.Do("tap pageDefence SaveMonsterBatch false", "wait 2");
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.Equal(3, CountIn(1));
		Assert.Equal(3, CountIn(5));
		// After saving, the built rooms' nMonsterCntInRoom agrees with the data counts.
		Assert.Equal(3, pageDefence.obj.dictRoom[1].nMonsterCntInRoom);
		Assert.Equal(3, pageDefence.obj.dictRoom[5].nMonsterCntInRoom);
	}
}
