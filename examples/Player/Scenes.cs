/*
 * Builds the three game scenes in code and registers a builder for each scene name with Engine.
 * Each builder creates objects inactive, lets Inspector fill their serialized fields or sets them
 * directly, and reparents the generated children under the panels that show and hide them. Only
 * then does it switch the objects on, so Awake sees filled fields. BuildStart must load BData
 * before Prefabs.Fill runs, because the asset names come from the loaded data. dictWired maps a
 * "Type.Method" handler key, with an argument when one method serves several buttons, to the name
 * of the field holding that button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

// 유니티 에디터에서 짜 두던 세 씬. 오브젝트는 꺼 둔 채로 세우고 필드를 채운 뒤 켜서, Awake가 채워진 필드를 보게 함
public static class Scenes
{
	/// <summary>
	/// Name of the first scene; Register pairs it with BuildStart.
	/// </summary>
	public const string strFirst = "0_Start";

	// 씬과 프리팹이 버튼에 이어 둔 처리 가운데 게임이 그 버튼을 끄거나 막는 것: "타입.메서드" (인자에 따라 다른 버튼이면 "타입.메서드 인자") → 그 버튼을 든 필드
	public static Dictionary<string, string> dictWired = new Dictionary<string, string>
	{
		{ "pageTitle.ChangeDiff 1", "btnDiffSelectRight" },
		{ "pageTitle.ChangeDiff -1", "goDiffSelectLeft" },
		{ "EventDistItem.OnSelect", "btnDist" },
		{ "pageDefence.BuyStoreItem", "btnActionStoreSelect" },
		{ "pageDefence.InitSpecialModiRoomMake", "btnSpecialModiSelect" },
		{ "pageDefence.InitSpecialModiMonsterMake", "btnSpecialMonsterModiSelect" },
		{ "pageDefence.OnClickActionCardMenu", "btnTopBarActionCard" },
		{ "pageDefence.OnClickDungeonMenu", "btnTopBarDungeon" },
		{ "pageDefence.OnClickMonsterListMenu", "btnTopBarMonster" },
		{ "pageDefence.OnClickQuestMenu", "btnTopBarQuest" },
		{ "ScrollItemCard.OnClick", "btnCard" },
		{ "ScrollItemMaseogStore.OnClick", "btn" },
		{ "PopupRebirthStore.ItemBuy", "btnBuy" },
		{ "PopupRebirthStore.SaveUnlockCard", "btnUnlockCardSelect" },
		{ "PopupGameOver.GoToTitle", "btnRebirth" },
		{ "PopupCloudData.CloudSave", "btnCloudSave" },
		{ "PopupCloudData.CloudLoad", "btnCloudLoad" },
	};

	/// <summary>
	/// Each scene name gets exactly one builder. Only the start scene's name is a shared constant;
	/// the other two are literals here.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(strFirst, BuildStart);
		Engine.RegisterScene("1_Title", BuildTitle);
		Engine.RegisterScene("2_Defence", BuildDefence);
	}

	// 첫 씬: 다른 무엇도 만들지 않는 것들. BData와 ResourceMgr는 static에 담아 씬이 바뀌어도 남음
	static void BuildStart()
	{
		// BData stays inactive until every field is deserialized, so its Awake never sees empty
		// tables.
		BData data = Off("BData").AddComponent<BData>();
		foreach (FieldInfo fi in typeof(BData).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// The file is named after the field's type, not the field. A field of type Foo reads
			// Data/Foo.json beside the executable. A missing file makes File.ReadAllText throw and
			// stops the scene build.
			string strPath = Path.Combine(AppContext.BaseDirectory, "Data", fi.FieldType.Name + ".json");
			fi.SetValue(data, JsonConvert.DeserializeObject(File.ReadAllText(strPath), fi.FieldType));
		}
		data.gameObject.SetActive(true);

		new GameObject("SaveManager").AddComponent<SaveManager>();

		// ResourceMgr is filled while inactive and switched on afterwards, so its Awake sees the
		// lists Prefabs.Fill built from the BData tables loaded above.
		ResourceMgr mgr = Off("ResourceMgr").AddComponent<ResourceMgr>();
		Prefabs.Fill(mgr);
		mgr.gameObject.SetActive(true);

		new GameObject("GPGSMgr").AddComponent<GPGSMgr>();
		new GameObject("Purchaser").AddComponent<Purchaser>();
		// The start page is the last object switched on, after the data and managers exist.
		On(Page<pageStart>());
	}

	static void BuildTitle()
	{
		// Inspector creates each page field as a child of the page itself. The Under calls below
		// move those children under their own panels, so toggling a panel also hides what it
		// holds.
		pageTitle page = Page<pageTitle>();
		Under(page.goMainMenu, page.vlgMainMenu, page.cgMainMenu, page.textNewGame, page.textContinue, page.textRetire,
			page.textDictionary, page.textOption, page.textQuit, page.textRebirthStore);
		Under(page.goGPGS, page.textCloud, page.textLeader, page.textAhieve);
		Under(page.goRestorePurchase, page.textRestorePurchase);
		Under(page.goLanguage, page.LanguageButton, page.goLanguageList);
		// ImagelanguageList is handed over as the whole params array, so every language image
		// moves under the list, not just one.
		Under(page.goLanguageList, page.ImagelanguageList);
		Under(page.goDiffSelect, page.textDiffDesc, page.textDiffDescLeft, page.goDiffSelectLeft, page.goDiffSelectRight,
			page.btnDiffSelectRight, page.goDiffSelectLock, page.textDiffTitle, page.textDiffNum, page.rtDescContent,
			page.imgDiffThumb, page.textDiffNextBtn, page.textDiffBackBtn, page.textDiffBonusEXP);
		// Only index 0 exists in these pools, the original that the page clones, so only that
		// entry needs a parent.
		Under(page.goCharSelect, page.txtMWName, page.txtMWRebirthLv, page.textCharNextBtn, page.textCharBackBtn, page.aniMW,
			page.imgMainMW, page.goMainMWLock, page.srMWRebirthScroll, page.listMWIcon[0], page.srPowerDesc,
			page.listMWPowerItem[0], page.textMWStat, page.textMWStory);
		Under(page.goMainMWLock, page.txtMainMWLock);
		Under(page.srPowerDesc, page.textMWPowerDesc);
		Under(page.goRoomSucc, page.textRoomSuccBack, page.textRoomSuccNext, page.textSuccRoomTitle, page.listSelectRoom[0], page.listRoomSucc[0]);
		Under(page.goMonSucc, page.textMonSuccBack, page.textMonSuccNext, page.textSuccMonTitle, page.listSelectMon[0], page.listMonsterSucc[0]);

		// 마왕 성장 단계 한 줄: 배경 Image, 자식 LvBar와 RebirthText
		GameObject goItem = new GameObject("MWRebirthCharItem");
		// The rebirth row is a pool template: it is parented first, then turned off so it never
		// shows itself.
		Under(page.srMWRebirthScroll, goItem);
		goItem.SetActive(false);
		goItem.AddComponent<Image>();
		Under(goItem, new GameObject("LvBar"), new GameObject("RebirthText").AddComponent<Text>());
		// Inspector gives a GameObject list no entries, so the single template is added here by
		// hand.
		page.listMWRebirthCharItem.Add(goItem);
		On(page);
	}

	static void BuildDefence()
	{
		// Shutter is built inactive and filled through Inspector.Add, and is not switched on until
		// the end of the build.
		Shutter shutter = (Shutter)Inspector.Add(Off("Shutter"), typeof(Shutter));
		GameObject goTree = Off("ActionTreeCanvas");
		goTree.AddComponent<Canvas>();
		// The Canvas is added to the object before the ActionTreeCanvas component is added and
		// filled.
		ActionTreeCanvas tree = (ActionTreeCanvas)Inspector.Add(goTree, typeof(ActionTreeCanvas));
		// 깊이마다 캔버스 하나, 넷이 함께 미끄러져 들어옴
		Under(tree.actionTreertTransform, tree.cvTree1, tree.cvTree2, tree.cvTree3, tree.cvTree4);
		// Each depth's card pool original goes under that depth's canvas, so it slides in along
		// with it.
		Under(tree.cvTree1, tree.cgTree1, tree.listActionCardD1[0]);
		Under(tree.cvTree2, tree.listActionCardD2[0]);
		Under(tree.cvTree3, tree.listActionCardD3[0]);
		Under(tree.cvTree4, tree.listActionCardD4[0]);
		// 다음 날 뒤의 줄은 미리 보기만: 누를 수 없음
		foreach (Canvas cv in new[] { tree.cvTree2, tree.cvTree3, tree.cvTree4 })
			cv.gameObject.AddComponent<CanvasGroup>().interactable = false;

		// actionTreeCanvas is assigned before Fill. Fill skips fields that already hold a value,
		// so it keeps this tree and does not create a new child.
		pageDefence page = Off("pageDefence").AddComponent<pageDefence>();
		page.actionTreeCanvas = tree;
		Inspector.Fill(page, 0);

		// SettingUI가 켜고 끄는 패널마다 그 안의 것
		Under(page.goUICardSelect, page.goCardSkip, page.goCardSelectSave, page.glgCardSelect);
		// 카드 고르기의 넘기기와 고르기 버튼 글
		Under(page.goCardSkip, page.textCardSkip);
		Under(page.goCardSelectSave, page.textCardSelect);
		Under(page.goUIPlayerCardList, page.listPlayerCardItem[0], page.goPlayerCardListSkip, page.goPlayerCardListSelect,
			page.srPlayerCardListScroll, page.goPlayerCardListNext);
		Under(page.goPlayerCardListNext, page.textPlayerCardListNext);
		Under(page.goPlayerCardListSkip, page.textPlayerCardListSkip);
		Under(page.goPlayerCardListSelect, page.textPlayerCardListSelect);
		Under(page.goUIDealerStore, page.listStoreCard[0], page.btnStoreBuy, page.srStoreScroll, page.btnActionStoreSelect);
		Under(page.btnStoreBuy, page.txtStoreBuy);
		Under(page.btnActionStoreSelect, page.txtActionStoreSelect);
		Under(page.goUIActionEvent, page.listEventItem[0], page.txtEventDesc, page.imgEventImage);
		Under(page.goUIBattle, page.rtManaPanel, page.rtPowerPanel, page.textBuff, page.textPowerDesc, page.goAutoAtkElt, page.AttachTxt);
		// listMana has 10 slots and listPower 5, counts set by Inspector's table. ToArray turns
		// each list into the params array.
		Under(page.rtManaPanel, page.listMana.ToArray());
		Under(page.rtPowerPanel, page.listPower.ToArray());
		Under(page.goAutoAtkElt, page.textAutoAtkDesc, page.toggleAutoAtk, page.imgToggleAutoAtk, page.textToggleAutoAtk, page.trToggleAutoAtk);
		Under(page.goUIMonsterSet, page.listBatchMonItem[0], page.textAutoBatch, page.textReBatch, page.textBatchSave, page.rtMonsterBachSortBG);
		Under(page.rtMonsterBachSortBG, page.btTextMonsterBatchSort);
		Under(page.goUIDungeonSet, page.itemDungeonChn, page.itemDungeonUpg, page.itemDungeonSet, page.btnDungeonChn, page.btnDungeonUpg, page.btnDungeonSet,
			page.textBuildSkip);
		Under(page.btnDungeonChn, page.txtDungeonChn);
		Under(page.btnDungeonUpg, page.txtDungeonUpg);
		Under(page.btnDungeonSet, page.txtDungeonSet);
		Under(page.goUIBattleResult, page.rtBattleResultPanel, page.txtBattleResultTitle, page.textBattleResultNext);
		Under(page.rtBattleResultPanel, page.listBattleResultItem[0]);
		Under(page.goUIBattleReward, page.rtBattleRewardPanel, page.goBattleRewardBack, page.txtBattleRewardTitle, page.textBattleRewardNext);
		Under(page.rtBattleRewardPanel, page.listBattleRewardItem[0]);
		Under(page.goBattleRewardBack, page.textBattleRewardBack);
		Under(page.goUIMWCompose, page.itemMWComposeCard, page.listMWComposeMon[0], page.goMWComposeConfirm, page.goMWComposeBack, page.textMWComposeNext,
			page.BtCompareSortText, page.ScrollRectCompareItems);
		Under(page.goMWComposeConfirm, page.textMWComposeConfirm);
		Under(page.goMWComposeBack, page.textMWComposeBack);
		Under(page.goUITopbarMonView, page.listTopbarMonViewItem[0], page.srTopbarMonListScroll);
		Under(page.goUIQuest, page.listQuestItem[0]);
		Under(page.goUIRoomSpecialModi, page.itemSpecialModi, page.txtSpecialModiStart, page.textSpecialModiBack);
		Under(page.goUIRoomSpecialModiList, page.listSpecialModiList[0], page.btnSpecialModiSelect, page.textRoomSpecialModiListTitle,
			page.textRoomSpecialModiListNext);
		Under(page.btnSpecialModiSelect, page.textRoomSpecialModiListSelect);
		Under(page.goUIMonsterSpecialModi, page.itemSpecialMonsterModi, page.txtSpecialMonsterModiStart, page.textSpecialMonsterModiBack,
			page.listSpecialMonsterModiMaterial[0]);
		Under(page.goUIMonsterSpecialModiList, page.listSpecialMonsterModiList[0], page.btnSpecialMonsterModiSelect,
			page.textMonsterSpecialModiListTitle, page.textMonsterSpecialModiListNext);
		Under(page.btnSpecialMonsterModiSelect, page.textMonsterSpecialModiListSelect);
		Under(page.goUIMonsterList, page.listMonsterLists[0], page.MWMonsterLists, page.ScrollRectMonsterLists, page.BtTextMonsterList);
		Under(page.goUIMonsterComposeList, page.listMonsterComposeTargetLists[0], page.monsterComposeFirst, page.monsterComposeSecond,
			page.rtMonsterComposeLists, page.ScrollRectMonsterComposeLists, page.goMonsterComposeSelect, page.goMonsterComposeNext,
			page.txtMonsterComposeList);
		Under(page.goMonsterComposeSelect, page.txtMonsterComposeConfirm);
		Under(page.goMonsterComposeNext, page.txtMonsterComposeBack);
		Under(page.goUIChoiceMonCompose, page.btnChoiceConfirm, page.listChoiceMonCom[0]);
		Under(page.btnChoiceConfirm, page.textChoiceConfirm);
		Under(page.goUIUnitSkillChange, page.textChangeUnitSkillPrice, page.itemSkillCngUnit, page.listSkillCngItem[0], page.goSkillCng, page.textSkillCngBack);
		Under(page.goSkillCng, page.textSkillCng);
		Under(page.goTopbarMWTitle, page.textMawangName, page.textMawangHP, page.rtMawngHP, page.imgMawangSym);
		Under(page.goDay, page.textDay);
		Under(page.goMenuTitle, page.txtMenuTitle);
		// 상단 메뉴를 닫는 돌아가기 버튼과 그 글: 메뉴가 열릴 때만 켜짐
		Under(page.topMenuRollbackButton, page.txtBack);
		// Off at build time; it comes on only when a top menu opens.
		page.topMenuRollbackButton.SetActive(false);
		Under(page.goTopDesc, page.txtTopDesc);
		Under(page.goMiddleDesc, page.txtMiddleDesc);
		Under(page.goTutorial, page.textTitle, page.TextTutorial, page.goTutoBackButton, page.goTutoNextButton);
		Under(page.GoVictory, page.txtVictory);
		Under(page.goEndBossBattle, page.imgTempBossEndBlack, page.txtTempBossEnd);
		// 떠오르는 전투 글자: 글자 메시와 그 렌더러
		page.listBattleText[0].gameObject.AddComponent<MeshRenderer>();
		// 용사는 던전 입구(오른쪽 끝 칸의 오른쪽 길) 밖에서 나타나 걸어 들어옴
		page.HeroGrp.localPosition = new Vector3(320f, 0f, 0f);

		// Switched on in this order, so Shutter, then the tree, then the page run their Awake in
		// that order.
		On(shutter);
		On(tree);
		On(page);
	}

	/// <summary>
	/// Components added to an inactive object do not run Awake until On switches the object on.
	/// </summary>
	static GameObject Off(string strName)
	{
		GameObject go = new GameObject(strName);
		go.SetActive(false);
		return go;
	}

	// 페이지: UIPage가 Canvas와 GraphicRaycaster를, UIMgr가 AudioSource를 요구함
	static T Page<T>() where T : UIPage
	{
		// The object is named after the page type, for example "pageTitle", and starts inactive.
		return (T)Inspector.Add(Off(typeof(T).Name), typeof(T));
	}

	static void On(Component comp)
	{
		comp.gameObject.SetActive(true);
	}

	/// <summary>
	/// SetParent is called with worldPositionStays false, so each child keeps its local position,
	/// rotation and scale.
	/// </summary>
	static void Under(UnityEngine.Object parent, params UnityEngine.Object[] aryChild)
	{
		foreach (UnityEngine.Object child in aryChild)
			Tr(child).SetParent(Tr(parent), false);
	}

	static Transform Tr(UnityEngine.Object obj)
	{
		// Accepts only a GameObject or a Component; any other object makes the cast throw.
		return obj is GameObject ? ((GameObject)obj).transform : ((Component)obj).transform;
	}
}
