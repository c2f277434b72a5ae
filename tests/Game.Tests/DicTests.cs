/*
 * Opens the title's dictionary popup after marking one unit, hero, relic, room and equipment as
 * met in the run's log lists, then walks through each tab. Index turns a predicate into a position
 * among the active DicItems, which is what tap DicItem#n addresses. Count gives how many entries
 * the current tab shows.
 */
using Xunit;

[Collection("Game")]
public class DicTests
{
	// 켜진 도감 항목 가운데 조건에 맞는 것의 tap 번호
	static int Index(System.Predicate<DicItem> match)
	{
		// Inactive items are skipped and not counted, so the result matches the tap index over
		// visible items. The method returns -1 when no visible item matches.
		int nIndex = 0;
		foreach (DicItem item in PopupDic.obj.listDicItem)
		{
			if (!item.gameObject.activeSelf)
				continue;
			if (match(item))
				return nIndex;
			++nIndex;
		}
		return -1;
	}

	static int Count()
	{
		return PopupDic.obj.listDicItem.FindAll(item => item.gameObject.activeSelf).Count;
	}

	[Fact]
	public void EachTabListsItsEntriesAndOnlyAMetOneOpensItsDetail()
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3");
		// 만난 것: 고블린, 영웅 하나, 유물 하나, 방 하나, 장비 하나
		GC.current.listLogUnit.Add(101);
		GC.current.listLogHero.Add(10001);
		GC.current.listLogRelic.Add(CALMENO.RelicKey.eApple);
		GC.current.listLogRoom.Add(CALMENO.RoomKey.eArena);
		GC.current.listLogEquipment.Add(1);

		string strOut = TestGame.Do("tap pageTitle OnDictionary", "wait 1", "screen");
		Assert.Contains("page: PopupDic", strOut);
		Assert.Contains("PopupDic(Clone)/textCateMonster: Monster", strOut);
		Assert.Equal(8, Count());
		Assert.Contains("ImgLock/textLock: Lock", strOut);

		// An unlocked monster missing from the unit log opens only a question-mark placeholder,
		// with no card.
		strOut = TestGame.Do("tap DicItem#" + Index(item => item.isUnock && !GC.current.listLogUnit.Contains(item.unitData.sID)) + " OnClick", "screen");
		Assert.Contains("ImgQM/textQM: ?", strOut);
		Assert.DoesNotContain("cardItem/txtName", strOut);

		strOut = TestGame.Do("tap DicItem#" + Index(item => item.unitData.sID == 101) + " OnClick", "screen");
		Assert.Contains("bgDetail/cardItem/txtName: Goblin", strOut);
		// The Goblin's base stats appear as three lines: 60, 10 and 2.
		Assert.Contains("bgDetail/cardItem/textMonDescR: 60\\n10\\n2", strOut);

		strOut = TestGame.Do("tap PopupDic CloseDetail", "tap PopupDic OnclickShowHeros", "screen");
		Assert.DoesNotContain("cardItem/txtName", strOut);
		Assert.Equal(4, Count());
		strOut = TestGame.Do("tap DicItem#" + Index(item => item.unitData.sID == 10001) + " OnClick", "screen");
		Assert.Contains("bgDetail/cardItem/txtName: " + BData.GetUnit(10001).strName, strOut);

		TestGame.Do("tap PopupDic CloseDetail", "tap PopupDic OnclickShowRelics");
		Assert.Equal(11, Count());
		strOut = TestGame.Do("tap DicItem#" + Index(item => item.relicData.eKey == CALMENO.RelicKey.eApple) + " OnClick", "screen");
		Assert.Contains("bgDetail/cardItem/txtName: " + BData.GetRelic(CALMENO.RelicKey.eApple).strName, strOut);

		TestGame.Do("tap PopupDic CloseDetail", "tap PopupDic OnclickShowRooms");
		Assert.Equal(18, Count());
		strOut = TestGame.Do("tap DicItem#" + Index(item => item.roomData.eRoomKey == CALMENO.RoomKey.eArena) + " OnClick", "screen");
		Assert.Contains("bgDetail/cardItem/txtName: " + BData.GetRoom(CALMENO.RoomKey.eArena).strName, strOut);

		TestGame.Do("tap PopupDic CloseDetail", "tap PopupDic OnclickShowEquipments");
		Assert.Equal(5, Count());
		strOut = TestGame.Do("tap DicItem#" + Index(item => item.equipmentData.sID == 1) + " OnClick", "screen");
		Assert.Contains("bgDetail/cardItem/txtName: " + BData.dictEquipment[1].strName, strOut);

		// Using += keeps the earlier output, so the final Exception check covers it too.
		strOut += TestGame.Do("key Escape", "wait 1", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}
}
