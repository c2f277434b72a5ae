using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// ResourceMgr가 들고 있던 에셋: 이름으로 찾는 프리팹과, 데이터와 코드가 부르는 이름의 빈 그림
public static class Prefabs
{
	// GetEtcPrefab과 UIMgr.AddPage가 찾는 이름과 그 프리팹의 클래스
	static Dictionary<string, Type> dictEtc = new Dictionary<string, Type>
	{
		{ "CardItem", typeof(ScrollItemCard) },
		{ "ActionCardItem", typeof(ActionCard) },
		{ "Room", typeof(Room) },
		{ "HeroUnit", typeof(Hero) },
		{ "Tooltip", typeof(Tooltip) },
		{ "PopupMsg", typeof(PopupMsg) },
		{ "PopupSceneChanger", typeof(PopupSceneChanger) },
		{ "PopupOption", typeof(pageOption) },
		{ "PopupDic", typeof(PopupDic) },
		{ "PopupRebirthStore", typeof(PopupRebirthStore) },
		{ "PopupCloudData", typeof(PopupCloudData) },
		{ "PopupGameOver", typeof(PopupGameOver) },
		{ "PopupCongratulation", typeof(popupCongratulation) },
		{ "PopupSuccession", typeof(PopupSuccessionMsg) },
		{ "PopupQuest", typeof(PopupQuest) },
		{ "PopupRelicInven", typeof(popupRelicInven) },
		{ "PopupRecipe", typeof(PopupRecipe) },
	};

	// 맵 조각(Area)이 이웃 칸으로 낸 길의 방향. 격자 X가 클수록 왼쪽: R은 오른쪽 끝 열, L은 왼쪽 끝 열,
	// 01은 맨 위 줄, 03은 맨 아래 줄, C02는 그 밖 (오른쪽 끝 열의 가운데 칸 포함: 그 오른쪽 길이 던전 입구)
	static Vector2 vLeft = new Vector2(-1, 0), vRight = new Vector2(1, 0), vUp = new Vector2(0, 1), vDown = new Vector2(0, -1);
	static Dictionary<string, Vector2[]> dictMap = new Dictionary<string, Vector2[]>
	{
		{ "R01", new[] { vLeft, vDown } },
		{ "R03", new[] { vLeft, vUp } },
		{ "L01", new[] { vRight, vDown } },
		{ "L03", new[] { vRight, vUp } },
		{ "C01", new[] { vLeft, vRight, vDown } },
		{ "C02", new[] { vLeft, vRight, vUp, vDown } },
		{ "C03", new[] { vLeft, vRight, vUp } },
	};

	// 코드가 이름으로 부르는 기타 그림
	static string[] aryEtcSprite = { "maseog", "maseog_b", "frame_gold", "frame_purple", "MWRoom", "Room0", "Room1", "Room2",
		"level_0", "level_1", "MonLevelUpIcon", "MWLevelUpIcon", "reward1", "reward2", "reward3" };

