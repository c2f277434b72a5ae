/*
 * Runs the day/battle/night cycle of the defence page. Start resets to a day state, builds the
 * dungeon from the player's area blueprint and opens the UI section stored in GC.eDungeonUIType.
 * SetDay clears per-battle state and then calls RefreshDungeon, SetDungeon and
 * RefreshDungeonVisitBuff in that order; with bBattle true it also starts mana regeneration and
 * applies relic and goddess effects. During a battle, Update spawns the heroes queued by
 * SetDungeon one at a time at randomized intervals. SetNight closes the battle by settling relics,
 * logs, experience and the reward list before showing the result. RefreshDungeon rebuilds the
 * dictionaries that the other methods read, such as dictArea and dictRoom.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    #region Built-In Methods
    protected override void Start()
    {
        base.Start();
        // Sizes the sort label to fit its text, then makes the background 70 units wider than the
        // label. The label must be resized first because the background reads the label's new
        // width.
        btTextMonsterBatchSort.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, btTextMonsterBatchSort.preferredWidth);
        rtMonsterBachSortBG.sizeDelta = new Vector2(btTextMonsterBatchSort.rectTransform.sizeDelta.x + 70, rtMonsterBachSortBG.sizeDelta.y);

        // Runs the day reset without battle setup, so areas, rooms and placed monsters exist
        // before any UI section is shown.
        SetDay(false);
        RefreshTopBar();

        // The start-option branch shows the action tree and the start-option panels together, then
        // returns early, which skips the SettingUI call at the end of Start.
        if (GC.eDungeonUIType == UIActionType.eStartOption)
        {
            actionTreeCanvas.InitActionTree();

            SettingUI(UIActionType.eActionCardTree, true);
            SettingUI(UIActionType.eStartOption, true);

            List<StartOptionData> listStartOptionData = new List<StartOptionData>();

            // Draws three distinct start options. The inner loop redraws until it gets a value not
            // already chosen, so it can only finish if dataRandomStartOption can yield at least
            // three distinct options.
            for (int i = 0; i < 3; i++)
            {
                StartOptionData cTemp = BData.dataRandomStartOption;

                while (listStartOptionData.Contains(cTemp))
                    cTemp = BData.dataRandomStartOption;
                listStartOptionData.Add(cTemp);
            }

            InitStartOptionEvent(listStartOptionData);

            GC.current.bBossKill = false;
            return;
        }
        else if (GC.eDungeonUIType.Equals(UIActionType.eActionCardTree))
        {
            actionTreeCanvas.InitActionTree();

            // Opens the succession popup when any rooms or monsters are carried over.
            if (GC.current.listSuccRoom.Count > 0 || GC.current.listSuccMonster.Count > 0)
                AddPage("PopupSuccession");

            if (GC.bNewGame && GC.CheckBuyRebirthStoreItem(ValueKey.eStartRelic))
            {
                SetMsg(BData.GetStrings("UI0267"), true); // 모든 유물 창고 목록 해금         
                PlaySoundOneShot("PowerUp68_getReward");
            }
        }

        // Reached for every UI type except eStartOption.
        SettingUI(GC.eDungeonUIType, true);
    }

    protected override void Update()
    {
        base.Update();

        // Update does nothing while this page is not main-focused, so both Escape handling and
        // hero spawning pause while another page is on top.
        if (!this.isFocusedMain) return;

        // Maps the current UI section to its back action. Some sections check whether a button is
        // visible to choose between going back and opening the option menu.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            switch (GC.eDungeonUIType)
            {
                case UIActionType.eNone:
                    RollbackUI();
                    break;
                case UIActionType.eActionDealer:
                    StoreBuyEnd();
                    break;
                case UIActionType.eActionCardTree:
                    if (topMenuRollbackButton.activeInHierarchy)
                        RollbackUI();
                    else
                        OnClickOptionMenu();
                    break;
                case UIActionType.eBattle:
                    OnClickOptionMenu();
                    break;
                case UIActionType.eBattleReward:
                    BackBattleReward();
                    break;
                case UIActionType.eBattleResult:
                    ViewBattleResult();
                    break;
                case UIActionType.eCardSelector:
                    if (goCardSkip.activeInHierarchy)
                        SkipCardSelect();
                    else
                        OnClickOptionMenu();
                    break;
                case UIActionType.eMonsterSet:
                    SaveMonsterBatch(false);
                    break;
                case UIActionType.eDungeonSet:
                    OnClickOptionMenu();
                    break;
                case UIActionType.eTopbarViewCard:
                    OnClickMonsterListMenu();
                    break;
                case UIActionType.eViewCardList:
                    if (goPlayerCardListSkip.activeInHierarchy)
                        ReturnToDungeonCardSelector();
                    else
                        OnClickOptionMenu();
                    break;
                default:
                    OnClickOptionMenu();
                    break;
            }
        }

        // Hero spawning runs only during a battle with the battle UI active, and it stops once
        // MWUnit is dead.
        if (!GC.eDungeonUIType.Equals(UIActionType.eBattle) || !goUIBattle.activeSelf)
            return;

        if (MWUnit != null && MWUnit.isDead)
            return;

        // CreateHero advances nCreateHeroListIdx, so spawning stops once every queued ID has been
        // created.
        if (nCreateHeroListIdx < listTempCreateHero.Count)
        {
            fTempHeroCreateTime += Time.deltaTime;

            // Each wait is fHeroCreateCycle times a random factor between 0.4 and 1.6, and a new
            // factor is drawn after every spawn. For example, a cycle of 2.0 with a factor of 1.2
            // waits 2.4 seconds.
            if (fTempHeroCreateTime >= fHeroCreateCycle * fHeroCreateRandFactor)
            {
                short sHeroID = listTempCreateHero[nCreateHeroListIdx];
                CreateHero(sHeroID);
                fTempHeroCreateTime = 0f;
                fHeroCreateRandFactor = GC.GetRandom(0.4f, 1.6f);
            }
        }
    }
    #endregion
    #region Private Methods 

    /// <summary>
    /// 상단 재화 텍스트 최신화
    /// </summary>
    public void RefreshTopBar()
    {
        // Refreshes the global bonus before the HP and quest values below are read.
        GC.RefreshGlobalBonus();

        // "N0" adds group separators and drops decimals.
        textGoldText.text = GC.nGold.ToString("N0");

        UnitData dataMW = BData.GetUnit(GC.current.dataMW.sID);
        imgMawangSym.sprite = dataMW.imgSymbol;
        textMawangName.text = BData.GetStrings(dataMW.strName);
        textMawangName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textMawangName.preferredWidth);
        float fTempMawangHP = 0;
        // In battle, HP comes from the live MWUnit. Otherwise it comes from the stored
        // GC.current.fMWHP against GC.statMW.fCalcHP. The ratio falls back to 0 when either value
        // is zero or negative, which avoids dividing by zero.
        if (GC.eDungeonUIType == UIActionType.eBattle)
        {
            textMawangHP.text = MWUnit.fCurrentHP.ToString("N0") + "/" + MWUnit.fFixMaxHP.ToString("N0");
            fTempMawangHP = MWUnit.fCurrentHP > 0 && MWUnit.fFixMaxHP > 0 ? MWUnit.fCurrentHP / MWUnit.fFixMaxHP : 0;
        }
        else
        {
            textMawangHP.text = GC.current.fMWHP.ToString("N0") + "/" + GC.statMW.fCalcHP.ToString("N0");
            fTempMawangHP = GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0 ? ((float)GC.current.fMWHP / GC.statMW.fCalcHP) : 0;
        }
        // Sets the bar's right anchor to the HP ratio. For example, 150/200 gives 0.75.
        rtMawngHP.anchorMax = new Vector2(fTempMawangHP, rtMawngHP.anchorMax.y);

        txtRelicCnt.text = GC.current.dictRelic.Count.ToString("N0");

        // Counts quests that have not finished all their steps. For example, a quest with three
        // listMax entries whose complete step is 3 is skipped. Each counted quest is completed
        // here when CheckQuest returns 1 or more.
        int nTempQuestCnt = 0;
        List<QuestData> dataList = new List<QuestData>(BData.dictQuest.Values);

        for (int i = 0; i < dataList.Count; i++)
        {

            int nComplete = GC.GetPlayerQuestCompleteStep(dataList[i].eType);

            if (nComplete >= dataList[i].listMax.Count)
                continue;

            nTempQuestCnt++;
            if (GC.CheckQuest(dataList[i]) >= 1)
                GC.CompleteQuest(dataList[i]);
        }

        // The count includes quests completed during this pass, because the counter goes up before
        // CompleteQuest is called.
        textQuestCnt.text = nTempQuestCnt.ToString("N0");
    }

    public void RefreshBatchMonster()
    {
        // Works in two passes. The first trims each usable area's assigned monsters down to its
        // room's nBatchMonster. The second deactivates all units, recreates MWUnit and spawns one
        // unit for each assigned monster in a fight room.
        List<PlayerAreaData> dataList = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
        List<PlayerMonsterData> monsterList = new List<PlayerMonsterData>(GC.current.dictMonster.Values);

        int nBatchCnt = 0;

        // 몬스터 전체 해지
        for (int i = 0; i < dataList.Count; i++)
        {
            // Unusable areas are skipped entirely, so monsters assigned to them keep their
            // uBattleArea.
            if (!dataList[i].isUsable)
                continue;
            else
            {
                if (!dataList[i].eRoomID.Equals(RoomKey.eNone))
                    dictArea[dataList[i].uID].scRoom.listMonster.Clear();

                nBatchCnt = BData.GetRoom(dataList[i].eRoomID).nBatchMonster;
            }

            for (int j = 0; j < monsterList.Count; j++)
            {
                if (monsterList[j].uBattleArea != dataList[i].uID)
                    continue;

                // The first nBatchCnt monsters, in dictionary order, keep their place. For
                // example, with a capacity of 2 and four monsters assigned, the last two get
                // uBattleArea 0 and return to the unplaced list.
                if (nBatchCnt > 0)
                {
                    nBatchCnt--;
                    continue;
                }
                else
                {
                    monsterList[j].uBattleArea = 0;
                }
            }
        }

        // Units are deactivated rather than destroyed, and the list is emptied before the units
        // are recreated below.
        for (int i = 0; i < listAllUnit.Count; i++)
        {
            listAllUnit[i].gameObject.SetActive(false);
        }
        listAllUnit.Clear();

        if (MWUnit != null)
        {
            MWUnit.gameObject.SetActive(false);
            MWRoom.listMonster.Clear();
        }

        // MWRoom must already have been set by RefreshDungeon, because CreateMonster is called on
        // it directly.
        MWUnit = MWRoom.CreateMonster(GC.current.dataMW);
        MWUnit.RefreshStat();

        int nMonsterCnt = 0;
        for (int i = 0; i < monsterList.Count; i++)
        {
            if (monsterList[i].uBattleArea == 0)
                continue;
            else
            {
                Area scArea = dictArea[monsterList[i].uBattleArea];

                // Monsters whose area has no room, or a room that is not a fight room, keep their
                // assignment but get no unit.
                if (scArea.scRoom == null || !scArea.scRoom.eType.Equals(RoomType.eFight))
                    continue;

                Unit scUnit = scArea.scRoom.CreateMonster(monsterList[i]);

                nMonsterCnt++;
            }
        }

        // The log keeps the highest number of monsters ever placed and is only ever raised.
        if (GC.GetLog(LogKey.eBatchMonsterCnt) < nMonsterCnt)
            GC.SetLog(LogKey.eBatchMonsterCnt, nMonsterCnt);

        GC.CompleteQuest(QuestType.eMonsterBatch);

        RefreshTopBar();
    }

    /// <summary>
    /// 미배치 몬스터 목록 정렬 (isInit이 아니면 다음 정렬 기준으로)
    /// </summary>
    public void RefreshBatchMonsterListSort(bool isInit)
    {
        // Moves to the next sort and wraps from eGrade back to eHP. The label index below is the
        // enum value minus one, so the enum values must fall within 1 to 6 to stay inside
        // arrSortText.
        if (!isInit)
            monsterBatchSort = monsterBatchSort == MonsterSort.eGrade ? MonsterSort.eHP : monsterBatchSort + 1;

        string[] arrSortText = { "UI0149", "UI0150", "UI0151", "UI0173", "UI0174", "UI0175" };
        btTextMonsterBatchSort.text = BData.GetStrings(arrSortText[(int)monsterBatchSort - 1]);

        // Both lists are rebuilt from monsters with uBattleArea 0. listUnLocationMonsters keeps
        // dictionary order, while the stat list is sorted.
        listUnLocationMonsters.Clear();
        listUnLocationMonstersAddBattleStat.Clear();
        List<PlayerMonsterData> monsterList = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        for (int i = 0; i < monsterList.Count; i++)
        {
            if (monsterList[i].uBattleArea != 0)
                continue;

            listUnLocationMonsters.Add(monsterList[i]);
            listUnLocationMonstersAddBattleStat.Add(new MonsterDataAddBattleStat(monsterList[i]));
        }
        // Reverse flips the order that CompareTo produces, so the list is shown in the opposite
        // order of that comparison.
        listUnLocationMonstersAddBattleStat.Sort((x, y) => x.CompareTo(y, monsterBatchSort));
        listUnLocationMonstersAddBattleStat.Reverse();

        // Hides all pooled items first, then GetBatchMon supplies one item for each unplaced
        // monster.
        for (int i = 0; i < listBatchMonItem.Count; i++)
            listBatchMonItem[i].gameObject.SetActive(false);

        for (int i = 0; i < listUnLocationMonstersAddBattleStat.Count; i++)
        {
            ScrollItemPlayerMonster item = GetBatchMon();
            item.InitItem(listUnLocationMonstersAddBattleStat[i].data, i);
            // Only the item whose index equals nSelectBatchMonsterPos is marked as clicked.
            item.isClick = i == nSelectBatchMonsterPos;
        }
    }

    public void SaveMonsterBatch(bool bConfirm)
    {
        // When monsters are still unplaced and the call is unconfirmed, asks a yes/no question
        // under the key "MonsterBatch" and stops. A confirmed call, or an empty list, goes
        // straight to NextScene(true).
        if (!bConfirm && listUnLocationMonstersAddBattleStat.Count > 0)
        {
            SetYesOrNo("MonsterBatch", BData.GetStrings("UI0040"), false);
            return;
        }

        NextScene(true);
    }

    /// <summary>
    /// 자동 배치 : 미배치 몬스터를 전투방마다 빈 자리만큼 차례로
    /// </summary>
    public void OnClickAutoBatch()
    {
        // For each fight room, keeps calling the area's auto placement with selection index 0
        // until the room is full or no monsters are left unplaced. Each call must either shrink
        // the unplaced list or raise nMonsterCntInRoom for the loop to end.
        List<Area> listArea = new List<Area>(dictArea.Values);
        for (int i = 0; i < listArea.Count; i++)
        {
            Room room = listArea[i].scRoom;
            if (room == null || !room.eType.Equals(RoomType.eFight))
                continue;

            while (listUnLocationMonstersAddBattleStat.Count > 0 && room.nMonsterCntInRoom < room.nMaxBatchMonster)
            {
                nSelectBatchMonsterPos = 0;
                listArea[i].OnAutoMonsterBatch();
            }
        }
    }

    private void SetDungeon()
    {
        txtGoddess.text = string.Empty;

        bKillBoss = false;

        // For example, nBossBattle 2 allows grades 0 to 2, and 7 is capped at grades 0 to 4.
        byte byMaxAcceptsGrade = (byte)Mathf.Min(4, GC.nBossBattle); // 생성될 수 있는 가장 높은 등급의 영웅

        // For example, nBossBattle 2 draws gold between bounds 7 and 35.
        nBattleGold = GC.GetRandom(5 + GC.nBossBattle, 25 + 5 * GC.nBossBattle);

        listTempCreateHero.Clear();
        List<UnitData> listAddHero = new List<UnitData>();

        BossBattleData bossData = null;
        bool isBossBattle = eBattleKind == TaskKey.eBossBattle;

        // In a boss battle, the boss goes first in the queue with its notoriety deducted, and the
        // pool for further heroes is the boss's minions. Otherwise the pool holds every hero of
        // grade 0 up to the cap.
        if (isBossBattle)
        {
            bossData = BData.GetBossBattleData(GC.nBossBattle);

            UnitData dataBoss = BData.GetUnit(bossData.sBossID);
            nTempNotoriety -= GC.CalcHeroNotoriety(dataBoss, true);
            listTempCreateHero.Add(dataBoss.sID);

            List<UnitData> listMinions = new List<UnitData>();
            for (int i = 0; i < bossData.listMinionSID.Count; i++)
            {
                listMinions.Add(BData.GetUnit(bossData.listMinionSID[i]));
            }
            listAddHero.AddRange(listMinions);
        }
        else
        {
            for (int i = 0; i <= byMaxAcceptsGrade; i++)
            {
                // eGeneralBattle draws common heroes; any other non-boss kind draws special
                // heroes.
                listAddHero.AddRange(BData.GetHeroByGrade((byte)i, eBattleKind == TaskKey.eGeneralBattle ? UnitType.eHeroCommon : UnitType.eHeroSpecial));
            }
        }

        // Draws random heroes until the notoriety budget copied in SetDay is spent, so the pool
        // must not be empty while the budget is positive. For example, a budget of 10 with heroes
        // costing 4 queues three heroes and ends at -2.
        while (nTempNotoriety > 0)
        {
            UnitData dataHero = listAddHero[GC.GetRandom(0, listAddHero.Count)];
            nTempNotoriety -= GC.CalcHeroNotoriety(dataHero, isBossBattle);
            listTempCreateHero.Add(dataHero.sID);
        }

        // In a boss battle, index 0 is the boss that was queued first. Otherwise a random queued
        // hero is marked, and CreateHero compares this index against the spawn index.
        nBossIndex = isBossBattle ? 0 : GC.GetRandom(0, listTempCreateHero.Count);

        // Spreads (30 + count) times fHeroCreateEndTimePer across the queued heroes. For example,
        // 10 heroes with a factor of 0.5 gives (40 × 0.5) / 10 = 2 seconds each.
        fHeroCreateCycle = ((30f + listTempCreateHero.Count) * fHeroCreateEndTimePer / listTempCreateHero.Count);

        listGoddess.Clear();
        dictGoddess.Clear();
        // Goddess effects are built only for a boss battle while the UI type is eBattle, and
        // bossData is non-null under that same condition.
        if (eBattleKind == TaskKey.eBossBattle && GC.eDungeonUIType.Equals(UIActionType.eBattle))
        {
            List<BuffData> listBuffData = new List<BuffData>(BData.dictBuff.Values);

            // listValue01 and listValue02 are read by the same index, so each must be at least as
            // long as listGoddess.
            List<GoddessType> listGoddessType = bossData.listGoddess;
            for (int i = 0; i < listGoddessType.Count; i++)
            {
                GoddessData data = new GoddessData();
                data.eType = bossData.listGoddess[i];
                data.fValue01 = bossData.listValue01[i];
                data.fValue02 = bossData.listValue02[i];
                dictGoddess.Add(data.eType, data);
                listGoddess.Add(data.eType);

                string s = data.strDesc;

                // Replaces each buff placeholder with that buff's localized name in orange, along
                // with the value tokens. "P0" shows a percentage with no decimals, so 0.25 appears
                // as 25 percent.
                for (int j = 0; j < listBuffData.Count; j++)
                {
                    s = s.Replace(listBuffData[j].strReplace, "<color='orange'>" + BData.GetStrings(listBuffData[j].strName) + "</color>")
                        .Replace("[V1]", data.fValue01.ToString())
                        .Replace("[V2]", data.fValue02.ToString())
                        .Replace("[V1P]", data.fValue01.ToString("P0"))
                        ;
                }
                txtGoddess.text += s;

                // Puts a newline between entries but none after the last one.
                if (i != listGoddessType.Count - 1)
                    txtGoddess.text += "\n";
            }
        }
    }

    public void RefreshDungeon()
    {
        // The bounds start at 0, so they always include the origin. For example, areas at x 1 to 3
        // give a minimum of 0 and a maximum of 3.
        int nMaxGridX = 0, nMinGridX = 0;
        int nMaxGridY = 0, nMinGridY = 0;

        foreach (KeyValuePair<long, Area> area in dictArea)
        {
            Destroy(area.Value.gameObject);
        }
        dictArea.Clear();
        dictRoom.Clear();
        dictAdjacentArea.Clear();
        dictAreaByInout.Clear();
        dictAreaByCenter.Clear();

        List<PlayerAreaData> dataList = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
        for (int i = 0; i < dataList.Count; i++)
        {
            // eDarkRoad areas are left out of the bounds but still get objects in the next loop.
            if (dataList[i].eRoomID.Equals(RoomKey.eDarkRoad))
                continue;

            int nCx = dataList[i].nGridX;
            int nCy = dataList[i].nGridY;

            if (nCx < nMinGridX)
                nMinGridX = nCx;
            else if (nCx > nMaxGridX)
                nMaxGridX = nCx;

            if (nCy < nMinGridY)
                nMinGridY = nCy;
            else if (nCy > nMaxGridY)
                nMaxGridY = nCy;
        }

        int nRoomCnt = 0;
        for (int i = 0; i < dataList.Count; i++)
        {
            Area cArea = null;

            if (!dictArea.ContainsKey(dataList[i].uID))
            {
                #region INIT_AREA_SPRITE_KEY
                string sPrefabName = string.Empty;
                // Picks the prefab from the area's place in the bounding box: the four corners
                // first, then the min-Y and max-Y rows, and every other area gets the middle
                // prefab.
                if (dataList[i].nGridX == nMinGridX && dataList[i].nGridY == nMaxGridY)
                    sPrefabName = "R01";
                else if (dataList[i].nGridX == nMinGridX && dataList[i].nGridY == nMinGridY)
                    sPrefabName = "R03";
                else if (dataList[i].nGridX == nMaxGridX && dataList[i].nGridY == nMaxGridY)
                    sPrefabName = "L01";
                else if (dataList[i].nGridX == nMaxGridX && dataList[i].nGridY == nMinGridY)
                    sPrefabName = "L03";
                else if (dataList[i].nGridY == nMinGridY)
                    sPrefabName = "C03";
                else if (dataList[i].nGridY == nMaxGridY)
                    sPrefabName = "C01";
                else
                    sPrefabName = "C02";
                #endregion

                GameObject goArea = Instantiate(ResourceMgr.GetMapPrefab(sPrefabName));
                goArea.transform.SetParent(trAreaGrp);
                goArea.transform.localPosition = GC.GetPlayerAreaPosition(dataList[i].uID);

                cArea = goArea.GetComponent<Area>();
                cArea.InitArea(dataList[i].uID, "C01");

                dictArea.Add(dataList[i].uID, cArea);
            }

            // Hides the build-check marker on every area.
            dictArea[dataList[i].uID].goBuildChk.SetActive(false);
            // Room 생성
            if (!dataList[i].eRoomID.Equals(RoomKey.eNone))
            {
                // Counts only trap rooms; the log below keeps the highest count seen.
                if (BData.GetRoom(dataList[i].eRoomID).eRoomType == RoomType.eTrap)
                    nRoomCnt++;

                // An existing room is cleared and reinitialised. Otherwise a new Room is
                // instantiated under its area and registered.
                if (dictRoom.ContainsKey(dataList[i].uID))
                {
                    dictRoom[dataList[i].uID].listMonster.Clear();
                    dictRoom[dataList[i].uID].InitRoom(dictArea[dataList[i].uID], dataList[i].eRoomID, dataList[i].isUsable);
                }
                else
                {
                    GameObject goRoom = Instantiate(ResourceMgr.GetEtcPrefab("Room"));
                    goRoom.transform.SetParent(dictArea[dataList[i].uID].transform);
                    goRoom.transform.localPosition = Vector2.zero;

                    Room cRoom = goRoom.GetComponent<Room>();
                    cRoom.InitRoom(dictArea[dataList[i].uID], dataList[i].eRoomID, dataList[i].isUsable);

                    dictRoom.Add(dataList[i].uID, cRoom);

                    // The eDarkRoad room becomes MWRoom, which RefreshBatchMonster needs.
                    if (cRoom.eRoom.Equals(RoomKey.eDarkRoad))
                        MWRoom = cRoom;
                }
            }
        }

        if (GC.GetLog(LogKey.eBuildTrapCnt) < nRoomCnt)
            GC.SetLog(LogKey.eBuildTrapCnt, nRoomCnt);

        GC.CompleteQuest(QuestType.eBuildTrap);

        // 인접지역 식별
        for (int i = 0; i < dataList.Count; i++)
        {
            // Any other area within one grid step on both axes counts as adjacent, diagonals
            // included. For example, (2,3) neighbours (1,2) through (3,4). Areas at the same
            // position are skipped.
            dictAdjacentArea.Add(dataList[i].uID, new List<long>());
            for (int j = 0; j < dataList.Count; j++)
            {
                if (dataList[i].nGridX == dataList[j].nGridX && dataList[i].nGridY == dataList[j].nGridY)
                    continue;

                if (dataList[j].nGridX < dataList[i].nGridX - 1 || dataList[j].nGridX > dataList[i].nGridX + 1
                    || dataList[j].nGridY < dataList[i].nGridY - 1 || dataList[j].nGridY > dataList[i].nGridY + 1)
                    continue;

                dictAdjacentArea[dataList[i].uID].Add(dataList[j].uID);
            }
        }

        // Refreshes each room's aura and rebuilds listRoomID in dictRoom order.
        listPortal.Clear();
        listRoomID.Clear();
        foreach (KeyValuePair<long, Room> room in dictRoom)
        {
            room.Value.RefreshAura();
            listRoomID.Add(room.Value.eRoom);
        }

        // Monsters are placed only after the rooms and MWRoom exist.
        RefreshBatchMonster();
        GC.RefreshGlobalBonus();
    }

    public List<RoomKey> GetAdjacentRoom(long uID)
    {
        // Returns an empty list for an unknown area. Otherwise it holds one RoomKey per neighbour,
        // which may repeat or be eNone.
        List<RoomKey> listAdjacentRoom = new List<RoomKey>();

        if (!dictAdjacentArea.ContainsKey(uID))
            return listAdjacentRoom;

        for (int i = 0; i < dictAdjacentArea[uID].Count; i++)
        {
            listAdjacentRoom.Add(GC.GetPlayerAreaData(dictAdjacentArea[uID][i]).eRoomID);
        }

        return listAdjacentRoom;
    }

    public void AddAreaInout(long AreaUID, Vector2 vInout)
    {
        List<long> listArea;
        // Groups area IDs that share a connection point, which GetNextArea later looks up.
        if (dictAreaByInout.ContainsKey(vInout))
        {
            listArea = dictAreaByInout[vInout];
            listArea.Add(AreaUID);
            dictAreaByInout[vInout] = listArea;
        }
        else
        {
            listArea = new List<long>();
            listArea.Add(AreaUID);
            dictAreaByInout.Add(vInout, listArea);
        }

        // vDgEnterPosi ends up as the connection point with the largest x seen.
        if (vDgEnterPosi.x < vInout.x)
            vDgEnterPosi = vInout;
    }

    public void AddGold(long _nGold)
    {
        // Scales gold by 1 plus the relic value and truncates. For example, 100 with 0.25 adds
        // 125, and 7 with 0.1 gives 7.7, which truncates to 7. The display here uses no "N0"
        // grouping.
        GC.nGold += (long)(_nGold * (1 + GC.GetRelicValue01(RelicKey.eWetPurse)));
        textGoldText.text = GC.nGold.ToString();
    }

    public void SaveData()
    {
        Debug.Log("Data Saved!!");
        SaveManager.PlayerDataSave();
    }

    private void SetDay(bool bBattle = false)
    {
        // Pops pages until this page is main-focused, so RemoveTop must eventually restore that
        // focus.
        while (!isFocusedMain)
            RemoveTop();

        goUIStartGame.SetActive(false);
        goTopbarMWTitle.SetActive(true);

        AttachTxt.gameObject.SetActive(true);
        AlertBox.gameObject.SetActive(false);
        BossAlertBox.gameObject.SetActive(false);
        itemGetRelic.gameObject.SetActive(false);

        fBattleSpeed = 1f;
        bEnterNight = false;

        if (MWUnit != null)
        {
            MWUnit.gameObject.SetActive(false);
            MWRoom.listMonster.Clear();
        }

        for (int i = 0; i < listAllUnit.Count; i++)
        {
            if (!listAllUnit[i].isMW)
                listAllUnit[i].gameObject.SetActive(false);
        }
        listAllUnit.Clear();
        MWUnit = null;

        GC.nDay = GC.nDay; // 일차정보 최신화용
        nDay = GC.nDay;
        textDay.text = "D+" + GC.nDay;
        // Copies the notoriety budget so that SetDungeon can spend it without changing
        // GC.nNotoriety.
        nTempNotoriety = GC.nNotoriety;
        nCreateHeroListIdx = 0;
        nBattleGold = 0;
        listKill.Clear();
        listDeadMonster.Clear();
        bClearHero = false;
        fBuffTimer = 0;
        txtGoddess.text = string.Empty;
        // RefreshDungeon rebuilds the areas, rooms and units before SetDungeon builds the hero
        // queue and goddess data.
        RefreshDungeon();
        SetDungeon();
        RefreshDungeonVisitBuff();

        // Stops any running mana coroutine before a new one may start, so at most one runs from
        // here, and none runs during the day.
        if (crRechargeMana != null)
            StopCoroutine(crRechargeMana);
        if (bBattle)
        {
            bMWAutoAtk = GC.option.isAutoMWAtk;
            crRechargeMana = StartCoroutine(RechargeMana());

            if (eBattleKind == TaskKey.eBossBattle)
                GC.current.bBossKill = true;

            #region RELIC
            // Restores the saved battle speed, defaulting to 1, which overrides the reset to 1
            // above.
            fBattleSpeed = PlayerPrefs.GetFloat("BattleSpeed", 1);

            if (GC.CheckRelic(RelicKey.eGrindingLamp))
                GC.HealMawangByNumber(GC.GetRelicValue01(RelicKey.eGrindingLamp));
            if (eBattleKind.Equals(TaskKey.eBossBattle) && GC.CheckRelic(RelicKey.eUnknowRelic15))
                GC.HealMawangByNumber(GC.GetRelicValue01(RelicKey.eUnknowRelic15));
            #endregion

            #region POWER
            OnReadyPower(BData.GetMawang(GC.current.eMawang).listPower[0]);
            StartCoroutine(ShowBattlePanel(true));
            RefreshPower();
            RefreshPowerAuto(eLastClickPower);
            #endregion
            RefreshMana();

            #region RELIC : 전투 시작 시 마나 1, 2, 3 증가
            if (GC.CheckRelic(RelicKey.eBattleStartMana1))
                GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana1);
            if (GC.CheckRelic(RelicKey.eBattleStartMana2))
                GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana2);
            if (GC.CheckRelic(RelicKey.eBattleStartMana3))
                GC.fMana += GC.GetRelicValue01(RelicKey.eBattleStartMana3);

            #endregion

            #region 갓(맵)

            // Goddess debuffs reach the monsters that RefreshDungeon has just placed;
            // tmpListAllMonster refers to the same list.
            List<Unit> tmpListAllMonster = listAllMonster;
            if (CheckGoddess(GoddessType.eGoddessConfuse))
            {
                for (int i = 0; i < tmpListAllMonster.Count; i++)
                    tmpListAllMonster[i].AddBuff(BuffKey.eConfuse, GetGoddessValue01ToInt(GoddessType.eGoddessConfuse));
            }

            if (CheckGoddess(GoddessType.eGoddessPoison))
            {
                for (int i = 0; i < tmpListAllMonster.Count; i++)
                    tmpListAllMonster[i].AddBuff(BuffKey.ePoison, GetGoddessValue01ToInt(GoddessType.eGoddessPoison));
            }
            #endregion

        }
        // Runs for both day and battle.
        toggleAutoAtkStateChange();
    }

    IEnumerator RechargeMana()
    {
        // Adds 1 mana per second of focused time and carries the remainder over. For example,
        // frames totalling 1.3 seconds add 1 and keep 0.3. At most 1 mana is added per frame.
        float fTime = 0;
        while (true)
        {
            if (!isFocusedMain)
            {
                yield return null;
                continue;
            }

            fTime += Time.deltaTime;

            if (fTime >= 1)
            {
                GC.fMana += 1;
                fTime -= 1;
            }

            yield return null;
        }
    }


    public void SetNight()
    {
        // Stops any pending crSetNight coroutine.
        if (crSetNight != null)
            StopCoroutine(crSetNight);

        AttachTxt.gameObject.SetActive(false);
        GoVictory.SetActive(false);

        bEnterNight = true;

        #region RELIC : 전투 종료 시 체력 회복
        // The heals run before mana is cleared, so the mana-based heal reads the mana left over
        // from the battle. For example, 7.8 mana heals 7.
        if (GC.CheckRelic(RelicKey.eFancyBed))
            GC.HealMawangByNumber(GC.GetRelicValue01(RelicKey.eFancyBed));
        #endregion

        #region RELIC : 전투 종료 시 마나만큼 체력 회복
        if (GC.CheckRelic(RelicKey.eHealBattleEndByMana))
            GC.HealMawangByNumber(Mathf.FloorToInt(GC.fMana));
        #endregion

        #region RELIC : 전투 종료 시 마나 유지
        if (!GC.CheckRelic(RelicKey.eKeepMana))
            GC.fMana = 0;
        #endregion

        // Re-adds dead monsters to listAllUnit marked as dead, skipping any already present.
        for (int i = 0; i < listDeadMonster.Count; i++)
        {
            if (!listAllUnit.Contains(listDeadMonster[i]))
            {
                listDeadMonster[i].eState = Unit.State.eDead;
                listAllUnit.Add(listDeadMonster[i]);
            }
        }

        #region RELIC : 몬스터 생존 퀘스트 업적 갱신
        // Raises the streak when no monster died and resets it to 0 otherwise.
        if (listDeadMonster.Count == 0)
            GC.AddLog(LogKey.eMonNoDieAlive, 1);
        else
            GC.SetLog(LogKey.eMonNoDieAlive, 0);

        // For example, day 5 with amber values summing to 0.5 gives (200 + 150) × 1.5 = 525.
        nTotalUnitExp = (int)((200 + GC.nDay * 30) * (1f + GC.GetRelicValue01(RelicKey.eCursedAmber) + GC.GetRelicValue01(RelicKey.eFlawedAmber) + GC.GetRelicValue01(RelicKey.ePerfectAmber)));
        nIndiUnitExp = 0;

        bool isSpecialHero = false;
        nRoomExp = 0;
        // Each special-hero kill adds 2 room experience; any other kill adds 1.
        for (int i = 0; i < listKill.Count; i++)
        {
            isSpecialHero = BData.GetUnit(listKill[i].sID).eUnitType == UnitType.eHeroSpecial;
            nRoomExp += isSpecialHero ? 2 : 1;
        }

        #endregion

        #region RELIC : 몬스터 미배치 업적 갱신

        // A count of exactly 1 raises the streak; any other count resets it.
        if (listAllUnit.Count == 1)
            GC.AddLog(LogKey.eMonNoBatchDays, 1);
        else
            GC.SetLog(LogKey.eMonNoBatchDays, 0);
        #endregion

        // The dead list is cleared before RefreshBatchMonster rebuilds the units.
        listDeadMonster.Clear();
        RefreshBatchMonster();

        // Lowers each area's disuse counter by one, with no floor applied here.
        List<long> listAreaUID = new List<long>(dictArea.Keys);
        for (int i = 0; i < listAreaUID.Count; i++)
            GC.SetAreaDisuseTimes(listAreaUID[i], GC.GetPlayerAreaData(listAreaUID[i]).nDisuseTimes - 1);

        // Builds the rewards in order: gold only if any was earned, then the battle reward every
        // time, then relics by battle kind. A special battle may add a second relic when the
        // random roll falls below the BlackBox value.
        GC.listBattleReward.Clear();

        if (nBattleGold > 0)
            GC.listBattleReward.Add(ItemType.eGold);

        GC.listBattleReward.Add(ItemType.eBattleReward);

        if (eBattleKind.Equals(TaskKey.eSpecialBattle))
        {
            GC.listBattleReward.Add(ItemType.eRelicOne);

            if (GC.CheckRelic(RelicKey.eBlackBox) && GC.GetRandom(0f, 1f) < GC.GetRelicValue01(RelicKey.eBlackBox))
                GC.listBattleReward.Add(ItemType.eRelicOne);
        }
        else if (eBattleKind.Equals(TaskKey.eBossBattle))
            GC.listBattleReward.Add(ItemType.eRareRelics);

        InitBattleResult();
        SettingUI(UIActionType.eBattleResult, true);

        btnTopBarActionCard.interactable = true;
        btnTopBarDungeon.interactable = true;
        btnTopBarMonster.interactable = true;
        btnTopBarQuest.interactable = true;
    }

    public Area GetNextArea(long uAreaIdx, Vector2 vNowPosi)
    {
        Area cArea = null;

        // Returns the first area in the group that is not the current one. Returns null when the
        // point is unknown or the current area is the only one there.
        if (dictAreaByInout.ContainsKey(vNowPosi))
        {
            List<long> listArea = dictAreaByInout[vNowPosi];
            for (int i = 0; i < listArea.Count; i++)
            {
                if (listArea[i] == uAreaIdx)
                    continue;

                cArea = dictArea[listArea[i]];
                break;
            }
        }

        return cArea;
    }

    public Area GetAreaByCenter(Vector2 vCenter)
    {
        if (dictAreaByCenter.ContainsKey(vCenter))
            return dictAreaByCenter[vCenter];
        else
            return null;
    }

    /// <summary>
    /// 맵 기준 위치(vMapPos)에서 vLocalPos 만큼 떨어진 월드 위치
    /// </summary>
    public Vector3 MapLocalPosToWorldPos(Vector3 vMapPos, Vector3 vLocalPos)
    {
        return vMapPos + vLocalPos;
    }

    private void CreateHero(short _sHeroID)
    {
        short sTempHeroID = _sHeroID;

        // The boss check runs before the index is incremented, so with nBossIndex 0 the first hero
        // spawned is the boss.
        GC.AddItemLog(ItemType.eHero, sTempHeroID);

        bool isBoss = nCreateHeroListIdx == nBossIndex;

        GameObject goHero = Instantiate(ResourceMgr.GetEtcPrefab("HeroUnit"));
        goHero.transform.SetParent(HeroGrp);
        goHero.transform.localPosition = Vector2.zero;
        goHero.transform.localScale = Vector2.one;
        // Setting a component's name renames its GameObject.
        goHero.transform.GetComponent<Hero>().name = "Hero";


        if (isBoss)
            BossAlertBox.InitAlert(BData.GetStrings("UI0062"), string.Empty, false);

        Hero scHero = goHero.transform.GetComponent<Hero>();
        scHero.SetUnit(sTempHeroID, 0, BData.GetUnit(sTempHeroID).byGrade, isBoss: isBoss);

        // Applied after SetUnit, so fFixMaxHP and fFixAtk already hold the hero's values.
        AddGoddessToHero(scHero);

        nCreateHeroListIdx++;
    }

    public bool CheckGoddess(GoddessType eType)
    {
        return listGoddess.Contains(eType);
    }

    public float GetGoddessValue01(GoddessType eType)
    {
        if (CheckGoddess(eType))
            return dictGoddess[eType].fValue01;

        // Returns 0 when the goddess is not active, so callers get no effect.
        return 0;
    }

    public int GetGoddessValue01ToInt(GoddessType eType)
    {
        // Rounds to the nearest integer; for example, 2.6 becomes 3.
        return Mathf.RoundToInt(GetGoddessValue01(eType));
    }

    private void AddGoddessToHero(Hero hero)
    {
        // 거인의 여신 : 영웅 체력, 공격력 증가
        if (CheckGoddess(GoddessType.eGoddessGiant))
        {
            // The HP buff is the hero's max HP times value01, for example 100 × 0.3 = 30. The
            // attack buff uses value02 instead.
            hero.AddBuff(BuffKey.eHP, Mathf.RoundToInt(hero.fFixMaxHP * GetGoddessValue01(GoddessType.eGoddessGiant)));
            hero.AddBuff(BuffKey.eAttack, Mathf.RoundToInt(hero.fFixAtk * dictGoddess[GoddessType.eGoddessGiant].fValue02));
        }
    }

    private short GetRandomHeroByLevel(int nLv)
    {
        List<UnitData> dataList = new List<UnitData>(BData.dictUnit.Values);
        List<UnitData> enableList = new List<UnitData>();

        for (int i = 0; i < dataList.Count; i++)
        {
            // Keeps only units with sID 10000 or higher, then picks one of them at random.
            if (dataList[i].sID < 10000)
                continue;

            enableList.Add(dataList[i]);
        }
        return enableList[GC.GetRandom(0, enableList.Count)].sID;
    }

    public float CalcSkillDamage(Unit pAtk, Unit pHit, float fDmgPlus, SkillKey eSkill)
    {
        return CalcGiveNTakeDamage(pAtk, pHit, eSkill);
    }

    public float CalcGiveNTakeDamage(Unit pAtk, Unit pHit, SkillKey eSkill)
    {
        // Computes the attacker's outgoing damage against the target first, then passes it through
        // the target's own damage intake.
        return pHit.CalcTakeDamage(pAtk.CalcGiveDamage(eSkill, pHit), eSkill);
    }

    public void OnActiveSkill(Unit unit, SkillKey eSkill)
    {
        SkillData data = BData.GetSkill(eSkill);

        switch (eSkill)
        {
            case SkillKey.eGoblin:
                Debug.Log("Goblin Get Gold!");
                // Each goblin activation adds one gold to this battle's pool.
                nBattleGold++;
                break;
            default:
                break;
        }

        List<Unit> targets = GetTarget(unit.nowArea.uAreaUID, unit.isHero, data.eTarget, 1, unit: unit);

        for (int i = 0; i < targets.Count; i++)
        {
            // Healing is applied as negative damage.
            if (data.fDamage > 0)
                targets[i].SetDamage(data.fDamage);
            if (data.fHeal > 0)
                targets[i].SetDamage(-data.fHeal);

            targets[i].AddBuff(data.eID);
        }

        // Removes the charge entry once the skill has fired.
        unit.dictSkillCharge.Remove(eSkill);
    }

    public void OnBuffActive(Unit unit, BuffKey eBuff, int nStack)
    {
        // Doubles the vamp stack before its heal. For example, 3 becomes 6.
        if (GC.CheckRelic(RelicKey.eDoubleVamp) && eBuff.Equals(BuffKey.eVamp))
            nStack *= 2;

        switch (eBuff)
        {
            case BuffKey.eRegen:
                OnUnitHeal(unit, nStack, unit);
                if (!unit.isHero)
                {
                    if (GC.CheckRelic(RelicKey.eRegenToArmor))
                        unit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt(nStack * GC.GetRelicValue01(RelicKey.eRegenToArmor)));
                    if (GC.CheckRelic(RelicKey.eRegenToRage))
                        unit.AddBuff(BuffKey.eRage, Mathf.RoundToInt(nStack * GC.GetRelicValue01(RelicKey.eRegenToRage)));
                }
                break;
            case BuffKey.eVamp:
                OnUnitHeal(unit, nStack, unit);
                if (!unit.isHero && GC.CheckMWRebirth(MWRebirthKey.eElizabethVampRage))
                    unit.AddBuff(BuffKey.eRage, nStack);
                break;
            case BuffKey.ePoison:
                // Poison damage uses the unit's current poison stack rather than nStack.
                unit.SetDamage(unit.GetBuffStack(BuffKey.ePoison));
                break;
        }

        // Each activation removes one stack. For example, poison at 5 deals 5 and drops to 4.
        unit.ReduceBuff(eBuff, 1);
    }
    #endregion
}
