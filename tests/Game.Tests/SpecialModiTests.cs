/*
 * Covers the recipes bought from the dealer. Each test buys a recipe and starts crafting without
 * materials to get "Not enough materials". It then picks materials, puts one back, picks it again
 * and crafts. The room recipe empties areas 1 and 5 and gives a Giant's Room card, which is then
 * built in area 5. The monster recipe turns the picked monster cards into a Chimera, after which
 * the recipe popup lists both kinds.
 */
using CALMENO;
using Xunit;

[Collection("Game")]
public class SpecialModiTests
{
	// 새 게임으로 던전에 들어가 상인 가게를 엶
	static void EnterDealer()
	{
		TestGame.EnterDefence();
		// InitStoreList runs before the panel is switched to the dealer, so the
		// ScrollItemActionStore items tapped below exist.
		pageDefence.obj.InitStoreList();
		pageDefence.obj.SettingUI(UIActionType.eActionDealer);
	}

	[Fact]
	public void RoomRecipeTurnsTheChosenMaterialRoomsIntoItsRoom()
	{
		EnterDealer();
		// 거인의 방 레시피는 전투방(5)과 투기장: 빈 칸 1에 투기장을 둠
		GC.CreateNewPlayerRoom(1, GC.GetNewPlayerRoom(RoomKey.eArena, 0, 0));
		pageDefence.obj.RefreshDungeon();

		// Here store slot 4 holds the room recipe; buying it brings up a tutorial that is closed
		// before the list is read.
		string strOut = TestGame.Do("wait 0.1", "tap ScrollItemActionStore#4 OnClick", "tap pageDefence BuyStoreItem", "tap pageDefence CloseTutorial", "screen");
		Assert.Contains("goUIRoomSpecialModiList/listSpecialModiList0/textName: Giant's Room", strOut);
		strOut = TestGame.Do("tap ScrollItemRoomSpecialModi OnClick", "tap pageDefence InitSpecialModiRoomMake", "tap pageDefence CloseTutorial",
			"tap pageDefence StartSpecialModi", "screen");
		Assert.Contains("goUIRoomSpecialModi/itemSpecialModi/textName: Giant's Room", strOut);
		Assert.Contains("PopupMsg(Clone)/textMsg: Not enough materials", strOut);

		// 지도에서 재료 방을 고르고, 고른 재료는 그 항목을 눌러 되돌림
		TestGame.Do("tap PopupMsg ClickYes", "wait 0.1", "tap Area#0 OnMouseUpAsButton", "tap Area#4 OnMouseUpAsButton", "tap ScrollItemRoomSpecialModiItem#0 OnClick");
		Assert.Equal(0, pageDefence.obj.itemSpecialModi.listMaterialItem[0].uSelectID);
		Assert.Equal(1, pageDefence.obj.itemSpecialModi.listMaterialItem[1].uSelectID);
		Assert.True(pageDefence.obj.dictArea[5].goBuildChk.activeSelf);

		// Area#4 is tapped again to put back the material given up before. Crafting then empties
		// areas 1 and 5, leaves 70 gold and puts the new room in the left card slot.
		strOut = TestGame.Do("tap Area#4 OnMouseUpAsButton", "tap pageDefence StartSpecialModi", "wait 4", "screen");
		Assert.Equal(RoomKey.eNone, GC.current.dictAreaBlueprint[1].eRoomID);
		Assert.Equal(RoomKey.eNone, GC.current.dictAreaBlueprint[5].eRoomID);
		Assert.Equal(70, GC.nGold);
		Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
		Assert.Contains("itemLeftCard/txtName: Giant's Room", strOut);

		// Area#4 addresses area 5: selecting it and building sets both the blueprint and the
		// placed room there to the giant room.
		TestGame.Do("tap Area#4 OnMouseUpAsButton", "tap pageDefence OnClickBuildArea", "wait 0.1");
		Assert.Equal(RoomKey.eGiant, GC.current.dictAreaBlueprint[5].eRoomID);
		Assert.Equal(RoomKey.eGiant, pageDefence.obj.dictRoom[5].eRoom);
	}

	[Fact]
	public void MonsterRecipeTurnsTheChosenMaterialMonstersIntoItsMonsterAndThePopupListsBothKinds()
	{
		EnterDealer();
		string strOut = TestGame.Do("wait 0.1", "tap ScrollItemActionStore#5 OnClick", "tap pageDefence BuyStoreItem", "tap pageDefence CloseTutorial", "screen");
		Assert.Contains("goUIMonsterSpecialModiList/listSpecialMonsterModiList0/textName: Chimera", strOut);
		strOut = TestGame.Do("tap ScrollItemMonsterSpecialModi OnClick", "tap pageDefence InitSpecialModiMonsterMake", "tap pageDefence CloseTutorial",
			"tap pageDefence StartSpecialMonsterModi", "screen");
		Assert.Contains("goUIMonsterSpecialModi/itemSpecialMonsterModi/textName: Chimera", strOut);
		Assert.Contains("listSpecialMonsterModiMaterial0/txtName: Goblin", strOut);
		Assert.Contains("PopupMsg(Clone)/textMsg: Not enough materials", strOut);

		// 재료 카드 고블린을 고르면 고블린 카드는 빠지고, 그 재료 항목을 누르면 돌아옴
		strOut = TestGame.Do("tap PopupMsg ClickYes", "wait 0.1", "tap ScrollItemCard#0 OnClick", "screen");
		Assert.DoesNotContain("txtName: Goblin", strOut);
		strOut = TestGame.Do("tap ScrollItemMonsterSpecialModiItem#0 OnClick", "screen");
		Assert.Equal(0, pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[0].uSelectID);
		Assert.Contains("txtName: Goblin", strOut);

		// A picked card leaves the list, so two taps on index 0 pick two different cards.
		TestGame.Do("tap ScrollItemCard#0 OnClick", "tap ScrollItemCard#0 OnClick", "tap pageDefence StartSpecialMonsterModi", "wait 4");
		// Afterwards three monsters remain and the special-modi check for 201 is true.
		Assert.Equal(3, GC.current.dictMonster.Count);
		Assert.True(GC.CheckSpecialModiMonster(201));
		Assert.Equal(70, GC.nGold);
		Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);

		strOut = TestGame.Do("tap pageDefence OnClickNightMenu PopupRecipe", "wait 0.1", "screen");
		Assert.Contains("page: PopupRecipe", strOut);
		Assert.Contains("goMonRecipePanel/listMonsterRecipeItem0/textName: Chimera", strOut);
		// Switching category replaces the monster recipe list with the room recipe list.
		strOut = TestGame.Do("tap PopupRecipe SelectCategoryRoom", "screen");
		Assert.Contains("goRoomRecipePanel/listRoomRecipeItem0/textName: Giant's Room", strOut);
		Assert.DoesNotContain("listMonsterRecipeItem0", strOut);
	}
}