	// ResourceMgr의 사전은 static: 다시 부팅할 때 지난 에셋을 잊음
	public static void Forget()
	{
		foreach (FieldInfo fi in typeof(ResourceMgr).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			((IDictionary)fi.GetValue(null)).Clear();
	}

	// BData가 읽힌 뒤에 부름: 그림 이름은 읽힌 데이터에서 나옴
	public static void Fill(ResourceMgr mgr)
	{
		foreach (KeyValuePair<string, Type> pair in dictEtc)
			mgr.listEtcPrefab.Add(Prefab(pair.Key, pair.Value).gameObject);

		// 옵션: 토글마다 켜짐 표시와 손잡이, 메뉴 글은 제 메뉴 안에
		pageOption option = mgr.listEtcPrefab.Find(go => go.name == "PopupOption").GetComponent<pageOption>();
		foreach (Toggle toggle in new[] { option.toggleDamage, option.toggleMusicSound, option.toggleEffectSound, option.toggleGentleman })
		{
			GameObject goOn = new GameObject("On");
			goOn.transform.SetParent(toggle.transform, false);
			goOn.AddComponent<Image>();
			new GameObject("pointer").transform.SetParent(toggle.transform, false);
		}
		option.textTitleMenu.transform.SetParent(option.goTitle.transform, false);
		option.textRetireMenu.transform.SetParent(option.goRetire.transform, false);
		option.textQuit.transform.SetParent(option.goQuit.transform, false);

		// 도감: 상세 카드는 상세 배경 안에, 항목의 물음표와 자물쇠 그림은 그 글자로
		PopupDic dic = mgr.listEtcPrefab.Find(go => go.name == "PopupDic").GetComponent<PopupDic>();
		dic.cardItem.transform.SetParent(dic.bgDetail.transform, false);
		GameObject goQM = new GameObject("textQM");
		goQM.transform.SetParent(dic.listDicItem[0].ImgQM.transform, false);
		goQM.AddComponent<Text>().text = "?";
		GameObject goLock = new GameObject("textLock");
		goLock.transform.SetParent(dic.listDicItem[0].ImgLock.transform, false);
		goLock.AddComponent<Text>().text = "Lock";

		// 계승 알림: 몬스터 칸과 방 칸이 제 제목과 목록을 품음
		PopupSuccessionMsg succ = mgr.listEtcPrefab.Find(go => go.name == "PopupSuccession").GetComponent<PopupSuccessionMsg>();
		succ.textMonTitle.transform.SetParent(succ.goMon.transform, false);
		succ.listSuccMonster[0].transform.SetParent(succ.goMon.transform, false);
		succ.textRoomTitle.transform.SetParent(succ.goRoom.transform, false);
		succ.listSuccRoom[0].transform.SetParent(succ.goRoom.transform, false);

		// 게임 오버: 단계마다 켜지는 패널이 제 글과 목록을 품음
		PopupGameOver over = mgr.listEtcPrefab.Find(go => go.name == "PopupGameOver").GetComponent<PopupGameOver>();
		Nest(over.goBattleInfo, over.listItem[0], over.txtTotalDesc, over.txtTotalPt);
		Nest(over.goMWInfo, over.txtName, over.imgMW, over.aniMW, over.scLvBar, over.rtExpBarBefore, over.rtExpBar, over.rtLvBar,
			over.txtExpPer, over.txtLvDesc, over.txtLv);
		Nest(over.goRebirthInfo, over.txtUserRebirthTitle, over.txtUserRebirthLv, over.rtUserRebirthDef, over.rtUserRebirthCalc,
			over.rtUserRebirthLv, over.txtMaseogCnt, over.rtMaseog, over.rtMaseogB, over.imgMaseog, over.rtMaseogMask);
		Nest(over.goCardSelect, over.listCard[0], over.txtUnlockSelect, over.txtUnlockTitle);
		Nest(over.goMonSucc, over.textSuccMonTitle, over.listSelectMon[0], over.listMonsterSucc[0]);
		Nest(over.goRoomSucc, over.textSuccRoomTitle, over.listSelectRoom[0], over.listRoomSucc[0]);
		Nest(over.goBack, over.textBack);
		Nest(over.btnRebirth.gameObject, over.txtBtn);

		// 마석 상점: 꾸러미 상세와 해금 카드 고르기 패널이 제 글과 목록을 품음
		PopupRebirthStore store = mgr.listEtcPrefab.Find(go => go.name == "PopupRebirthStore").GetComponent<PopupRebirthStore>();
		Nest(store.goPackDetail, store.textDetailTitle, store.textDetailCate1, store.textDetailCate2, store.textDetailCate3,
			store.listDetailCateImg[0], store.listDetailCateImg[1], store.listDetailCateImg[2], store.listDetailCards[0]);
		Nest(store.goUnlockCardSelect, store.textSelectCardTitle, store.listSelectCard[0], store.btnUnlockCardSelect);
		Nest(store.btnUnlockCardSelect.gameObject, store.textUnlockCard);
		Nest(store.btnBuy.gameObject, store.textBuy);

		// 레시피: 몬스터와 방의 레시피 목록은 제 종류의 판 안에
		PopupRecipe recipe = mgr.listEtcPrefab.Find(go => go.name == "PopupRecipe").GetComponent<PopupRecipe>();
		Nest(recipe.goMonRecipePanel, recipe.listMonsterRecipeItem[0]);
		Nest(recipe.goRoomRecipePanel, recipe.listRoomRecipeItem[0]);

		foreach (KeyValuePair<string, Vector2[]> pair in dictMap)
		{
			Area area = (Area)Prefab(pair.Key, typeof(Area));
			area.listWayPointDir.AddRange(pair.Value);
			mgr.listMap.Add(area.gameObject);
		}

		List<CALMENO.UnitData> listUnit = new List<CALMENO.UnitData>(BData.dictUnit.Values);
		Art(mgr.listUnitSprite, listUnit.SelectMany(unit => new[] { unit.strSprite, unit.strSpriteDead, unit.strIcon }));
		Art(mgr.listUnitController, listUnit.Select(unit => unit.strController)
			.Concat(BData.dictMawang.Values.Select(mw => BData.dictUnit[mw.sMonID].strController + "_UI")));
		Art(mgr.listEtcSprite, aryEtcSprite.Concat(listUnit.Select(unit => "mi" + unit.sID))
			.Concat(BData.dictAction.Keys.Select(eKey => "Action_" + eKey)));
		Art(mgr.listRoomSprite, BData.dictRoomKind.Keys.Select(eKey => eKey.ToString()).Concat(new[] { "eFightRoom" }));
		Art(mgr.listEggSprite, BData.dictEgg.Values.Select(egg => egg.strSprite));
		Art(mgr.listEventSprite, BData.dictEvent.Values.Select(ev => ev.eStartKey.ToString()).Concat(new[] { "eMonsterGate" }));
		Art(mgr.listRelicSprite, BData.dictRelic.Keys.Select(eKey => eKey.ToString()));
		Art(mgr.listPowerSprite, BData.dictPower.Keys.Select(eKey => eKey.ToString()));
		Art(mgr.listEquipment, BData.dictEquipment.Values.Select(equip => equip.strIcon));
		Art(mgr.listRebirthStoreIcon, BData.dictRebirthStore.Keys.Concat(BData.dictRebirthStorePack.Keys).Select(eKey => eKey.ToString()));
		Art(mgr.listFont, new[] { "JKG-M_3", "AritaHeiti-Medium", "GyeonggiBatang" });
	}

	static void Nest(GameObject goParent, params Component[] aryChild)
	{
		foreach (Component child in aryChild)
			child.transform.SetParent(goParent.transform, false);
	}

	static Component Prefab(string strName, Type type)
	{
		return Inspector.Add(Engine.CreatePrefab(strName), type);
	}

	// ResourceMgr.Awake는 이름이 겹치면 던지는 목록이 많아 한 이름에 하나씩
	static void Art<T>(List<T> list, IEnumerable<string> names) where T : UnityEngine.Object
	{
		HashSet<string> setName = new HashSet<string>();
		foreach (string strName in names)
		{
			if (setName.Add(strName.ToLower()))
				list.Add((T)Inspector.Art(typeof(T), strName));
		}
	}
}
