/*
 * Exercises the top bar and the night menu of the defence screen. The views opened from the bar
 * (action card tree, dungeon menu, monster list, quests) lay over the current panel. They return
 * to it through RollbackUI, Escape or a second tap of the same button, and the day does not
 * advance. The other tests cover the popups from the night menu, the relic tooltip, and the
 * tutorial, which opens only once per panel.
 */
using CALMENO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TopBarTests
{
	[Fact]
	public void TopBarViewsOpenOverThePanelAndRollBack()
	{
		TestGame.EnterDefence();
		// SettingUI is called directly, so the event panel is the one that each view must return
		// to.
		pageDefence.obj.SettingUI(UIActionType.eActionEvent);
		string strOut = TestGame.Do("screen");
		// The counter starts at the full quest count; after eBuildTrap progress is set to 3 it
		// shows one less.
		Assert.Contains("textQuestCnt: " + BData.dictQuest.Count, strOut);
		Assert.DoesNotContain("txtBack", strOut);

		strOut = TestGame.Do("tap pageDefence OnClickActionCardMenu", "tap ActionCard OnClick", "screen");
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
		Assert.Contains("txtActionName", strOut);
		Assert.Contains("topMenuRollbackButton/txtBack: Back", strOut);
		// Opening the tree only shows it; the day stays 0.
		Assert.Equal(0, GC.nDay);
		strOut = TestGame.Do("tap pageDefence RollbackUI", "screen");
		Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
		Assert.True(pageDefence.obj.goUIActionEvent.activeSelf);
		Assert.DoesNotContain("txtActionName", strOut);
		Assert.DoesNotContain("txtBack", strOut);

		TestGame.Do("tap pageDefence OnClickDungeonMenu");
		// The dungeon menu clears the UI type to eNone and hides the event panel, and Escape
		// brings eActionEvent back.
		Assert.Equal(UIActionType.eNone, GC.eDungeonUIType);
		Assert.True(pageDefence.obj.bTopDungeonMenu);
		Assert.False(pageDefence.obj.goUIActionEvent.activeSelf);
		TestGame.Do("key Escape");
		Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);

		strOut = TestGame.Do("tap pageDefence OnClickMonsterListMenu", "wait 1", "screen");
		Assert.Contains("goMenuTitle/txtMenuTitle: Monsters", strOut);
		Assert.Contains("goUIMonsterList/MWMonsterLists/txtName: Lilith", strOut);
		// A second tap on the same button closes the list and shows the event panel again.
		TestGame.Do("tap pageDefence OnClickMonsterListMenu");
		Assert.True(pageDefence.obj.goUIActionEvent.activeSelf);

		GC.current.dictQuest[QuestType.eBuildTrap] = 3;
		// Quest progress is written directly, so RefreshTopBar must be called for the counter to
		// change.
		pageDefence.obj.RefreshTopBar();
		strOut = TestGame.Do("tap pageDefence OnClickQuestMenu", "wait 1", "screen");
		Assert.Contains("goMenuTitle/txtMenuTitle: Quests", strOut);
		Assert.Contains("textDesc: Build traps", strOut);
		Assert.Contains("textDesc: Place many monsters at once", strOut);
		Assert.Contains("textQuestCnt: " + (BData.dictQuest.Count - 1), strOut);
		strOut = TestGame.Do("tap pageDefence OnClickQuestMenu", "screen");
		Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
		Assert.DoesNotContain("Build traps", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void ActionCardMenuOverTheBattleRewardShowsTheNextDaysCards()
	{
		// 첫날은 전투, 이튿날은 보물: 전투는 씬을 새로 띄워 치름
		TestGame.EnterDefence(TaskKey.eGeneralBattle, TaskKey.eTreasure);
		TestGame.Do("tap ActionCard#1 OnClick", "wait 3", "tap pageDefence ChageAttach");
		// Picking card 1 starts the battle. timeScale 4 shortens the wait of up to 40 one-second
		// steps for the result, and it is set back to 1 so later tests run at normal speed.
		Time.timeScale = 4;
		TestGame.WaitFor(() => GC.eDungeonUIType == UIActionType.eBattleResult);
		Time.timeScale = 1;
		string strOut = TestGame.Do("wait 1", "tap pageDefence ViewBattleResult", "tap pageDefence OnClickActionCardMenu", "tap ActionCard OnClick", "screen");
		// After the battle the tree shows the next day's card, Treasure, as set through
		// EnterDefence.
		Assert.Contains("cvTree1/listActionCardD10/txtActionName: Treasure", strOut);
		Assert.Contains("topMenuRollbackButton/txtBack: Back", strOut);
		Assert.Equal(1, GC.nDay);
		Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);

		strOut = TestGame.Do("tap pageDefence RollbackUI", "screen");
		// Rolling back returns to the battle reward panel the tree was opened over, not to the
		// event panel.
		Assert.Equal(UIActionType.eBattleReward, GC.eDungeonUIType);
		Assert.True(pageDefence.obj.goUIBattleReward.activeSelf);
		Assert.DoesNotContain("txtActionName", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void PopupsFromTheDefenceScreenShowTheirEntriesAndClose()
	{
		TestGame.EnterDefence();
		GC.AddRelic(RelicKey.eApple);

		string strOut = TestGame.Do("tap pageDefence OnClickNightMenu PopupQuest", "wait 1", "screen");
		Assert.Contains("page: PopupQuest", strOut);
		Assert.Contains("listQuest0/textDesc: Raise Lilith's growth level", strOut);
		Assert.Contains("textDesc: Build traps", strOut);
		TestGame.Do("tap PopupQuest OnClose");
		// Checking UIMgr.focused shows that the popup is closed and focus is back on the defence
		// page.
		Assert.Same(pageDefence.obj, UIMgr.focused);

		strOut = TestGame.Do("tap pageDefence OnClickNightMenu PopupRelicInven", "wait 1", "screen");
		Assert.Contains("page: popupRelicInven", strOut);
		// Slot 0 shows the apple sprite, by name, for the relic just added with GC.AddRelic.
		Assert.Equal("eApple", ((popupRelicInven)UIMgr.focused).listRelicItem[0].imgRelic.sprite.name);
		TestGame.Do("key Escape");
		Assert.Same(pageDefence.obj, UIMgr.focused);

		strOut = TestGame.Do("tap pageDefence OnClickNightMenu PopupRecipe", "wait 1", "screen");
		Assert.Contains("page: PopupRecipe", strOut);
		Assert.Contains("listMonsterRecipeItem0/textName:", strOut);
		strOut += TestGame.Do("tap PopupRecipe OnClose", "wait 1", "screen");
		Assert.Same(pageDefence.obj, UIMgr.focused);
		// Only the text after the last "page:" dump is searched, because strOut still holds the
		// earlier dump that named PopupRecipe.
		Assert.DoesNotContain("PopupRecipe", strOut.Substring(strOut.LastIndexOf("page:")));
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void RelicTooltipShowsItsDescriptionAndATapElsewhereClosesIt()
	{
		TestGame.EnterDefence();
		GC.AddRelic(RelicKey.eApple);
		TestGame.Do("tap pageDefence OnClickNightMenu PopupRelicInven", "wait 1");

		string strOut = TestGame.Do("tap TopRelicElt OnClick", "screen");
		Assert.Contains("textTitle: Relic : Apple", strOut);
		Assert.Contains("textDesc: Demon Lord max HP +20.", strOut);
		Assert.True(GC.tooltip.gameObject.activeSelf);

		// A plain touch elsewhere hides the tooltip.
		strOut = TestGame.Do("touch", "screen");
		Assert.False(GC.tooltip.gameObject.activeSelf);
		Assert.DoesNotContain("Relic : Apple", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void TutorialPagesForwardAndBackClosesAndShowsOncePerPanel()
	{
		string strOut = TestGame.EnterDefence();
		// The action card tutorial flag in PlayerPrefs is already 1 once EnterDefence has closed
		// the first tutorial.
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialActionCard", 0));

		strOut = TestGame.Do("tap pageDefence ClickTutorialButton", "screen");
		Assert.Contains("goTutorial/TextTutorial: Each day, pick one action card to move forward.", strOut);
		strOut = TestGame.Do("tap pageDefence OnClickTutorialNextButton", "screen");
		Assert.DoesNotContain("Each day, pick one action card", strOut);
		Assert.True(pageDefence.obj.goTutoBackButton.activeSelf);
		strOut = TestGame.Do("tap pageDefence OnClickTutorialBackButton", "screen");
		Assert.Contains("goTutorial/TextTutorial: Each day, pick one action card to move forward.", strOut);
		// The back button shows only after the first tutorial page.
		Assert.False(pageDefence.obj.goTutoBackButton.activeSelf);
		strOut = TestGame.Do("tap pageDefence CloseTutorial", "screen");
		Assert.DoesNotContain("goTutorial", strOut);

		// 같은 패널로 다시 들어와도 튜토리얼은 다시 뜨지 않음
		pageDefence.obj.SettingUI(UIActionType.eActionCardTree);
		Assert.False(pageDefence.obj.goTutorial.activeSelf);
		// The tutorial does not reopen, but its button stays visible so it can still be opened by
		// hand.
		Assert.True(pageDefence.obj.goTutorialButton.activeSelf);
	}
}
