/*
 * Holds the shared state of the defence page: its UI panels, pools of reusable list items, battle
 * and map lookups, and the flow for placing a queued dungeon room. Awake runs first. It stores the
 * static instance in obj, reloads game data, sets the fixed card size and fills the localized
 * labels, so every other member can rely on that data. Several getters draw from pools: each
 * reuses an inactive item or clones the first item of its list, so those lists need at least one
 * entry set up in the scene. Room placement is a two-step flow. SetBuildArea stores the chosen
 * area and prepares one preview, and OnClickBuildArea then commits that preview. The fBattleSpeed
 * setter writes the global Time.timeScale, so it affects all scaled-time code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;


using UnityEngine.Purchasing;

public partial class pageDefence : UIMgr
{
	#region ShortHand
	[HideInInspector]
	public Tooltip tooltip;
	/// <summary>
	/// Set to this instance in Awake, so reading it before this page's Awake has run gives null; if
	/// a second instance wakes, it replaces the first.
	/// </summary>
	public static pageDefence obj;
	int [,] nTempCardPoint;
	public TaskKey eBattleKind;

	public Text textBuildSkip;
	/// <summary>
	/// Fixed to 294 by 420 in Awake. vCardSize builds a new Vector2 from these two on each read, so
	/// callers never hold a live reference.
	/// </summary>
	float fCardWidth, fCardHeight;
	public Vector2 vCardSize
	{
		get
		{
			return new Vector2(fCardWidth, fCardHeight);
		}
	}

	public Image imgTopUnderScreen;

	#endregion
	[Header("Setting UI")]
	public GameObject goUIBattle;
	public GameObject goUIBattleReward;
	public GameObject goUICardSelect;
	public GameObject goUIPlayerCardList;
	public GameObject goUIDealerStore;
	public GameObject goUIActionEvent;
	public GameObject goUIMonsterSet;
	public GameObject goUIDungeonSet;
	public GameObject goUIBattleResult;
	public GameObject goUIStartGame;
	public GameObject goUIQuest;
	public GameObject goUITopbarMonView;
	public GameObject goUIMWCompose;
	public GameObject goUIRoomSpecialModiList;
	public GameObject goUIRoomSpecialModi;
	public GameObject goUIMonsterSpecialModiList;
	public GameObject goUIMonsterSpecialModi;
	public GameObject goUIMonsterList;
	public GameObject goUIMonsterComposeList;
	public GameObject goUIChoiceMonCompose;
	public GameObject goUIUnitSkillChange;
	public GameObject goTopbarMWTitle;
	Dictionary<GameObject, bool> dictUIActive;

	public GameObject goMenuTitle;
	public Text txtMenuTitle;

	public GameObject goTopDesc;
	public GameObject goMiddleDesc;
	public Text txtTopDesc;
	public Text txtMiddleDesc;

	#region Top Button
	public Text txtBack;
	[Header("TopBarIcons")]
	public Button btnTopBarActionCard;
	public Button btnTopBarDungeon;
	public Button btnTopBarMonster;
	public Button btnTopBarQuest;
	Dictionary<Button, bool> dictTopButton = new Dictionary<Button, bool>();

	public RectTransform rtTopBoard;
	public ParticleElt psUpgrade;
	public ParticleElt psSelect;
	public GraphicRaycaster grTopbar;


	public Text txtRelicCnt;
	public Text textQuestCnt;
	#endregion
	#region Setting Item
	[Header("ActionEvent")]
	public List<EventDistItem> listEventItem;
	EventData dataActionEvent;
	public Text txtEventDesc;
	public Image imgEventImage;

	[Header("CardSelect")]
	public List<GameObject> listCardSelectItem;
	int nCardSelectCnt;
	public GameObject goCardSelectSave;
	public CardCmd eCardSelectCmd;
	public CardCmd eCardSelectCmdBak;
	public Text textCardSelect;
	public Text textCardSkip;
	public GameObject goCardSkip;
	public GridLayoutGroup glgCardSelect;

	[HideInInspector]
	public ItemType eSeleType;
	[HideInInspector]
	public object objSeleItem;

	[Header("PlayerCardList")]
	public List<ScrollItemCard> listPlayerCardItem;
	public GameObject goPlayerCardListSkip;
	public GameObject goPlayerCardListSelect;
	public ScrollRect srPlayerCardListScroll;
	public GameObject goPlayerCardListNext;
	public Text textPlayerCardListNext;
	public Text textPlayerCardListSkip;
	public Text textPlayerCardListSelect;


	[Header("CardStore")]
	public List<ScrollItemActionStore> listStoreCard;

	public RectTransform rtTopRelic;
	public List<TopRelicElt> listTopRelic;

	public Button btnStoreBuy;
	public Text txtStoreBuy;

	public GridLayoutGroup glgTopRelic;
	public ScrollRect srStoreScroll;

	public Button btnActionStoreSelect;
	public Text txtActionStoreSelect;


	[Header("RoomBuild")]
	long uBuildAreaUID;
	bool bEnterNight;
	short sStoreItemID;

	public ScrollItemCard itemLeftCard;
	public ScrollItemCard itemRightCard;
	#endregion

	#region Battle Components
	[Header("Battle")]
	public bool bMWAutoAtk;

	public Image imgTempBossEndBlack;
	public Text txtTempBossEnd;
	public GameObject goEndBossBattle;

	public List<ScrollItemPlayerMonster> listBatchMonItem;
	public BattleBackground bgBattle;

	public RectTransform rtBotPanel;

	public Text textBuff, textPowerDesc;
	long uBatchMonID;
	public Text textAutoBatch, textReBatch, textBatchSave;
    public GameObject goAutoAtkElt;
    public Text textAutoAtkDesc;
    public Toggle toggleAutoAtk;
    public Image imgToggleAutoAtk;
    public Text textToggleAutoAtk;
    public Transform trToggleAutoAtk;

    public List<PowerElt> listPower;
	public List<ManaElt> listMana;
	public RectTransform rtManaPanel, rtPowerPanel;
	#endregion
	#region BattleReward
	[Header("BattleReward")]
	public RectTransform rtBattleRewardPanel;
	public List<ScrollItemCard> listBattleRewardItem;
	public GameObject goBattleRewardBack;
	public Text txtBattleRewardTitle;
	public Text textBattleRewardNext;
	public Text textBattleRewardBack;

	bool bBattleRewardEnd = true, bStoreEnd = true;
	#endregion
	#region BattleResult
	[Header("BattleResult")]
	public RectTransform rtBattleResultPanel;
	public List<ScrollItemBattleResult> listBattleResultItem;
	Coroutine crBattleResult;
	Dictionary<long, int> dictUnitExp;
	int nMWExp, nRoomExp, nTotalUnitExp, nIndiUnitExp;
	int nResultTouch;
	bool bBattleResultEnd = true;

	public Text txtBattleResultTitle;
	public Text textBattleResultNext;
	#endregion
	[Header("Defence")]
	public List<Unit> listMonsterPool;

	public AudioSource aBgmAudio;
	public AudioSource aEffectAudio;

	public Transform trAreaGrp, HeroGrp;
	public Text AttachTxt;

	public Text textGoldText;
	bool bActionReset;

	public GameObject goDay;
	public Text textDay, textMawangName, textMawangHP;
	public RectTransform rtMawngHP;
	public Image imgMawangSym;

	public GameObject GoVictory;
	public Text txtVictory;

	/// <summary>
	/// ObscuredLong from the anti-cheat library keeps the gold amount encoded in memory while still
	/// reading and writing like a long.
	/// </summary>
	public ObscuredLong nBattleGold;
	bool bKillBoss;

	public GameObject topMenuRollbackButton;

	[HideInInspector]
	public Room MWRoom;

    Vector2 vGoldTextPos;
    private bool bEventEnd = true;

    private bool bStartOptionEnd = true;

    #region roomBatcAnimation

    [Header("ViewRoomMonsterBatchAni")]
	public List<long> listBatchParticleArea = new List<long>();
	
	#endregion

	int nCreateHeroListIdx;

	[HideInInspector]
	public List<long> listComposeMon = new List<long>();

	[HideInInspector]
	public Unit MWUnit;

	#region Data
	[Header("Game Data")]
    int nDay;
    int nTempNotoriety;

    List<RoomKey> listStoreRoom = new List<RoomKey>();
	List<short> listStoreUnit = new List<short>();
	List<RelicKey> listStoreRelic = new List<RelicKey>();

	public bool bClearHero;

    [HideInInspector]
	public PowerKey eSelectedPower = PowerKey.eNone;
	public PowerKey eLastClickPower = PowerKey.eNone;

	public float fBuffTimer;

    [HideInInspector]
    public Dictionary<Vector2, List<long>> dictAreaByInout = new Dictionary<Vector2, List<long>>();
    [HideInInspector]
    public Dictionary<Vector2, Area> dictAreaByCenter = new Dictionary<Vector2, Area>();
    [HideInInspector]
    public Dictionary<long, Area> dictArea = new Dictionary<long, Area>();
    [HideInInspector]
    public Dictionary<long, Room> dictRoom = new Dictionary<long, Room>();
    [HideInInspector]
    public List<KillData> listKill = new List<KillData>();
    [HideInInspector]
    public List<Unit> listAllUnit = new List<Unit>();
    [HideInInspector]
    public List<Unit> listDeadMonster = new List<Unit>();
    [HideInInspector]
    List<GoddessType> listGoddess = new List<GoddessType>();
	public List<BattleText> listBattleText = new List<BattleText>();
	public List<GameMsgBox> listGameMsgBox = new List<GameMsgBox>();
	[HideInInspector]
	public Dictionary<long, List<long>> dictAdjacentArea = new Dictionary<long, List<long>>();
	[HideInInspector]
	public List<RoomKey> listRoomID = new List<RoomKey>();

	List<short> listTempCreateHero = new List<short>();

	float fHeroCreateEndTimePer = 0.28f;
	[HideInInspector]
	public float fHeroCreateCycle = 1.0f;
	[HideInInspector]
	public float fHeroCreateRandFactor = 1.0f;
    #endregion
    
    /// <summary>
    /// Backing pool for NextShowCard. Cards stay in this list for the page's lifetime and return to
    /// the pool only by being deactivated.
    /// </summary>
    List<ScrollItemCard> listShowCard = new List<ScrollItemCard>();
    #region public property

    /// <summary>
    /// Unlike the other pool getters, reading this property has a side effect: it activates the
    /// card before returning it. Two reads in a row therefore give two different cards, and a card
    /// goes back to the pool only when the caller deactivates it.
    /// </summary>
    public ScrollItemCard NextShowCard
    {
        get
        {
            for (int i = 0; i < listShowCard.Count; i++)
            {
                if (!listShowCard[i].gameObject.activeInHierarchy)
                {
                    listShowCard[i].gameObject.SetActive(true);
                    return listShowCard[i];
                }
            }
            // If no pooled card is free, a new one is made from the "CardItem" prefab under
            // rtTopBoard. SetParent with false keeps the prefab's local layout instead of its
            // world position.
            GameObject obj = Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
            RectTransform rtObj = obj.transform as RectTransform;
            rtObj.SetParent(rtTopBoard, false);
            // Both anchors at (0.5, 0.5) make the card's anchoredPosition relative to the centre
            // of rtTopBoard. Its button is disabled, so the card only displays and cannot be
            // clicked.
            rtObj.anchorMin = rtObj.anchorMax = Vector2.one * 0.5f;
            ScrollItemCard card = obj.GetComponent<ScrollItemCard>();
            card.btnCard.enabled = false;
            listShowCard.Add(card);
            return card; 
        }
    }

    [HideInInspector]
    public List<ScrollItemSkill> listSeleCngItem = new List<ScrollItemSkill>();
    float fTempHeroCreateTime = 59;
    /// <summary>
    /// Backing value for fBattleSpeed. It starts at 1, matching normal time scale, and should only
    /// change through the property so Time.timeScale and AttachTxt stay in step.
    /// </summary>
    float fAttachVal = 1.0f;
    float fMaxAttachVal = 2.0f;
    
    Coroutine crRechargeMana, crSetNight;

    /// <summary>
    /// Returns the first inactive skill item but does not activate it. The caller must call
    /// SetActive(true), or the next read returns the same item again. When all items are active,
    /// element 0 is cloned under the same parent with unit scale and element 0's local position, so
    /// the list must not be empty.
    /// </summary>
    ScrollItemSkill nextSkillChnItem
    {
        get
        {
            for (int i = 0; i < listSkillCngItem.Count; i++)
            {
                if (!listSkillCngItem[i].gameObject.activeSelf)
                    return listSkillCngItem[i];
            }
            GameObject obj = Instantiate(listSkillCngItem[0].gameObject) as GameObject;
            RectTransform rtObj = obj.transform as RectTransform;
            obj.transform.SetParent(listSkillCngItem[0].transform.parent, false);
            obj.transform.localScale = new Vector2(1f, 1f);
            obj.transform.localPosition = listSkillCngItem[0].transform.localPosition;
            ScrollItemSkill item = obj.GetComponent<ScrollItemSkill>();
            listSkillCngItem.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Same pooling rule as nextSkillChnItem, applied to listChoiceMonCom. The returned card stays
    /// inactive until the caller shows it, and element 0 serves as the clone template.
    /// </summary>
    public ScrollItemCard itemChoiceMonCom
    {
        get
        {
            for (int i = 0; i < listChoiceMonCom.Count; i++)
            {
                if (!listChoiceMonCom[i].gameObject.activeSelf)
                    return listChoiceMonCom[i];
            }
            GameObject obj = Instantiate(listChoiceMonCom[0].gameObject) as GameObject;
            RectTransform rtObj = obj.transform as RectTransform;
            obj.transform.SetParent(listChoiceMonCom[0].transform.parent, false);
            obj.transform.localScale = new Vector2(1f, 1f);
            obj.transform.localPosition = listChoiceMonCom[0].transform.localPosition;
            ScrollItemCard item = obj.GetComponent<ScrollItemCard>();
            listChoiceMonCom.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Same pooling rule for the material cards of the monster special modification view. An
    /// inactive card is handed back without being activated, and listSpecialMonsterModiMaterial[0]
    /// must exist for cloning.
    /// </summary>
    public ScrollItemCard itemSpecialMonsterModiMaterial
    {
        get
        {
            for (int i = 0; i < listSpecialMonsterModiMaterial.Count; i++)
            {
                if (!listSpecialMonsterModiMaterial[i].gameObject.activeSelf)
                    return listSpecialMonsterModiMaterial[i];
            }
            GameObject obj = Instantiate(listSpecialMonsterModiMaterial[0].gameObject) as GameObject;
            RectTransform rtObj = obj.transform as RectTransform;
            obj.transform.SetParent(listSpecialMonsterModiMaterial[0].transform.parent, false);
            obj.transform.localScale = new Vector2(1f, 1f);
            obj.transform.localPosition = listSpecialMonsterModiMaterial[0].transform.localPosition;
            ScrollItemCard item = obj.GetComponent<ScrollItemCard>();
            listSpecialMonsterModiMaterial.Add(item);
            return item;
        }
    }

    /// <summary>
    /// Pools Unit objects the same way: the first inactive unit is returned without activation,
    /// otherwise listMonsterPool[0] is cloned under its parent and added. The caller activates the
    /// unit and must deactivate it to release it.
    /// </summary>
    public Unit GetMonsterPrefab()
    {
        for (int i = 0; i < listMonsterPool.Count; i++)
        {
            if (!listMonsterPool[i].gameObject.activeSelf)
                return listMonsterPool[i];
        }
        GameObject obj = Instantiate(listMonsterPool[0].gameObject) as GameObject;
        obj.transform.SetParent(listMonsterPool[0].transform.parent, false);
        Unit unit = obj.GetComponent<Unit>();
        listMonsterPool.Add(unit);
        return unit;
    }

    #region FloatTextPool
    /// <summary>
    /// The setter wraps instead of clamping. Any value above fMaxAttachVal (2.0) becomes 1.0, so
    /// stepping by 1 cycles 1, 2, then 3 resets to 1. Each set also writes Time.timeScale, which
    /// speeds up every scaled-time animation and coroutine, not just battle logic.
    /// </summary>
    float fBattleSpeed
	{
		get
		{
			return fAttachVal;
		}
		set
		{
			if (value > fMaxAttachVal)
				value = 1.0f;
			fAttachVal = value;
			Time.timeScale = fAttachVal;
			// The float is concatenated directly, so 1 shows as "x1" and 1.5 as "x1.5".
			AttachTxt.text = "x" + fAttachVal;
		}
	}
	#endregion


	/// <summary>
	/// True only while the static UIMgr.focused refers to this page instance, so any other focused
	/// UIMgr makes it false.
	/// </summary>
	public bool isFocusedMain
	{
		get
		{
			return UIMgr.focused == this;
		}
	}
    #endregion

    #region Dungeon
    [Header("DungeonSet")]
    public ScrollItemCard itemDungeonChn;
    public ScrollItemCard itemDungeonUpg;
	public ScrollItemCard itemDungeonSet;


	public Button btnDungeonChn;
    public Text txtDungeonChn;
    public Button btnDungeonUpg;
    public Text txtDungeonUpg;
    public Button btnDungeonSet;
    public Text txtDungeonSet;

    /// <summary>
    /// After SetBuildArea, exactly one of these and dataDungeonSet is non-null, and that one
    /// records which of build, upgrade or change was prepared.
    /// </summary>
    PlayerAreaData dataDungeonChn, dataDungeonUpg;
    PlayerAreaData dataDungeonSet;

    [HideInInspector]
    public Vector2 vDgEnterPosi = Vector2.zero;

    public Dictionary<BuffKey, int> dictDungeonVisitBuff = new Dictionary<BuffKey, int>();

    /// <summary>
    /// 대기 중인 방(GC.listDungeonSetData[0])을 놓을 영역 선택 : 빈 영역은 건설, 같은 방은 강화, 다른 방은 교체
    /// </summary>
    public void SetBuildArea(long uID)
    {
        // Stored first so that OnClickBuildArea later commits to this same area.
        uBuildAreaUID = uID;
        PlayerAreaData dataArea = GC.GetPlayerAreaData(uID);
        // Only the first queued room is ever considered, so GC.listDungeonSetData must hold at
        // least one entry when this runs.
        PlayerAreaData dataNew = GC.listDungeonSetData[0];
        // All three previews, their cards and every area's build marker are cleared before
        // branching. Without this, a preview or highlight from an earlier area choice would stay
        // visible and could be committed by OnClickBuildArea.
        dataDungeonSet = dataDungeonUpg = dataDungeonChn = null;
        itemDungeonSet.gameObject.SetActive(false);
        itemDungeonUpg.gameObject.SetActive(false);
        itemDungeonChn.gameObject.SetActive(false);

        List<Area> listArea = new List<Area>(dictArea.Values);
        for (int i = 0; i < listArea.Count; i++)
            listArea[i].goBuildChk.SetActive(false);

        // An area with no room (RoomKey.eNone) takes the queued room unchanged. The other two
        // branches work on a value returned by copy and merge experience into that before anything
        // is committed.
        if (dataArea.eRoomID.Equals(RoomKey.eNone))
        {
            dataDungeonSet = dataNew;
            itemDungeonSet.InitRoomCard(CardCmd.eRoomDetail, dataDungeonSet);
        }
        else if (dataArea.eRoomID.Equals(dataNew.eRoomID))
        {
            // 새 방의 EXP 합쳐서 레벨업 + 업그레이드
            dataDungeonUpg = dataArea.copy;
            // Worked example: if the area's room has nExp 100 and GetAccuRoomExp returns 40 for
            // the queued room, the preview starts at 140. It is then passed to AutoLevelUpRoom
            // and, in this branch only, to UpgradePlayerAreaRoom.
            dataDungeonUpg.nExp += GC.GetAccuRoomExp(dataNew);
            GC.AutoLevelUpRoom(dataDungeonUpg);
            GC.UpgradePlayerAreaRoom(dataDungeonUpg);
            itemDungeonUpg.InitRoomCard(CardCmd.eRoomDetail, dataDungeonUpg);
        }
        else
        {
            // 이전 방의 EXP 합쳐서 레벨업
            dataDungeonChn = dataNew.copy;
            // In the change branch the experience flows the other way: the queued room's preview
            // gains the experience accumulated by the room it replaces, and it gets a level-up
            // pass but no upgrade.
            dataDungeonChn.nExp += GC.GetAccuRoomExp(dataArea);
            GC.AutoLevelUpRoom(dataDungeonChn);
            itemDungeonChn.InitRoomCard(CardCmd.eRoomDetail, dataDungeonChn);
        }

        // Because exactly one branch above ran, exactly one of the three action buttons is shown,
        // matching the prepared preview.
        btnDungeonSet.gameObject.SetActive(dataDungeonSet != null);
        btnDungeonUpg.gameObject.SetActive(dataDungeonUpg != null);
        btnDungeonChn.gameObject.SetActive(dataDungeonChn != null);
    }

    /// <summary>
    /// 건설/강화/교체 버튼
    /// </summary>
    public void OnClickBuildArea()
    {
        // The nested conditional picks whichever preview SetBuildArea filled, checking set, then
        // upgrade, then change. This only works if SetBuildArea ran for the current selection
        // first.
        GC.CreateNewPlayerRoom(uBuildAreaUID, dataDungeonSet != null ? dataDungeonSet : (dataDungeonUpg != null ? dataDungeonUpg : dataDungeonChn));
        RefreshDungeon();
        StartCoroutine(ViewBatchRoomMonster(false));    // 짓는 연출 뒤 UI는 되돌리지 않음
        RealSkipBuild();    // 놓은 방을 목록에서 빼고 다음 방 또는 다음 단계로
    }

    #endregion

    #region MWComposeView
    [Header("MWCompose")]
    public ScrollItemCard itemMWComposeCard;
    public List<ScrollItemCard> listMWComposeMon;

    public UnityEngine.GameObject goMWComposeConfirm;
    public UnityEngine.GameObject goMWComposeBack;
    public Text textMWComposeBack;
    public Text textMWComposeConfirm;
    public Text textMWComposeNext;
    #endregion

    [Header("Topbar Mon View")]
    public List<ScrollItemCard> listTopbarMonViewItem;
    public ScrollRect srTopbarMonListScroll;

    [Header("Quest")]
    public List<ScrollItemQuest> listQuestItem;

    #region Relic
    [Header("RelicGetView")]
    public GetRelic itemGetRelic;
    #endregion

    #region RoomSpecialModifi
    [Header("RoomSpecialModi")]
    public ScrollItemRoomSpecialModi itemSpecialModi;
    public RoomKey eSpecialModiMain;
    public Text txtSpecialModiStart;
    public Text textSpecialModiBack;
	#endregion
	#region RoomSpecialModifiList
	[Header("RoomSpecialModiList")]
    public List<ScrollItemRoomSpecialModi> listSpecialModiList;
    public Button btnSpecialModiSelect;
    public Text textRoomSpecialModiListTitle;
    public Text textRoomSpecialModiListNext;
    public Text textRoomSpecialModiListSelect;
    public short sSpecialMonsterModiMain = -1;
    #endregion

	#region MonsterSpecialModifi
	[Header("MonsterSpecialModi")]
	public ScrollItemMonsterSpecialModi itemSpecialMonsterModi;

	public Text txtSpecialMonsterModiStart;
	public Text textSpecialMonsterModiBack;
	public List<ScrollItemCard> listSpecialMonsterModiMaterial;
	#endregion
	#region MonsterSpecialModifiList
	[Header("MonsterSpecialModiList")]
	public List<ScrollItemMonsterSpecialModi> listSpecialMonsterModiList;
	public Button btnSpecialMonsterModiSelect;
	public Text textMonsterSpecialModiListTitle;
	public Text textMonsterSpecialModiListNext;
	public Text textMonsterSpecialModiListSelect;
	#endregion

	#region BatchUIControl
	public List<MonsterDataAddBattleStat> listUnLocationMonstersAddBattleStat = new List<MonsterDataAddBattleStat>();
	public List<PlayerMonsterData> listUnLocationMonsters = new List<PlayerMonsterData>();
	public MonsterSort monsterBatchSort = MonsterSort.eHP;
	/// <summary>
	/// Starts at -1, which is not a valid list index.
	/// </summary>
	public int nSelectBatchMonsterPos = -1;
	public Text btTextMonsterBatchSort;
	public RectTransform rtMonsterBachSortBG;
	#endregion
	#region TutorialControls
	[Header("Tutorial")]
    public GameObject goTutorial;
    public GameObject goTutoBackButton, goTutoNextButton;
    public Text textTitle, TextTutorial;
    public GameObject goTutorialButton;
    List<string> tutorialTextList = new List<string>();
    int tutorialTextListPos = 0;
    TutorialKinds nowTutorialKind;
    #endregion

    #region BossMonsterData
    public int nBossDays = 5;
    [HideInInspector]
    public int nBossIndex = -1;
    #endregion

    public List<Area> listPortal = new List<Area>();
    /// <summary>
    /// Grows with difficulty and slowly with days. For example, with nDifficult 2 and nDay 15 the
    /// count is 4 + CeilToInt(1.5) = 6. With nDay 0 it is just twice the difficulty, and days 1 to
    /// 10 each add one more portal.
    /// </summary>
    public int nPortalCnt { get { return GC.nDifficult * 2 + Mathf.CeilToInt(nDay * 0.1f); } }
    #region AlertBox
    public AlertBox AlertBox;
    #endregion
    #region BossAlertBox
    public AlertBox BossAlertBox;
    #endregion
    #region MonsterAlertBox
    public Text txtGoddess;
    #endregion

    Dictionary<GoddessType, GoddessData> dictGoddess = new Dictionary<GoddessType, GoddessData>();

	#region SkillChange
	[Header("Unit Skill Change")]
    public Text textChangeUnitSkillPrice;
    public ScrollItemCard itemSkillCngUnit;
    public List<ScrollItemSkill> listSkillCngItem;
    [HideInInspector]
    public PlayerMonsterData dataSkillCngMon;
    public GameObject goSkillCng;
    public Text textSkillCng;
    public Text textSkillCngBack;

	public bool bUnitSkillChangeEnd;
	#endregion

	#region SkillChangeChoice
	[Header("Choice Mon Compose")]
    public Button btnChoiceConfirm;
    public Text textChoiceConfirm;
    PlayerMonsterData dataChoiceMon;
    public List<long> listChoiceMaterial;
    public List<ScrollItemCard> listChoiceMonCom;
	#endregion

	#region BottomActionCard
	#region SelectActionCard
	public ActionCard selectActionCard;
	#endregion
	#endregion

	#region MimirSkill
	ScrollItemActionStore itemSpecialModiStore;
	ScrollItemActionStore itemSpecialMonModiStore;
	#endregion

	#region ViewMonsterComposeList

	[Header("MonsterList")]
	public List<ScrollItemCard> listMonsterLists;
    public ScrollItemCard MWMonsterLists;
    public ScrollRect ScrollRectMonsterLists;
    public Text BtTextMonsterList;
    #endregion

    #region ViewMonsterComposeTargetList
    [Header("MonsterComposeList")]
    public List<ScrollItemCard> listMonsterComposeTargetLists;
    public ScrollItemCard monsterComposeFirst;
    public ScrollItemCard monsterComposeSecond;
    public RectTransform rtMonsterComposeLists;
    public ScrollRect ScrollRectMonsterComposeLists;
    [HideInInspector]
    public bool bMonEquipSet, bMWCompose, bMonCompose;
    CardCmd eNowWork;
    public GameObject goMonsterComposeSelect;
    public GameObject goMonsterComposeNext;
    public Text txtMonsterComposeList;
    public Text txtMonsterComposeConfirm;
    public Text txtMonsterComposeBack;
    public Text BtCompareSortText;

    public ScrollRect ScrollRectCompareItems;
    MonsterSort ComposeMonsort = MonsterSort.eGet;
	#endregion

	#region Power Action
    Coroutine crPower;
    #endregion

    Dictionary<GameObject, bool> dictAreaCursor = new Dictionary<GameObject, bool>();
    
    #region prg
    /// <summary>
    /// The order matters here. base.Awake runs first, obj is set, and BData is reset and refreshed
    /// before any GetStrings call, so every label below reads the refreshed string tables.
    /// Screen.sleepTimeout set to NeverSleep keeps the device screen from dimming while this page
    /// is active.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        obj = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        BData.ResetMWUnlockItem();
        BData.RefreshGameData();

        // These fixed sizes back vCardSize for the rest of the page.
        fCardWidth = 294;
        fCardHeight = 420;

        textCardSkip.text = BData.GetStrings("UI0100");
        textCardSelect.text = BData.GetStrings("UI0101");

        txtBack.text = BData.GetStrings("UI0203");

        txtActionStoreSelect.text = BData.GetStrings("UI0064");
        txtStoreBuy.text = BData.GetStrings("UI0100");

        textPlayerCardListNext.text = BData.GetStrings("UI0100");
        textPlayerCardListSkip.text = BData.GetStrings("UI0203");
        textPlayerCardListSelect.text = BData.GetStrings("UI0101");

        textMWComposeBack.text = BData.GetStrings("UI0203");
        textMWComposeConfirm.text = BData.GetStrings("UI0101");
        textMWComposeNext.text = BData.GetStrings("UI0100");

        textRoomSpecialModiListTitle.text = "- " + BData.GetStrings("UI0185") + " -";
        textRoomSpecialModiListNext.text = BData.GetStrings("UI0203");
        textRoomSpecialModiListSelect.text = BData.GetStrings("UI0207");

        textMonsterSpecialModiListTitle.text = "- " + BData.GetStrings("UI0219") + " -";
        textMonsterSpecialModiListNext.text = BData.GetStrings("UI0203");
        textMonsterSpecialModiListSelect.text = BData.GetStrings("UI0222");

        textBattleResultNext.text = BData.GetStrings("UI0100");

        textBattleRewardNext.text = BData.GetStrings("UI0206");
        textBattleRewardBack.text = BData.GetStrings("UI0203");

        textAutoBatch.text = BData.GetStrings("UI0209");
        textReBatch.text = BData.GetStrings("UI0208");
        textBatchSave.text = BData.GetStrings("UI0100");

        txtDungeonSet.text = BData.GetStrings("UI0179");
        txtDungeonUpg.text = BData.GetStrings("UI0042");
        txtDungeonChn.text = BData.GetStrings("UI0160");

        textChoiceConfirm.text = BData.GetStrings("UI0101");

        textSkillCng.text = BData.GetStrings("UI0160");

        textAutoAtkDesc.text = BData.GetStrings("UI0259");

        txtMonsterComposeConfirm.text = BData.GetStrings("UI0101");
        txtMonsterComposeBack.text = BData.GetStrings("UI0100");
        textSkillCngBack.text = BData.GetStrings("UI0203");
 
        // The batch sort label is set to the longest of six sort label strings. The first string
        // is taken, and after that only a strictly longer one replaces it, so on equal lengths the
        // earlier string wins. For lengths 3, 5 and 5, the second string is used.
        string sortTxt = string.Empty;
		List<string> sortTxtList = new List<string>();
		sortTxtList.Add(BData.GetStrings("UI0149"));
		sortTxtList.Add(BData.GetStrings("UI0150"));
		sortTxtList.Add(BData.GetStrings("UI0151"));
		sortTxtList.Add(BData.GetStrings("UI0173"));
		sortTxtList.Add(BData.GetStrings("UI0174"));
		sortTxtList.Add(BData.GetStrings("UI0175"));
		for (int k = 0; k < sortTxtList.Count;k++ )
        {
            if (sortTxt == string.Empty)
                sortTxt = sortTxtList[k];
            else if (sortTxt.Length < sortTxtList[k].Length)
                sortTxt = sortTxtList[k];
        }
        btTextMonsterBatchSort.text = sortTxt;

        // Records the gold text's starting anchored position once, before anything moves it.
        vGoldTextPos = textGoldText.transform.GetComponent<RectTransform>().anchoredPosition;

        // Called last, so the audio sources get the saved option volumes once the page is set up.
        SetOptionValue();
    }

    /// <summary>
    /// Copies the stored background and effect volumes onto the two audio sources. It is public, so
    /// it can be called again whenever GC.option changes, and it only affects these two sources.
    /// </summary>
    public void SetOptionValue()
    {
        aBgmAudio.volume = GC.option.fBgmVolume;
        aEffectAudio.volume = GC.option.fEffectVolume;
    }
	#endregion

    #region UI
    public ActionTreeCanvas actionTreeCanvas;
    bool bUIActiveSave;
    public bool bTopDungeonMenu;
    public bool bTopPlayerMonMenu;
    public bool bTopActionCardMenu;
    public bool bTopQuestMenu;
    public bool bTopRelicInvenMenu;
    Coroutine crMenuTitle;
    public Coroutine crShowCardSelect;
    Coroutine crMainPanel;
    UIActionType eTempUIAction = UIActionType.eNone;
    #endregion
}
