/*
 * Builds and runs the game-over popup, which walks the player through a fixed series of pages
 * before returning to the title scene. Start totals the run's stats into points and scales them by
 * difficulty. It then adds those points as rebirth experience for the current demon lord and for
 * the user, levels both up, and saves. GoToTitle is a small state machine driven by nTouchCnt:
 * each button press or Escape moves to the next page, and OnBack steps back. The last page writes
 * the chosen succession monsters and rooms into GC.current, prunes duplicate recipe monsters,
 * saves, and changes scene. Where user level-ups are pending, a maseog counter animation plays
 * before the scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupGameOver : UIPage {
	/// <summary>
	/// Last instance to run Awake; other scripts reach the popup through this field.
	/// </summary>
	public static PopupGameOver single;

	public RectTransform rt;
	public RectTransform rtPopup;

	/// <summary>
	/// Page step read by GoToTitle; -1 means the battle summary page has not been shown yet.
	/// </summary>
	private int nTouchCnt = -1;
	/// <summary>
	/// Number of demon-lord rebirth rows built by InitMWLevelUpDesc; each level takes a tenth of
	/// the bar (the 0.1 factors in Start).
	/// </summary>
	private int nMaxLv = 10;
	private Coroutine cr;

	private bool bUnlock;
	private float fLvFac;

	[Header("Room Succession")]
	public Text textSuccRoomTitle;
	public List<ScrollItemPlayerRoom> listOpenRoomItem;
	public List<ScrollItemPlayerRoom> listSelectRoom;
	public List<ScrollItemSuccPlayerRoom> listRoomSucc;
	/// <summary>
	/// Area UIDs picked for room succession, in the order they fill the open slots.
	/// </summary>
	private List<long> listSelectRoomUID = new List<long>();

	[Header("Monster Succession")]
	public Text textSuccMonTitle;
	public List<ScrollItemPlayerMonster> listOpenMonItem;
	public List<ScrollItemPlayerMonster> listSelectMon;
	public List<ScrollItemSuccPlayerMon> listMonsterSucc;
	/// <summary>
	/// Monster UIDs picked for succession, in pick order; slot i shows entry i.
	/// </summary>
	private List<long> listSelectUID = new List<long>();

	[Header("Unlock")]
	public Text txtUnlockSelect;
	public Text txtUnlockTitle;

	[Header("user rebirth level")]
	public RectTransform rtUserRebirthDef;
	public RectTransform rtUserRebirthCalc;
	public RectTransform rtUserRebirthLv;
	public Text txtUserRebirthTitle;
	public Text txtUserRebirthLv;
	private float fUserRebirthLvSizeX;
	private float fUserRebirthExpDef;
	private float fUserRebirthExpCalc;

	public Text txtMaseogCnt;
	public RectTransform rtMaseog;
	public RectTransform rtMaseogB;
	public Image imgMaseog;
	/// <summary>
	/// Base maseog icon scale, captured in Awake so the pulse in Update and the reset in
	/// GetMaseogAni return to it.
	/// </summary>
	private Vector2 vMaseogScale;
	/// <summary>
	/// Maseog before the user-rebirth level-ups in Start; uCalcMaseog holds the value after them,
	/// and their difference is what GetMaseogAni counts up.
	/// </summary>
	private long uDefMaseog;
	private long uCalcMaseog;
	/// <summary>
	/// Set once the maseog animation starts, so GetMaseog runs at most once per popup.
	/// </summary>
	private bool bGetMaseog = false;
	/// <summary>
	/// Number of user-rebirth level-ups still owed an unlock reward; SelectUnlockCard spends one
	/// per pick and GetMaseog zeroes it.
	/// </summary>
	private int nUserRebirthLvUp;
	public List<ScrollItemGameOver> listItem;
	public List<ScrollItemCard> listCard;

	public ScrollRect scLvBar;

	public GameObject goCardSelect;
	public GameObject goBattleInfo;
	public GameObject goMWInfo;
	public GameObject goRebirthInfo;
	public GameObject goMonSucc;
	public GameObject goRoomSucc;
	public Image imgMW;
	public Animator aniMW;

	public Text txtLvDesc;
	public Text txtLv;

	public Text txtTotalDesc;
	public Text txtTotalPt;

	public Text txtBtn;
	public Text textBack;
	public Button btnRebirth;
	public GameObject goBack;

	private long uTotalPt;

	private int nDefLv;
	private int nDefExp;
	private float fDefPer;

	private int nCalcLv;
	private int nCalcExp;
	private float fCalcPer;

	private List<Text> listLvText = new List<Text>();
	private float fBarPositionStart;
	private float fBarPositionEnd;

	public RectTransform rtExpBarBefore;
	public RectTransform rtExpBar;
	public RectTransform rtLvBar;

	public float fMaxLvSizeX;

	public Text txtExpPer;
	public Text txtName;

	public RectTransform rtMaseogMask;

	/// <summary>
	/// Row order on the result screen follows this array, and each key both names a stat for GetPt
	/// and is the string key for its label.
	/// </summary>
	private string[] aryPtDesc = new string[]{
		"UI0107", // 일반 영웅 처치
		"UI0108", // 엘리트 영웅 처치
		"UI0109", // 생존한 날짜
		"UI0110",
		"UI0111", // 건설한 방 수
		"UI0112", // 조종한 몬스터 수
		"UI0113", // 사건 통과 수
		"UI0164", // 마왕 등급 상승
		"UI0165", // 몬스터 합성시
		"UI0166", // 방 변신시
		"UI0167", // 방 특수변신시
		"UI0168", // 몬스터 장비획득시
	};

	/// <summary>
	/// Reward picked on the unlock card page; both fields are cleared together by
	/// SelectUserRebirthLvUpReward with bSave false.
	/// </summary>
	private CALMENO.ItemType eSeleRwdType = CALMENO.ItemType.eNone;
	private object objSeleRwd;
	/// <summary>
	/// Pulse amplitude added to the maseog scale in Update.
	/// </summary>
	private Vector2 vMaseogAni = new Vector2(0.1f, 0.1f);
	private Vector2 vMaseogAni2 = new Vector2(0.3f, 0.3f);
	private float fMaseogTime = 0f;

	private Coroutine crMaseog;

	public bool bSkip;

	/// <summary>
	/// Pool lookup: returns the first inactive slot, otherwise clones element 0 under the same
	/// parent and position and adds the clone to the list. The list must hold at least one element.
	/// The caller is expected to activate what it gets, or the next call returns the same item
	/// again.
	/// </summary>
	private ScrollItemPlayerRoom nextSelectRoom {
		get {
			for ( int i = 0; i < listSelectRoom.Count; i++) {
				if (!listSelectRoom[i].gameObject.activeSelf) {
					return listSelectRoom[i];
				}
			}
			var go = GameObject.Instantiate(listSelectRoom[0].gameObject);
			var rt = (go.transform as RectTransform);
			go.transform.SetParent(listSelectRoom[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listSelectRoom[0].transform.localPosition;
			var script = go.GetComponent<ScrollItemPlayerRoom>();
			listSelectRoom.Add(script);
			return script;
		}
	}

	/// <summary>
	/// Same pooling as nextSelectRoom, for the candidate room cards; RefreshRoomSuccession relies
	/// on InitItem making each card active so the next call moves on.
	/// </summary>
	private ScrollItemSuccPlayerRoom nextRoomSuccCard {
		get {
			ScrollItemSuccPlayerRoom card = null;
			for (int i = 0 ; i < listRoomSucc.Count ; i++) {
				if (!listRoomSucc[i].gameObject.activeSelf) {
					return listRoomSucc[i];
				}
			}
			var go = GameObject.Instantiate(listRoomSucc[0].gameObject);
			var rt = (go.transform as RectTransform);
			go.transform.SetParent(listRoomSucc[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listRoomSucc[0].transform.localPosition;
			card = go.GetComponent<ScrollItemSuccPlayerRoom>();
			listRoomSucc.Add(card);
			return card;
		}
	}

	/// <summary>
	/// Same pooling as nextSelectRoom, for the monster succession slots.
	/// </summary>
	private ScrollItemPlayerMonster nextSelectMon {
		get {
			for ( int i = 0; i < listSelectMon.Count; i++) {
				if (!listSelectMon[i].gameObject.activeSelf) {
					return listSelectMon[i];
				}
			}
			var go = GameObject.Instantiate(listSelectMon[0].gameObject);
			var rt = (go.transform as RectTransform);
			go.transform.SetParent(listSelectMon[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listSelectMon[0].transform.localPosition;
			var script = go.GetComponent<ScrollItemPlayerMonster>();
			listSelectMon.Add(script);
			return script;
		}
	}

	/// <summary>
	/// Same pooling as nextSelectRoom, for the candidate monster cards listed by
	/// RefreshMonSuccession.
	/// </summary>
	private ScrollItemSuccPlayerMon nextSuccCard {
		get {
			ScrollItemSuccPlayerMon card = null;
			for (int i = 0 ; i < listMonsterSucc.Count ; i++) {
				if (!listMonsterSucc[i].gameObject.activeSelf) {
					return listMonsterSucc[i];
				}
			}
			var go = GameObject.Instantiate(listMonsterSucc[0].gameObject);
			var rt = (go.transform as RectTransform);
			go.transform.SetParent(listMonsterSucc[0].transform.parent, false);
			go.transform.localScale = new Vector2(1, 1);
			go.transform.localPosition = listMonsterSucc[0].transform.localPosition;
			card = go.GetComponent<ScrollItemSuccPlayerMon>();
			listMonsterSucc.Add(card);
			return card;
		}
	}

	/// <summary>
	/// True while unlock rewards are pending; drives the maseog pulse, the sprite choice and the
	/// unlock card flow.
	/// </summary>
	private bool bUserRebirthLvUp {
		get {
			return nUserRebirthLvUp > 0;
		}
	}

	/// <summary>
	/// Registers the static instance, sets the fixed labels and stores the icon's base scale before
	/// Start or Update can change it.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		single = this;
		txtBtn.text = BData.GetStrings("UI0161");
		textBack.text = BData.GetStrings("UI0203");

		textSuccMonTitle.text = BData.GetStrings("UI0022");
		textSuccRoomTitle.text = BData.GetStrings("UI0261");
		vMaseogScale = rtMaseog.localScale;

		// The back button stays hidden until GoToTitle reaches a page with nTouchCnt at 0 or
		// above.
		goBack.SetActive(false);
	}

	// Use this for initialization
	protected override void Start () {
		// Does all the scoring and progression at once, so the pages only display results already
		// saved by the end of this method.
		base.Start();
		Time.timeScale = 1f;
		bGetMaseog = false;
		UIMgr.PlaySoundOneShot("mawangDead");
		UIMgr.StopMusic();
		GC.current.bActive = false;

		imgMW.sprite = BData.GetUnit(GC.current.dataMW.sID).imgIdle;
		aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(BData.GetUnit(GC.current.dataMW.sID).strController + "_UI");

		fMaxLvSizeX = rtLvBar.sizeDelta.x;
		Debug.Log("fMaxLvSizeX : " + fMaxLvSizeX);

		// Stats of zero or less get no row and add no points. Weights: days and relics ×25, events
		// ×10, elite kills ×2, growth stats ×5, normal kills ×1. Example: 4 days and 3 elite kills
		// give 100 + 6 = 106 before the difficulty factor.
		for (int i = 0 ; i < aryPtDesc.Length ; i++) {
			long nVal = GetPt(aryPtDesc[i]);
			if (nVal <= 0) {
				continue;
			}

			GetItem().InitItem(BData.GetStrings(aryPtDesc[i]), nVal);
			switch (aryPtDesc[i]) {
			case "UI0109": uTotalPt += nVal * 25; break;
			case "UI0164":
			case "UI0165":
			case "UI0166":
			case "UI0167":
			case "UI0168":
			case "UI0111":
			case "UI0112":
				uTotalPt += nVal * 5;
				break;
			case "UI0110":
				uTotalPt += nVal * 25;
				break;
			case "UI0113":
				uTotalPt += nVal * 10;
				break;
			case "UI0108":
				uTotalPt += nVal * 2;
				break;
			default:
				uTotalPt += nVal;
				break;
			}
		}
		nTouchCnt = -1;
		// Difficulty scaling is applied once to the summed total and rounded, e.g. 106 at a factor
		// of 1.5 becomes 159.
		uTotalPt = Mathf.RoundToInt(uTotalPt * GC.GetDifficultExp(GC.nDifficult));
		Debug.Log(uTotalPt);
		txtTotalDesc.text = BData.GetStrings("UI0114");
		txtTotalPt.text = uTotalPt.ToString();

		GPGSMgr.single.ReportLeaderBoard(GC.current.eMawang, GC.nDifficult, uTotalPt);

		// A run of at least 100 days at or above the cleared difficulty unlocks the next one, e.g.
		// clearing difficulty 2 with nClearDiff 2 sets it to 3.
		if (GC.nDifficult >= GC.nClearDiff && (int)GC.current.nDay >= 100) {
			GC.nClearDiff = GC.nDifficult + 1;
		}

		#region rebirth
		nDefLv = GC.dataRebirth.nRebirthLv;
		nDefExp = GC.dataRebirth.nRebirthExp;
		fDefPer = (float)nDefExp / (float)GC.CalcNeedExpRebirth(nDefLv);

		// Bar position in tenths of the full bar: level 2 at half its experience gives (2 + 1 +
		// 0.5 - 0.5) × 0.1 = 0.3.
		fBarPositionStart = (nDefLv + 1 + fDefPer - 0.5f) * 0.1f;

		rtExpBarBefore.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fMaxLvSizeX * fBarPositionStart - 50);
		rtExpBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fMaxLvSizeX * fBarPositionStart - 50);

		txtName.text = BData.GetStrings("UI0014") + " " + BData.GetUnit(GC.current.dataMW.sID).strName;

		// Enum.Parse throws if no ValueKey member matches "eMWBonusExp" followed by the unit ID.
		var eKey = (CALMENO.ValueKey) System.Enum.Parse(typeof(CALMENO.ValueKey ), "eMWBonusExp" + GC.current.dataMW.sID);

		// Below level 14 the gain is scaled by 1 + purchases × the store value, e.g. 2 buys at 0.1
		// turn 100 points into 120; from level 14 a flat 1.1 applies.
		GC.dataRebirth.nRebirthExp += nDefLv >= 14 ? Mathf.RoundToInt((int) uTotalPt * 1.1f) : Mathf.RoundToInt((int) uTotalPt * (1f + GC.GetRebirthStoreTotalBuyCnt(eKey) * BData.GetRebirthStore(eKey).fValue));

		// 재탄생 레벨업
		while (GC.dataRebirth.nRebirthExp >= GC.CalcNeedExpRebirth(GC.dataRebirth.nRebirthLv)) {
			// Demon-lord rebirth levels stop at 9, so leftover experience stays on the last level.
			if (GC.dataRebirth.nRebirthLv >= 9) {
				break;
			}
			// The condition is rechecked each pass, so one large gain can give several levels.
			GC.LevelUpPlayerRebirth(GC.dataRebirth);
		}

		GC.CompleteQuest(CALMENO.QuestType.eLilithRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eElizabethRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eRebeccaRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eEmmaRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eTaniaRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eFloriaRebirthLv);
		GC.CompleteQuest(CALMENO.QuestType.eMaryElleRebirthLv);
		uDefMaseog = GC.uMaseog;
		#endregion

		#region user rebirth
		fUserRebirthLvSizeX = rtUserRebirthLv.sizeDelta.x;
		Debug.Log(fUserRebirthLvSizeX);
		// 연출 넣기 이전 bar 설정
		fUserRebirthExpDef = (float) GC.nUserRebirthExp / GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);

		GC.nUserRebirthExp += (int) uTotalPt;
		while (GC.nUserRebirthExp >= GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv)) {
			// Once every locked relic, room and monster is unlocked there is nothing to grant, so
			// user levels stop rising and experience keeps accumulating.
			if (BData.listLockRelic.Count == 0 && BData.listLockRoom.Count == 0 && BData.listLockMonster.Count == 0) {
				break;
			}
			GC.LevelUpUserRebirth();
			// Each level counted here becomes one unlock card pick later.
			nUserRebirthLvUp++;
			fUserRebirthExpDef = 0;
		}
		uCalcMaseog = GC.uMaseog;

		txtUserRebirthTitle.text = BData.GetStrings("UI0199");
		fUserRebirthExpCalc = (float) GC.nUserRebirthExp / GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);

		// Levels are stored from 0 but shown from 1.
		txtUserRebirthLv.text = "Lv." + (GC.nUserRebirthLv + 1);
		rtUserRebirthCalc.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fUserRebirthLvSizeX * fUserRebirthExpCalc);
		rtUserRebirthDef.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fUserRebirthLvSizeX * fUserRebirthExpDef);

		txtMaseogCnt.text = uDefMaseog.ToString();
		// The bright maseog sprite marks that level-ups, and so unlock picks, are pending.
		imgMaseog.sprite = bUserRebirthLvUp ? ResourceMgr.GetEtcSprite("maseog") : ResourceMgr.GetEtcSprite("maseog_b");
		#endregion

		nCalcLv = GC.dataRebirth.nRebirthLv;
		nCalcExp = GC.dataRebirth.nRebirthExp;
		fCalcPer = (float)nCalcExp / (float)GC.CalcNeedExpRebirth(nCalcLv);
		// End point of the level bar animation, computed the same way as fBarPositionStart but
		// from the levels after this run.
		fBarPositionEnd = (nCalcLv + 1 + fCalcPer - 0.5f) * 0.1f;

		List<CALMENO.QuestData> list = new List<CALMENO.QuestData>(BData.dictQuest.Values);
		// Quests already past their last step are skipped; the others are completed once their
		// progress reaches 1.
		for ( int i = 0 ; i < list.Count ; i++) {
			int step = GC.GetPlayerQuestCompleteStep(list[i].eType);
			if (step >= list[i].listMax.Count) {
				continue;
			}

			if (GC.CheckQuest(list[i]) >= 1f) {
				GC.CompleteQuest(list[i]);
			}
		}

		listSelectUID.Clear();

		rtMaseogB.gameObject.SetActive(false);

		// Progress is saved before any page is shown, so later pages only change what the last
		// page saves again.
		SaveManager.PlayerDataSave();
		// With nTouchCnt at -1 this shows the battle summary and moves the step to 0.
		GoToTitle();
	}

	public void Update() {
		if (bUserRebirthLvUp) {
			// The pulse phase goes from 0 to 1 in half a second and then restarts, so the scale
			// rises by up to 0.1 × sin(1) ≈ 0.084 and snaps back.
			fMaseogTime = Mathf.Min(fMaseogTime + Time.deltaTime * 2f, 1f);
			rtMaseog.localScale = vMaseogScale + (vMaseogAni * Mathf.Sin(fMaseogTime));

			if (fMaseogTime == 1) {
				fMaseogTime = 0;
			}
		}
		base.Update();
		// Escape advances the pages like the main button, but only while this page has UI focus.
		if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this) {
			GoToTitle();
		}
	}

	/// <summary>
	/// Any running maseog animation is stopped first. Zeroing the pending count ends the pulse and
	/// makes the unlock card methods return early afterwards.
	/// </summary>
	public void GetMaseog(bool bRebirth = false) {
		if (crMaseog != null) {
			StopCoroutine(crMaseog);
		}

		if (!bUserRebirthLvUp || bGetMaseog) {
			return;
		}
		nUserRebirthLvUp = 0;
		UIMgr.PlaySoundOneShot("DropGems08_getMs");
		bGetMaseog = true;
		crMaseog = StartCoroutine(GetMaseogAni(bRebirth));
	}

	/// <summary>
	/// Counts the text from the old to the new maseog total over one unscaled second with quintic
	/// ease-out, while the mask height shrinks linearly to 0. After a half-second pause it saves
	/// and loads the title scene when bRebirth is set.
	/// </summary>
	private IEnumerator GetMaseogAni(bool bRebirth = false) {
		rtMaseog.localScale = vMaseogScale;
		rtMaseogB.gameObject.SetActive(true);
		float maseogSize = rtMaseogMask.sizeDelta.y;
		long nVal = uCalcMaseog - uDefMaseog;
		float fTime = 0f;
		while (true) {
			fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime, 0, 1);
			float fRate = Easing.Quintic.Out(fTime);
			// The displayed amount is interpolated in floating point and formatted with group
			// separators.
			txtMaseogCnt.text = (uDefMaseog + (nVal * fRate)).ToString("N0");
			rtMaseogMask.sizeDelta = new Vector2(rtMaseogMask.sizeDelta.x, maseogSize * (1 - fTime));
			if (fTime == 1f) {
				break;
			}
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		if (bRebirth) {
			SaveManager.PlayerDataSave();
			UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
			UIMgr.PlaySoundOneShot("se_111_rebirth");
		}
	}

	/// <summary>
	/// Deals up to three unlock cards from whichever locked relics, rooms and monsters remain.
	/// Every card is hidden first, then each drawn card comes from the card pool.
	/// </summary>
	public void InitUnlockCard() {
		if (!bUserRebirthLvUp) {
			return;
		}

		// The seed value is the remaining level-up count.
		GC.SetRandomSeed(CALMENO.RandomKey.eGameOverUnlockCard, nUserRebirthLvUp);

		txtUnlockSelect.text = BData.GetStrings("UI0130");
		txtUnlockTitle.text = BData.GetStrings("UI0183");

		for (int i = 0; i < listCard.Count; i++) {
			listCard[i].gameObject.SetActive(false);
		}
		List<CALMENO.ItemType> listIndex = new List<CALMENO.ItemType>();
		if (BData.listLockRelic.Count > 0) {
			listIndex.Add(CALMENO.ItemType.eRelic);
		}
		if (BData.listLockRoom.Count > 0) {
			listIndex.Add(CALMENO.ItemType.eRoom);
		}
		if (BData.listLockMonster.Count > 0) {
			listIndex.Add(CALMENO.ItemType.eUnit);
		}

		List<CALMENO.RelicKey> listSelectableRelic = new List<CALMENO.RelicKey>();
		List<CALMENO.RoomKey> listSelectableRoom = new List<CALMENO.RoomKey>();
		List<short> listSelectableUnit = new List<short>();

		// A category is dropped once every one of its locked entries has been dealt, so the redraw
		// loops below only run while an undrawn entry is left. Example: one locked relic and many
		// rooms allow at most one relic card.
		for (int i = 0; i < 3; i++) {
			if (listSelectableRelic.Count >= BData.listLockRelic.Count) {
				listIndex.Remove(CALMENO.ItemType.eRelic);
			}
			if (listSelectableRoom.Count >= BData.listLockRoom.Count) {
				listIndex.Remove(CALMENO.ItemType.eRoom);
			}
			if (listSelectableUnit.Count >= BData.listLockMonster.Count) {
				listIndex.Remove(CALMENO.ItemType.eUnit);
			}
			if (listIndex.Count == 0) {
				break;
			}
			switch (listIndex[GC.GetRandom(0, listIndex.Count)]) {
				case CALMENO.ItemType.eRelic:
					var eRelicKey = BData.dataRandomLockRelic.eKey;
					while (listSelectableRelic.Contains(eRelicKey)) {
						eRelicKey = BData.dataRandomLockRelic.eKey;
					}

					GetCardItem().InitRelicCard(CALMENO.CardCmd.eUserLvUpUnlockRelic, eRelicKey);
					listSelectableRelic.Add(eRelicKey);
					break;
				case CALMENO.ItemType.eRoom:
					var eRoomKey = BData.dataRandomLockRoom.eRoomKey;
					while (listSelectableRoom.Contains(eRoomKey)) {
						eRoomKey = BData.dataRandomLockRoom.eRoomKey;
					}

					GetCardItem().InitRoomCard(CALMENO.CardCmd.eUserLvUpUnlockRoom, GC.GetNewPlayerRoom(eRoomKey));
					listSelectableRoom.Add(eRoomKey);
					break;
				case CALMENO.ItemType.eUnit:
					var sKey = BData.dataRandomLockUnit.sID;
					while (listSelectableUnit.Contains(sKey)) {
						sKey = BData.dataRandomLockUnit.sID;
					}

					GetCardItem().InitUnitCard(CALMENO.CardCmd.eUserLvUpUnlockUnit, GC.GetNewPlayerMonsterData(sKey));
					listSelectableUnit.Add(sKey);
					break;
			}
		}
		goCardSelect.SetActive(true);
	}

	/// <summary>
	/// Grants the picked reward, spends one pending level-up, and then deals a fresh hand or closes
	/// the card page when none remain.
	/// </summary>
	public void SelectUnlockCard() {
		if (!bUserRebirthLvUp) {
			return;
		}
		// Nothing happens until a card has been chosen through OnClickUnlockCard.
		if (eSeleRwdType == CALMENO.ItemType.eNone || objSeleRwd == null) {
			return;
		}
		if (eSeleRwdType == CALMENO.ItemType.eRoom) {
			CALMENO.PlayerAreaData objSelectedSeleRwd = (CALMENO.PlayerAreaData) objSeleRwd;

			GC.AddUserUnlockRoom(objSelectedSeleRwd.eRoomID);

		} else if (eSeleRwdType == CALMENO.ItemType.eRelic) {

			GC.AddUserUnlockRelic((CALMENO.RelicKey) objSeleRwd);

		} else if (eSeleRwdType == CALMENO.ItemType.eUnit) {
			CALMENO.PlayerMonsterData objSelectedSeleRwd = (CALMENO.PlayerMonsterData) objSeleRwd;

			GC.AddUserUnlockUnit(objSelectedSeleRwd.sID);

		}

		nUserRebirthLvUp--;
		UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
		txtMaseogCnt.text = nUserRebirthLvUp.ToString();
		if (bUserRebirthLvUp) {
			InitUnlockCard();
		} else {
			goCardSelect.SetActive(false);
		}
	}

	/// <summary>
	/// Clicking the selected card again clears the choice and disables the rebirth button. Clicking
	/// another card first unclicks the others, so at most one stays selected. Only relic cards open
	/// a tooltip.
	/// </summary>
	public void OnClickUnlockCard(ScrollItemCard item) {
		if (item.isClick) {
			SelectUserRebirthLvUpReward(CALMENO.ItemType.eNone, null, false);
			item.isClick = false;
		} else {
			AllCardUnClick();
			item.isClick = true;
			switch (item.eCardCmd) {
				case CALMENO.CardCmd.eUserLvUpUnlockRelic:
					SelectUserRebirthLvUpReward(CALMENO.ItemType.eRelic, item.eRelicKey);
					string strCmd = "RelicKey" + item.eRelicKey;
					GC.SetTooltip(strCmd, item.rtTransform, rt, false, rtPopup);
					break;
				case CALMENO.CardCmd.eUserLvUpUnlockRoom:
					SelectUserRebirthLvUpReward(CALMENO.ItemType.eRoom, item.dataPlayerArea);
					break;
				case CALMENO.CardCmd.eUserLvUpUnlockUnit:
					SelectUserRebirthLvUpReward(CALMENO.ItemType.eUnit, item.dataPlayerMonster);
					break;
			}
		}
	}

	/// <summary>
	/// Builds one description row and one level label for each of the nMaxLv levels of the current
	/// demon lord, then animates the bar.
	/// </summary>
	public void InitMWLevelUpDesc() {
		txtLvDesc.gameObject.SetActive(false);
		txtLv.gameObject.SetActive(false);
		fLvFac = 1f / nMaxLv;
		goMWInfo.SetActive(true);
		// 뒤로 돌아와 다시 부르면 만든 줄은 두고 연출만 다시
		if (listNew.Count > 0) {
			StopCoroutine(cr);
			cr = StartCoroutine(LevelUP());
			return;
		}
		List<CALMENO.MWRebirthCharData> list = new List<CALMENO.MWRebirthCharData>();
		list.AddRange(BData.dictMWRebirthChar.Values);
		// listNew keeps the current demon lord's rebirth keys in dictionary order and must hold at
		// least nMaxLv entries for the rows below.
		for ( int i = 0 ; i < list.Count ; i++) {
			if (list[i].eMawang != GC.current.eMawang) {
				continue;
			}

			listNew.Add(list[i].eID);
		}
		// Rows start at level 1, and row i uses listNew[i - 1]; listLvText[0] is the "Lv.1" label.
		for ( int i = 0 ; i <= nMaxLv ; i++) {
			if (i == 0) {
				continue;
			}

			var goDesc = GameObject.Instantiate(txtLvDesc.gameObject);
			RectTransform rtDesc = goDesc.transform as RectTransform;
			rtDesc.SetParent(txtLvDesc.transform.parent);
			rtDesc.localScale = Vector2.one;
			Text textDesc = goDesc.GetComponent<Text>();
			textDesc.text = "<color='orange'>" + BData.GetMWRebirthChar(listNew[i - 1]).strName + "</color>\n" + GC.GetMWRebirthDesc(listNew[i - 1]);

			var goLv = GameObject.Instantiate(txtLv.gameObject);
			RectTransform rtLv = goLv.transform as RectTransform;
			rtLv.SetParent(txtLv.transform.parent);
			rtLv.localScale = Vector2.one;
			Text textLv = goLv.GetComponent<Text>();
			textLv.text =  "Lv." + i;
			listLvText.Add(textLv);

			goDesc.gameObject.SetActive(true);
			goLv.gameObject.SetActive(true);
		}
		cr = StartCoroutine(LevelUP());
	}

	private List<CALMENO.MWRebirthKey> listNew = new List<CALMENO.MWRebirthKey>();

	/// <summary>
	/// Card pool: returns the first inactive card, otherwise clones card 0 at the parent's origin
	/// and adds it to the list. InitUnlockCard hides all cards before dealing, which frees them for
	/// reuse.
	/// </summary>
	private ScrollItemCard GetCardItem() {
		for ( int i = 0 ; i < listCard.Count ; i++) {
			if (!listCard[i].gameObject.activeSelf) {
				return listCard[i];
			}
		}
		var go = GameObject.Instantiate(listCard[0].gameObject);
		go.transform.SetParent(listCard[0].transform.parent);
		go.transform.localScale = Vector2.one;
		go.transform.localPosition = Vector2.zero;
		var script = go.GetComponent<ScrollItemCard>();
		listCard.Add(script);
		return script;
	}

	/// <summary>
	/// Same pooling for the stat rows filled in Start.
	/// </summary>
	private ScrollItemGameOver GetItem() {
		for ( int i = 0 ; i < listItem.Count ; i++) {
			if (!listItem[i].gameObject.activeSelf) {
				return listItem[i];
			}
		}
		var go = GameObject.Instantiate(listItem[0].gameObject);
		go.transform.SetParent(listItem[0].transform.parent);
		go.transform.localScale = Vector2.one;
		go.transform.localPosition = Vector2.zero;
		var script = go.GetComponent<ScrollItemGameOver>();
		listItem.Add(script);
		return script;
	}

	/// <summary>
	/// Reads the raw run statistic behind a label key; keys not listed return 0, which makes Start
	/// skip them.
	/// </summary>
	public long GetPt(string strCmd) {
		long nVal = 0;
		switch (strCmd) {
			case "UI0107":
				nVal = GC.GetLong(CALMENO.ValueKey.eNormalHeroKill);
				break;
			case "UI0108":
				nVal = GC.GetLong(CALMENO.ValueKey.eEliteHeroKill);
				break;
			case "UI0109":
				nVal = GC.nDay;
				break;
			case "UI0110":
				nVal = GC.current.dictRelic.Count;
				break;
			case "UI0111":
				// Counts built rooms, leaving out empty areas and dark roads, then subtracts the
				// starting rooms and clamps at 0, e.g. 12 built with 5 at start gives 7.
				List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
				for ( int i = 0 ; i < list.Count ; i++) {
					if (list[i].eRoomID.Equals(CALMENO.RoomKey.eNone) || list[i].eRoomID.Equals(CALMENO.RoomKey.eDarkRoad)) {
						continue;
					}
					nVal++;
				}
				nVal = (long) Mathf.Max(0f, nVal - GC.GetInt(CALMENO.ValueKey.eBeginRoom));
				break;
			case "UI0112":
				nVal = Mathf.Max(0, GC.current.dictMonster.Count - GC.GetInt(CALMENO.ValueKey.eBeginMonster));
				break;
			case "UI0113":
				nVal = GC.GetLong(CALMENO.ValueKey.eEventPass);
				break;

			case "UI0164":
				nVal = GC.GetLong(CALMENO.ValueKey.eMWRein);
				break;
			case "UI0165":
				nVal = GC.GetLong(CALMENO.ValueKey.eMonsterCompose);
				break;
			case "UI0166":
				nVal = GC.GetLong(CALMENO.ValueKey.eRoomChange);
				break;
			case "UI0167":
				nVal = GC.GetLong(CALMENO.ValueKey.eRoomRein);
				break;
			case "UI0168":
				nVal = GC.GetLong(CALMENO.ValueKey.eGetMonEquipment);
				break;
		}
		return nVal;
	}

	/// <summary>
	/// Opens as many monster slots as the rebirth store allows, after hiding every slot. Then it
	/// fills them with the current picks.
	/// </summary>
	public void InitSuccession() {
		goMonSucc.SetActive(true);

		for ( int i = 0; i < listSelectMon.Count; i++) {
			listSelectMon[i].gameObject.SetActive(false);
		}

		listOpenMonItem.Clear();

		for ( int i = 0 ; i < GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon) ; i++) {
			var item = nextSelectMon;
			listOpenMonItem.Add(item);
			item.ItemActive();
		}

		RefreshMonSuccession();
	}

	/// <summary>
	/// Room version of InitSuccession, sized by the eSuccessionRoom store factor.
	/// </summary>
	public void InitRoomSuccession() {
		goRoomSucc.SetActive(true);

		for ( int i = 0; i < listSelectRoom.Count; i++) {
			listSelectRoom[i].gameObject.SetActive(false);
		}

		listOpenRoomItem.Clear();

		Debug.Log(GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom));
		for ( int i = 0 ; i < GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom) ; i++) {
			var item = nextSelectRoom;
			listOpenRoomItem.Add(item);
			item.ItemActive();
		}

		RefreshRoomSuccession();
	}

	/// <summary>
	/// Rebuilds the candidate list from all monsters not yet picked. Open slots are reset, then the
	/// first slots show the picks in order. Picks beyond the slot count are not shown.
	/// </summary>
	public void RefreshMonSuccession() {

		for (int i = 0; i < listMonsterSucc.Count; i++) {
			listMonsterSucc[i].gameObject.SetActive(false);
		}
		List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);

		for (int i = 0 ; i < list.Count ; i++) {
			if (listSelectUID.Contains(list[i].uID)) {
				continue;
			}
			nextSuccCard.InitItem(list[i]);
		}

		for ( int i = 0 ; i < listOpenMonItem.Count ; i++) {
			listOpenMonItem[i].ItemActive();
		}

		for ( int i = 0 ; i < listSelectUID.Count ; i++) {
			if (i > listOpenMonItem.Count - 1) {
				break;
			}
			listOpenMonItem[i].InitItem(GC.GetPlayerMonster(listSelectUID[i]), 0);
		}
	}

	/// <summary>
	/// Same as RefreshMonSuccession, but also leaves out empty areas, dark roads and shrine rooms
	/// as candidates.
	/// </summary>
	public void RefreshRoomSuccession() {

		for (int i = 0; i < listRoomSucc.Count; i++) {
			listRoomSucc[i].gameObject.SetActive(false);
		}
		List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);

		for (int i = 0 ; i < list.Count ; i++) {
			if (listSelectRoomUID.Contains(list[i].uID)) {
				continue;
			}
			if (list[i].eRoomID == CALMENO.RoomKey.eNone || list[i].eRoomID == CALMENO.RoomKey.eDarkRoad) {
				continue;
			}
			if (BData.GetRoom(list[i].eRoomID).eRoomType == CALMENO.RoomType.eShrine) {
				continue;
			}
			nextRoomSuccCard.InitItem(list[i]);
		}

		for ( int i = 0 ; i < listOpenRoomItem.Count ; i++) {
			listOpenRoomItem[i].ItemActive();
		}

		for ( int i = 0 ; i < listSelectRoomUID.Count ; i++) {
			if (i > listOpenRoomItem.Count - 1) {
				break;
			}
			listOpenRoomItem[i].InitItem(GC.GetPlayerAreaData(listSelectRoomUID[i]));
		}
	}

	/// <summary>
	/// The cap equals the number of open slots. A picked monster drops out of the candidate list on
	/// refresh, so it cannot be picked twice from the list.
	/// </summary>
	public void SelectSuccMon(ScrollItemSuccPlayerMon item) {
		if (listSelectUID.Count >= GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionMon)) {
			UIMgr.SetMsg(BData.GetStrings("UI0218"));
			return;
		}

		listSelectUID.Add(item.data.uID);

		RefreshMonSuccession();
	}

	public void SelectSuccRoom(ScrollItemSuccPlayerRoom item) {
		if (listSelectRoomUID.Count >= GC.GetRebirthStoreFactor(CALMENO.ValueKey.eSuccessionRoom)) {
			UIMgr.SetMsg(BData.GetStrings("UI0260"));
			return;
		}

		listSelectRoomUID.Add(item.data.uID);

		RefreshRoomSuccession();
	}

	/// <summary>
	/// Clears the slot and removes the first occurrence of its UID; the monster then shows up again
	/// as a candidate.
	/// </summary>
	public void RemoveSelectSuccMon(ScrollItemPlayerMonster item) {
		item.ItemActive();
		listSelectUID.Remove(item.data.uID);
		RefreshMonSuccession();
	}

	public void RemoveSelectSuccRoom(ScrollItemPlayerRoom item) {
		item.ItemActive();
		listSelectRoomUID.Remove(item.data.uID);
		RefreshRoomSuccession();
	}

	/// <summary>
	/// Moving back two steps and then advancing one gives a net step back. From the rebirth page
	/// (step 4) this replays the level page. From the level page (step 3) it replays that same page
	/// through case 1.
	/// </summary>
	public void OnBack() {
		nTouchCnt -= 2;
		GoToTitle();
	}

	/// <summary>
	/// Steps: -1 battle summary, 0 and 1 redirect to 2, 2 demon-lord level page, 3 rebirth page, 4
	/// commit and leave. Panels are hidden only below 4, so the rebirth page stays visible while
	/// the exit plays. Every case that does not return adds one to nTouchCnt at the end.
	/// </summary>
	public void GoToTitle() {
		if (nTouchCnt < 4) {
			goMWInfo.SetActive(false);
			goCardSelect.SetActive(false);
			goBattleInfo.SetActive(false);
			goRebirthInfo.SetActive(false);
			goMonSucc.SetActive(false);
			goRoomSucc.SetActive(false);
		}
		goBack.SetActive(nTouchCnt >= 0);
		bSkip = false;
		switch (nTouchCnt) {
			case -1:
				goBattleInfo.SetActive(true);
				break;

			case 0:
				// Steps 0 and 1 jump to step 2 and recurse. The return skips the increment, since
				// the recursive call already made it.
				nTouchCnt = 2;
				GoToTitle();
				return;

			case 1:
				nTouchCnt = 2;
				GoToTitle();
				return;

			case 2:
				UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
				InitMWLevelUpDesc();
				break;

			case 3:
				txtBtn.text = BData.GetStrings("UI0019");
				goRebirthInfo.SetActive(true);
				break;

			// Final step: writes what carries into the next run, resets the logs of failed
			// survival quests, prunes duplicates, then saves locally and to the cloud.
			case 4:
				if (cr != null) {
					StopCoroutine(cr);
				}
				GC.current.listSuccMonster.Clear();
				GC.current.listSuccRoom.Clear();

				for (int i = 0; i < listSelectUID.Count; i++) {
					GC.current.listSuccMonster.Add(GC.GetPlayerMonster(listSelectUID[i]));
				}

				for (int i = 0; i < listSelectRoomUID.Count; i++) {
					var playerRoom = GC.GetPlayerAreaData(listSelectRoomUID[i]);
					// Carried rooms start again at level 0 with no experience and no upgrade.
					playerRoom.nExp = 0;
					playerRoom.nLevel = 0;
					playerRoom.bRoomUpgrade = false;
					GC.current.listSuccRoom.Add(playerRoom);
				}

				// Each no-X survival log is zeroed only when its quest is not yet complete.
				if (GC.CheckQuest(BData.GetQuest(CALMENO.QuestType.eNoCultureSurvival)) < 1) {
					GC.SetLog(CALMENO.LogKey.eNoCultureDays, 0);
				}
				if (GC.CheckQuest(BData.GetQuest(CALMENO.QuestType.eNoDearlerSurvival)) < 1) {
					GC.SetLog(CALMENO.LogKey.eNoDealerDays, 0);
				}
				if (GC.CheckQuest(BData.GetQuest(CALMENO.QuestType.eNoSpecialModiRoomSurvival)) < 1) {
					GC.SetLog(CALMENO.LogKey.eNoSpecialModiRoomDays, 0);
				}
				if (GC.CheckQuest(BData.GetQuest(CALMENO.QuestType.eNoMWUpgradeSurvival)) < 1) {
					GC.SetLog(CALMENO.LogKey.eNoMWComposeDays, 0);
				}
				if (GC.CheckQuest(BData.GetQuest(CALMENO.QuestType.eNoBuildFunctionSurvival)) < 1) {
					GC.SetLog(CALMENO.LogKey.eNoBuildFunctionDays, 0);
				}

				List<CALMENO.PlayerMonsterData> listMonster = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
				Dictionary<short, List<CALMENO.PlayerMonsterData>> dictSame = new Dictionary<short, List<CALMENO.PlayerMonsterData>>();
				// Monsters whose unit has a recipe are grouped by unit ID. All but the first of
				// each group are removed, e.g. three copies of one unit keep only the first in
				// dictionary order.
				for (int i = 0 ; i < listMonster.Count ; i++) {
					if (BData.GetUnit(listMonster[i].sID).listRecipe.Count > 0) {
						List<CALMENO.PlayerMonsterData> list;

						if (dictSame.ContainsKey(listMonster[i].sID)) {
							list = dictSame[listMonster[i].sID];
						} else {
							list = new List<CALMENO.PlayerMonsterData>();
							dictSame.Add(listMonster[i].sID, list);
						}

						list.Add(listMonster[i]);
						dictSame[listMonster[i].sID] = list;
					}
				}

				foreach (KeyValuePair<short, List<CALMENO.PlayerMonsterData>> kvp in dictSame) {
					if (kvp.Value.Count > 1) {
						for (int i = 1 ; i < kvp.Value.Count ; i++) {
							GC.RemovePlayerMonster(kvp.Value[i].uID, false);
						}
					}
				}

				SaveManager.PlayerDataSave();
				GPGSMgr.single.CloudSave();
				// With pending level-ups, the scene change waits for the maseog animation. The
				// back and rebirth buttons are hidden so the page cannot be stepped during it, and
				// the return skips the increment.
				if (bUserRebirthLvUp) {
					goBack.gameObject.SetActive(false);
					btnRebirth.gameObject.SetActive(false);
					GetMaseog(true);
					return;
				} else {
					UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
					UIMgr.PlaySoundOneShot("se_111_rebirth");
				}
				break;
		}
		nTouchCnt++;
	}

	/// <summary>
	/// Grows the experience bar from the old to the new position over one unscaled second with
	/// quartic ease-out. The scroll view follows the bar, clamped to 0–1.
	/// </summary>
	private IEnumerator LevelUP() {
		float fTime = 0f;
		float fRate = 0f;

		float fUpVal = (fBarPositionEnd - fBarPositionStart);
		Color coLv = new Color(1f, 0, 0.47058824f);

		while(true) {
			fTime = Mathf.Min(Time.unscaledDeltaTime + fTime, 1f);
			fRate = Easing.Quartic.Out(fTime);
			float fSize = fBarPositionStart + (fUpVal * fRate);
			rtExpBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fMaxLvSizeX * fSize);
			scLvBar.horizontalNormalizedPosition = Mathf.Clamp(fSize, 0, 1);
			if (fTime == 1f) {
				// The reached level's label, index nCalcLv, shows "Lv." followed by nCalcLv + 1,
				// matching the 1-based display.
				if (listLvText.Count > nCalcLv) {
					listLvText[nCalcLv].color = coLv;
				}
				if (bCongra) {
					List<string> listDesc = new List<string>();
					// Lists only the levels gained this run, e.g. going from 2 to 4 adds the
					// entries for 3 and 4.
					for ( int i = nDefLv + 1 ; i <= nCalcLv ; i++) {
						string strRst = "<color='orange'>" + BData.GetMWRebirthChar(listNew[i]).strName + "</color>\n" + GC.GetMWRebirthDesc(listNew[i]);
						listDesc.Add(strRst);
					}
					popupCongratulation pop = UIMgr.AddPage("PopupCongratulation") as popupCongratulation;
					pop.InitPopup(BData.GetStrings("UI0211").Replace("[V1]", BData.GetMawang(GC.current.eMawang).strName), BData.GetStrings("UI0212"), listDesc);
				}
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// True when this run raised the demon-lord rebirth level.
	/// </summary>
	private bool bCongra {
		get {
			return nCalcLv - nDefLv > 0;
		}
	}

	/// <summary>
	/// With bSave false it clears the choice and disables the rebirth button. Otherwise it stores
	/// the object cast to the type's expected class, and a mismatched object throws an
	/// InvalidCastException. An eNone type with bSave true leaves the old object in place.
	/// </summary>
	public void SelectUserRebirthLvUpReward(CALMENO.ItemType eType, object obj, bool bSave = true) {
		if (!bSave) {
			btnRebirth.interactable = false;
			objSeleRwd = null;
			eSeleRwdType = CALMENO.ItemType.eNone;
		} else {
			btnRebirth.interactable = true;
			eSeleRwdType = eType;
			switch (eSeleRwdType) {
				case CALMENO.ItemType.eRoom:
					objSeleRwd = (CALMENO.PlayerAreaData) obj;
					break;
				case CALMENO.ItemType.eRelic:
					objSeleRwd = (CALMENO.RelicKey) obj;
					break;
				case CALMENO.ItemType.eUnit:
					objSeleRwd = (CALMENO.PlayerMonsterData) obj;
					break;
			}
		}
	}

	/// <summary>
	/// Only cards that are active in the hierarchy and currently clicked receive OnUnClick.
	/// </summary>
	public void AllCardUnClick() {
		for (int i = 0; i < listCard.Count; i++) {
			if (listCard[i].gameObject.activeInHierarchy && listCard[i].isClick) {
				listCard[i].OnUnClick();
			}
		}
	}
}
