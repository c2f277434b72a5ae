using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI; // UI
using CC = CALMENO;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Linq;

public class PopupDic : UIPage 
{
	public static PopupDic obj;

	public RectTransform rtTitle;

	public List<DicItem> listDicItem;	//도감목록.
	public GameObject bgDetail;		//자세한 정보 출력 Bg.
	public ScrollItemCard cardItem;
	public RectTransform rectTranitems;	//이동 조작될 RectTransform.

	public List<Button> btList;
	public Color ColorkindButtonOn;
	public Color ColorkindButtonOff;
	public CC.DicKinds nowKind = CC.DicKinds.eMonster;


	public Tooltip tooltip;

	public Text textTitle;
	public Text textCateMonster;
	public Text textCateHero;
	public Text textCateRelic;
	public Text textCateRoom;
	public Text textCateEquip;

	public Image btbar;

	protected override void Awake()
	{
		base.Awake();

		obj = this;
	}

	protected override void Start()
	{
		base.Start();

		ResetAll();

		textCateMonster.text	= BData.GetStrings("UI0012");
		textCateHero.text 		= BData.GetStrings("UI0103");
		textCateRelic.text 		= BData.GetStrings("UI0010");
		textCateRoom.text 		= BData.GetStrings("UI0071");
		textCateEquip.text = BData.GetStrings("UI0156");

		textTitle.text 			= BData.GetStrings("UI0118");

		//텍스트 길이 구해 위치이동.
		textTitle.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, textTitle.preferredWidth);
		rtTitle.anchoredPosition = new Vector2 (textTitle.rectTransform.sizeDelta.x * 0.35f * -1f,  rtTitle.anchoredPosition.y);
	
	}

	protected override void Update()
	{
		base.Update();

		if(Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
		{
			OnClose();
		}
	}
		
	public void ResetAll()
	{
		//리셋.
		bgDetail.SetActive(false);
		ResetList();

		//다시 세팅.
		SettingList();
	}

	private void SettingList()
	{
		rectTranitems.localPosition = Vector3.zero;

		for (int i = 0; i < btList.Count; i++) {
			if (i == (int)nowKind) {
				btList [i].image.color = new Color(btList [i].image.color.r, btList [i].image.color.g, btList [i].image.color.b,1);
				btbar.color = new Color(btList [i].image.color.r, btList [i].image.color.g, btList [i].image.color.b,1);
			} else {
				btList [i].image.color = new Color(btList [i].image.color.r, btList [i].image.color.g, btList [i].image.color.b,0);
			}

		}

		switch (nowKind) {
		case CC.DicKinds.eMonster:	SetMonster();	break;
		case CC.DicKinds.eHero:		SetHero();	break;	
		case CC.DicKinds.eRelic:	SetRelic();	break;
		case CC.DicKinds.eRoom:		SetRoom();	break;
		case CC.DicKinds.eEquipment:		SetEquipment();	break;
		}

		UIMgr.PlaySoundOneShot ("DropScroll02");
	}

	//영웅 출력.
	public void SetHero()
	{
		ResetList ();

		List<CC.UnitData> listData = BData.listHero;
		listData.Sort ((CC.UnitData x, CC.UnitData y) => 
			{
				return (x.byGrade.ToString() + x.strName).CompareTo (y.byGrade.ToString() + y.strName);
			}
		);

		listData.Reverse ();

		for (int i = 0; i < listData.Count; i++) {
			
			DicItem item = GetDicItem ();
			item.InitHero (CC.DicKinds.eHero, listData [i]);

		}
	}


	//장비 출력.
	public void SetEquipment()
	{
		ResetList ();

		List<CC.EquipmentData> listData = new List<CC.EquipmentData> (BData.dictEquipment.Values);

		listData.Sort ((CC.EquipmentData x, CC.EquipmentData y) => 
			{
				return (x.byGrade + x.strName).CompareTo (y.byGrade + y.strName);
			}
		);
		listData.Reverse ();

		for (int i = 0; i < listData.Count; i++) {

			if(listData[i].bShowDic)
			{
				DicItem item = GetDicItem ();
				item.InitEquipment (CC.DicKinds.eEquipment, listData [i]);
			}

		}
	}

	//몬스터 출력.
	public void SetMonster()
	{
		ResetList ();

		List<CC.UnitData> listData = new List<CC.UnitData>(BData.dictUnit.Values);
		List<CC.UnitData> listDataFilter = new List<CC.UnitData>();

		for (int i = 0; i < listData.Count; i++) {
			if(listData[i].eUnitType.Equals(CC.UnitType.eMonster) || listData[i].eUnitType.Equals(CC.UnitType.eMonGirl) || listData[i].eUnitType.Equals(CC.UnitType.eMonGeneral))
			{
				listDataFilter.Add (listData[i]);	//필터.
			}
		}

		listDataFilter.Sort ((CC.UnitData x, CC.UnitData y) => 
			{
				return (x.byGrade.ToString() + x.strName).CompareTo (y.byGrade.ToString() + y.strName);
			}
		);

		listDataFilter.Reverse ();

		for (int i = 0; i < listDataFilter.Count; i++) {

			if (listDataFilter [i].bShowDic) {
				DicItem item = GetDicItem ();
				item.InitMonster (CC.DicKinds.eMonster, listDataFilter [i]);
			}
		}
	}

	//유물 출력.
	public void SetRelic()
	{
		ResetList ();

		List<CC.RelicData> listData = new List<CC.RelicData>(BData.dictRelic.Values);
		listData.Sort ((CC.RelicData x, CC.RelicData y) => 
			{
				return (x.byGrade.ToString() + x.strName).CompareTo (y.byGrade.ToString() + y.strName);
			}
		);

		listData.Reverse ();

		for (int i = 0; i < listData.Count; i++) {

			if(listData[i].bShowDic)
			{
				DicItem item = GetDicItem ();
				item.InitRelic (CC.DicKinds.eRelic, listData [i]);
			}

		}
	}

	//방 출력.
	public void SetRoom()
	{
		ResetList ();

		List<CC.RoomData> listData = new List<CC.RoomData>(BData.dictRoomKind.Values);
		listData.Sort ((CC.RoomData x, CC.RoomData y) => 
			{
				return (x.byGrade.ToString() + x.strName).CompareTo (y.byGrade.ToString() + y.strName);
			}
		);

		listData.Reverse ();

		for (int i = 0; i < listData.Count; i++) {
			if(listData[i].byGrade != 99 && listData[i].eRoomType != CC.RoomType.eNone && listData[i].bShowDic)
			{
				DicItem item = GetDicItem ();
				item.InitRoom (CC.DicKinds.eRoom, listData [i]);
			}

		}
	}

	//도감 리스트 리셋.
	private void ResetList()
	{
		for (int i = 0; i < listDicItem.Count; i++) {
			listDicItem [i].gameObject.SetActive (false);	//비활성화.
		}
	}

	//사용하지 않는 도감 오브젝트를 반환.
	private DicItem GetDicItem()
	{
		DicItem item = null;

		//사용하지 않고 있는 오브젝트가 있는지 확인.
		for (int i = 0; i < listDicItem.Count; i++) {
			if (listDicItem [i].gameObject.activeSelf == false ) {
				return listDicItem [i];		//사용하지 않고 있는 오브젝트.
			}
		}

		//새롭게 생서해서 등록.
		GameObject newObject	= Instantiate(listDicItem[0].gameObject);
		RectTransform rt		= newObject.transform as RectTransform;
		//부모를 등록하면서 UI 표시형식으로 변경
		rt.SetParent(listDicItem[0].transform.parent, false);
		rt.localScale			= Vector2.one;
		rt.localPosition		= listDicItem[0].transform.localPosition;
		item = newObject.GetComponent<DicItem> ();

		listDicItem.Add (item);		//도감 리스트에 등록.

		return item;
	}

	public void CloseDetail()
	{
		cardItem.isClick = false;
		bgDetail.SetActive(false);
	}

	//본 페이지를 종료.
	public void OnClose()
	{
		UIMgr.PlaySoundOneShot ("Sword confirm");
		UIMgr.RemoveTop ();
	}


	public void ShowUnitDetail(CC.UnitData data)
	{
		bgDetail.SetActive(true);
		cardItem.InitUnitCardForDic (data);

		string strTool = string.Empty;
		for (int i = 0; i < data.listStartSkill.Count; i++) {
			strTool = strTool + "SkillKey"+ data.listStartSkill[i] + ",";
		}

		GC.SetTooltip (strTool, cardItem.transform as RectTransform, bgDetail.transform as RectTransform);	//툴팁 설정.
		cardItem.isClick = false;
	}

	public void ShowRelicDetail(CC.RelicData data)
	{
		bgDetail.SetActive(true);

		GC.SetTooltip ("RelicKey" + data.eKey.ToString(), cardItem.transform as RectTransform, bgDetail.transform as RectTransform);	//툴팁 설정.
		cardItem.InitRelicCardForDic (data.eKey);
		cardItem.isClick = false;
	}

	public void ShowRoomDetail(CC.RoomData data)
	{
		bgDetail.SetActive(true);
		cardItem.InitRoomCardForDic (data.eRoomKey);
		GC.SetTooltip (data.strDesc, cardItem.transform as RectTransform, bgDetail.transform as RectTransform);	//툴팁 설정.
		cardItem.isClick = false;

	}

	public void ShowEquipmentDetail(CC.EquipmentData data)
	{
		bgDetail.SetActive(true);
		cardItem.InitEquipmentCardForDic (data);

		string strTool = string.Empty;
		for (int i = 0; i < data.listSkill.Count; i++) {
			strTool = strTool + "SkillKey"+ data.listSkill[i] + ",";
		}

		GC.SetTooltip (strTool, cardItem.transform as RectTransform, bgDetail.transform as RectTransform);	//툴팁 설정.
		cardItem.isClick = false;
	}

	public void OnclickShowMonsters()
	{
		if (nowKind == CC.DicKinds.eMonster) {
			return;
		}

		nowKind = CC.DicKinds.eMonster;
		SettingList ();
	}

	public void OnclickShowHeros()
	{
		if (nowKind == CC.DicKinds.eHero) {
			return;
		}

		nowKind = CC.DicKinds.eHero;
		SettingList ();
	}

	public void OnclickShowRelics()
	{
		if (nowKind == CC.DicKinds.eRelic) {
			return;
		}

		nowKind = CC.DicKinds.eRelic;
		SettingList ();
	}

	public void OnclickShowRooms()
	{
		if (nowKind == CC.DicKinds.eRoom) {
			return;
		}

		nowKind = CC.DicKinds.eRoom;
		SettingList ();
	}

	public void OnclickShowEquipments()
	{
		if (nowKind == CC.DicKinds.eEquipment) {
			return;
		}

		nowKind = CC.DicKinds.eEquipment;
		SettingList ();
	}
}
