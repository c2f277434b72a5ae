/*
 * Starts new runs from the title. The first test reads each demon lord's stats and power, finds
 * difficulty 1 locked until GC.nClearDiff marks a clear, and checks the run that follows. The
 * second test ends a run, buys one monster slot and one room slot, and restarts with Boot(false)
 * so that state is kept. It then shows that only one of each can be carried over, and that carried
 * rooms wait for building before carried monsters wait for placement.
 */
using System.IO;
using System.Text.RegularExpressions;
using CALMENO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class NewGameTests
{
	[Fact]
	public void EachDemonLordStartsAtAnOpenDifficultyAndEntersTheDungeon()
	{
		TestGame.Boot();
		string strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "screen");
		Assert.Contains("txtMWName: Lilith", strOut);
		Assert.Contains("txtMWRebirthLv: <color=white>Growth Lv 1</color> (0 %)", strOut);
		Assert.Contains("textMWStat: 300\\n20\\n5", strOut);
		Assert.Contains("textMWPowerDesc: <color='orange'>Power : Whip</color>", strOut);
		// Ten RebirthText entries are listed on the selection screen.
		Assert.Equal(10, Regex.Matches(strOut, "/RebirthText: ").Count);

		// Choosing the second demon lord and the second power switches the preview to Elizabeth
		// with Bat Swarm.
		strOut = TestGame.Do("tap pageTitle SelectMW ScrollItemMawang#1", "tap pageTitle SelectMWPower ScrollItemPower#1", "screen");
		Assert.Contains("txtMWName: Elizabeth", strOut);
		Assert.Contains("textMWStat: 260\\n24\\n4", strOut);
		Assert.Contains("textMWPowerDesc: <color='orange'>Power : Bat Swarm</color>", strOut);

		// 승계 칸을 사지 않았으니 난이도로 바로, 깬 난이도가 없어 1은 잠김
		strOut = TestGame.Do("tap pageTitle InitSuccession", "screen");
		Assert.Contains("goDiffSelect/textDiffTitle: Normal", strOut);
		Assert.True(pageTitle.obj.goDiffSelectLock.activeSelf);
		Assert.False(pageTitle.obj.btnDiffSelectRight.interactable);
		strOut = TestGame.Do("tap pageTitle WarnDiffLock", "screen", "tap PopupMsg Close");
		Assert.Contains("textMsg: Survive 100 days on the previous difficulty to unlock", strOut);

		strOut = TestGame.Do("tap pageTitle OnNewGame", "wait 2", "screen");
		Assert.Contains("page: pageDefence", strOut);
		Assert.Contains("textMawangName: Elizabeth", strOut);
		Assert.Contains("textMawangHP: 260/260", strOut);
		Assert.Contains("textGoldText: 100", strOut);
		Assert.Contains("textDay: D+0", strOut);
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: Battle", strOut);
		// eMWTest2 matches the second demon lord chosen above.
		Assert.Equal(MawangKey.eMWTest2, GC.current.eMawang);
		Assert.Equal(0, GC.nDifficult);
		Assert.Equal(4, GC.current.dictMonster.Count);
		Assert.Contains(GC.current.dictAreaBlueprint.Values, area => area.eRoomID == RoomKey.eBattle);
		Assert.Contains(GC.current.dictAreaBlueprint.Values, area => area.eRoomID == RoomKey.eDarkRoad);
		// Starting a run with this demon lord writes its achievement to the report file under
		// persistentDataPath.
		Assert.Contains("ACHIEVEMENT_ID_MAWANG_2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayGamesReports.txt")));

		// 난이도 0을 깬 저장에서는 1이 열림
		TestGame.Boot();
		// This is set after Boot and before the difficulty screen opens, so one cleared difficulty
		// unlocks difficulty 1.
		GC.nClearDiff = 1;
		strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle InitSuccession", "tap pageTitle ChangeDiff 1", "screen");
		Assert.Contains("textDiffTitle: Hardship", strOut);
		Assert.Contains("textDiffNum: 1", strOut);
		strOut = TestGame.Do("tap pageTitle OnNewGame", "wait 2", "screen");
		Assert.Contains("textMawangName: Lilith", strOut);
		Assert.Contains("textMawangHP: 300/300", strOut);
		Assert.Equal(MawangKey.eMWTest, GC.current.eMawang);
		Assert.Equal(1, GC.nDifficult);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void MonstersAndRoomsAreCarriedOnlyUpToTheBoughtSlots()
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle InitSuccession", "tap pageTitle OnNewGame", "wait 2");
		// 그 판이 끝났고, 마석 상점에서 몬스터와 방 승계 칸을 하나씩 샀음
		GC.current.bActive = false;
		GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1);
		GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eSuccessionMon);
		GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eSuccessionRoom);

		TestGame.Boot(false);
		string strOut = TestGame.Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle InitSuccession", "screen");
		// All four monsters from the ended run are offered.
		Assert.Equal(4, Regex.Matches(strOut, "goMonSucc/listMonsterSucc0[^/]*/itemCard/txtName: ").Count);
		// Picking #3 fills the single slot, so picking #0 afterwards is refused with a message.
		strOut = TestGame.Do("tap pageTitle SelectSuccMon ScrollItemSuccPlayerMon#3", "tap pageTitle SelectSuccMon ScrollItemSuccPlayerMon#0", "screen",
			"tap PopupMsg Close", "tap pageTitle InitRoomSuccession", "screen", "tap pageTitle SelectSuccRoom ScrollItemSuccPlayerRoom#0");
		Assert.Contains("textMsg: No more monster succession slots", strOut);
		Assert.Contains("goRoomSucc/listRoomSucc0/itemCard/txtName: Battle Room", strOut);
		// 전투방을 고르면 남은 방이 없음: 마왕의 길은 이어받을 방이 아니라 빈 칸으로도 남지 않음
		Assert.DoesNotContain(pageTitle.obj.listRoomSucc, item => item.gameObject.activeSelf);

		strOut = TestGame.Do("tap pageTitle OnDiffSelect", "tap pageTitle OnNewGame", "wait 2", "screen");
		Assert.Contains("PopupSuccession(Clone)/goMon/textMonTitle: Monster Succession", strOut);
		Assert.Contains("PopupSuccession(Clone)/goRoom/textRoomTitle: Room Succession", strOut);
		// Four new monsters plus the one carried over gives five.
		Assert.Equal(5, GC.current.dictMonster.Count);
		Assert.Single(GC.current.listSuccMonster);
		Assert.Equal(RoomKey.eBattle, Assert.Single(GC.current.listSuccRoom).eRoomID);

		// 이어받은 방은 건설을, 몬스터는 그다음 배치를 기다림
		PlayerMonsterData dataSucc = GC.current.listSuccMonster[0];
		strOut = TestGame.Do("tap PopupSuccessionMsg OnClick", "wait 1", "screen");
		// Carried rooms are handled first in eDungeonSet. Skipping the build moves on to
		// eMonsterSet.
		Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
		Assert.Contains("itemLeftCard/txtName: Battle Room", strOut);
		strOut = TestGame.Do("tap pageDefence SkipBuild", "tap PopupMsg ClickYes", "wait 1", "screen");
		Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
		// The carried monster object itself sits in dictMonster and waits in the unplaced list.
		Assert.Same(dataSucc, GC.current.dictMonster[dataSucc.uID]);
		Assert.Contains(pageDefence.obj.listUnLocationMonstersAddBattleStat, m => m.data == dataSucc);
		Assert.DoesNotContain("Exception", strOut);
	}
}
