/*
 * Holds the whole game state as static members over one shared SaveData object, `current`. Every
 * other member reads or writes that object, mostly through the Get/Set/Add helpers for the int,
 * long, float and bool dictionaries and the log dictionary. A new run goes SetStartData →
 * RefreshMWRebirth → Rebirth, and Rebirth in turn builds the task-card tree (SetActionTree), the
 * dungeon grid (SetAreaBlueprint, PlayerDungeonExpand) and the starting monsters and relics. The
 * rest turns that state into derived numbers (stats, experience curves, prices, quest progress)
 * and fills description templates for the UI. Random draws go through GetRandom, which uses
 * UnityEngine.Random. That generator is reseeded from the saved random key, the day and an
 * optional action key, so draws made after a reseed follow from the saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public class GC: MonoBehaviour {

	/// <summary>
	/// The save object that nearly every member reads and writes; replacing it swaps the entire
	/// game state at once.
	/// </summary>
	public static SaveData current = new SaveData();
	/// <summary>
	/// Options data; fontText and fFontSize read its nLanguage.
	/// </summary>
	public static SaveOption option = new SaveOption();

    /// <summary>
    /// Checked by CalcBaseStat: when it equals eBossBattle, hero HP and attack are multiplied by
    /// 1.3.
    /// </summary>
    public static TaskKey eBattleType = TaskKey.eNone;
    /// <summary>
    /// SetActionTree resets this to eActionCardTree whenever it builds a new tree.
    /// </summary>
    public static UIActionType eDungeonUIType = UIActionType.eActionCardTree;

    public static List<short> listStore = new List<short>();
    public static List<ItemType> listBattleReward = new List<ItemType>();
    public static List<string> listCardSelector = new List<string>();

    /// <summary>
    /// MakeSpecialModiRoom appends each newly made room here instead of putting it into the
    /// blueprint dictionary.
    /// </summary>
    public static List<PlayerAreaData> listDungeonSetData = new List<PlayerAreaData>();
    public static bool bDungeonSetToMonSet = false;

    public static int nRefreshStoreCnt = 0;

    public static PlayerEquipmentData dataTempEquipment = null;

    /// <summary>
    /// Limit on the widest room column. PlayerDungeonExpand stops adding columns once the widest
    /// column equals it, and listRandomBossRelic drops the expansion relics once nNowMaxDungeonX
    /// reaches it.
    /// </summary>
    protected static int nMaxDungeonX = 5;

    public static bool bNewGame = false;

    /// <summary>
    /// The five bonus fields below use the anti-cheat toolkit's ObscuredFloat, so the values sit in
    /// memory in masked form. RefreshGlobalBonus recomputes them, and its reset sets the attack and
    /// defence bonuses to 0 and speed to 1.
    /// </summary>
    public static ObscuredFloat fTrapBonusDmgRate = 1f;
    public static ObscuredFloat fTrapBonusDmg = 1f;
    public static ObscuredFloat fUnitBonusAtk = 1f;
    public static ObscuredFloat fUnitBonusDef = 1f;
    public static ObscuredFloat fUnitBonusSpd = 1f;

    /// <summary>
    /// Created on first use by SetTooltip or SetSimpleTooltip and reused after that.
    /// </summary>
    public static Tooltip tooltip;
    public static PowerKey eLastPower = PowerKey.eNone;

    /// <summary>
    /// Multiplied by nUserRebirthLv in uMaxMaseog; for example, user rebirth level 3 contributes
    /// 30.
    /// </summary>
    public static int nLvMaseog = 10;

    /// <summary>
    /// GetRoomDesc fills [TEXT] in one of these two templates. The coloured one is used only when
    /// previewing an upgrade for a value that grows with level.
    /// </summary>
    private static string strUpg = "<color='#00ff00'>[TEXT]</color>";
    private static string strNoUpg = "[TEXT]";

    /// <summary>
    /// Rebirth trait keys that are active for the current demon lord. RefreshMWRebirth fills it and
    /// CheckMWRebirth searches it.
    /// </summary>
    public static List<MWRebirthKey> listMWRebirth = new List<MWRebirthKey>();

    /// <summary>
    /// Largest nGridX among all areas except the dark road. The dark road sits one column past the
    /// last room column, so counting it would overstate the width.
    /// </summary>
    private static int nNowMaxDungeonX
    {
        get
        {
            int nMax = 0;
            // Copies the dictionary values into a list so the loop can index them.
            List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);

            for (int i = 0; i < listArea.Count; i++)
            {
                if (listArea[i].eRoomID.Equals(RoomKey.eDarkRoad))
                    continue;

                if (nMax < listArea[i].nGridX)
                    nMax = listArea[i].nGridX;
            }
            return nMax;
        }
    }

    /// <summary>
    /// Cap enforced by the nGold setter.
    /// </summary>
    public static long nMaxGold
    {
        get { return 1000000; }
    }

    #region 현재 메이저데이터를 통해 게임데이터를 반환하는 계산식

    /// <summary>
    /// Starts a run for the chosen demon lord and difficulty. It builds the demon lord's monster
    /// data, resets the run through Rebirth, rebuilds unlock items for every rebirth level already
    /// earned, and then creates and applies a fresh random key.
    /// </summary>
    public static void SetStartData(MawangKey eMawang, int nDiff)
    {
        current.eMawang = eMawang;

        // dataRebirth, used further down, reads the dictionary with the indexer, which throws if
        // the key is missing. Creating the record here prevents that.
        if (!current.dictRebirth.ContainsKey(current.eMawang))
            current.dictRebirth.Add(current.eMawang, new PlayerRebirthData());

        MawangData dataTemp = BData.GetMawang(eMawang);
        UnitData dataUnit = BData.GetUnit(dataTemp.sMonID);

        // uID 0 marks the demon lord. LevelUpPlayerMonster skips level-up rewards for uID 0, and
        // UnitCompose treats id 0 as current.dataMW.
        PlayerMonsterData data = new PlayerMonsterData();
        data.uID = 0;
        data.uBattleArea = 0;
        data.nExp = 0;
        data.sID = dataTemp.sMonID;
        data.bUpgrade = false;
        data.listSkill.AddRange(dataUnit.listStartSkill);

		// Must run before Rebirth, because Rebirth calls CheckMWRebirth to decide which bonus
		// monsters to add.
		RefreshMWRebirth();

        // Passes 0 as the previous notoriety and carries over the monsters in
        // current.listSuccMonster.
        Rebirth(data, current.listSuccMonster, 0, nDiff);
        BData.ResetMWUnlockItem();
        BData.RefreshGameData();

        // Adds unlock items for indices 0 to nRebirthLv-2. For example, nRebirthLv 3 adds items
        // for indices 0 and 1, the same indices LevelUpPlayerRebirth would have added for levels 2
        // and 3.
        for (int i = 1; i < dataRebirth.nRebirthLv; i++)
        {
            BData.AddMWUnlockItem(current.eMawang, i-1);
        }

        // A fresh System.Random picks a key in [1000, 100000), with the upper bound excluded.
        // Storing the key and then seeding Unity's generator with GetRandomSeed makes later draws
        // depend on that saved key.
        System.Random ran = new System.Random();
        SetInt(ValueKey.eRandomKey, ran.Next(1000, 100000));
        UnityEngine.Random.InitState(GetRandomSeed());
    }

    /// <summary>
    /// Adds an empty record the first time a demon lord is asked for, so callers get a record even
    /// for a demon lord that has never been played.
    /// </summary>
    public static PlayerRebirthData GetMWRebirthData(MawangKey eMawang)
    {
        if (!current.dictRebirth.ContainsKey(eMawang))
            current.dictRebirth.Add(eMawang, new PlayerRebirthData());
        return current.dictRebirth[eMawang];
    }

    /// <summary>
    /// Resets every per-run counter, dictionary and log, then builds the starting dungeon,
    /// monsters, relics and gold. At the end it saves.
    /// </summary>
    public static void Rebirth(PlayerMonsterData dataMawang, List<PlayerMonsterData> listMonster, float fLastNotoriety, int nDiffi)
    {
        current.bActive = true;

        // Resetting both UID counters to 0 means AddLong hands out 1, 2, 3 and so on for monsters
        // and blueprint areas, leaving 0 for the demon lord.
        SetLong(ValueKey.eMonsterUID, 0);
        SetLong(ValueKey.eBluePrintUID, 0);

        SetLong(ValueKey.eGold, 0);

        SetInt(ValueKey.eDifficult, nDiffi);

        SetLong(ValueKey.eEliteHeroKill, 0);
        SetLong(ValueKey.eNormalHeroKill, 0);

        SetLong(ValueKey.eEventPass, 0);
        SetLong(ValueKey.eMWRein, 0);
        SetLong(ValueKey.eRoomRein, 0);

        SetLong(ValueKey.eGetMonEquipment, 0);
        SetLong(ValueKey.eRoomChange, 0);
        SetLong(ValueKey.eMonsterCompose, 0);

        SetInt(ValueKey.eStoreBuyEgg, 0);
        SetInt(ValueKey.eStoreBuyMonCompose, 0);
        SetInt(ValueKey.eStoreBuyMWCompose, 0);
        SetInt(ValueKey.eStoreBuyBuild, 0);
        SetInt(ValueKey.eStoreBuyRoomModi, 0);
        SetInt(ValueKey.eStoreBuyMonModi, 0);

        SetInt(ValueKey.eChangeUnitSkill, 0);
        SetInt(ValueKey.eExtract, 0);
        SetInt(ValueKey.eResearch, 0);

        SetInt(ValueKey.eBeginRoom, 0);
        SetInt(ValueKey.eBeginMonster, 0);

        //퀘스트
        current.dictFloatValues.Clear();

        SetLog(LogKey.eSpecialModiMonOneGame, 0);
        SetLog(LogKey.eSpecialModiRoomOneGame, 0);

        // Boss count feeds nNotoriety, hero strength and the upgrade rolls in GetNewPlayerRoom and
        // GetNewPlayerMonsterData.
        nBossBattle = 0;
        current.dictMonster.Clear();
        current.dictMWSkill.Clear();
        current.dictAreaBlueprint.Clear();
        current.dictRelic.Clear();
        current.dictMWStat.Clear();
        current.listEvent.Clear();
        current.listLevelUp.Clear();

        // Writes the field directly instead of using the nDay property, so no reseed or day-log
        // update happens during the reset.
        current.nDay = 0;
        current.fMaxMana = 10;

        // eRandomLevelUpKey draws only from this list, so a new run starts with these four
        // level-up kinds.
        current.listLevelUp.Add(LevelUpKey.eLVHP1);
        current.listLevelUp.Add(LevelUpKey.eLVATK1);
        current.listLevelUp.Add(LevelUpKey.eLVDEF1);
        current.listLevelUp.Add(LevelUpKey.eLVSKILL1);

        SetActionTree();

        // The rebirth counter gains the last notoriety minus 89; for example, 120 adds 31.
        AddLong(ValueKey.eRebirth, (long)fLastNotoriety - 89);
        nRebirthPt += (long)fLastNotoriety;
        fMana = 0;

        //몬스터 초기화
        PlayerMonsterData data;
        // Carried-over monsters are changed in place. Each gets a new UID from the reset counter
        // and has its level, experience, upgrade, level-up record and equipment cleared, but keeps
        // its sID and skills.
        for (int i = 0; i < listMonster.Count; i++)
        {
            data = listMonster[i];
            data.uID = AddLong(ValueKey.eMonsterUID, 1);
            data.uBattleArea = 0;
            data.nExp = 0;
            data.nLevel = 0;
            data.bUpgrade = false;
            data.dictLevelUp.Clear();
            data.listEquipment.Clear();
            current.dictMonster.Add(data.uID, data);
        }

        //마왕 초기화
        current.dataMW = dataMawang;
        // Starting level is the rebirth level plus the store bonus; for example, rebirth level 2
        // with a factor of 1 gives level 3.
        current.dataMW.nLevel = nRebirthLv + (int)GetRebirthStoreFactor(ValueKey.eMWStartLv);
        // Starts the demon lord at full HP.
        current.fMWHP = statMW.fCalcHP;


        // Receives the UID of the battle room at (1,0). The monsters created below are placed
        // there through their uBatchArea argument.
        long uPocket = 0;

        //던전 초기화
        SetAreaBlueprint(0, 1);
        SetAreaBlueprint(0, 0);
        SetAreaBlueprint(0, -1);
        SetAreaBlueprint(1, 1);
        uPocket = SetAreaBlueprint(1, 0, RoomKey.eBattle);
        SetAreaBlueprint(1, -1);
        SetAreaBlueprint(2, 1);
        SetAreaBlueprint(2, 0);
        SetAreaBlueprint(2, -1);
        SetAreaBlueprint(3, 0, RoomKey.eDarkRoad);

        // Each loop adds one column through PlayerDungeonExpand, up to nMaxDungeonX. The factor is
        // evaluated again on every pass.
        for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eDungeonExpand); i++)
        {
            PlayerDungeonExpand();
        }

        // Snapshot taken after the expansion, so shrines can also land in the new columns.
        List<PlayerAreaData> listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<RoomData> listShrine = BData.GetUnlockRoomByType(RoomType.eShrine);

        //던전 신상 배치
        for (int i = 0; i < GetDifficultValue(6); i++)
        {
            // Keeps redrawing until it hits an empty area. The dark road and earlier shrines are
            // not eRoomID eNone, so they are skipped.
            PlayerAreaData data2 = listTemp[GetRandom(0, listTemp.Count)];

            while (data2.eRoomID != RoomKey.eNone)
                data2 = listTemp[GetRandom(0, listTemp.Count)];

            // Each chosen shrine is removed from the pool below, so one run gets no duplicate
            // shrines.
            RoomData dataNRoom = listShrine[GetRandom(0, listShrine.Count)];

            // CreateNewPlayerRoom copies the new room into the chosen area's slot and keeps that
            // area's grid position.
            CreateNewPlayerRoom(data2.uID, GetNewPlayerRoom(dataNRoom.eRoomKey));
            listShrine.Remove(dataNRoom);
        }

        //생육 신상

        if (CheckMWRebirth(MWRebirthKey.eLilithSuccubus))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eLilithSuccubus2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uPocket), false);
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uPocket), false);
        }

        if (CheckMWRebirth(MWRebirthKey.eElizabethVampire))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eElizabethVampire2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uPocket), false);
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uPocket), false);
        }

        if (CheckMWRebirth(MWRebirthKey.eRebeccaReaper))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(18, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eRebeccaRich))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(22, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eEmmaMino))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eEmmaMino2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uPocket), false);
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uPocket), false);
        }

        if (CheckMWRebirth(MWRebirthKey.eTaniaPhoenix))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(132, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eTaniaIfrit))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(16, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eFlorialNymph))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(5, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eFlorialEnt))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(4, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem))
            CreateNewPlayerMonster(GetNewPlayerMonsterData(121, uPocket), false);

        if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(121, uPocket), false);
        }
        

        // These four monsters, two each of two unit IDs, are added on every run whatever the
        // traits.
        CreateNewPlayerMonster(GetNewPlayerMonsterData(101, uPocket), false);
        CreateNewPlayerMonster(GetNewPlayerMonsterData(101, uPocket), false);
        CreateNewPlayerMonster(GetNewPlayerMonsterData(104, uPocket), false);
        CreateNewPlayerMonster(GetNewPlayerMonsterData(104, uPocket), false);

        //상점 효과 데이터
        for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eStartMonster); i++)
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(sRandomMonster), false);
        }

        // eRandomRelic returns eNone when no relic of the drawn grade is unlocked.
        for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eStartRelic); i++)
        {
            AddRelic(eRandomRelic);
        }

        // Goes through the nGold setter, which clamps to nMaxGold and logs the increase from the
        // reset value 0 into eAccGold.
        nGold = 100 + (long)GetRebirthStoreFactor(ValueKey.eStartGold);
        // The run's rebirth points end the reset at 100.
        nRebirthPt = 100;

		// Counts only dictMonster entries, so the demon lord, who is held in dataMW, is not
		// included.
		SetInt(ValueKey.eBeginMonster, current.dictMonster.Count);

		// Counts every non-empty area, including the dark road and the shrines.
		listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
		for (int i = 0; i < listTemp.Count; i++)
		{
			if (listTemp[i].eRoomID != RoomKey.eNone)
			{
				AddInt(ValueKey.eBeginRoom);
			}
		}


        SaveManager.PlayerDataSave();
    }

    #endregion

    #region 데이터 반환
    /// <summary>
    /// Sum of the three user unlock lists.
    /// </summary>
    public static int nTotalUserUnlockCnt
    {
        get
        {
            return current.listUnlockRelic.Count + current.listUnlockRoom.Count + current.listUnlockUnit.Count;
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so a record for current.eMawang must already exist, as
    /// SetStartData ensures; otherwise it throws KeyNotFoundException.
    /// </summary>
    public static PlayerRebirthData dataRebirth
    {
        get
        {
            return current.dictRebirth[current.eMawang];
        }
    }

    public static bool isBossKilled
    {
        get
        {
            return current.bBossKill;
        }
    }

    /// <summary>
    /// Linear growth: base plus growth times level. For example, base 10, growth 2 at level 3 gives
    /// 16.
    /// </summary>
    public static float GetRoomValue1(RoomKey eID, int nLv)
    {
        return BData.GetRoom(eID).fValue01 + BData.GetRoom(eID).fGrow01 * nLv;
    }

    public static float GetRoomValue2(RoomKey eID, int nLv)
    {
        return BData.GetRoom(eID).fValue02 + BData.GetRoom(eID).fGrow02 * nLv;
    }

    /// <summary>
    /// Scaled damage plus a flat part. For example, damage 20, growth 5 at level 2 and rate 1.5
    /// gives 45; a trap bonus of 10 with fDamageBonus 0.5 adds 5, for 50.
    /// </summary>
    public static float GetRoomDamage(RoomKey eID, int nLv)
    {
        float fVal = (BData.GetRoom(eID).fDamage + BData.GetRoom(eID).fDamageGrow * nLv) * fTrapBonusDmgRate;
        fVal += fTrapBonusDmg * BData.GetRoom(eID).fDamageBonus;
        return fVal;
    }

    /// <summary>
    /// Returns the room's buff keys as stored; the level does not change them.
    /// </summary>
    public static BuffKey[] GetRoomBuffKey(RoomKey eID, int nLv)
    {
        return BData.GetRoom(eID).arrBuffKey;
    }

    /// <summary>
    /// The array length follows arrBuffKey, so arrBuffValue and arrBuffGrow need at least that many
    /// entries. Each value is base plus growth times level.
    /// </summary>
    public static int[] GetRoomBuffValue(RoomKey eID, int nLv)
    {
        int[] arrValues = new int[BData.GetRoom(eID).arrBuffKey.Length];

        for (int i = 0; i < arrValues.Length; i++)
        {
            arrValues[i] = BData.GetRoom(eID).arrBuffValue[i] + BData.GetRoom(eID).arrBuffGrow[i] * nLv;
        }

        return arrValues;
    }

    /// <summary>
    /// Goes through GetMWRebirthData, so unlike dataRebirth it creates a missing record instead of
    /// throwing.
    /// </summary>
    public static int nRebirthLv
    {
        get
        {
            return (int)GetMWRebirthData(current.eMawang).nRebirthLv;
        }
    }

    /// <summary>
    /// Stored in the int dictionary under eUserRebirthExp.
    /// </summary>
    public static int nUserRebirthExp
    {
        get
        {
            return GetInt(ValueKey.eUserRebirthExp);
        }

        set
        {
            SetInt(ValueKey.eUserRebirthExp, value);
        }
    }

    /// <summary>
    /// Stored in the int dictionary under eUserRebirthLv.
    /// </summary>
    public static int nUserRebirthLv
    {
        get
        {
            return GetInt(ValueKey.eUserRebirthLv);
        }

        set
        {
            SetInt(ValueKey.eUserRebirthLv, value);
        }
    }


    #endregion

    #region 행동카드 계산식

    /// <summary>
    /// Builds the 11-by-20 task-card grid. Fixed rows are set first, the free cells are counted,
    /// that many cards are drawn by weight, and the shuffled cards fill the free cells. The start
    /// point is then pushed at row -1.
    /// </summary>
    public static void SetActionTree()
    {
        current.eTaskTree = new TaskKey[11, 20];
        current.listTaskTreePoint.Clear();
        eDungeonUIType = UIActionType.eActionCardTree;

        // Sets the top row width. Row i spans nCardType + 2i cells before the width is capped and
        // halved below.
        int nCardType = 3; //정상남기기
        int nX = current.eTaskTree.GetLength(0);
        int nY = current.eTaskTree.GetLength(1);
        // Centre column; with 11 columns, floor(10 * 0.5) = 5.
        int nStart = Mathf.FloorToInt((nX - 1) * 0.5f);
        int nDefaultTask = 0;

        //뼈대를 만든다
        for (int i = 0; i < nY; i++)
        {
            int nSpace = nCardType + 2 * i;
            // Turns the row width into a half-width around the centre. Row 0: 3 → 1 (columns 4 to
            // 6); row 1: 5 → 2 (3 to 7); row 3: 9 → 4 (1 to 9); row 4: 11 → 5 (0 to 10); from row
            // 5 the width is over 11, so it is set to 11 and the bounds check trims it to columns
            // 0 to 10.
            nSpace = (nSpace > current.eTaskTree.GetLength(0))? current.eTaskTree.GetLength(0) : (int)(nSpace * 0.5f);
            TaskKey eFillTask = TaskKey.eNone;

            // Row 0 holds general battles, the second-to-last row holds events and the last row
            // holds the boss. All other rows stay eNone so random cards can fill them.
            if (i == 0)
            {
                eFillTask = TaskKey.eGeneralBattle;
            }
            else if (i == nY - 2)
            {
                eFillTask = TaskKey.eEvent;
            }
            else if (i == nY - 1)
            {
                eFillTask = TaskKey.eBossBattle;
            }

            for (int j = 0; j <= nSpace; j++)
            {
                // Skips offsets that would pass the left edge. With the centre at 5, the right
                // side stays within column 10 whenever the left side passes.
                if (nStart - j < 0)
                    continue;

                current.eTaskTree[nStart - j , i] = eFillTask;
                current.eTaskTree[nStart + j , i] = eFillTask;

                // Counts cells left for random cards. At j = 0 both writes hit the centre column,
                // so it counts once; other offsets count two cells.
                if (eFillTask.Equals(TaskKey.eNone))
                    nDefaultTask += (j > 0) ? 2 : 1;
            }
        }

        List<TaskKey> listTask = new List<TaskKey>();
        List<ActionData> listActVal = new List<ActionData>(BData.dictAction.Values);

        int nTotalRate = BData.nActionTotalRate;
        
        // Without the store item, the astrologer is removed from the pool and its weight from the
        // total, so the weighted draw does not count it.
        if (!CheckBuyRebirthStoreItem(ValueKey.eAddFortuneteller))
        {
            nTotalRate -= BData.GetAction(TaskKey.eAstrologer).nRate;
            listActVal.Remove(BData.GetAction(TaskKey.eAstrologer));
        }

        //랜덤뽑기
        for (int i = 0; i < nDefaultTask; i++)
        {
            // Weighted draw over cumulative ranges; for example, rates 50 and 30 give ranges
            // [0,50) and [50,80). Boss battles and sub-type actions are skipped without adding
            // their rate, and a draw that lands in no range adds no card.
            int nCurRate = 0;
            int nRandom = GetRandom(0, nTotalRate);
            for (int j = 0; j < listActVal.Count; j++)
            {
                if (listActVal[j].eKey == TaskKey.eBossBattle || listActVal[j].eType == TaskType.eSub)
                    continue;

                int nCurPoint = nCurRate + listActVal[j].nRate;

                if (nCurRate <= nRandom && nRandom < nCurPoint)
                {
                    listTask.Add(listActVal[j].eKey);
                    break;
                }

                nCurRate += listActVal[j].nRate;
            }
        }



        // Swaps each position with a randomly chosen position to mix the drawn cards.
        for (int i = 0; i < listTask.Count; i++)
        {
            int nRandom = GetRandom(0, listTask.Count);

            TaskKey eTemp = listTask[i];
            listTask[i] = listTask[nRandom];
            listTask[nRandom] = eTemp;
        }

        //뽑은 카드를 랜덤하게 채운다
        int nCnt = 0;
        // Walks row by row and, within a row, column by column, placing drawn cards in order into
        // every cell still eNone.
        for (int i = 0; i < nY; i++)
        {
            for (int j = 0; j < nX; j++)
            {
                if (!current.eTaskTree[j, i].Equals(TaskKey.eNone))
                    continue;

                current.eTaskTree[j, i] = listTask[nCnt];
                nCnt++;
            }
        }

        SaveManager.PlayerDataSave();
        // The first point is the centre column at row -1, one row before the first row, so
        // nNowTaskTreeX and nNowTaskTreeY give the start position.
        SetTaskTreePoint(nStart, -1);
    }

    /// <summary>
    /// Expects the area to exist; GetPlayerAreaData returns null for an unknown id.
    /// </summary>
    public static void SetAreaDisuseTimes(long uID, int nVal)
    {
        PlayerAreaData data = GC.GetPlayerAreaData(uID);
        data.nDisuseTimes = nVal;
        current.dictAreaBlueprint[uID] = data;
    }

    /// <summary>
    /// Each point is stored as a 1-by-2 array with x at [0,0] and y at [0,1]. The list is the path
    /// taken, and its last entry is the current position.
    /// </summary>
    public static void SetTaskTreePoint(int x, int y)
    {
        int[,] table = new int[,] { { x, y } };

        current.listTaskTreePoint.Add(table);
    }

    /// <summary>
    /// Column of the latest point, or -1 before any point exists.
    /// </summary>
    public static int nNowTaskTreeX
    {
        get
        {
            if (current.listTaskTreePoint.Count > 0)
                return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 0];
            else
                return -1;
        }
    }

    /// <summary>
    /// Row of the latest point, or -1 before any point exists. Right after SetActionTree it is also
    /// -1, the start row.
    /// </summary>
    public static int nNowTaskTreeY
    {
        get
        {
            if (current.listTaskTreePoint.Count > 0)
                return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 1];
            else
                return -1;
        }
    }

    /// <summary>
    /// x indexes the column and y the row, matching how SetActionTree fills the grid.
    /// </summary>
    public static TaskKey GetTaskCard(int x, int y)
    {
        return current.eTaskTree[x, y];
    }

    #endregion

    #region 레이팅 차감 계산식

    /// <summary>
    /// Rebirth points held in the long dictionary.
    /// </summary>
    public static long nRebirthPt
    {
        get
        {
            return GetLong(ValueKey.eRebirthPt);
        }

        set
        {
            SetLong(ValueKey.eRebirthPt, value);
        }
    }

    #endregion

    #region 난이도 관리

    /// <summary>
    /// Read-only; Rebirth writes it through SetInt.
    /// </summary>
    public static int nDifficult
    {
        get
        {
            return GetInt(ValueKey.eDifficult);
        }
    }

    public static int nClearDiff
    {
        get
        {
            return GetInt(ValueKey.eClearDifficult);
        }
        set
        {
            SetInt(ValueKey.eClearDifficult, value);
        }
    }
    #endregion

    #region 퀘스트 진행 관리

    /// <summary>
    /// Looks up the quest definition for the type and runs the other overload.
    /// </summary>
    public static void CompleteQuest(QuestType eID)
    {
        GC.CompleteQuest(BData.GetQuest(eID));
    }

    /// <summary>
    /// Advances at most one step per call. It stops when every step in listMax is done or when
    /// CheckQuest reports progress under 1. After the step count goes up, the new count is reported
    /// to the achievement manager.
    /// </summary>
    public static void CompleteQuest(QuestData data)
    {
        int nStep = GetPlayerQuestCompleteStep(data.eType);

        if (nStep >= data.listMax.Count)
            return;

        if (GC.CheckQuest(data) < 1)
            return;

        if (current.dictQuest.ContainsKey(data.eType))
            current.dictQuest[data.eType]++;
        else
            current.dictQuest.Add(data.eType, 1);

		GPGSMgr.single.CheckAchievement(data.eType, current.dictQuest[data.eType]);
    }

    /// <summary>
    /// Number of completed steps for the quest type; 0 if it has none.
    /// </summary>
    public static int GetPlayerQuestCompleteStep(QuestType eType)
    {
        if (current.dictQuest.ContainsKey(eType))
            return (int)current.dictQuest[eType];
        else
            return 0;
    }

	#endregion

    #region 일차관리

    /// <summary>
    /// The setter records the change, reseeds Unity's generator from the new day, raises this
    /// difficulty's best-day log if needed, and adds the day difference to each streak log.
    /// </summary>
    public static int nDay
    {
        get
        {
            return (int)current.nDay;
        }

        set
        {
            // Computed before the field changes. Jumping from day 4 to day 6 adds 2 to each streak
            // log.
            int nDifferent = value - nDay;
            current.nDay = value;

            // GetRandomSeed includes nDay * 100, so each day gets its own repeatable sequence for
            // a given saved key.
            UnityEngine.Random.InitState(GetRandomSeed());

            // Builds the log key name from the difficulty number. LogKey needs a matching member,
            // such as eDaysMaxDiff3, or Enum.Parse throws.
            LogKey eLog = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + nDifficult);

            if(GetLog(eLog) < nDay)
                SetLog(eLog, nDay);

            // Other code sets these streak logs to -1 when a streak breaks, so a later one-day
            // step brings them back to 0.
            AddLog(LogKey.eNoCultureDays, nDifferent);
            AddLog(LogKey.eNoDealerDays, nDifferent);
            AddLog(LogKey.eNoSpecialModiRoomDays, nDifferent);
            AddLog(LogKey.eNoMWComposeDays, nDifferent);
            AddLog(LogKey.eNoBuildFunctionDays, nDifferent);

        }
    }

    #endregion

    #region 무법도 관리

    /// <summary>
    /// Number of boss battles in this run; Rebirth resets it to 0.
    /// </summary>
    public static int nBossBattle
    {
        get
        {
            return GetInt(ValueKey.eBossBattle);
        }

        set
        {
            SetInt(ValueKey.eBossBattle, value);
        }
    }

    #endregion

    #region 계산식

    /// <summary>
    /// Integer arithmetic, with the halving after multiplying by 5. Day 4 with no boss gives 20 +
    /// 10*5/2 = 45; day 5 gives 20 + 55/2 = 47. Each boss battle takes 10 days' worth off.
    /// </summary>
    public static int nNotoriety
    {
        get
        {
            return 20 + (nDay + 6 - nBossBattle * 10) * 5 / 2;
        }
    }

    /// <summary>
    /// The setter clamps to nMaxGold, logs only increases into eAccGold and refreshes the top bar
    /// when the page exists. For example, 999,900 set to 1,000,200 is stored as 1,000,000 and logs
    /// 100.
    /// </summary>
    public static long nGold
    {
        get
        {
            return GetLong(ValueKey.eGold);
        }

        set
        {
            if (value > nMaxGold)
                value = nMaxGold;

            if (value > nGold)
                AddLog(LogKey.eAccGold, (int)(value - nGold));

            SetLong(ValueKey.eGold, value);

            if (pageDefence.obj != null)
                pageDefence.obj.RefreshTopBar();
        }
    }

    /// <summary>
    /// Total earned: user rebirth level times nLvMaseog, plus the rewards of every completed quest
    /// step, plus the cost of each maseog-category pack whose detail keys appear in a purchased
    /// shop pack.
    /// </summary>
    public static long uMaxMaseog // 부활 시 얻을 마세오그
    {
        get
        {
            long nVal = nUserRebirthLv * nLvMaseog;
            List<QuestType> listKeys = new List<QuestType>(current.dictQuest.Keys);

            for (int i = 0; i < listKeys.Count; i++)
            {
                int nStep = GetPlayerQuestCompleteStep(listKeys[i]);
                if (nStep <= 0)
                    continue;

                QuestData dataTemp = BData.GetQuest(listKeys[i]);

                // Adds rewards for steps 0 to nStep-1; for example, step 2 adds listReward[0] +
                // listReward[1]. listReward needs at least nStep entries.
                for (int j = 0; j < nStep; j++)
                    nVal += dataTemp.listReward[j];
            }

            // Each ShopID key is counted once here; the stored purchase count is not read.
            List<ShopID> listPurchase = new List<ShopID>(current.dictShop.Keys);
            List<RebirthStorePackData> listMaseogPack = new List<RebirthStorePackData>();
            listMaseogPack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));

            for(int i = 0; i < listPurchase.Count; i++)
            {
                // Converts the ShopID name into a ValueKey name, so every purchased ShopID needs a
                // ValueKey member with the same name or Enum.Parse throws.
                RebirthStorePackData dataTemp2 = BData.GetRebirthStorePackData((ValueKey)Enum.Parse(typeof(ValueKey), listPurchase[i].ToString()));

                for(int j = 0; j < dataTemp2.listDetail.Count; j++)
                {
                    ValueKey eKey = dataTemp2.listDetail[j];

                    for(int k = 0; k < listMaseogPack.Count;k++)
                    {
                        if (listMaseogPack[k].listDetail.Contains(eKey))
                            nVal += listMaseogPack[k].nCost;
                    }
                }
            }

            return nVal;
        }
    }

    /// <summary>
    /// Balance left: uMaxMaseog minus what has been spent. For each maseog pack, each detail key's
    /// total buy count is multiplied by the pack cost and subtracted. For example, 300 earned minus
    /// one key bought twice at 50 leaves 200.
    /// </summary>
    public static long uMaseog
    {
        get
        {
            long uAcc = uMaxMaseog;
            List<RebirthStorePackData> listMaseog = new List<RebirthStorePackData>();
            listMaseog.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));

            for (int i = 0; i < listMaseog.Count; i++)
            {
                //구매 횟수만큼 곱하기
                for(int j = 0; j < listMaseog[i].listDetail.Count; j++)
                    uAcc -= GC.GetRebirthStoreTotalBuyCnt(listMaseog[i].listDetail[j]) * listMaseog[i].nCost;
            }

            return uAcc;
        }
    }

    #endregion
    #region 몬스터

    /// <summary>
    /// Returns null for an unknown UID.
    /// </summary>
    public static PlayerMonsterData GetPlayerMonster(long uid)
    {
        if (current.dictMonster.ContainsKey(uid))
            return current.dictMonster[uid];

        return null;
    }

    /// <summary>
    /// Returns Vector2.zero for an unknown UID.
    /// </summary>
    public static Vector2 GetPlayerAreaPosition(long uid)
    {
        if(current.dictAreaBlueprint.ContainsKey(uid))
            return new Vector2(current.dictAreaBlueprint[uid].fAreaPositionX, current.dictAreaBlueprint[uid].fAreaPositionY);

        return Vector2.zero;
    }

    /// <summary>
    /// Returns null for an unknown UID; several callers use the result without checking.
    /// </summary>
    public static PlayerAreaData GetPlayerAreaData(long uID)
    {
        if (current.dictAreaBlueprint.ContainsKey(uID))
            return current.dictAreaBlueprint[uID];

        return null;
    }

    /// <summary>
    /// Collects areas whose room is built, is not the dark road or a shrine, and has not been
    /// upgraded yet.
    /// </summary>
    public static List<long> GetUnupgradePlayerAreas()
    {
        List<PlayerAreaData> listData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long> listUpgradable = new List<long>();
        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].eRoomID.Equals(RoomKey.eNone))
                continue;

            if (listData[i].eRoomID.Equals(RoomKey.eDarkRoad))
                continue;

            if (BData.GetRoom(listData[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
                continue;

            if (listData[i].bRoomUpgrade)
                continue;

            listUpgradable.Add(listData[i].uID);
        }
        return listUpgradable;
    }

    #endregion

    #region 몬스터 생산

    /// <summary>
    /// Puts a copy of pData into an existing area. The area's own UID, grid position and disuse
    /// count are kept, and whatever pData held for them is dropped. It also records the area for
    /// the placement particle effect, logs rebuild counts and adds the room to the seen-room list.
    /// </summary>
    public static PlayerAreaData CreateNewPlayerRoom(long uAreaID, PlayerAreaData pData)
    {
        PlayerAreaData data = GetPlayerAreaData(uAreaID);
        PlayerAreaData newData = pData.copy;

        newData.uID = uAreaID;
        newData.nGridX = data.nGridX;
        newData.nGridY = data.nGridY;
        newData.nDisuseTimes = data.nDisuseTimes;

        current.dictAreaBlueprint[uAreaID] = newData;
        if (pageDefence.obj != null)
        {
            // Registers each area for the placement particle effect only once.
            if(!pageDefence.obj.listBatchParticleArea.Contains(uAreaID))
                pageDefence.obj.listBatchParticleArea.Add(uAreaID);
        }

        // Empty rooms and shrines do not count as rebuilds.
        if (!pData.eRoomID.Equals(RoomKey.eNone) && !BData.GetRoom(pData.eRoomID).eRoomType.Equals(RoomType.eShrine))
            AddLog(LogKey.eReBuildRoom, 1);

        List<PlayerAreaData> listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        // Becomes true only when no area is left empty after this placement. The dark road counts
        // as filled.
        bool bAll = true;

        for (int i = 0; i < listTemp.Count; i++)
        {
            if (listTemp[i].eRoomID.Equals(RoomKey.eNone))
                bAll = false;
        }

        if (bAll)
            AddLog(LogKey.eReAllRoomInDungeon, 1);

        AddItemLog(ItemType.eRoom, newData.eRoomID);

        return newData;
    }

    /// <summary>
    /// Creates room data that is not placed yet. Its experience is random unless given, and it is
    /// levelled up right away.
    /// </summary>
    public static PlayerAreaData GetNewPlayerRoom(RoomKey eKey, int nExp = -1, int nFixUpg = -1)
    {
        // Holding this relic makes every new room start upgraded unless nFixUpg overrides it.
        bool bUpgraded = CheckRelic(RelicKey.eUnknowRelic3);

        PlayerAreaData data = new PlayerAreaData();
        //상점 업그레이드

        if (BData.GetRoom(eKey).byGrade < nBossBattle && GetRandom(0, 100) < 10)
            bUpgraded = true;

        // nFixUpg 0 forces not upgraded and any other value except -1 forces upgraded, overriding
        // the relic and the random roll.
        if (nFixUpg != -1)
            bUpgraded = nFixUpg == 0 ? false : true;

        data.eRoomID = eKey;
        data.bRoomUpgrade = bUpgraded;
        data.nDisuseTimes = 0;
        // By default a random value in [nDay*10, nDay*25), upper bound excluded; on day 0 both
        // bounds are 0, which yields 0.
        data.nExp = (nExp == -1) ? GetRandom(nDay * 10, nDay * 25) : nExp;

        // Levelling is skipped for rooms whose base nExp is 0, because CalcNeedExpRoom would then
        // return 0 and the loop would never end. Base 100 with 250 experience becomes level 1 with
        // 150, then level 2 with 38.
        if (BData.GetRoom(eKey).nExp > 0)
        {
            while (CalcNeedExpRoom(eKey, data.nLevel) <= data.nExp)
                LevelUpPlayerRoom(data);
        }

        return data;
    }

    /// <summary>
    /// Builds monster data that is not registered yet. Promotion, skills, placement, experience and
    /// grade are set first, then it levels up; hatchery rooms can add extra levels when bCulture is
    /// set.
    /// </summary>
    public static PlayerMonsterData GetNewPlayerMonsterData(short sID, long uBatchArea = 0, int nGrade = -1,  List<SkillKey>listSkill = null, int nExp = -1, bool bCulture = false, int nFixUpg = -1)
    {
        bool bPromote = false;

        PlayerMonsterData data = new PlayerMonsterData();
        UnitData dataTemp = BData.GetUnit(sID);

        //상점 업그레이드
        if (dataTemp.byGrade < nBossBattle && GetRandom(0, 100) < 20)
            bPromote = true;

        if (nFixUpg != -1)
            bPromote = (nFixUpg == 0) ? false : true;

        data.sID = sID;

        if (listSkill == null)
            data.listSkill.AddRange(dataTemp.listStartSkill);
        else
            data.listSkill.AddRange(listSkill);


        data.uBattleArea = uBatchArea;
        data.nLevel = 0;

        data.bUpgrade = bPromote;

        // By default a random value in [nDay/2, nDay) times 100; day 6 gives 300, 400 or 500.
        data.nExp = (nExp == -1) ? GetRandom(nDay / 2, nDay) * 100 : nExp;
        data.nGrade = (nGrade < 0) ? BData.GetUnit(sID).byGrade : nGrade ;

        // Runs before the monster has a registered UID. If uID is still 0 here,
        // LevelUpPlayerMonster skips the random level-up rewards.
        AutoLevelUpMonster(data);

        // Every hatchery room adds its rounded fValue1 in extra levels. Each extra level first
        // adds exactly the experience needed, so leftover experience carries over unchanged.
        if (bCulture)
        {
            int nRebirthLevel = 0;
            List<PlayerAreaData> listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);

            for (int i = 0; i < listTemp.Count; i++)
            {
                if (listTemp[i].eRoomID != RoomKey.eHatchery)
                    continue;

                nRebirthLevel += Mathf.RoundToInt(listTemp[i].fValue1);
            }

            for (int i = 0; i < nRebirthLevel; i++)
            {
                
                data.nExp += CalcNeedExpMonster(data.nLevel, data.byGrade);
                LevelUpPlayerMonster(data);
            }
        }

        return data;
    }

    /// <summary>
    /// Gives the data the next monster UID and stores the same object, not a copy. It updates the
    /// creation and girl-monster logs and the seen list. With bAny it shows the acquire popup,
    /// which needs pageDefence.obj to be non-null.
    /// </summary>
    public static long CreateNewPlayerMonster(PlayerMonsterData pData, bool bAny = true)
    {
        PlayerMonsterData data = pData;

        data.uID = AddLong(ValueKey.eMonsterUID, 1);
        current.dictMonster.Add(data.uID, data);

        AddLog(LogKey.eReCultureMon, 1);
        AddLog(LogKey.eAccMonCnt, 1);

        if (BData.GetUnit(pData.sID).eUnitType.Equals(UnitType.eMonGirl))
            AddLog(LogKey.eReCultureGirlMon, 1);

        AddItemLog(ItemType.eUnit, data.sID);

        if(bAny)
            pageDefence.obj.ShowAcquireMonster(data);

        return data.uID;
    }

    /// <summary>
    /// Picks an equipment grade from five weights that start at 1, where store purchases lower the
    /// weights of grades 0 and 1. It then picks a random unlocked item of that grade, or from the
    /// rare list when bRare is set.
    /// </summary>
    public static PlayerEquipmentData CreateNewPlayerEquipment(bool bRare = false)
    {
        //장비 희귀도 조정 계산식
        List<float> listRate = new List<float>();
        for (int i = 0; i < 5; i++)
            listRate.Add(1);

        listRate[0] -= GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade0Rate);
        listRate[1] -= GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade1Rate);
        Debug.Log("1성 확롤: " + listRate[0] + " / 2성 확률 : " + listRate[1]);

        float fSumVal = 0;

        for (int i = 0; i < listRate.Count; i++)
            fSumVal += listRate[i];

        // Unity's float Range can return the upper bound itself. If no range contains the draw,
        // bSelectedGrade stays 0. Example: weights 0.5, 1, 1, 1, 1 sum to 4.5; a draw of 0.7 falls
        // in [0.5, 1.5), grade 1.
        float fRandom = GetRandom(0f, fSumVal);
        float fCurVal = 0;
        byte bSelectedGrade = 0;

        for(int i = 0; i < listRate.Count;i++)
        {
            // Weights at or below 0 are skipped without moving fCurVal, so the next grade's range
            // starts where the last positive one ended.
            if (listRate[i] <= 0f)
                continue;

            if (fCurVal <= fRandom && fRandom < fCurVal + listRate[i])
            {
                bSelectedGrade = (byte)i;
                break;
            }

            fCurVal += listRate[i];
        }

        List<EquipmentData> listRandomElem = new List<EquipmentData>();

        if (bRare)
        {
            listRandomElem.AddRange(BData.listUnlockRareEquip);
        }

        else
            listRandomElem.AddRange(BData.GetUnlockEquipmentByGrade(bSelectedGrade));

        PlayerEquipmentData data = new PlayerEquipmentData();
        EquipmentData dataRandom = listRandomElem[GetRandom(0, listRandomElem.Count)];
        data.sID = dataRandom.sID;

        
        // Only equipment that has a skill adds it to the item.
        if (!dataRandom.skill.Equals(SkillKey.eNone))
        {
            data.listSkill.Add(dataRandom.skill);
        }


        return data;
    }

    /// <summary>
    /// Replaces a monster with a new unit that keeps the same battle area and gets the old
    /// monster's accumulated experience. That figure includes the grade and upgrade bonuses from
    /// GetAccuMonExp. The old data is passed to the animation before removal, and the new monster
    /// gets a fresh UID.
    /// </summary>
    public static void ChangePlayerMonster(PlayerMonsterData pData, short sID)
    {
        PlayerMonsterData newData = GetNewPlayerMonsterData(sID, pData.uBattleArea, BData.GetUnit(sID).byGrade, BData.GetUnit(sID).listStartSkill, GetAccuMonExp(pData));
        pageDefence.obj.ShowChangeMonster(pData, newData);
        RemovePlayerMonster(pData.uID, false);
        GC.CreateNewPlayerMonster(newData, false);
    }

    /// <summary>
    /// The animation reads the dictionary with the indexer, so when bAny is set the UID must exist.
    /// </summary>
    public static void RemovePlayerMonster(long uID, bool bAny = true)
    {
        if (pageDefence.obj != null && bAny)
        {
            pageDefence.obj.ShowDisappearMonster(current.dictMonster[uID]);
        }

        if (current.dictMonster.ContainsKey(uID))
            current.dictMonster.Remove(uID);
    }

    /// <summary>
    /// Only clears the room key. The area stays in the blueprint with its grid position, so the
    /// slot becomes empty and can be built on again.
    /// </summary>
    public static void RemovePlayerArea(long uID, bool bAni = true)
    {
        PlayerAreaData data = GetPlayerAreaData(uID);

        if (pageDefence.obj != null && bAni)
            pageDefence.obj.ShowDisappearRoom(GetPlayerAreaData(uID));

        data.eRoomID = RoomKey.eNone;
    }

    public static void UpgradePlayerAreaRoom(PlayerAreaData data)
    {
        data.bRoomUpgrade = true;
    }

    /// <summary>
    /// Adds experience without levelling; callers run AutoLevelUpMonster when they want levels
    /// applied.
    /// </summary>
    public static int AddExpPlayerMonster(PlayerMonsterData data, int nExp)
    {

        data.nExp += nExp;
        return (int)data.nExp;
    }

    public static void AddExpPlayerRoom(PlayerAreaData data, int nExp)
    {
        data.nExp += nExp;
    }

    #endregion

    #region 업그레이드 계산식

    /// <summary>
    /// Quadratic per-level cost. Level 0 needs 100; level 3 at grade 2 needs 100 + 3*(12 + 3 + 10)
    /// = 175.
    /// </summary>
    public static int CalcNeedExpMonster(int nLevel, int byGrade = 0)
    {
        return 100 + nLevel * (12 + nLevel + byGrade * 5);
    }

    /// <summary>
    /// Room base cost times 1.12 to the level, rounded. Base 100 at level 2 gives round(125.44) =
    /// 125.
    /// </summary>
    public static int CalcNeedExpRoom(RoomKey eID, int nLevel)
    {
        return Mathf.RoundToInt(BData.GetRoom(eID).nExp * Mathf.Pow(1.12f, nLevel));
    }

    /// <summary>
    /// Level 0 needs 250; level 2 needs 250 + 2*(750 + 300) = 2350.
    /// </summary>
    public static int CalcNeedExpRebirth(int nLevel)
    {
        return 250 + nLevel * (750 + nLevel * 150);
    }

    /// <summary>
    /// Level 0 needs 250; level 2 needs 250 + 2*(500 + 200) = 1650.
    /// </summary>
    public static int CalcNeedExpUserRebirth(int nLevel)
    {
        return 250 + nLevel * (500 + nLevel * 100);
    }

    //유저 부활 레벨업!
    public static void LevelUpUserRebirth()
    {
        // Does nothing once the three locked lists are all empty. Otherwise it takes the current
        // level's cost from the stored experience, so callers check that enough experience is
        // stored first.
        if (BData.listLockRelic.Count == 0
            && BData.listLockRoom.Count == 0
            && BData.listLockMonster.Count == 0)
            return;

        nUserRebirthExp -= CalcNeedExpUserRebirth(nUserRebirthLv);
        nUserRebirthLv++;
    } 


    public static string[] LevelUpPlayerRebirth(PlayerRebirthData data)
    {
        // Level 9 is the cap and returns null. Otherwise the method spends the cost for the
        // current level, increments, and returns the unlock items for index newLevel-1.
        if (data.nRebirthLv == 9)
            return null;

        data.nRebirthExp -= CalcNeedExpRebirth(data.nRebirthLv);
        data.nRebirthLv++;

        return BData.AddMWUnlockItem(current.eMawang, data.nRebirthLv - 1);
    }

    /// <summary>
    /// Checking the room's base nExp first stops an endless loop for rooms whose required
    /// experience is 0.
    /// </summary>
    public static void AutoLevelUpRoom(PlayerAreaData data)
    {
        while(BData.GetRoom(data.eRoomID).nExp > 0 && data.nExp >= CalcNeedExpRoom(data.eRoomID, data.nLevel))
        {
            LevelUpPlayerRoom(data);
        }
    }

    /// <summary>
    /// Each level costs at least 100, so the loop ends once the stored experience is below the next
    /// cost.
    /// </summary>
    public static void AutoLevelUpMonster(PlayerMonsterData data)
    {
        while (data.nExp >= CalcNeedExpMonster(data.nLevel, data.byGrade))
        {
            LevelUpPlayerMonster(data);
        }
    }

    public static void LevelUpPlayerRoom(PlayerAreaData data)
    {
        data.nExp -= CalcNeedExpRoom(data.eRoomID, data.nLevel);
        data.nLevel++;
    }

    /// <summary>
    /// Spends the cost and raises the level. With bLearn set and a nonzero uID, it also draws a
    /// level-up key, adds a random new skill for skill keys, and counts the key. CalcBaseStat
    /// multiplies that count into the stats.
    /// </summary>
    public static void LevelUpPlayerMonster(PlayerMonsterData data, bool bLearn = true)
    {
        data.nExp -= CalcNeedExpMonster(data.nLevel, data.byGrade);
        data.nLevel++;

        if (!bLearn)
            return;

        if (data.uID == 0)
            return;

        // Monsters with fewer than 3 skills can draw skill keys; with 3 or more only non-skill
        // keys are drawn.
        LevelUpKey eKey = (data.listSkill.Count < 3) ? eRandomLevelUpKey : eRandomLevelUpKeyNoSkill;

        if (!data.dictLevelUp.ContainsKey(eKey))
            data.dictLevelUp.Add(eKey, 0);

        // Relies on eLVSKILL1 to eLVSKILL4 being consecutive enum values.
        if (eKey >= LevelUpKey.eLVSKILL1 && eKey <= LevelUpKey.eLVSKILL4)
        {
            List<SkillKey> listLearnableSkill = new List<SkillKey>();
            listLearnableSkill.AddRange(BData.listLearnableSkill);
            byte bGrade = 0;

            for (int i = 0; i < data.listSkill.Count; i++)
            {
                // Removing known skills keeps the new pick from duplicating one the monster
                // already has.
                listLearnableSkill.Remove(data.listSkill[i]);
            }

            switch (eKey)
            {
                case LevelUpKey.eLVSKILL1:
                    bGrade = 1;
                    break;
                    
                case LevelUpKey.eLVSKILL2:
                    bGrade = 2;
                    break;

                case LevelUpKey.eLVSKILL3:
                    bGrade = 3;
                    break;

                case LevelUpKey.eLVSKILL4:
                    bGrade = 4;
                    break;
            }

            List<SkillKey> listLearnGradeSkill = new List<SkillKey>();

            for(int i = 0; i < listLearnableSkill.Count; i++)
                listLearnGradeSkill.Add(listLearnableSkill[i]);

            // Picks uniformly from the learnable skills left. The list needs at least one entry,
            // or Unity's Range(0,0) returns 0 and the index is out of range.
            data.listSkill.Add(listLearnGradeSkill[GetRandom(0, listLearnGradeSkill.Count)]);
        }


        data.dictLevelUp[eKey]++;
    }

    /// <summary>
    /// Marks the stored monster as upgraded; the UID must exist.
    /// </summary>
    public static void UpgradePlayerMonster(long uID)
    {
        PlayerMonsterData data = GetPlayerMonster(uID);
        data.bUpgrade = true;
        current.dictMonster[uID] = data;
    }

    #endregion

    #region 던전블루프린트 관리

    /// <summary>
    /// Always adds a new area with the next blueprint UID. Calling it twice for the same cell makes
    /// two areas there.
    /// </summary>
    public static long SetAreaBlueprint(int nGridX, int nGridY, RoomKey eRoomKey = RoomKey.eNone)
    {
        PlayerAreaData data = new PlayerAreaData();

        data.uID = AddLong(ValueKey.eBluePrintUID, 1);
        data.nGridX = nGridX;
        data.nGridY = nGridY;
        data.eRoomID = eRoomKey;

        current.dictAreaBlueprint.Add(data.uID, data);
        return data.uID;
    }

    /// <summary>
    /// Looks up room data for every area, including empty ones, so the room table needs an entry
    /// for eNone as well.
    /// </summary>
    public static List<long>GetAreaByRoomType(RoomType eType)
    {
        List<PlayerAreaData> dataBase = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long>uTemp = new List<long>();

        for (int i = 0; i < dataBase.Count; i++)
        {
            if (BData.GetRoom(dataBase[i].eRoomID).eRoomType.Equals(eType))
                uTemp.Add(dataBase[i].uID);
        }
        return uTemp;
    }

    /// <summary>
    /// Adds one column just right of the widest room column, one area per row in use, and moves the
    /// dark road one column further out. For example, rooms in columns 0 to 2 on rows -1 to 1 with
    /// the road at 3 gain (3,-1), (3,0) and (3,1), and the road moves to 4.
    /// </summary>
    public static void PlayerDungeonExpand()
    {
        Debug.Log("던전확장");
        List<int> listAccY = new List<int>();
        int nAccX = 0;

        long uDarkid = 0;
        List<PlayerAreaData> dataBase = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);

        for (int i = 0; i < dataBase.Count; i++)
        {
            if (dataBase[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                uDarkid = dataBase[i].uID;
                continue;
            }

            if (nAccX < dataBase[i].nGridX)
                nAccX = dataBase[i].nGridX;

            if (!listAccY.Contains(dataBase[i].nGridY))
                listAccY.Add(dataBase[i].nGridY);

        }

        // Stops at the cap. Starting from column 2 with a cap of 5, at most three expansions take
        // effect.
        if (nAccX == nMaxDungeonX)
            return;

        for (int i = 0; i < listAccY.Count; i++)
        {
            SetAreaBlueprint(nAccX + 1, listAccY[i]);

        }

        PlayerAreaData lastData = GetPlayerAreaData(uDarkid);
        lastData.nGridX = nAccX + 2;
        current.dictAreaBlueprint[uDarkid] = lastData;

        if (pageDefence.obj != null)
        {
            pageDefence.obj.RefreshDungeon();
        }
    }

    #endregion

    #region 불/정수/롱/플롯 형식 키에 대한 값 관리

    /// <summary>
    /// Adds nValue (default 1) and returns the new total; a missing key starts from 0.
    /// </summary>
    public static int AddInt(ValueKey eKey, int nValue = 1)
    {
        return SetInt(eKey, GetInt(eKey) + nValue);
    }

    /// <summary>
    /// Creates the key when missing and then overwrites it, returning the stored value.
    /// </summary>
    public static int SetInt(ValueKey eKey, int nValue)
    {
        if (!current.dictIntValues.ContainsKey(eKey))
        {
            current.dictIntValues.Add(eKey, 0);
        }

        current.dictIntValues[eKey] = nValue;

        return nValue;
    }

    /// <summary>
    /// Missing keys read as 0.
    /// </summary>
    public static int GetInt(ValueKey eKey)
    {
        if (current.dictIntValues.ContainsKey(eKey))
        {
            return current.dictIntValues[eKey];
        }

        return 0;
    }

    /// <summary>
    /// Missing keys read as false.
    /// </summary>
    public static bool GetBool(ValueKey eKey)
    {
        if (current.dictBoolValues.ContainsKey(eKey))
        {
            return current.dictBoolValues[eKey];
        }

        return false;
    }

    public static bool SetBool(ValueKey eKey, bool bBool)
    {
        if (!current.dictBoolValues.ContainsKey(eKey))
        {
            current.dictBoolValues.Add(eKey, false);
        }

        current.dictBoolValues[eKey] = bBool;

        return bBool;
    }

    /// <summary>
    /// Also serves as the UID counter: after a reset to 0, the first call returns 1.
    /// </summary>
    public static long AddLong(ValueKey eKey, long uValue)
    {
        return SetLong(eKey, GetLong(eKey) + uValue);
    }

    public static long SetLong(ValueKey eKey, long uValue)
    {
        if (!current.dictLongValues.ContainsKey(eKey))
        {
            current.dictLongValues.Add(eKey, 0);
        }

        current.dictLongValues[eKey] = uValue;

        return uValue;
    }

    public static long GetLong(ValueKey eKey)
    {
        if (current.dictLongValues.ContainsKey(eKey))
        {
            return current.dictLongValues[eKey];
        }

        return 0;
    }

    /// <summary>
    /// Adds to the stored float and returns the new total; a missing key starts from 0.
    /// </summary>
    public static float AddFloat(ValueKey eKey, float fValue)
    {
        return SetFloat(eKey, GetFloat(eKey) + fValue);
    }

    public static float SetFloat(ValueKey eKey, float fValue)
    {
        if (!current.dictFloatValues.ContainsKey(eKey))
        {
            current.dictFloatValues.Add(eKey, 0);
        }

        current.dictFloatValues[eKey] = fValue;

        return fValue;
    }

    /// <summary>
    /// Missing keys read as 0.
    /// </summary>
    public static float GetFloat(ValueKey eKey)
    {
        if (current.dictFloatValues.ContainsKey(eKey))
        {
            return current.dictFloatValues[eKey];
        }

        return 0;
    }

    /// <summary>
    /// Only replaces an entry that already exists; unknown UIDs are ignored.
    /// </summary>
    public static void SetPlayerMonsterData(PlayerMonsterData data)
    {
        if (current.dictMonster.ContainsKey(data.uID))
            current.dictMonster[data.uID] = data;
    }
    #endregion

    #region 환생특성 상점 관리

    /// <summary>
    /// Only status and function categories give a factor, equal to the total buy count times the
    /// item's fValue. Three purchases at 0.1 give 0.3; other categories give 0.
    /// </summary>
    public static float GetRebirthStoreFactor(ValueKey eKey)
    {
        if (BData.GetRebirthStore(eKey).eCategory != RebirthStoreCategory.eStatusDeo 
            && BData.GetRebirthStore(eKey).eCategory != RebirthStoreCategory.eFunction)
            return 0;

        return GetRebirthStoreTotalBuyCnt(eKey) * BData.GetRebirthStore(eKey).fValue;
    }

    /// <summary>
    /// Sums the detail count for this key across every owned pack, so the same item bought through
    /// different packs adds up.
    /// </summary>
    public static int GetRebirthStoreTotalBuyCnt(ValueKey eKey)
    {
        int nTemp = 0;
        List<PlayerRebirthStoreData> listRebirthStore = new List<PlayerRebirthStoreData>(current.dictRebirthStore.Values);
        for (int i = 0; i < listRebirthStore.Count; i++)
        {
            nTemp += GetPlayerRebirthStoreDetailCnt(listRebirthStore[i].eKey, eKey);
        }
        return nTemp;
    }

    public static bool CheckBuyRebirthStoreItem(ValueKey eKey)
    {
        return GetRebirthStoreTotalBuyCnt(eKey) > 0;
    }

    /// <summary>
    /// Creates the pack record the first time, adds nCnt to its buy count, saves and refreshes game
    /// data.
    /// </summary>
    public static void BuyRebirthStore(ValueKey eKey, int nCnt)
    {
        Debug.Log(eKey + " buying!!!");

        RebirthStorePackData data = BData.GetRebirthStorePackData(eKey);
        PlayerRebirthStoreData data2;

        if (current.dictRebirthStore.ContainsKey(eKey))
            data2 = current.dictRebirthStore[eKey];
        else
        {
            data2 = new PlayerRebirthStoreData();
            data2.eKey = eKey;
            current.dictRebirthStore.Add(eKey, data2);
        }

        data2.nBuyCnt += nCnt;
        current.dictRebirthStore[eKey] = data2;

        SaveManager.PlayerDataSave();
        BData.RefreshGameData();
    }

    /// <summary>
    /// Needs the pack record to exist already, as BuyRebirthStore creates it; otherwise it returns.
    /// It raises the item's detail count and, for unlock categories, adds the unit, room or relic
    /// to the user unlock lists.
    /// </summary>
    public static void UnlockRebirthStoreItem(ValueKey ePackKey, ValueKey eKey)
    {
        Debug.Log(ePackKey + " buy ! " + eKey);

        PlayerRebirthStoreData data = GetPlayerRebirthStoreData(ePackKey);
        if (data == null)
            return;


        if (data.dictDetail.ContainsKey(eKey))
            data.dictDetail[eKey]++;
        else
            data.dictDetail.Add(eKey, 1);

        current.dictRebirthStore[ePackKey] = data;

        RebirthStoreData data2 = BData.GetRebirthStore(eKey);
        if (data2.eCategory == RebirthStoreCategory.eUnlockUnit)
        {
            if (current.listUnlockUnit == null)
                current.listUnlockUnit = new List<short>();

            // Unit unlocks take the unit ID from fValue. Room and relic unlocks parse strValue as
            // an enum name, which throws if no member matches.
            current.listUnlockUnit.Add((short)data2.fValue);
        }

        else if (data2.eCategory == RebirthStoreCategory.eUnlockRoom)
        {
            if (current.listUnlockRoom == null)
                current.listUnlockRoom = new List<RoomKey>();

            current.listUnlockRoom.Add((RoomKey)Enum.Parse(typeof(RoomKey), data2.strValue));
        }

        else if (data2.eCategory == RebirthStoreCategory.eUnlockRelic)
        {
            if (current.listUnlockRelic == null)
                current.listUnlockRelic = new List<RelicKey>();

            current.listUnlockRelic.Add((RelicKey)Enum.Parse(typeof(RelicKey), data2.strValue));
        }

        SaveManager.PlayerDataSave();
        BData.RefreshGameData();
        BData.ResetMWUnlockItem();

        // Both indexers are safe here because the entry was written above.
        Debug.Log(ePackKey + " : " + eKey + "/" + current.dictRebirthStore[ePackKey].dictDetail[eKey]);
    }
    #endregion

    #region 유물 관리
    /// <summary>
    /// Removes the relic record completely, unlike InActiveRelic, which only lowers the count.
    /// </summary>
    public static void RemoveRelic(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            current.dictRelic.Remove(eKey);
    }

    /// <summary>
    /// Sets the relic's count to 1, even if it is already held, then applies its one-time effect.
    /// Some relics are used up at once, and others have their count set to a number of charges.
    /// </summary>
    public static void AddRelic(RelicKey eKey)
    {
        //현재 유물이 없으면 새로 추가
        if (!current.dictRelic.ContainsKey(eKey))
        {
            current.dictRelic.Add(eKey, 1);
        }

        else
        {
            current.dictRelic[eKey] = 1;
        }

        //로그 누적
        AddItemLog(ItemType.eRelic, eKey);

        //상단바 갱신
        if (pageDefence.obj != null)
        {
            pageDefence.obj.RefreshTopBar();
        }

        switch(eKey)
        {
            case RelicKey.eApple:
            case RelicKey.eGrape:
            case RelicKey.eOrange:
            case RelicKey.eBiscuit:
                // Runs before the heals below. A biscuit's HP gain raises max HP through GetMWStat
                // before HealMawangByRate fills HP to that new maximum.
                AddMWStat(BuffKey.eHP, GetRelicValue01ToInt(eKey));
                break;

            case RelicKey.eSpanner:
                // Lowers the demon lord's attack by the relic's first value.
                AddMWStat(BuffKey.eAttack, -1 * GetRelicValue01ToInt(eKey));
                break;
        }

        // The potion and eUnknowRelic17 act once and are then counted down to 0. CheckRelic then
        // reports them as not held, but their key stays in the dictionary.
        if (eKey == RelicKey.eLifePotion)
        {
            HealMawangByRate(1);
            InActiveRelic(eKey); //사용 후 삭제
        }
            
        else if (eKey == RelicKey.eBiscuit)
            HealMawangByRate(1);

        else if (eKey == RelicKey.eUnknowRelic17)
        {
            nGold += GetRelicValue01ToInt(RelicKey.eUnknowRelic17);
            InActiveRelic(eKey); //사용 후 삭제
        }

        else if(eKey == RelicKey.eUnknowRelic3)
        {
            // These relics store their first value as the count, so it works as a charge counter
            // that InActiveRelic can lower.
            current.dictRelic[eKey] = GetRelicValue01ToInt(eKey);
        }

        else if(eKey.Equals(RelicKey.eGetMana1))
        {
            // Goes through the nMaxMana setter, which re-clamps the current mana.
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana1);
        }

        else if (eKey.Equals(RelicKey.eGetMana2))
        {
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana2);
        }

        else if (eKey.Equals(RelicKey.eGetMana3))
        {
            nMaxMana += GetRelicValue01ToInt(RelicKey.eGetMana3);
        }

        else if(eKey.Equals(RelicKey.eBiography))
        {
            current.dictRelic[eKey] = GetRelicValue01ToInt(eKey);
        }


        // Without the defence page, the popup is skipped.
        if (pageDefence.obj == null)
            return;

        pageDefence.obj.RefreshTopBar();
        pageDefence.obj.itemGetRelic.ShowRelicGetAny(eKey);
    }


    /// <summary>
    /// Takes a fraction of max HP: 1 heals fully and negative values deal damage.
    /// </summary>
    public static void HealMawangByRate(float fHeal)
    {
        HealMawangByNumber(statMW.fCalcHP * fHeal);
    }


    /// <summary>
    /// Negative values are damage. With the treasure map, damage is scaled by 1 minus its value, so
    /// -100 at 0.25 becomes -75. HP is clamped to 0 up to max. A phoenix feather revives at its
    /// fraction of max and uses one charge. If HP is still 0, the game-over popup opens.
    /// </summary>
    public static void HealMawangByNumber(float fHeal)
    {
        if (CheckRelic(RelicKey.eTreasureMap) && fHeal < 0)
            fHeal *= 1f - GetRelicValue01(RelicKey.eTreasureMap);

        current.fMWHP = Mathf.Clamp(current.fMWHP + fHeal, 0, statMW.fCalcHP);

        if (current.fMWHP <= 0 && CheckRelic(RelicKey.ePhoenixFeather))
        {
            current.fMWHP = statMW.fCalcHP * GetRelicValue01(RelicKey.ePhoenixFeather);
            InActiveRelic(RelicKey.ePhoenixFeather);
        }

        //계산 이후 갱신 + 사망판정
        if (pageDefence.obj != null)
        {
            pageDefence.obj.RefreshTopBar();
            if (pageDefence.obj.MWUnit != null)
                pageDefence.obj.MWUnit.fCurrentHP = current.fMWHP;
        }

        if (current.fMWHP <= 0)
            UIMgr.AddPage("PopupGameOver");
    } 

    /// <summary>
    /// Sets HP to 0 and opens the game-over popup without going through the heal path, so the
    /// phoenix feather does not trigger.
    /// </summary>
    public static void OnRetire()
    {
        current.fMWHP = 0;
        UIMgr.AddPage("PopupGameOver");
    }

    /// <summary>
    /// Lowers the count but keeps the key, so GetRelicValue01 still returns the value while
    /// CheckRelic turns false once the count reaches 0.
    /// </summary>
    public static void InActiveRelic(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            current.dictRelic[eKey]--;
    }

    /// <summary>
    /// Held means present with a count above 0.
    /// </summary>
    public static bool CheckRelic(RelicKey eKey)
    {
        if(current.dictRelic.ContainsKey(eKey))
            return (current.dictRelic[eKey] > 0) ? true : false;

        return false;
    }

    /// <summary>
    /// Counts at or below 0 report as 0.
    /// </summary>
    public static int GetRelicCount(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            return (current.dictRelic[eKey] <= 0) ? 0 : current.dictRelic[eKey];

        return 0;
    }

    /// <summary>
    /// Only checks that the key exists, so a used-up relic still returns its value.
    /// </summary>
    public static float GetRelicValue01(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            return BData.GetRelic(eKey).fValue01;

        return 0;
    }

    public static int GetRelicValue01ToInt(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            return Mathf.RoundToInt(BData.GetRelic(eKey).fValue01);

        return 0;
    }

    public static float GetRelicValue02(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            return BData.GetRelic(eKey).fValue02;

        return 0;
    }

    public static int GetRelicValue02ToInt(RelicKey eKey)
    {
        if (current.dictRelic.ContainsKey(eKey))
            return Mathf.RoundToInt(BData.GetRelic(eKey).fValue02);

        return 0;
    }
    #endregion

    #region  Method of AutoAction
    /// <summary>
    /// Area 0 returns monsters that are not placed in any area.
    /// </summary>
    public static List<PlayerMonsterData> GetBatchMonsterByArea(long uID)
    {

        List<PlayerMonsterData> listData = new List<PlayerMonsterData>();
        List<PlayerMonsterData> listDataBase = new List<PlayerMonsterData>(current.dictMonster.Values);

        for(int i = 0; i < listDataBase.Count;i++)
        {
            if(listDataBase[i].uBattleArea == uID)
            {
                listData.Add(listDataBase[i]);
            }
        }

        return listData;

    }

    /// <summary>
    /// Builds a unit's stats. Monsters and the demon lord use base plus growth, equipment,
    /// demon-lord or global bonuses, lounge rooms and level-up counts; heroes use scaling from the
    /// day and boss count. Start buffs from skills are then added for every unit.
    /// </summary>
    public static BattleStat CalcBaseStat(short sID, bool bUpgrade,
        bool isHero, bool isMW, int nLevel, byte byGrade, List<SkillKey> listSkill, Dictionary<LevelUpKey, ObscuredInt> dictLevelUp, List<PlayerEquipmentData> listEquipment)
    {

        UnitData data = BData.GetUnit(sID);
        BattleStat statTemp = new BattleStat();

        int nUpgrade = bUpgrade ? 1 : 0;
        int[] roomCount = GetRoomCount();

        statTemp.fActionSpd = 1f;

        // Growth is applied once for the upgrade plus once per grade above the unit's own grade,
        // and only the first equipment counts. Base HP 50 and growth 10, upgraded and one grade
        // up, gives 70 before equipment.
        if (!isHero)
        {
            //공식에 단계 차수를 곱하여 합산
            statTemp.fCalcHP = data.fHPBase + data.fHPGrow * (nUpgrade + (byGrade - data.byGrade)) + ((listEquipment.Count > 0) ? BData.GetEquipment(listEquipment[0].sID).nHP : 0);
            statTemp.fCalcAtk = data.fATKBase + data.fATKGrow * (nUpgrade + (byGrade - data.byGrade)) + ((listEquipment.Count > 0) ? BData.GetEquipment(listEquipment[0].sID).nAttack : 0);
            statTemp.fCalcDef = data.fDEFBase + data.fDEFGrow * (nUpgrade + (byGrade - data.byGrade)) + ((listEquipment.Count > 0) ? BData.GetEquipment(listEquipment[0].sID).nDefence : 0);

            // The demon lord adds growth per level, accumulated stats from AddMWStat, double
            // action speed and relic bonuses scaled by room counts. GetRoomCount indices are 0
            // fight, 1 function, 2 trap, 3 shrine.
            if (isMW)
            {
                //마왕 고유의 능력치를 더한다 
                statTemp.fCalcHP += data.fHPGrow * nLevel + GetMWStat(BuffKey.eHP);
                statTemp.fCalcAtk += data.fATKGrow * nLevel + GetMWStat(BuffKey.eAttack);
                statTemp.fCalcDef += data.fDEFGrow * nLevel + GetMWStat(BuffKey.eDefence);

                statTemp.fActionSpd *= 2;

                if (CheckRelic(RelicKey.eBrokenPromise))
                    statTemp.fCalcAtk += (roomCount[1] + roomCount[2]) * GetRelicValue01(RelicKey.eBrokenPromise);

                if (CheckRelic(RelicKey.eBluePrint))
                    statTemp.fCalcDef += roomCount[2] * GetRelicValue01(RelicKey.eBluePrint);

                if (CheckRelic(RelicKey.eMawangAtkByTrapCnt))
                    statTemp.fCalcAtk += roomCount[2] * GetRelicValue01(RelicKey.eMawangAtkByTrapCnt);

                if (CheckRelic(RelicKey.eMawangAtkByBattleCnt))
                    statTemp.fCalcAtk += roomCount[0] * GetRelicValue01(RelicKey.eMawangAtkByBattleCnt);

                if (CheckRelic(RelicKey.eMawangAtkByShrineCnt))
                    statTemp.fCalcAtk += roomCount[3] * GetRelicValue01(RelicKey.eMawangAtkByShrineCnt);

                if (CheckRelic(RelicKey.eMawangDefByShrineCnt))
                    statTemp.fCalcDef += roomCount[3] * GetRelicValue01(RelicKey.eMawangDefByShrineCnt);
            }

            else
            {
                // Flat monster bonuses are added before the rate multipliers, so each rate scales
                // the flat bonus too. The lounge and level-up bonuses that follow are not scaled.
                statTemp.fCalcHP += GetFloat(ValueKey.eMonsterHP);
                statTemp.fCalcHP *= 1f + GetFloat(ValueKey.eMonsterHPRate);
                statTemp.fCalcAtk += GetFloat(ValueKey.eMonsterATK);
                statTemp.fCalcAtk *= 1f + GetFloat(ValueKey.eMonsterATKRate);
                statTemp.fCalcDef += GetFloat(ValueKey.eMonsterDEF);
                statTemp.fCalcDef *= 1f + GetFloat(ValueKey.eMonsterDEFRate);
            }

            // Every lounge room adds its first value to attack and its second to defence, for both
            // monsters and the demon lord.
            List<PlayerAreaData> listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for(int i = 0; i < listTemp.Count; i++)
            {
                if (listTemp[i].eRoomID != RoomKey.eLounge)
                    continue;

                statTemp.fCalcAtk += listTemp[i].fValue1;
                statTemp.fCalcDef += listTemp[i].fValue2;
            }

            ObscuredInt nTempVal = 0;
            
            //체력
            for (LevelUpKey i = LevelUpKey.eLVHP1; i <= LevelUpKey.eLVHP3; i++)
            {
                if (dictLevelUp.TryGetValue(i, out nTempVal))
                    statTemp.fCalcHP += BData.GetLevelUp(i).fValue * ((int)nTempVal);
            }

            //공격
            for (LevelUpKey i = LevelUpKey.eLVATK1; i <= LevelUpKey.eLVATK7; i++)
            {
                if (dictLevelUp.TryGetValue(i, out nTempVal))
                    statTemp.fCalcAtk += BData.GetLevelUp(i).fValue * ((int)nTempVal);
            }

            //방어
            for (LevelUpKey i = LevelUpKey.eLVDEF1; i <= LevelUpKey.eLVDEF11; i++)
            {
                if (dictLevelUp.TryGetValue(i, out nTempVal))
                    statTemp.fCalcDef += BData.GetLevelUp(i).fValue * ((int)nTempVal);
            }
        }

        else
        {
			// Heroes use base stats scaled by nHeroHealth and nHeroAttack, times 1.3 in boss
			// battles, and have no defence.
			float fBossValue = (eBattleType == TaskKey.eBossBattle) ? 1.3f : 1f;
            statTemp.fCalcHP = data.fHPBase * GC.nHeroHealth * fBossValue;
            statTemp.fCalcAtk = data.fATKBase * GC.nHeroAttack * fBossValue;
            statTemp.fCalcDef = 0;
        }

        //스킬 버프 획득
        SkillData dataS;

        // Only start buffs keyed as attack, defence or HP change the stats here.
        for (int i = 0; i < listSkill.Count; i++)
        {
            dataS = BData.GetSkill(listSkill[i]);

            for (int j = 0; j < dataS.arrStartBuffKey.Length; j++)
            {
                switch (dataS.arrStartBuffKey[j])
                {
                    case BuffKey.eAttack:
                        statTemp.fCalcAtk += dataS.arrStartBuffValue[j];
                        break;

                    case BuffKey.eDefence:
                        statTemp.fCalcDef += dataS.arrStartBuffValue[j];
                        break;

                    case BuffKey.eHP:
                        statTemp.fCalcHP += dataS.arrStartBuffValue[j];
                        break;
                }
            }
        }

        return statTemp;
    }

    /// <summary>
    /// A monster counts as the demon lord if it is the same object as current.dataMW or isMW is
    /// set. bUpg forces upgraded stats.
    /// </summary>
    public static BattleStat GetBaseStat(PlayerMonsterData data, bool bUpg, bool isMW = false)
    {
        return CalcBaseStat(data.sID, data.bUpgrade || bUpg, false, data == current.dataMW || isMW, data.nLevel, data.byGrade, data.listSkill, data.dictLevelUp, data.listNewEquipment);
    }

    /// <summary>
    /// Recalculated on every read. Without demon-lord data, fixed stats of 100 HP, 30 attack and 10
    /// defence are returned.
    /// </summary>
    public static BattleStat statMW
    {
        get
        {
            if(current.dataMW != null)
                return CalcBaseStat(current.dataMW.sID, current.dataMW.bUpgrade, false, true, current.dataMW.nLevel, current.dataMW.byGrade, current.dataMW.listSkill, current.dataMW.dictLevelUp, current.dataMW.listNewEquipment);
            else
                return new BattleStat()
                {
                    fActionSpd = 1f,
                    fCalcHP = 100f,
                    fCalcAtk = 30f,
                    fCalcDef = 10f
                };
        }
    }

    #endregion

    #region 이벤트 
	
    /// <summary>
    /// Parses "TYPE,value" strings; for example, "INT,5" returns a boxed 5 and "ROOMKEY,eBattle"
    /// returns that RoomKey. Unknown type tags return null. Recognised tags need a second part, and
    /// bad values throw from Parse.
    /// </summary>
    public static object ConvertEventValue(string strVal)
    {
        string[] listStr = strVal.Split(',');

        if (listStr[0].Equals("RELICKEY"))
            return (RelicKey)Enum.Parse(typeof(RelicKey), listStr[1]);

        else if (listStr[0].Equals("BUFFKEY"))
            return (BuffKey)Enum.Parse(typeof(BuffKey), listStr[1]);

        else if (listStr[0].Equals("SHORT"))
            return short.Parse(listStr[1]);

        else if (listStr[0].Equals("ROOMKEY"))
            return (RoomKey)Enum.Parse(typeof(RoomKey), listStr[1]);

        else if (listStr[0].Equals("INT"))
            return int.Parse(listStr[1]);

        else if (listStr[0].Equals("FLOAT"))
            return float.Parse(listStr[1]);

        return null;
    }

    #endregion

    #region 설명글 획득

    /// <summary>
    /// Counts built rooms by room type into the four slots; empty areas are skipped and types
    /// outside the four are not counted.
    /// </summary>
    public static int[] GetRoomCount()
    {
        //전투, 기능, 함정, 신전 
        List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        int[] nArr = new int[4];

        for (int i = 0; i < listArea.Count; i++)
        {
            if (listArea[i].eRoomID == RoomKey.eNone)
                continue;

            switch (BData.GetRoom(listArea[i].eRoomID).eRoomType)
            {
                case RoomType.eFight:
                    nArr[0]++;
                    break;

                case RoomType.eFunction:
                    nArr[1]++;
                    break;

                case RoomType.eTrap:
                    nArr[2]++;
                    break;

                case RoomType.eShrine:
                    nArr[3]++;
                    break;
            }
        }

        return nArr;
    }

    /// <summary>
    /// Fills a room description template. Buff tags become coloured names, and [V1], [V1P], [V2],
    /// [V2P], [DMG] and [BVn] become values at the given level. An upgrade preview shows the level
    /// two higher and marks growing values green.
    /// </summary>
    public static string GetRoomDesc(RoomKey eID, int nLv = 0, bool bUpg = false)
    {
        RoomData data = BData.GetRoom(eID);
        string strTemp = data.strDesc;

        if(bUpg)
            nLv += 2;

        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

        for (int i = 0; i < listBuff.Count; i++)
        {
            strTemp = strTemp.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }

        float fDmg = GC.GetRoomDamage(eID, nLv);

        // [DMG] shows a range from half to full damage; 40 becomes "20~40". N0 formats as a whole
        // number and P0 as a whole percent.
        strTemp = strTemp.Replace("[V1]", ((bUpg && data.fGrow01 > 0) ? strUpg : strNoUpg).Replace("[TEXT]", GC.GetRoomValue1(eID, nLv).ToString("N0")))
                         .Replace("[V1P]", ((bUpg && data.fGrow01 > 0) ? strUpg : strNoUpg).Replace("[TEXT]", GC.GetRoomValue1(eID, nLv).ToString("P0")))
                         .Replace("[V2]", ((bUpg && data.fGrow02 > 0) ? strUpg : strNoUpg).Replace("[TEXT]", GC.GetRoomValue2(eID, nLv).ToString("N0")))
                         .Replace("[V2P]", ((bUpg && data.fGrow02 > 0) ? strUpg : strNoUpg).Replace("[TEXT]", GC.GetRoomValue2(eID, nLv).ToString("P0")))
                         .Replace("[DMG]", ((bUpg && data.fDamageGrow > 0) ? strUpg : strNoUpg).Replace("[TEXT]", (fDmg * 0.5f).ToString("N0") + "~" + fDmg.ToString("N0")));

        for(int i = 0; i < data.arrBuffKey.Length;i++)
        {
            // The first buff uses "[BV]" and later ones "[BV2]", "[BV3]" and so on.
            strTemp = strTemp.Replace("[BV" + ((i == 0) ? string.Empty : (i + 1).ToString()) + "]",
                ((bUpg && data.arrBuffGrow[i] > 0) ? strUpg : strNoUpg).Replace("[TEXT]", GetRoomBuffValue(eID, nLv)[i].ToString("N0")));
        }


        return strTemp;
    }

    /// <summary>
    /// Relic descriptions use fixed values with no level scaling, plus tags for buffs, powers and
    /// the mana crystal.
    /// </summary>
    public static string GetRelicDesc(RelicKey eID)
    {
        RelicData data = BData.GetRelic(eID);
        string strTemp = data.strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

        for (int i = 0; i < listBuff.Count; i++)
        {
            strTemp = strTemp.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }

        List<PowerData> listPower = new List<PowerData>(BData.dictPower.Values);

        for (int i = 0; i < listPower.Count; i++)
        {
            strTemp = strTemp.Replace(listPower[i].strReplace, "<color='orange'>'" + BData.GetStrings("UI0124") + " : " + BData.GetStrings(listPower[i].strName) + "'</color>");
        }

        strTemp = strTemp.Replace("[V1]", data.fValue01.ToString("N0"))
                         .Replace("[V1P]", data.fValue01.ToString("P0"))
                         .Replace("[V2]", data.fValue02.ToString("N0"))
                         .Replace("[V2P]", data.fValue02.ToString("P0"))
                         .Replace("[MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0125") + "</color>")
                         .Replace("[EMPTY_MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0126") + "</color>");

        return strTemp;
    }

    /// <summary>
    /// Fills skill values. [BVn] tags take buff values and [SBVn] tags take start-buff values, with
    /// the same numbering as in GetRoomDesc.
    /// </summary>
    public static string GetSkillDesc(SkillKey eID)
    {
        SkillData data = BData.GetSkill(eID);
        string strTemp = data.strDesc;
        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

        for (int i = 0; i < listBuff.Count; i++)
        {
            strTemp = strTemp.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }

        strTemp = strTemp.Replace("[DMG]", data.fDamage.ToString("N0"))
                         .Replace("[HEAL]", data.fHeal.ToString("N0"))
                         .Replace("[CHARGE]", data.nCharge.ToString("N0"))
                         .Replace("[REPEAT]", data.nRepeat.ToString("N0"))
                         .Replace("[V1]", data.fValue01.ToString("N0"))
                         .Replace("[V1P]", data.fValue01.ToString("P0"))
                         .Replace("[V2]", data.fValue02.ToString("N0"))
                         .Replace("[V2P]", data.fValue02.ToString("P0"));

        for(int i = 0; i < data.arrBuffValue.Length;i++)
        {
            strTemp = strTemp.Replace("[BV" + ((i == 0) ? string.Empty : (i + 1).ToString()) + "]",
                data.arrBuffValue[i].ToString());
        }
        for (int i = 0; i < data.arrStartBuffValue.Length; i++)
        {
            strTemp = strTemp.Replace("[SBV" + ((i == 0) ? string.Empty : (i + 1).ToString()) + "]",
                data.arrStartBuffValue[i].ToString());
        }

        return strTemp;
    }

    /// <summary>
    /// Builds the text for each rebirth store category. Status and function items substitute a unit
    /// name for the experience-bonus keys and show fValue as a raw number and as a percent; unlock
    /// items substitute the unlocked unit, room or relic name.
    /// </summary>
    public static string GetRebirthStoreDesc(ValueKey eKey)
    {
        RebirthStoreData data = BData.GetRebirthStore(eKey);
        string strTemp = string.Empty;

        if (data.eCategory == RebirthStoreCategory.eStatusDeo || data.eCategory == RebirthStoreCategory.eFunction)
        {
            strTemp = data.strDesc;

            switch (data.eKey)
            {
                case ValueKey.eMWBonusExp1001:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName);
                    break;

                case ValueKey.eMWBonusExp1002:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName);
                    break;

                case ValueKey.eMWBonusExp1003:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName);
                    break;

                case ValueKey.eMWBonusExp1004:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName);
                    break;

                case ValueKey.eMWBonusExp1005:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName);
                    break;

                case ValueKey.eMWBonusExp1006:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName);
                    break;

                case ValueKey.eMWBonusExp1007:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName);
                    break;
            }

            strTemp = strTemp.Replace("[V1]", "<color='yellow'>" + data.fValue + "</color>")
                             .Replace("[V1P]", "<color='yellow'>" + data.fValue.ToString("P0") + "</color>");
        }

        else if (data.eCategory == RebirthStoreCategory.eUnlockUnit)
            strTemp = data.strDesc.Replace("[UNIT_NAME]", BData.GetUnit((short)data.fValue).strName);

        else if (data.eCategory == RebirthStoreCategory.eUnlockRoom)
            strTemp = data.strDesc.Replace("[ROOM_NAME]", BData.GetRoom((RoomKey)Enum.Parse(typeof(RoomKey), data.strValue)).strName);

        else if (data.eCategory == RebirthStoreCategory.eUnlockRelic)
            strTemp = data.strDesc.Replace("[RELIC_NAME]", BData.GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), data.strValue)).strName);
        
        else
            strTemp = data.strDesc;

        return strTemp;
    }

    /// <summary>
    /// Like GetRebirthStoreDesc but for the name. Demon-lord unlocks also take the unit name from
    /// fValue.
    /// </summary>
    public static string GetRebirthStoreName(ValueKey eKey)
    {
        RebirthStoreData data = BData.GetRebirthStore(eKey);
        string strTemp = string.Empty;

        if (data.eCategory == RebirthStoreCategory.eUnlockUnit || data.eCategory == RebirthStoreCategory.eUnlockMW)
            strTemp = data.strName.Replace("[UNIT_NAME]", BData.GetUnit((short)data.fValue).strName);

        else if (data.eCategory == RebirthStoreCategory.eUnlockRoom)
            strTemp = data.strName.Replace("[ROOM_NAME]", BData.GetRoom((RoomKey)Enum.Parse(typeof(RoomKey), data.strValue)).strName);

        else if (data.eCategory == RebirthStoreCategory.eUnlockRelic)
            strTemp = data.strName.Replace("[RELIC_NAME]", BData.GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), data.strValue)).strName);

        else if (data.eCategory == RebirthStoreCategory.eStatusDeo || data.eCategory == RebirthStoreCategory.eFunction)
        {
            strTemp = data.strName;

            switch (data.eKey)
            {
                case ValueKey.eMWBonusExp1001:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName);
                    break;

                case ValueKey.eMWBonusExp1002:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName);
                    break;

                case ValueKey.eMWBonusExp1003:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName);
                    break;

                case ValueKey.eMWBonusExp1004:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName);
                    break;

                case ValueKey.eMWBonusExp1005:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName);
                    break;

                case ValueKey.eMWBonusExp1006:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName);
                    break;

                case ValueKey.eMWBonusExp1007:
                    strTemp = strTemp.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName);
                    break;
            }

        }
        else
            strTemp = data.strName;

        return strTemp;
    }

    #endregion

    #region 상점 리스트 등록 (직업 리롤에 대한 정보 ) 

    /// <summary>
    /// Does nothing when no relic could be drawn; otherwise the defence page, which must exist,
    /// grants it.
    /// </summary>
    public static void AddRandomRelic()
    {
        RelicKey eRelic = eRandomRelic;

        if (eRelic != RelicKey.eNone)
            pageDefence.obj.GetRelic(eRelic);
    }

    /// <summary>
    /// Draws a grade among 0 to 2 through BData, then a random unlocked relic of that grade, or
    /// eNone when that grade has none.
    /// </summary>
    public static RelicKey eRandomRelic
    {
        get
        {
            byte byGrade = BData.GetRandomGrade(new int[] { 0, 1, 2 });
            List<RelicData> listRandomElem = BData.GetUnlockRelicByGrade(byGrade);

            if (listRandomElem.Count == 0)
                return RelicKey.eNone;

            return listRandomElem[GetRandom(0, listRandomElem.Count)].eKey;
        }
    }

    /// <summary>
    /// Offers up to five different relics. Each pick is removed from its grade pool. An empty drawn
    /// grade falls back to the lowest non-empty one, and when all are empty the slot is skipped, so
    /// fewer than five can come back.
    /// </summary>
    public static List<RelicKey> listRandomRelic
    {
        get
        {
            List<List<RelicData>> listBuffer = new List<List<RelicData>>();
            listBuffer.Add(new List<RelicData>());
            listBuffer.Add(new List<RelicData>());
            listBuffer.Add(new List<RelicData>());
            listBuffer[0].AddRange(BData.GetUnlockRelicByGrade(0));
            listBuffer[1].AddRange(BData.GetUnlockRelicByGrade(1));
            listBuffer[2].AddRange(BData.GetUnlockRelicByGrade(2));
            int[] arrType = new int[] { 0, 1, 2 };
            byte byGrade = 0;
            RelicData dataR = null;
            List<RelicKey> listElem = new List<RelicKey>();

            for (int i = 0; i < 5; i++)
            {
                byGrade = BData.GetRandomGrade(arrType);

                if (listBuffer[byGrade].Count <= 0)
                {
                    if (listBuffer[0].Count > 0)
                        byGrade = 0;
                    else if (listBuffer[1].Count > 0)
                        byGrade = 1;
                    else if (listBuffer[2].Count > 0)
                        byGrade = 2;
                    else
                        continue;
                }

                dataR = listBuffer[byGrade][GetRandom(0, listBuffer[byGrade].Count)];
                listElem.Add(dataR.eKey);
                listBuffer[byGrade].Remove(dataR);
            }

            return listElem;
        }
    }

    /// <summary>
    /// Offers up to three grade-3 relics. At the width cap the expansion relics are removed. If the
    /// first expansion relic is not held and still available, it fills the first slot and all three
    /// expansion relics leave the pool, so only one is offered. An empty pool is refilled from
    /// listRandomRelic.
    /// </summary>
    public static List<RelicKey> listRandomBossRelic
    {
        get
        {
            List<RelicData> listBuffer = new List<RelicData>();
            List<RelicKey> listElem = new List<RelicKey>();

            listBuffer.AddRange(BData.GetUnlockRelicByGrade(3));

            if (nMaxDungeonX <= nNowMaxDungeonX)
            {
                if (listBuffer.Contains(BData.GetRelic(RelicKey.eDungeonExpand)))
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand));

                if (listBuffer.Contains(BData.GetRelic(RelicKey.eDungeonExpand2)))
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand2));

                if (listBuffer.Contains(BData.GetRelic(RelicKey.eDungeonExpand3)))
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand3));
            }

            for (int i = 0; i < 3; i++)
            {
                if (i == 0 && !CheckRelic(RelicKey.eDungeonExpand) && (listBuffer.Contains(BData.GetRelic(RelicKey.eDungeonExpand))))
                {
                    listElem.Add(RelicKey.eDungeonExpand);
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand));
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand2));
                    listBuffer.Remove(BData.GetRelic(RelicKey.eDungeonExpand3));
                }

                else
                {
                    if (listBuffer.Count < 1 )
                    {
                        List<RelicKey> listTemp = new List<RelicKey>();
                        listTemp.AddRange(listRandomRelic);
                        for (int j = 0; j < listTemp.Count; j++)
                            listBuffer.Add(BData.GetRelic(listTemp[j]));
                    }

                    if (listBuffer.Count > 0)
                    {
                        RelicData dataTemp = listBuffer[GetRandom(0, listBuffer.Count)];
                        listBuffer.Remove(dataTemp);
                        listElem.Add(dataTemp.eKey);

                    }


                }
            }

            return listElem;
        }
    }

    /// <summary>
    /// Draws a grade among 0 to 2 through BData and returns a random room of that grade.
    /// </summary>
    public static RoomKey eRandomRoom
    {
        get
        {
            byte byGrade = BData.GetRandomGrade(new int[] { 0, 1, 2 });
            List<RoomData> listRandomElem = BData.GetRoomByGrade(byGrade);

            return listRandomElem[GetRandom(0, listRandomElem.Count)].eRoomKey;
        }
    }
  

    /// <summary>
    /// Five picks, each removed from its grade pool, so the result has no repeats within a grade.
    /// </summary>
    public static List<RoomKey> listRandomRoom
    {
        get
        {
            List<List<RoomData>> listBuffer = new List<List<RoomData>>();
            listBuffer.Add(new List<RoomData>());
            listBuffer.Add(new List<RoomData>());
            listBuffer.Add(new List<RoomData>());
            listBuffer[0].AddRange(BData.GetRoomByGrade(0));
            listBuffer[1].AddRange(BData.GetRoomByGrade(1));
            listBuffer[2].AddRange(BData.GetRoomByGrade(2));
            int[] arrType = new int[] { 0, 1, 2 };
            byte byGrade = 0;
            RoomData dataR = null;
            List<RoomKey> listElem = new List<RoomKey>();

            for (int i = 0; i < 5; i++)
            {
                byGrade = BData.GetRandomGrade(arrType);
                dataR = listBuffer[byGrade][GetRandom(0, listBuffer[byGrade].Count)];
                listElem.Add(dataR.eRoomKey);
                listBuffer[byGrade].Remove(dataR);
            }

            return listElem;
        }
    }

    /// <summary>
    /// Weighted grade draw whose weights shift with the day. Day 0 gives 5000, 2500, 1000, 300 and
    /// 100; day 40 gives 4000, 3500, 1600, 700 and 300. The first weight never drops below 1000.
    /// </summary>
    public static byte byRandomGradeForMonster
    {
        get
        {
            int[] arrType = new int[]
			{
				Mathf.Max(5000 - 25 * nDay, 1000), 2500 + nDay * 25, 1000 + nDay * 15, 300 + nDay * 10, 100 + nDay * 5
			};

			// The store item multiplies the two highest grades by 1 plus its factor; at factor 0.5
			// on day 0 they become 450 and 150.
			if(CheckBuyRebirthStoreItem(ValueKey.eRareMonPro))
			{
				arrType[3] = Mathf.RoundToInt(arrType[3] * (1f + GetRebirthStoreFactor(ValueKey.eRareMonPro)));
				arrType[4] = Mathf.RoundToInt(arrType[4] * (1f + GetRebirthStoreFactor(ValueKey.eRareMonPro)));
			}
			int nTotal = 0;

			for (int i = 0; i < arrType.Length; i++)
			{
				nTotal += arrType[i];
			}

			int nRandom = GetRandom(0, nTotal);
			int nCurVal = 0;
			for (int i = 0; i < arrType.Length; i++)
			{
				if (nCurVal <= nRandom && nRandom < nCurVal + arrType[i])
				{
					return (byte)i;
				}

				nCurVal += arrType[i];
			}

			return 0;
        }
    }

	/// <summary>
	/// Picks a grade by byRandomGradeForMonster, then a uniformly random monster of that grade.
	/// </summary>
	public static short sRandomMonster
	{
		get
		{
			byte byGrade = byRandomGradeForMonster;
			List<UnitData> listUnit = BData.GetMonsterByGrade(byGrade);

			List<short> listRandomElem = new List<short>();

			for (int i = 0; i < listUnit.Count; i++)
			{
				listRandomElem.Add(listUnit[i].sID);
			}

			return listRandomElem[GetRandom(0, listRandomElem.Count)];
		}
	}
	/// <summary>
	/// Pools grades 3 and 4 together and picks uniformly, so the grade with more units comes up
	/// more often.
	/// </summary>
	public static short sRandomRareMonster
	{
		get
		{
			List<UnitData> listUnit = new List<UnitData>();
			listUnit.AddRange(BData.GetMonsterByGrade(3));
			listUnit.AddRange(BData.GetMonsterByGrade(4));

			return listUnit[GetRandom(0, listUnit.Count)].sID;
		}
	}
	/// <summary>
	/// Collects the distinct grades below 4 among owned monsters and lets BData pick one of them.
	/// </summary>
	public static byte byRandomPromotion
	{
		get
		{
			List<PlayerMonsterData> listPlayer = new List<PlayerMonsterData>(current.dictMonster.Values);
			List<int> listType = new List<int>();
			for (int i = 0; i < listPlayer.Count; i++)
			{
				if (!listType.Contains(listPlayer[i].byGrade) && listPlayer[i].byGrade < 4)
				{
					listType.Add(listPlayer[i].byGrade);
				}
			}

			int[] arrType = listType.ToArray();

			return BData.GetRandomGrade(arrType);
		}
	}

	/// <summary>
	/// Adds to the demon lord's accumulated stat, which CalcBaseStat adds to the base, then
	/// refreshes the unit and the top bar.
	/// </summary>
	public static void AddMWStat(BuffKey eID, int nValue)
    {
        if (!current.dictMWStat.ContainsKey(eID))
            current.dictMWStat.Add(eID, 0);

        current.dictMWStat[eID] += nValue;

        if (pageDefence.obj != null)
        {
            if (pageDefence.obj.MWUnit != null)
                pageDefence.obj.MWUnit.RefreshStat();

            pageDefence.obj.RefreshTopBar();
        }
    }

    /// <summary>
    /// Missing stats read as 0.
    /// </summary>
    public static int GetMWStat(BuffKey eID)
    {
        if (!current.dictMWStat.ContainsKey(eID))
            return 0;

        return current.dictMWStat[eID];
    }

    /// <summary>
    /// Weighted draw that counts down from the total, so the first entry owns the top range. With
    /// rates 40, 30, 20, 10 and a draw of 65, the first range is [60,100), giving the first key.
    /// eLVHP1 is the fallback.
    /// </summary>
    public static LevelUpKey eRandomLevelUpKey
    {
        get
        {
            int nSum = 0;

            for (int i = 0; i < current.listLevelUp.Count; i++)
            {
                nSum += BData.GetLevelUp(current.listLevelUp[i]).nRate;
            }

            int nRandom = GetRandom(0, nSum);

            for (int i = 0; i < current.listLevelUp.Count; i++)
            {
                if (nRandom < nSum && nRandom >= nSum - BData.GetLevelUp(current.listLevelUp[i]).nRate)
                {
                    return  current.listLevelUp[i];
                }
                nSum -= BData.GetLevelUp(current.listLevelUp[i]).nRate;
            }

            return LevelUpKey.eLVHP1;
        }
    }

    /// <summary>
    /// Same countdown draw over a copy of the list with the four skill keys removed, so monsters
    /// with enough skills gain only stat levels.
    /// </summary>
    public static LevelUpKey eRandomLevelUpKeyNoSkill
    {
        get
        {
            int nSum = 0;
            List<LevelUpKey> listLevelUp = new List<LevelUpKey>();
            listLevelUp.AddRange(current.listLevelUp);
            listLevelUp.Remove(LevelUpKey.eLVSKILL1);
            listLevelUp.Remove(LevelUpKey.eLVSKILL2);
            listLevelUp.Remove(LevelUpKey.eLVSKILL3);
            listLevelUp.Remove(LevelUpKey.eLVSKILL4);

            for (int i = 0; i < listLevelUp.Count; i++)
            {
                nSum += BData.GetLevelUp(listLevelUp[i]).nRate;
            }

            int nRandom = GetRandom(0, nSum);

            for (int i = 0; i < listLevelUp.Count; i++)
            {
                if (nRandom < nSum && nRandom >= nSum - BData.GetLevelUp(listLevelUp[i]).nRate)
                {
                    return listLevelUp[i];
                }
                nSum -= BData.GetLevelUp(listLevelUp[i]).nRate;
            }

            return LevelUpKey.eLVHP1;
        }
    }

    #endregion

    #region 퀘스트 진행도 계산식

    /// <summary>
    /// Progress from 0 to 1 for a step, capped at 1. Once steps exceed the list, the last target is
    /// reused. Status 30 against a target of 50 gives 0.6.
    /// </summary>
    public static float CheckQuest(QuestData dataQuest, int nStep = -1)
    {
        float nP = 0;
        nStep = (nStep == -1) ? GetPlayerQuestCompleteStep(dataQuest.eType) : nStep;
        int nMax = (nStep >= dataQuest.listMax.Count) ? dataQuest.listMax[dataQuest.listMax.Count - 1] : dataQuest.listMax[nStep];
        int nStatus = GC.GetQuestStatus(dataQuest);

        if (nStatus > 0)
            nP = (float)nStatus / (float)nMax;
        else
            nP = 0;
        return (nP > 1) ? 1 : nP;
    }

    /// <summary>
    /// Reads the progress value each quest type checks against its target. Survival quests take the
    /// best day at their difficulty or above; rebirth and demon-lord level quests add 1 to the
    /// stored level. Negative values are clamped to 0.
    /// </summary>
    public static int GetQuestStatus(QuestData dataQuest)
    {
        int nStatus = 0;

        switch (dataQuest.eType)
        {
            case QuestType.eSurvivalDays:

                for (int i = 0; i <= 10; i++)
                {
                    // Each survival case scans difficulties from its own minimum up to 10, so
                    // LogKey needs eDaysMaxDiff0 to eDaysMaxDiff10.
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;

            case QuestType.eSurvivalDaysDiff1:
                for (int i = 1; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;

            case QuestType.eSurvivalDaysDiff2:
                for (int i = 2; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;

            case QuestType.eSurvivalDaysDiff3:
                for (int i = 3; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;

            case QuestType.eSurvivalDaysDiff4:
                for (int i = 4; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff5:
                for (int i = 5; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff6:
                for (int i = 6; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff7:
                for (int i = 7; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff8:
                for (int i = 8; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff9:
                for (int i = 9; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;
            case QuestType.eSurvivalDaysDiff10:
                for (int i = 10; i <= 10; i++)
                {
                    LogKey eKey = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if (nStatus < GetLog(eKey))
                        nStatus = GetLog(eKey);
                }
                break;

            case QuestType.eLilithRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest).nRebirthLv + 1;
                break;

            case QuestType.eElizabethRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest2).nRebirthLv + 1;
                break;

            case QuestType.eRebeccaRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest3).nRebirthLv + 1;
                break;

            case QuestType.eEmmaRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest4).nRebirthLv + 1;
                break;

            case QuestType.eTaniaRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest5).nRebirthLv + 1;
                break;

            case QuestType.eFloriaRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest6).nRebirthLv + 1;
                break;

            case QuestType.eMaryElleRebirthLv:
                nStatus = GetMWRebirthData(MawangKey.eMWTest7).nRebirthLv + 1;
                break;

            case QuestType.eNoCultureSurvival:
                // Streak logs read -1 right after a break; the clamp below turns that into 0.
                nStatus = GetLog(LogKey.eNoCultureDays);
                break;

            case QuestType.eNoDearlerSurvival:
                nStatus = GetLog(LogKey.eNoDealerDays);
                break;

            case QuestType.eNoSpecialModiRoomSurvival:
                nStatus = GetLog(LogKey.eNoSpecialModiRoomDays);
                break;

            case QuestType.eNoMWUpgradeSurvival:
                nStatus = GetLog(LogKey.eNoMWComposeDays);
                break;

            case QuestType.eNoBuildFunctionSurvival:
                nStatus = GetLog(LogKey.eNoBuildFunctionDays);
                break;

            case QuestType.eSpecialModiMonsterOneGame:
                nStatus = GetLog(LogKey.eSpecialModiMonOneGame);
                break;

            case QuestType.eSpecialModiRoomOneGame:
                nStatus = GetLog(LogKey.eSpecialModiRoomOneGame);
                break;

            case QuestType.eMWLv:
                nStatus = GetLog(LogKey.eMWLvMax) + 1;
                break;

            case QuestType.eMonsterBatch:
                nStatus = GetLog(LogKey.eBatchMonsterCnt);
                break;

            case QuestType.eBuildTrap:
                nStatus = GetLog(LogKey.eBuildTrapCnt);
                break;

            case QuestType.eOneMonsterAccRage:
                nStatus = GetLog(LogKey.eMonsterRage);
                break;
        }

        // Turns negative streak markers into 0 progress.
        nStatus = (nStatus < 0) ? 0 : nStatus;
        

        return nStatus;
    }

   #endregion

    #region 로그

    /// <summary>
    /// Overwrites or adds the log value.
    /// </summary>
    public static void SetLog(LogKey eKey, int nVal)
    {
        if (current.dictLog.ContainsKey(eKey))
        {
            current.dictLog[eKey] = nVal;
        }
        else
        {
            current.dictLog.Add(eKey, nVal);
        }
    }

    /// <summary>
    /// Adds to a log value, starting from 0 for a new key.
    /// </summary>
    public static void AddLog(LogKey eKey, int nValue = 1)
    {
        SetLog(eKey, GetLog(eKey) + nValue);
    }

    /// <summary>
    /// Adds the key to the seen list for its item type once, creating the list when missing. obj
    /// must hold exactly the boxed type the case unboxes to, such as a short for units, or the cast
    /// throws.
    /// </summary>
    public static void AddItemLog(ItemType eType, System.Object obj)
    {
        switch(eType)
        {
            case ItemType.eRoom:
                RoomKey eRoom = (RoomKey)obj;
                
                if (current.listLogRoom == null)
                    current.listLogRoom = new List<RoomKey>();

                if(!current.listLogRoom.Contains(eRoom))
                    current.listLogRoom.Add(eRoom);
                break;

            case ItemType.eRelic:
                RelicKey eRelic = (RelicKey)obj;

                if (current.listLogRelic == null)
                    current.listLogRelic = new List<RelicKey>();
                
                if(!current.listLogRelic.Contains(eRelic))
                    current.listLogRelic.Add(eRelic);
                break;

            case ItemType.eUnit:
                short sUnit = (short)obj;

                if (current.listLogUnit == null)
                    current.listLogUnit = new List<short>();

                if(!current.listLogUnit.Contains(sUnit))
                    current.listLogUnit.Add(sUnit);
                break;
            case ItemType.eEquipment:
                short sEquip = (short)obj;

                if (current.listLogEquipment == null)
                    current.listLogEquipment = new List<short>();

                if (!current.listLogEquipment.Contains(sEquip))
                    current.listLogEquipment.Add(sEquip);
                break;

            case ItemType.eHero:
                short sHero = (short)obj;

                if (current.listLogHero == null)
                    current.listLogHero = new List<short>();

                if (!current.listLogHero.Contains(sHero))
                    current.listLogHero.Add(sHero);
                break;
        }
    }

    /// <summary>
    /// Missing logs read as 0.
    /// </summary>
    public static int GetLog(LogKey eKey)
    {
        if (current.dictLog.ContainsKey(eKey))
        {
            return current.dictLog[eKey];
        }

        return 0;
    }

    #endregion

    #region 마나 관리

    /// <summary>
    /// Read as the rounded stored float. Writing it stores the new maximum and reassigns fMana so
    /// the current mana is clamped again; mana 8 with a new maximum of 6 becomes 6.
    /// </summary>
    public static int nMaxMana
    {
        get { return Mathf.RoundToInt(current.fMaxMana); }
        set
        {
            current.fMaxMana = value;
            fMana = fMana;
        }
    }
    /// <summary>
    /// Clamped between 0 and nMaxMana and pushed to the mana display when the page exists.
    /// </summary>
    public static float fMana
    {
        get { return current.fMana; }
        set
        {
            current.fMana = Mathf.Clamp(value, 0, nMaxMana);
            if (pageDefence.obj != null)
                pageDefence.obj.RefreshMana();
        }
    }

    #endregion

    #region 마녀포스 / 쿠키런 설명글

    /// <summary>
    /// Fills a power description. It can start with the label and name, colours buff tags and fills
    /// [V1] to [V3P], [DMG] from GetPowerDmg and the [VnLV] tags from the UI0266 text. fAtk
    /// defaults to 10.
    /// </summary>
    public static string GetPowerDesc(PowerKey eID, float fAtk = 10, bool bContainName = true)
    {
        PowerData data = BData.GetPower(eID);
        string strTemp = string.Empty;
        float fDmg = GetPowerDmg(eID, fAtk);

        if(bContainName)
        {
            strTemp += "<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color> ~ ";
        }

        strTemp += data.strDesc;


        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

        for (int i = 0; i < listBuff.Count; i++)
        {
            strTemp = strTemp.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }


        strTemp = strTemp.Replace("[V1]", data.fValue01.ToString("N0"))
                         .Replace("[V1P]", data.fValue01.ToString("P0"))
						 .Replace("[DMG]", fDmg.ToString("N0"))
                        .Replace("[V2]", data.fValue02.ToString("N0"))
                        .Replace("[V2LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue02.ToString()))
						 .Replace("[V2P]", data.fValue02.ToString("P0"))
                            .Replace("[V3]", data.fValue03.ToString("N0"))
                            .Replace("[V3P]", data.fValue03.ToString("P0"))
                            .Replace("[V3LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue03.ToString()));
                        

        for (int i = 0; i < data.arrBuffKey.Length; i++)
        {
            strTemp = strTemp.Replace("[BV" + ((i == 0) ? string.Empty : (i + 1).ToString()) + "]",
                data.arrBuffValue[i].ToString("N0"));
        }

        return strTemp;
    }

    /// <summary>
    /// Base cost, doubled for the whip when its relic is held, or lowered by each matching
    /// cost-reduction relic's value.
    /// </summary>
    public static int GetPowerCost(PowerKey eID)
    {
        PowerData data = BData.GetPower(eID);
        int nCost = data.nCost;
        switch (eID)
        {
            case PowerKey.eWhip:
                if (CheckRelic(RelicKey.eWhipPlus))
                    nCost *= 2;
                break;

            case PowerKey.eCharm:
                if (CheckRelic(RelicKey.eAdorCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eAdorCostReduce);
                break;

            case PowerKey.eLove:
                if (CheckRelic(RelicKey.eDarkHealCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eDarkHealCostReduce);
                break;

            case PowerKey.eBatswarm:
                if (CheckRelic(RelicKey.eBatSwarmCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eBatSwarmCostReduce);
                break;

            case PowerKey.eBloodlord:
                if (CheckRelic(RelicKey.eBloodLordCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eBloodLordCostReduce);
                break;
        }

        return nCost;
    }

    /// <summary>
    /// Counts relics whose count is above 0, so used-up relics are left out.
    /// </summary>
    public static int nRelicCount
    {
        get
        {
            List<RelicKey> listKey = new List<RelicKey>(current.dictRelic.Keys);
            int nCnt = 0;

            for(int i = 0; i < listKey.Count;i++)
            {
                if (CheckRelic(listKey[i]))
                    nCnt++;
            }

            return nCnt;
        }
    }

    /// <summary>
    /// Flat damage plus attack scaling; 5 + 1.5 × 10 = 20, doubled to 40 for the whip with its
    /// relic.
    /// </summary>
    public static float GetPowerDmg(PowerKey eID, float fAtk)
    {
        float fdmg = BData.GetPower(eID).fDmg + BData.GetPower(eID).fAtk * fAtk;

        if (CheckRelic(RelicKey.eWhipPlus) && eID.Equals(PowerKey.eWhip))
        {
			fdmg *= 2f;
        }
        return fdmg;
    }

    #endregion

    #region 몬스터 전용 설명글 목록 

    /// <summary>
    /// Combines two materials. Without a base, it draws a new unit with a higher grade and sums
    /// both monsters' accumulated experience. With a base, a copy of the base keeps its unit and
    /// takes in the other material's experience. Each material passes on one skill beyond its
    /// unit's start skills.
    /// </summary>
    public static PlayerMonsterData UnitNewCompose(PlayerMonsterData dataStan, List<PlayerMonsterData> listMaterial)
    {
        PlayerMonsterData mat1 = listMaterial[0];
        PlayerMonsterData mat2 = listMaterial[1];

        short sID = 0;
        int nGrade = 0;
        List<SkillKey> listSkill = new List<SkillKey>();
        int nExp = 0;

        UnitData baseData1 = BData.GetUnit(mat1.sID);
        UnitData baseData2 = BData.GetUnit(mat2.sID);

        List<SkillKey> listTempS1 = new List<SkillKey>();
        List<SkillKey> listTempS2 = new List<SkillKey>();

        listTempS1.AddRange(mat1.listSkill);
        listTempS2.AddRange(mat2.listSkill);

        // Removes start skills so that only learnt skills are passed on.
        for (int i = 0; i < baseData1.listStartSkill.Count; i++)
            if (listTempS1.Contains(baseData1.listStartSkill[i])) listTempS1.Remove(baseData1.listStartSkill[i]);

        for (int i = 0; i < baseData2.listStartSkill.Count; i++)
            if (listTempS2.Contains(baseData2.listStartSkill[i])) listTempS2.Remove(baseData2.listStartSkill[i]);

        if (dataStan == null)
        {
            int nMin = Mathf.Min(mat1.byGrade, mat2.byGrade);
            int nMax = Mathf.Max(mat1.byGrade, mat2.byGrade);
            // New grade is drawn in [max(higher, lower+1), higher+3) and capped at 4. Grades 1 and
            // 2 give 2, 3 or 4; grades 0 and 0 give 1 or 2.
            nGrade = Mathf.Min(4, GetRandom(Mathf.Max(nMax, nMin + 1), nMax + 3));

            List<UnitData> listUnit = new List<UnitData>();

            // Candidates include every grade up to nGrade, while the drawn nGrade is still passed
            // as the monster's grade.
            for (int i = 0; i <= nGrade; i++)
            {
                listUnit.AddRange(BData.GetMonsterByGrade((byte)i));
            }
                

            UnitData dataRandom = listUnit[GetRandom(0, listUnit.Count)];

            sID = dataRandom.sID;
            listSkill.AddRange(dataRandom.listStartSkill);

            if (listTempS1.Count > 0) listSkill.Add(listTempS1[GetRandom(0, listTempS1.Count)]);

            if (listTempS2.Count > 0) listSkill.Add(listTempS2[GetRandom(0, listTempS2.Count)]);

            // Both materials' accumulated experience plus the usual day-based base, raised by the
            // nest relic's rate when held.
            nExp = GetAccuMonExp(mat1) + GetAccuMonExp(mat2);
            //베이스 경험치 부여
            nExp += GetRandom(nDay / 2, nDay) *  100;

            if (CheckRelic(RelicKey.eMonsterNest))
                nExp = Mathf.RoundToInt(nExp * (1f + GetRelicValue01(RelicKey.eMonsterNest)));


            return GetNewPlayerMonsterData(sID, 0, nGrade, listSkill, nExp);
        }
        else
        {
            // Picks the material that is not the base.
            PlayerMonsterData mat3 = (mat1.uID == dataStan.uID) ? mat2 : (mat2.uID == dataStan.uID) ? mat1 : null;
            if (mat3 == null)
                Debug.Log("[Error] 재료가 Null");

            UnitData baseData3 = (mat1.uID == dataStan.uID) ? baseData2 : (mat2.uID == dataStan.uID) ? baseData1 : null;

            nExp = GetAccuMonExp(mat3);

            // Works on a copy so the stored monster only changes when the caller stores the
            // result.
            dataStan = dataStan.copy;

            dataStan.nExp += nExp;

            while (dataStan.nExp >= CalcNeedExpMonster(dataStan.nLevel, dataStan.byGrade))
            {
                LevelUpPlayerMonster(dataStan);
            }

            // Learns one skill from the other material only while the base has fewer than 5
            // skills.
            if (dataStan.listSkill.Count < 5)
            {
                List<SkillKey> listTempS3 = (mat1.uID == dataStan.uID) ? listTempS2 : (mat2.uID == dataStan.uID) ? listTempS1 : null;

                if (listTempS3.Count > 0)
                    dataStan.listSkill.Add(listTempS3[GetRandom(0, listTempS3.Count)]);
            }

            return dataStan;
        }

    }

    /// <summary>
    /// A listed id of 0 stands for the demon lord. The new monster is created first and registered,
    /// and then both materials are removed. For the demon lord, id 0 has no dictionary entry, so
    /// its removal finds nothing to delete.
    /// </summary>
    public static void UnitCompose(List<long> listUnits)
    {
        PlayerMonsterData mat1 = (listUnits[0] == 0) ? current.dataMW : GetPlayerMonster(listUnits[0]);
        PlayerMonsterData mat2 = (listUnits[1] == 0) ? current.dataMW : GetPlayerMonster(listUnits[1]);

        PlayerMonsterData dataStan = null;

        List<PlayerMonsterData> listT = new List<PlayerMonsterData>();
        listT.Add(mat1);
        listT.Add(mat2);

        long uNew = GC.CreateNewPlayerMonster(UnitNewCompose(null, listT), false);
        dataStan = GC.GetPlayerMonster(uNew);


        GC.RemovePlayerMonster(mat1.uID, false);
        GC.RemovePlayerMonster(mat2.uID, false);

        AddLong(ValueKey.eMonsterCompose, 1);

        pageDefence.obj.ShowComposeMonster(new PlayerMonsterData[] { mat1, mat2 }, dataStan);
    }


    /// <summary>
    /// Feeds the first listed monster into the demon lord. The demon lord gains that monster's
    /// accumulated experience with levels applied but no random level-up keys, and one learnt skill
    /// if it has fewer than 5. The listed monsters are removed and the no-compose streak is broken.
    /// </summary>
    public static void MWCompose(List<long> listUnits)
    {

        PlayerMonsterData mat1 = GetPlayerMonster(listUnits[0]);
        // A copy of the demon lord from before the merge, used by the compose animation.
        PlayerMonsterData mat2 = current.dataMW.copy;
        UnitData base1 = BData.GetUnit(mat1.sID);
        List<SkillKey> listSkill = new List<SkillKey>();
        listSkill.AddRange(mat1.listSkill);

        int nExp = GetAccuMonExp(mat1);

        current.dataMW.nExp += nExp;
        while (current.dataMW.nExp >= CalcNeedExpMonster(current.dataMW.nLevel, current.dataMW.byGrade))
        {
            GC.LevelUpPlayerMonster(current.dataMW, false);
        }

        if (current.dataMW.listSkill.Count < 5)
        {
            for (int i = 0; i < base1.listStartSkill.Count; i++)
                if (listSkill.Contains(base1.listStartSkill[i])) listSkill.Remove(base1.listStartSkill[i]);

            if (listSkill.Count > 0) current.dataMW.listSkill.Add(listSkill[GetRandom(0, listSkill.Count)]);
        }

        for (int i = 0; i < listUnits.Count; i++)
            RemovePlayerMonster(listUnits[i], false);

        AddLong(ValueKey.eMWRein, 1);

        pageDefence.obj.ShowComposeMonster(new PlayerMonsterData[] { mat1, mat2 }, current.dataMW);

        // -1 marks the broken streak; the nDay setter adds days back from there.
        GC.SetLog(LogKey.eNoMWComposeDays, -1);
    }

    /// <summary>
    /// Keeps one equipment slot: any previous item is dropped before the new one is added.
    /// </summary>
    public static void AddMonsterEquipment(PlayerMonsterData data, PlayerEquipmentData dataEquip)
    {
        data.listNewEquipment.Clear();
        data.listNewEquipment.Add(dataEquip);

        if (data == current.dataMW)
            pageDefence.obj.RefreshTopBar();

        AddItemLog(ItemType.eEquipment, dataEquip.sID);

        AddLong(ValueKey.eGetMonEquipment, 1);
    }

    #endregion

    #region 경험치계산식

    /// <summary>
    /// Current experience, plus the cost of every level already passed, plus 100 + 100 × (1 +
    /// grade), plus 500 if upgraded. A base-100 room at level 2 with 30 experience and grade 1
    /// gives 30 + 100 + 112 + 300 = 542.
    /// </summary>
    public static int GetAccuRoomExp(PlayerAreaData data)
    {
        int nExp = (int)data.nExp;

        for (int i = 0; i < data.nLevel; i++)
        {
            nExp += GC.CalcNeedExpRoom(data.eRoomID, i);
        }

        int nRoomGrade = BData.GetRoom(data.eRoomID).byGrade;

        nExp += 100 + 100 * (1 + nRoomGrade);

        if (data.bRoomUpgrade)
            nExp += 500;

        return nExp;
    }

    /// <summary>
    /// Same sum for monsters. Level 2, grade 0 with 50 experience gives 50 + 100 + 113 + 200 = 463,
    /// plus 500 if upgraded.
    /// </summary>
    public static int GetAccuMonExp(PlayerMonsterData data)
    {
        int nExp = (int)data.nExp;
        for (int i = 0; i < data.nLevel; i++)
        {
            nExp += GC.CalcNeedExpMonster(i, data.byGrade);
        }

        nExp += 100 + 100 * (1 + data.byGrade);

        if (data.bUpgrade)
            nExp += 500;

        return nExp;
    }
    #endregion

    #region 난이도 조정 계산식

    /// <summary>
    /// Bosses give 10, special heroes 6 and other heroes 5.
    /// </summary>
    public static int CalcHeroNotoriety(UnitData data, bool bBoss)
    {
        return bBoss ? 10 : (data.eUnitType == UnitType.eHeroSpecial) ? 6 : 5;
    }

    //체력
    public static float nHeroHealth
    {
        get
        {
            return 20 + nDifficult + (30 + nDifficult) * 
                (nDay * 0.15f + nDay * nDay * 0.002f + (nBossBattle + 1) * (nBossBattle + 2) * 0.7f);
        }
    }

    /// <summary>
    /// Day 10 with no boss gives 8 + 0 + 2 + 0.8 = 10.8.
    /// </summary>
    public static float nHeroAttack
    {
        get
        {
            return 8 + nBossBattle + nDay * 0.2f + (nBossBattle + 1) * (nBossBattle + 2) * 0.4f;
        }
    }
    #endregion

    #region 마왕부활 관련

    /// <summary>
    /// Activates the traits of the current demon lord whose level is at most rebirth level + 1. It
    /// reads dataRebirth, so the rebirth record must exist.
    /// </summary>
    public static void RefreshMWRebirth()
    {
        List<MWRebirthCharData> listTemp = new List<MWRebirthCharData>(BData.dictMWRebirthChar.Values);
        int rebirth = dataRebirth.nRebirthLv + 1;
        listMWRebirth.Clear();
        for (int i = 0; i < listTemp.Count; i++)
        {
            if (listTemp[i].eMawang != current.eMawang)
                continue;

            if (listTemp[i].nLv > rebirth)
                continue;

            listMWRebirth.Add(listTemp[i].eID);
        }
    }

    /// <summary>
    /// True only for traits added by the last RefreshMWRebirth.
    /// </summary>
    public static bool CheckMWRebirth(MWRebirthKey eID)
    {
        return listMWRebirth.Contains(eID);
    }

    public static float GetMWRebirthValue(MWRebirthKey eID)
    {
        return BData.GetMWRebirthChar(eID).fValue01;
    }

    /// <summary>
    /// Rounds the trait value to the nearest int.
    /// </summary>
    public static int GetMWRebirthValueToInt(MWRebirthKey eID)
    {
        return Mathf.RoundToInt(GetMWRebirthValue(eID));
    }
    /// <summary>
    /// Same tag filling as GetRelicDesc, but in white, and only [V1] and [V1P].
    /// </summary>
    public static string GetMWRebirthDesc(MWRebirthKey eID)
    {
        MWRebirthCharData data = BData.GetMWRebirthChar(eID);
        string strTemp = data.strDesc;

        List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

        for (int i = 0; i < listBuff.Count; i++)
        {
            strTemp = strTemp.Replace(listBuff[i].strReplace, "<color='white'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
        }

        List<PowerData> listPower = new List<PowerData>(BData.dictPower.Values);

        for (int i = 0; i < listPower.Count; i++)
        {
            strTemp = strTemp.Replace(listPower[i].strReplace, "<color='white'>'" + BData.GetStrings("UI0124") + " : " + BData.GetStrings(listPower[i].strName) + "'</color>");
        }

        return strTemp.Replace("[V1]", data.fValue01.ToString("N0"))
            .Replace("[V1P]", data.fValue01.ToString("P0"));
    }



    #endregion

    #region 계산식용 시드
    /// <summary>
    /// The saved key created in SetStartData.
    /// </summary>
    private static int nRandomSeedKey { get { return GetInt(ValueKey.eRandomKey); } }
    private static long uRandomRebirthStoreSeedKey { get { return GetLong(ValueKey.eRandomRebirthStoreKey); } }

    /// <summary>
    /// Seeding with the same day, key, action and factor gives the same draw sequence again.
    /// </summary>
    public static void SetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0)
    {
        UnityEngine.Random.InitState(GetRandomSeed(eAct, nFac));
    }

    /// <summary>
    /// Store unlocks use their own saved key plus nFac. Everything else uses nDay × 100 + key + 5 ×
    /// action index + nFac; day 3, key 5000 and action index 2 give 5310.
    /// </summary>
    private static int GetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0)
    {
        if(eAct == RandomKey.eRebirthStoreUnlock)
        {
            return (int)(uRandomRebirthStoreSeedKey + nFac);
        }

        return nDay * 100 + nRandomSeedKey + 5 * (int)eAct + nFac;
    }

    #endregion

    #region 기타 계산식

    /// <summary>
    /// Unity's int Range excludes the max; the float overload below can return the max itself.
    /// </summary>
    public static int GetRandom(int nMin, int nMax)
    {
        return UnityEngine.Random.Range(nMin, nMax);
    }
    public static float GetRandom(float nMin, float nMax)
    {
        return UnityEngine.Random.Range(nMin, nMax);
    }

    /// <summary>
    /// Maps 1 to 5 onto C, B, A, S and SS; any other value gives D.
    /// </summary>
    public static string GetSkillGrade(int nGrade)
    {
        switch (nGrade)
        {
            case 1:
                return "C";
            case 2:
                return "B";
            case 3:
                return "A";
            case 4:
                return "S";
            case 5:
                return "SS";
            default:
                return "D";
        }
    }
    #endregion

    #region 난이도 효과 계산식

    /// <summary>
    /// A difficulty effect applies only when its level is at or below the current difficulty;
    /// otherwise it is 0.
    /// </summary>
    public static float GetDifficultValue(int nLevel)
    {
        return (nLevel <= nDifficult) ? BData.GetDifficultData(nLevel).fValue : 0;
    }

    public static float GetDifficultExp(int nLevel)
    {
        return BData.GetDifficultData(nLevel).fExp;
    }

    #endregion

    #region 유저 해금 리스트 컨트롤 ( 상호작용 시 사용, 환생 포인트상점에서 사용 )

    /// <summary>
    /// Creates the list on first use and adds the key without checking for duplicates.
    /// </summary>
    public static void AddUserUnlockRoom(RoomKey eKey)
    {
        if (current.listUnlockRoom == null)
            current.listUnlockRoom = new List<RoomKey>();

        current.listUnlockRoom.Add(eKey);
    }

    /// <summary>
    /// Creates the list on first use and adds the key without checking for duplicates.
    /// </summary>
    public static void AddUserUnlockRelic(RelicKey eKey)
    {
        if (current.listUnlockRelic == null)
            current.listUnlockRelic = new List<RelicKey>();

        current.listUnlockRelic.Add(eKey);
    }

    /// <summary>
    /// Creates the list on first use and adds the id without checking for duplicates.
    /// </summary>
    public static void AddUserUnlockUnit(short sID)
    {
        if (current.listUnlockUnit == null)
            current.listUnlockUnit = new List<short>();

        current.listUnlockUnit.Add(sID);
    }

    #endregion

    #region 던전셋 만들기
    /// <summary>
    /// Merges the listed areas into one new room of type eMain. The new room gets their summed
    /// accumulated experience, is queued in listDungeonSetData, and the source areas are emptied.
    /// </summary>
    public static void MakeSpecialModiRoom(RoomKey eMain, List<long> listUID)
    {
        PlayerAreaData[] arrAreaTemp = new PlayerAreaData[listUID.Count];
        int nTotalExp = 0;

        for (int i = 0; i < listUID.Count; i++)
        {
            arrAreaTemp[i] = GC.GetPlayerAreaData(listUID[i]);
            nTotalExp += GC.GetAccuRoomExp(arrAreaTemp[i]);
        }


        // The price is read before the purchase counter goes up, so this purchase pays the current
        // price and raises the next one.
        GC.nGold -= GC.GetStorePrice(ActionStoreKey.eRoomModi);
        AddInt(ValueKey.eStoreBuyRoomModi, 1);

        // Experience 0 here means no levelling inside GetNewPlayerRoom; the total is set
        // afterwards and applied by AutoLevelUpRoom.
        PlayerAreaData newTemp = GC.GetNewPlayerRoom(eMain, 0);
        newTemp.nExp = nTotalExp;

        GC.AutoLevelUpRoom(newTemp);
        pageDefence.obj.ShowSpecialModiRoom(arrAreaTemp, newTemp);
        GC.listDungeonSetData.Add(newTemp);

        for (int i = 0; i < listUID.Count; i++)
        {
            GC.RemovePlayerArea(listUID[i], false);
        }

        pageDefence.obj.btnDungeonSet.gameObject.SetActive(false);
        pageDefence.obj.RefreshDungeon();
        pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1f, false, UIActionType.eDungeonSet);

        SetLog(LogKey.eNoSpecialModiRoomDays, -1);
        AddLog(LogKey.eSpecialModiRoomOneGame);
    }

    /// <summary>
    /// Merges the listed monsters into a new eMain monster. It gets the summed accumulated
    /// experience, eMain's start skills plus one learnt skill from each source, and it is
    /// registered with the acquire popup before the sources are removed.
    /// </summary>
    public static void MakeSpecialModiMonster(short sMain, List<long> listUID)
    {
        // Seeding first makes the skill picks repeatable for the same day and key.
        SetRandomSeed(RandomKey.eMonSpecialModiSkill);
        PlayerMonsterData[] arrMonTemp = new PlayerMonsterData[listUID.Count];
        int nTotalExp = 0;

        for (int i = 0; i < listUID.Count; i++)
        {
            arrMonTemp[i] = GC.GetPlayerMonster(listUID[i]);
            nTotalExp += GC.GetAccuMonExp(arrMonTemp[i]);
        }

        GC.nGold -= GC.GetStorePrice(ActionStoreKey.eMonModi);
        AddInt(ValueKey.eStoreBuyMonModi, 1);

        List<SkillKey> listSkills = new List<SkillKey>();
        UnitData dataBase = BData.GetUnit(sMain);


        listSkills.AddRange(dataBase.listStartSkill);

        for (int i = 0; i < arrMonTemp.Length; i++)
        {
            UnitData dataTemp2 = BData.GetUnit(arrMonTemp[i].sID);
            List<SkillKey> listSkilTemps = new List<SkillKey>();

            for (int j = 0; j < arrMonTemp[i].listSkill.Count; j++)
            {
                if (!dataTemp2.listStartSkill.Contains(arrMonTemp[i].listSkill[j]))
                    listSkilTemps.Add(arrMonTemp[i].listSkill[j]);
            }

            if (listSkilTemps.Count > 0)
                listSkills.Add(listSkilTemps[GetRandom(0, listSkilTemps.Count)]);
        }

        // Experience 0 avoids the random default. The total is written next and AutoLevelUpMonster
        // applies it.
        PlayerMonsterData newTemp = GetNewPlayerMonsterData(sMain, 0, -1, listSkills, 0);
        newTemp.nExp = nTotalExp;
        GC.AutoLevelUpMonster(newTemp);

        GC.CreateNewPlayerMonster(newTemp);

        pageDefence.obj.ShowSpecialModiMon(arrMonTemp, newTemp);

        for (int i = 0; i < listUID.Count; i++)
        {
            GC.RemovePlayerMonster(listUID[i], false);
        }

        pageDefence.obj.RefreshDungeon();
        pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1f, false, UIActionType.eMonsterSet);

        AddLog(LogKey.eSpecialModiMonOneGame);
    }
    #endregion

    #region 전역보너스 계산 ( 하드코딩 파일이 필요함. 객체새로생성하지 않고, 기존 데이터에 대한 버프값을 게임 내내 고정하기 위함 )

    /// <summary>
    /// Recomputes the static bonuses from relics, float values and built rooms. The trap rate is a
    /// product: a spanner second value of 0.2 and a rose of 0.1 give 1.2 × 1.1 = 1.32.
    /// </summary>
    public static void RefreshGlobalBonus()
    {
        fTrapBonusDmgRate = (1f + GetRelicValue02(RelicKey.eSpanner)) * (1f + GetRelicValue01(RelicKey.eRose)) * (1f + GetFloat(ValueKey.eTrapDamageRate));
        fTrapBonusDmg = GetFloat(ValueKey.eTrapDamage);
        // Room sums start from 0 for attack and defence and from 1 for speed.
        fUnitBonusAtk = 0;
        fUnitBonusDef = 0;
        fUnitBonusSpd = 1;

        List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);

        for(int i = 0; i < listArea.Count; i++)
        {
            switch(listArea[i].eRoomID)
            {
                case RoomKey.eLounge:
                    fUnitBonusAtk += listArea[i].fValue1;
                    fUnitBonusDef += listArea[i].fValue2;
                    break;

                case RoomKey.eOpertaion:
                    fTrapBonusDmg += listArea[i].fValue1;
                    break;

                case RoomKey.eTailwind:
                    fUnitBonusSpd += listArea[i].fValue1;
                    break;
            }
        }
    }
    #endregion

    #region 툴팁 생성 명령어

    /// <summary>
    /// Makes the tooltip from its prefab on first use and reuses it after that; a destroyed
    /// instance compares equal to null in Unity and is recreated.
    /// </summary>
    public static void SetTooltip(string str, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null)
    {
        if(tooltip == null)
        {
            GameObject go = Instantiate(ResourceMgr.GetEtcPrefab("Tooltip"));
            tooltip = go.GetComponent<Tooltip>();
        }

        tooltip.gameObject.SetActive(true);
        tooltip.InitTooltip(str, trParent, rtTopParent,bRev,rtPopup);
    }

    /// <summary>
    /// Same lazy creation as SetTooltip, then fills the title-and-text layout.
    /// </summary>
    public static void SetSimpleTooltip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null)
    {
        if (tooltip == null)
        {
            GameObject go = Instantiate(ResourceMgr.GetEtcPrefab("Tooltip"));
            tooltip = go.GetComponent<Tooltip>();
        }

        tooltip.gameObject.SetActive(true);
        tooltip.InitSimpleTooltip(strTitle, strDesc, trParent, rtTopParent, bRev, rtPopup);
    }

    #endregion

    #region 상점 계산 식

    /// <summary>
    /// Base price plus an increment for each purchase this run, for the listed store keys, then the
    /// deed relic discount rounded up. Price 100 with increment 20 bought twice gives 140; a 0.25
    /// discount gives 105.
    /// </summary>
    public static long GetStorePrice(ActionStoreKey eKey)
    {
        int nPrice = BData.GetActionStoreData(eKey).nPrice;
        switch (eKey)
        {
            case ActionStoreKey.eEgg:
                nPrice += BData.GetActionStoreData(eKey).nInc * GetInt(ValueKey.eStoreBuyEgg);
                break;
            case ActionStoreKey.eMonCompose:
                nPrice += BData.GetActionStoreData(eKey).nInc * GetInt(ValueKey.eStoreBuyMonCompose);
                break;
            case ActionStoreKey.eMWCompose:
                nPrice += BData.GetActionStoreData(eKey).nInc * GetInt(ValueKey.eStoreBuyMWCompose);
                break;
            case ActionStoreKey.eBuildPack:
                nPrice += BData.GetActionStoreData(eKey).nInc * GetInt(ValueKey.eStoreBuyBuild);
                break;
            case ActionStoreKey.eRoomModi:
                nPrice += BData.GetActionStoreData(eKey).nInc * GetInt(ValueKey.eStoreBuyRoomModi);
                break;
        }
        nPrice = Mathf.CeilToInt(nPrice * (1f - GC.GetRelicValue01(RelicKey.eTransDeed)));
        return nPrice;
    }

    #endregion

    #region 롱-돌식 형식의 값 획득 ( 루프량이 큰편이므로 참조 시마다 계산하지 않고, 계산시 단 한번 새로 계산 )

    /// <summary>
    /// Groups area UIDs by room key, empty areas under eNone included.
    /// </summary>
    public static Dictionary<RoomKey, List<long>> GetAreaByRoomKey()
    {
        Dictionary<RoomKey, List<long>> dict = new Dictionary<RoomKey, List<long>>();

        List<PlayerAreaData> listTemp = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        for(int i = 0; i < listTemp.Count;i++)
        {
            List<long> listTemps;
            if (dict.ContainsKey(listTemp[i].eRoomID))
                listTemps = dict[listTemp[i].eRoomID];
            else
            {
                listTemps = new List<long>();
                dict.Add(listTemp[i].eRoomID, listTemps);
            }

            listTemps.Add(listTemp[i].uID);

            dict[listTemp[i].eRoomID] = listTemps;
        }

        return dict;
    }

    /// <summary>
    /// Groups monster UIDs by unit ID; the demon lord is not in dictMonster and is left out.
    /// </summary>
    public static Dictionary<short, List<long>> GetPlayerMonsterBySID()
    {
        Dictionary<short, List<long>> dict = new Dictionary<short, List<long>>();

        List<PlayerMonsterData> listTemp = new List<PlayerMonsterData>(current.dictMonster.Values);
        for (int i = 0; i < listTemp.Count; i++)
        {
            List<long> listTemps;
            if (dict.ContainsKey(listTemp[i].sID))
                listTemps = dict[listTemp[i].sID];
            else
            {
                listTemps = new List<long>();
                dict.Add(listTemp[i].sID, listTemps);
            }

            listTemps.Add(listTemp[i].uID);

            dict[listTemp[i].sID] = listTemps;
        }

        return dict;
    }
    #endregion

    #region 해금 패키지 데이터
    /// <summary>
    /// Returns null when the pack was never bought.
    /// </summary>
    public static PlayerRebirthStoreData GetPlayerRebirthStoreData(ValueKey eKey)
    {
        if (current.dictRebirthStore.ContainsKey(eKey))
            return current.dictRebirthStore[eKey];

        return null;
    }

    /// <summary>
    /// Only changes detail counts in the eRebirthPack1 record, whatever pack the key was bought
    /// through, and only for keys already present.
    /// </summary>
    public static void SetPlayerRebirthStoreDataCnt(ValueKey eKey, int nCnt)
    {
        if (current.dictRebirthStore.ContainsKey(ValueKey.eRebirthPack1))
        {
            PlayerRebirthStoreData data = current.dictRebirthStore[ValueKey.eRebirthPack1];
            if (data.dictDetail.ContainsKey(eKey))
            {
                data.dictDetail[eKey] = nCnt;
            }
            return;
        }

        return;
    }

    /// <summary>
    /// 0 when the pack or the detail key is missing.
    /// </summary>
    public static int GetPlayerRebirthStoreDetailCnt(ValueKey ePackKey, ValueKey eDetailKey)
    {
        if (current.dictRebirthStore.ContainsKey(ePackKey))
        {
            PlayerRebirthStoreData data = current.dictRebirthStore[ePackKey];
            if (data.dictDetail.ContainsKey(eDetailKey))
            {
                return data.dictDetail[eDetailKey];
            }

            return 0;
        }

        return 0;
    }

    #endregion

    #region 데이터 획득 값

    /// <summary>
    /// 10 plus 5 for each change made and each extra skill; 2 changes and 1 skill give 25.
    /// </summary>
    public static int GetChangeUnitSkillPrice(int nSkillCnt = 0)
    {
        return 10 + 5 * (GetInt(ValueKey.eChangeUnitSkill) + nSkillCnt);
    }

    /// <summary>
    /// Creates the dictionary when missing and returns the purchase count, or 0.
    /// </summary>
    public static int GetShopPurchase(ShopID eID)
    {
        if (current.dictShop == null)
            current.dictShop = new Dictionary<ShopID, ObscuredInt>();


        if (current.dictShop.ContainsKey(eID))
            return current.dictShop[eID];

        return 0;
    }

    /// <summary>
    /// Creates the dictionary and the entry as needed, then adds one.
    /// </summary>
    public static void AddShopPurchase(ShopID eID)
    {
        if (current.dictShop == null)
            current.dictShop = new Dictionary<ShopID, ObscuredInt>();
        
        if (!current.dictShop.ContainsKey(eID))
            current.dictShop.Add(eID, 0);

        current.dictShop[eID]++;
    }

    public static bool CheckShopPurchase(ShopID eID)
    {
        return GetShopPurchase(eID) > 0;
    }

    /// <summary>
    /// False for units with no recipe. Otherwise true when any registered monster has that unit ID.
    /// </summary>
    public static bool CheckSpecialModiMonster(short sID)
    {
        if (BData.GetUnit(sID).listRecipe.Count == 0)
            return false;

        List<PlayerMonsterData> listTemp = new List<PlayerMonsterData>(current.dictMonster.Values);

        for(int i = 0; i < listTemp.Count;i++)
        {
            if (listTemp[i].sID == sID)
                return true;
        }

        return false;
    }



    #endregion

    #region 언어 폰트 가져오기

    /// <summary>
    /// Language 1 uses one font, languages 3 and 4 share another, and every other value uses the
    /// third.
    /// </summary>
    public static Font fontText
    {
        get
        {
			if(option.nLanguage == 1)
				return ResourceMgr.GetFont("JKG-M_3");
			else if(option.nLanguage == 3 || option.nLanguage == 4)
				return ResourceMgr.GetFont("AritaHeiti-Medium");
			else
				return ResourceMgr.GetFont("GyeonggiBatang");


        }
    }

	/// <summary>
	/// Scale to match fontText: 0.95 for languages 1, 3 and 4, otherwise 1.
	/// </summary>
	public static float fFontSize
    {
        get
        {
			if(option.nLanguage == 1)
				return 0.95f;
			else if(option.nLanguage == 3 || option.nLanguage == 4)
				return 0.95f;
			else
				return 1f;
        }
    }

    #endregion
}
