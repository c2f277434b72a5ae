/*
 * Applies reward and event commands to the current run and builds the reward and selection cards
 * the player picks from. CalcActionEvent reads a list of "Command,argument" strings, runs each one
 * in order against the GC and BData state, and either changes that state directly or opens a card
 * list that lets the player choose a target. The Set* methods fill the card-select grid with
 * freshly instantiated cards that GetCardSelectItem or GetDungeonCardItem parent under
 * glgCardSelect and record in listCardSelectItem; RemoveSelectItemCards clears that grid.
 * GetBattleRewardUIItem and GetBatchMon reuse inactive pooled items from their lists and clone the
 * first entry when none is free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CALMENO;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Runs each command string in order and returns whether the whole event goes ahead. A null
    /// array returns true with no effect. Commands before a failing eRandom stay applied, because
    /// they were already run. Each variable declared inside a case without braces (areaData,
    /// nCheck) is in scope for the whole switch, so later cases reuse it by assignment instead of
    /// declaring it again.
    /// </summary>
    public bool CalcActionEvent(string[] _aryCmd)
    {
        // Becomes false only through a failed eRandom roll or a failed ePromoteMonster roll. The
        // ePromoteMonster case does not stop the loop, so later commands still run.
        bool bPick = true;
        if (_aryCmd == null)
        {
            return bPick;
        }

        for (int k = 0; k < _aryCmd.Length; k++)
        {
            // The first field must be an EventCmd member name, for example "eGainGold,100".
            // Enum.Parse throws on an unknown name. A name that parses but has no case here is
            // skipped without effect.
            string[] sCmd = _aryCmd[k].Split(',');
            switch ((EventCmd)Enum.Parse(typeof(EventCmd), sCmd[0]))
            {
                case EventCmd.eMWLevelUp:
                    {
                        // Keeps the state before the level-up so ShowChangeMonster can compare it
                        // with the result.
                        PlayerMonsterData origin = GC.current.dataMW.copy;
                        int nLevelUp = int.Parse(sCmd[1]);
                        // Adds, for each level from the current one up to nLevelUp levels above
                        // it, the experience that level needs. For example, level 3 with
                        // "eMWLevelUp,2" adds the need for level 3 and then for level 4. The bound
                        // is recomputed on each pass from nLevel, so it uses whatever level the
                        // add call leaves behind.
                        for (int i = (int)GC.current.dataMW.nLevel; i < (int)GC.current.dataMW.nLevel + nLevelUp; i++)
                        {
                            GC.AddExpPlayerMonster(GC.current.dataMW, GC.CalcNeedExpMonster(i, GC.current.dataMW.byGrade));
                        }
                        // Turns the stored experience into levels and keeps going while enough
                        // remains for the level reached.
                        while ((int)GC.current.dataMW.nExp >= GC.CalcNeedExpMonster((int)GC.current.dataMW.nLevel, GC.current.dataMW.byGrade))
                        {
                            GC.LevelUpPlayerMonster(GC.current.dataMW, true);
                        }
                        ShowChangeMonster(origin, GC.current.dataMW);
                    }
                    break;
                case EventCmd.eDungeonExpand:
                    GC.PlayerDungeonExpand();
                    break;
                case EventCmd.eLoseHP:
                    // Damage passes the negated amount to the same heal call that eHealHP uses.
                    GC.HealMawangByNumber(-int.Parse(sCmd[1]));
                    break;
                case EventCmd.eLoseHPRate:
                    GC.HealMawangByRate(-float.Parse(sCmd[1]));
                    break;
                case EventCmd.eHealHP:
                    GC.HealMawangByNumber(int.Parse(sCmd[1]));
                    break;
                case EventCmd.eHealHPRate:
                    GC.HealMawangByRate(float.Parse(sCmd[1]));
                    break;
                case EventCmd.eHealMaxHP:
                    // A rate of 1 is passed, with no argument read from the command.
                    GC.HealMawangByRate(1);
                    break;
                case EventCmd.eLoseGold:
                    GC.nGold -= int.Parse(sCmd[1]);
                    break;
                case EventCmd.eGainGold:
                    GC.nGold += int.Parse(sCmd[1]);
                    break;
                case EventCmd.eGainRelic:
                    GC.AddRandomRelic();
                    break;
                case EventCmd.eGainSpecificRelic:
                    GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), sCmd[1]));
                    break;
                case EventCmd.eGainMonster:
                    // Creates one monster from a random unit id. SettingUI then refreshes the
                    // monster setup view.
                    GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
                    SettingUI(UIActionType.eMonsterSet);
                    break;
                case EventCmd.eGainMonsters:
                    {
                        int n = int.Parse(sCmd[1]);
                        for (int i = 0; i < n; i++)
                        {
                            GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
                        }
                        SettingUI(UIActionType.eMonsterSet);
                    }
                    break;
                case EventCmd.eGainSpecificMonster:
                    GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(short.Parse(sCmd[1])));
                    SettingUI(UIActionType.eMonsterSet);
                    break;
                case EventCmd.eGainRareMonster:
                    {
                        int n = int.Parse(sCmd[1]);
                        for (int i = 0; i < n; i++)
                        {
                            GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomRareMonster));
                        }
                        SettingUI(UIActionType.eMonsterSet);
                    }
                    break;
                case EventCmd.eGainRoom:
                    // The new room goes into listDungeonSetData rather than onto a blueprint cell,
                    // and the eDungeonSet view is refreshed to show it.
                    PlayerAreaData areaData = GC.GetNewPlayerRoom(GC.eRandomRoom);
                    GC.listDungeonSetData.Add(areaData);
                    SettingUI(UIActionType.eDungeonSet);
                    break;
                case EventCmd.eGainTrap:
                    // The loop bound re-parses the count on every pass. Each pass adds one
                    // unlocked trap room to listDungeonSetData.
                    for (int i = 0; i < int.Parse(sCmd[1]); i++)
                    {
                        var listRoom = BData.GetUnlockRoomByType(RoomType.eTrap);
                        areaData = GC.GetNewPlayerRoom(listRoom[GC.GetRandom(0, listRoom.Count)].eRoomKey);
                        GC.listDungeonSetData.Add(areaData);
                    }
                    SettingUI(UIActionType.eDungeonSet);
                    break;
                case EventCmd.eRandomGainTrap:
                    {
                        // Places up to n trap rooms directly into the blueprint. Empty cells
                        // (eNone) are the candidates. Only when there are none do the candidates
                        // become all cells except the dark road and shrine rooms, so existing
                        // rooms get overwritten.
                        var listAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listUsable = new List<long>();
                        for (int i = 0; i < listAreaData.Count; i++)
                        {
                            if (listAreaData[i].eRoomID.Equals(RoomKey.eNone))
                            {
                                listUsable.Add(listAreaData[i].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            for (int i = 0; i < listAreaData.Count; i++)
                            {
                                if (listAreaData[i].eRoomID.Equals(RoomKey.eDarkRoad) || BData.GetRoom(listAreaData[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
                                {
                                    continue;
                                }
                                listUsable.Add(listAreaData[i].uID);
                            }
                        }
                        // Each used cell is removed from the candidates, so no cell receives two
                        // traps in one command. With "eRandomGainTrap,3" and two candidates, two
                        // traps are placed and the loop stops.
                        for (int i = 0; i < int.Parse(sCmd[1]); i++)
                        {
                            if (listUsable.Count == 0)
                            {
                                break;
                            }
                            var listRoom = BData.GetUnlockRoomByType(RoomType.eTrap);
                            var usedKey = listUsable[GC.GetRandom(0, listUsable.Count)];
                            GC.CreateNewPlayerRoom(usedKey, GC.GetNewPlayerRoom(listRoom[GC.GetRandom(0, listRoom.Count)].eRoomKey));
                            listUsable.Remove(usedKey);
                        }
                        RefreshDungeon();
                    }
                    break;
                case EventCmd.eRandomGainMonster:
                    {
                        // Collects the new monsters so ShowAcquireMonster can display them
                        // together. Each one is looked up again by the id that
                        // CreateNewPlayerMonster returns.
                        int nCount = int.Parse(sCmd[1]);
                        List<PlayerMonsterData> listData = new List<PlayerMonsterData>();
                        for (int i = 0; i < nCount; i++)
                        {
                            listData.Add(GC.GetPlayerMonster(GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster), false)));
                        }
                        ShowAcquireMonster(listData);
                    }
                    break;
                case EventCmd.eGainSpecificRoom:
                    areaData = GC.GetNewPlayerRoom((RoomKey)Enum.Parse(typeof(RoomKey), sCmd[1]));
                    GC.listDungeonSetData.Add(areaData);
                    SettingUI(UIActionType.eDungeonSet);
                    break;
                case EventCmd.eSealRoom:
                    // Each pass rebuilds the candidates from the blueprint: occupied, not the dark
                    // road, and isUsable. A random one gets nDisuseTimes set to 1 and is stored
                    // back under its uID. The loop stops early when no candidate is left.
                    int nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listUsable = new List<long>();
                        for (int j = 0; j < listAreaData.Count; j++)
                        {
                            if (listAreaData[j].eRoomID != RoomKey.eNone && listAreaData[j].eRoomID != RoomKey.eDarkRoad && listAreaData[j].isUsable)
                            {
                                listUsable.Add(listAreaData[j].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            break;
                        }
                        areaData = GC.GetPlayerAreaData(listUsable[GC.GetRandom(0, listUsable.Count)]);
                        areaData.nDisuseTimes = 1;
                        GC.current.dictAreaBlueprint[areaData.uID] = areaData;
                    }
                    break;
                case EventCmd.eChangeRoom:
                    // Choice-based commands only open the card list in a CardCmd mode. The
                    // player's pick is handled elsewhere, and this method continues at once.
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRoomChange);
                    break;
                case EventCmd.eChangeRandRoom:
                    // Replaces random occupied cells, never the dark road, with random rooms. The
                    // candidates are rebuilt each pass, so a cell already replaced can be picked
                    // again.
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listUsable = new List<long>();
                        for (int j = 0; j < listAreaData.Count; j++)
                        {
                            if (listAreaData[j].eRoomID != RoomKey.eNone && listAreaData[j].eRoomID != RoomKey.eDarkRoad)
                            {
                                listUsable.Add(listAreaData[j].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            break;
                        }
                        PlayerAreaData selected = GC.GetPlayerAreaData(listUsable[GC.GetRandom(0, listUsable.Count)]);
                        PlayerAreaData newArea = GC.GetNewPlayerRoom(GC.eRandomRoom);
                        // The new room starts with its own experience plus the accumulated
                        // experience of the room it replaces, so upgrades carry over.
                        newArea.nExp = (int)newArea.nExp + GC.GetAccuRoomExp(selected);
                        // Levels up only rooms whose base data has a positive nExp, and only while
                        // the need for the current level is covered. A room with base nExp 0 keeps
                        // its level.
                        while (BData.GetRoom(newArea.eRoomID).nExp > 0 && GC.CalcNeedExpRoom(newArea.eRoomID, newArea.nLevel) <= newArea.nExp)
                        {
                            GC.LevelUpPlayerRoom(newArea);
                        }
                        // Writes the new room into the selected cell's uID, replacing the old room
                        // at that position.
                        GC.CreateNewPlayerRoom(selected.uID, newArea);
                    }
                    RefreshDungeon();
                    // Refreshes the dungeon first, then starts the coroutine with true.
                    StartCoroutine(ViewBatchRoomMonster(true));
                    break;
                case EventCmd.eDestroyRoom:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRoomDestroy);
                    break;
                case EventCmd.eDestroyRandRoom:
                    // Removes random occupied cells, never the dark road. The candidate list is
                    // rebuilt from the blueprint on each pass, so each pass reads the state the
                    // previous removal left.
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listUsable = new List<long>();
                        for (int j = 0; j < listAreaData.Count; j++)
                        {
                            if (listAreaData[j].eRoomID != RoomKey.eNone && listAreaData[j].eRoomID != RoomKey.eDarkRoad)
                            {
                                listUsable.Add(listAreaData[j].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            break;
                        }
                        GC.RemovePlayerArea(listUsable[GC.GetRandom(0, listUsable.Count)]);
                    }
                    RefreshDungeon();
                    break;
                case EventCmd.eUpgradeRoom:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRoomUpgrade);
                    break;
                case EventCmd.eUpgradeRandRoom:
                    // Only rooms whose isUpgraded is false can be chosen, so each pass upgrades a
                    // different room until none is left.
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listAreaData = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                        List<long> listUsable = new List<long>();
                        for (int j = 0; j < listAreaData.Count; j++)
                        {
                            if (listAreaData[j].eRoomID != RoomKey.eNone && listAreaData[j].eRoomID != RoomKey.eDarkRoad && listAreaData[j].isUpgraded == false)
                            {
                                listUsable.Add(listAreaData[j].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            break;
                        }
                        GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData(listUsable[GC.GetRandom(0, listUsable.Count)]));
                    }
                    break;
                case EventCmd.eChangeMonster:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonChange);
                    break;
                case EventCmd.eChangeRandMonster:
                    // Each pass picks any owned monster, possibly the same one as an earlier pass,
                    // and changes it to a random unlocked unit id.
                    var listUnit = BData.listUnlockMonster;
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listPlayerMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        if (listPlayerMonster.Count == 0)
                        {
                            break;
                        }
                        var selected = GC.GetPlayerMonster(listPlayerMonster[GC.GetRandom(0, listPlayerMonster.Count)].uID);
                        GC.ChangePlayerMonster(selected, listUnit[GC.GetRandom(0, listUnit.Count)].sID);
                    }
                    RefreshBatchMonster();
                    break;
                case EventCmd.eDestroyMonster:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonDestroy);
                    break;
                case EventCmd.eDestroyRandMonster:
                    // Removes up to nCheck random monsters and stops early when none remain. The
                    // batch view is refreshed once at the end.
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        if (listMonster.Count == 0)
                        {
                            break;
                        }
                        GC.RemovePlayerMonster(listMonster[GC.GetRandom(0, listMonster.Count)].uID);
                    }
                    RefreshBatchMonster();
                    break;
                case EventCmd.eUpgradeMonster:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eMonUpgrade);
                    break;
                case EventCmd.eUpgradeRandMonster:
                    nCheck = int.Parse(sCmd[1]);
                    for (int i = 0; i < nCheck; i++)
                    {
                        var listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                        var listUsable = new List<long>();
                        for (int j = 0; j < listMonster.Count; j++)
                        {
                            // Only monsters whose nLevel is 0 are candidates here.
                            if (listMonster[j].nLevel == 0)
                            {
                                listUsable.Add(listMonster[j].uID);
                            }
                        }
                        if (listUsable.Count == 0)
                        {
                            break;
                        }
                        GC.UpgradePlayerMonster(listUsable[GC.GetRandom(0, listUsable.Count)]);
                    }
                    break;
                case EventCmd.eUpgradeTrapAll:
                    // Upgrades every blueprint cell whose room type is trap, with no count
                    // argument.
                    var listTrap = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    for (int i = 0; i < listTrap.Count; i++)
                    {
                        if (BData.GetRoom(listTrap[i].eRoomID).eRoomType == RoomType.eTrap)
                        {
                            GC.UpgradePlayerAreaRoom(listTrap[i]);
                        }
                    }
                    break;
                case EventCmd.eUpgradeMonsterAll:
                    var listPlayerMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                    for (int i = 0; i < listPlayerMon.Count; i++)
                    {
                        // Sets bUpgrade on every owned monster and stores each one back under its
                        // uID.
                        var data = GC.GetPlayerMonster(listPlayerMon[i].uID);
                        data.bUpgrade = true;
                        GC.current.dictMonster[data.uID] = data;
                    }
                    break;
                case EventCmd.eLoseMaxHP:
                    GC.AddMWStat(BuffKey.eHP, -int.Parse(sCmd[1]));
                    break;
                case EventCmd.eGainMaxHP:
                    GC.AddMWStat(BuffKey.eHP, int.Parse(sCmd[1]));
                    break;
                case EventCmd.eGainAtk:
                    GC.AddMWStat(BuffKey.eAttack, int.Parse(sCmd[1]));
                    break;
                case EventCmd.eGainDef:
                    GC.AddMWStat(BuffKey.eDefence, int.Parse(sCmd[1]));
                    break;
                case EventCmd.eRandom:
                    // Continues only when the draw is below the argument. With "eRandom,0.3", a
                    // draw of 0.3 or more stops here and returns false, and any commands after it
                    // are never run.
                    if (GC.GetRandom(0f, 1f) >= float.Parse(sCmd[1]))
                    {
                        bPick = false;
                        return bPick;
                    }
                    break;
                case EventCmd.eShrine:
                    // Places the named room into the blueprint using the same cell rule as
                    // eRandomGainTrap: empty cells first, otherwise any cell except the dark road
                    // and shrines. Only one cell is used. The placed room is then shown through
                    // ShowAcquireRoom.
                    RoomKey roomKey = (RoomKey)Enum.Parse(typeof(RoomKey), sCmd[1]);
                    var listAreaData1 = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    List<long> listUsable1 = new List<long>();
                    for (int i = 0; i < listAreaData1.Count; i++)
                    {
                        if (listAreaData1[i].eRoomID.Equals(RoomKey.eNone))
                        {
                            listUsable1.Add(listAreaData1[i].uID);
                        }
                    }
                    if (listUsable1.Count == 0)
                    {
                        for (int i = 0; i < listAreaData1.Count; i++)
                        {
                            if (listAreaData1[i].eRoomID.Equals(RoomKey.eDarkRoad) || BData.GetRoom(listAreaData1[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
                            {
                                continue;
                            }
                            listUsable1.Add(listAreaData1[i].uID);
                        }
                    }
                    var area = GC.CreateNewPlayerRoom(listUsable1[GC.GetRandom(0, listUsable1.Count)], GC.GetNewPlayerRoom(roomKey));
                    RefreshDungeon();
                    ShowAcquireRoom(area);
                    break;
                case EventCmd.eRandomShrine:
                    // The shrine actually placed comes from a second random draw over listShrine,
                    // in the CreateNewPlayerRoom call below. The cell is chosen the same way as in
                    // eShrine.
                    var listShrine = BData.GetUnlockRoomByType(RoomType.eShrine);
                    var selectRoomData = listShrine[GC.GetRandom(0, listShrine.Count)];
                    var listAreaData2 = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                    List<long> listUsable2 = new List<long>();
                    for (int i = 0; i < listAreaData2.Count; i++)
                    {
                        if (listAreaData2[i].eRoomID.Equals(RoomKey.eNone))
                        {
                            listUsable2.Add(listAreaData2[i].uID);
                        }
                    }
                    if (listUsable2.Count == 0)
                    {
                        for (int i = 0; i < listAreaData2.Count; i++)
                        {
                            if (listAreaData2[i].eRoomID.Equals(RoomKey.eDarkRoad) || BData.GetRoom(listAreaData2[i].eRoomID).eRoomType.Equals(RoomType.eShrine))
                            {
                                continue;
                            }
                            listUsable2.Add(listAreaData2[i].uID);
                        }
                    }
                    var areaData3 = GC.CreateNewPlayerRoom(listUsable2[GC.GetRandom(0, listUsable2.Count)], GC.GetNewPlayerRoom(listShrine[GC.GetRandom(0, listShrine.Count)].eRoomKey));
                    RefreshDungeon();
                    ShowAcquireRoom(areaData3);
                    break;
                case EventCmd.eGainAmber:
                    // Random.Range(0f, 1f) gives one float draw. Below 0.3 gives the perfect
                    // amber, 0.3 up to 0.5 the cursed one, and the rest the flawed one, so the
                    // bands are 30%, 20% and 50%.
                    float rnd = UnityEngine.Random.Range(0f, 1f);
                    if (rnd < 0.3f)
                    {
                        GetRelic(RelicKey.ePerfectAmber);
                    }
                    else if (rnd < 0.5f)
                    {
                        GetRelic(RelicKey.eCursedAmber);
                    }
                    else
                    {
                        GetRelic(RelicKey.eFlawedAmber);
                    }
                    break;
                case EventCmd.ePromoteMonster:
                    SettingUI(UIActionType.eViewCardList);
                    // Random.Range on ints excludes the upper bound, so 70 of the 100 values 0 to
                    // 99 open the promote list. The other 30 open the destroy list instead and
                    // make the method return false.
                    bPick = UnityEngine.Random.Range(0, 100) < 70;
                    if (bPick)
                    {
                        InitPlayerCardList(CardCmd.eMonPromote);
                    }
                    else
                    {
                        InitPlayerCardList(CardCmd.eMonDestroy);
                    }
                    break;
                case EventCmd.eEquipAllMonster:
                    var allMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                    for (int i = 0; i < allMon.Count; i++)
                    {
                        // Monsters that already hold any new equipment are skipped, so each
                        // monster gets at most one piece from this command.
                        if (allMon[i].listNewEquipment.Count > 0)
                        {
                            continue;
                        }
                        GC.AddMonsterEquipment(allMon[i], GC.CreateNewPlayerEquipment(false));
                    }
                    break;
                case EventCmd.eGainEquip:
                    // Queues a selector entry in the same "name,count" form instead of granting
                    // equipment here.
                    GC.listCardSelector.Add("eEquipment,3");
                    break;
                case EventCmd.eGainRareEquip:
                    GC.listCardSelector.Add("eRareEquipment,3");
                    break;
                case EventCmd.eMonsterLevel:
                    // For each monster, adds the experience needed at its current level and then
                    // levels it up, nCheck times. With nCheck 2 a monster at level 1 receives the
                    // need for level 1, levels up, and then receives the need for the level it has
                    // reached.
                    nCheck = int.Parse(sCmd[1]);
                    var allMonsters = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
                    for (int i = 0; i < allMonsters.Count; i++)
                    {
                        for (int j = 0; j < nCheck; j++)
                        {
                            var origin = allMonsters[i];
                            origin.nExp = (int)origin.nExp + GC.CalcNeedExpMonster((int)allMonsters[i].nLevel, allMonsters[i].byGrade);
                            GC.LevelUpPlayerMonster(allMonsters[i], true);
                        }
                    }
                    break;
                case EventCmd.eMonsterHP:
                    // The stat commands add the parsed float to a GC value under the matching
                    // ValueKey, with no bounds check here.
                    GC.AddFloat(ValueKey.eMonsterHP, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eMonsterHPRate:
                    GC.AddFloat(ValueKey.eMonsterHPRate, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eMonsterATK:
                    GC.AddFloat(ValueKey.eMonsterATK, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eMonsterATKRate:
                    GC.AddFloat(ValueKey.eMonsterATKRate, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eMonsterDEF:
                    GC.AddFloat(ValueKey.eMonsterDEF, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eMonsterDEFRate:
                    GC.AddFloat(ValueKey.eMonsterDEFRate, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eTrapDamage:
                    GC.AddFloat(ValueKey.eTrapDamage, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eTrapDamageRate:
                    GC.AddFloat(ValueKey.eTrapDamageRate, float.Parse(sCmd[1]));
                    break;
                case EventCmd.eDestroyRelic:
                    SettingUI(UIActionType.eViewCardList);
                    InitPlayerCardList(CardCmd.eRelicDestroy);
                    break;
            }
        }

        return bPick;

    }

    /// <summary>
    /// Returns the first inactive reward card in the pool. When every card is active, it clones
    /// entry 0 under the same parent, resets scale and position, and adds the clone to the pool.
    /// The pool must hold at least one item.
    /// </summary>
    public ScrollItemCard GetBattleRewardUIItem()
    {
        for (int i = 0; i < listBattleRewardItem.Count; i++)
        {
            if (!listBattleRewardItem[i].gameObject.activeSelf)
                return listBattleRewardItem[i];
        }

        GameObject go = Instantiate(listBattleRewardItem[0].gameObject);
        RectTransform trans = go.transform as RectTransform;
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        trans.SetParent(listBattleRewardItem[0].transform.parent, false);
        trans.localScale = new Vector2(1, 1);
        trans.localPosition = Vector2.zero;
        ScrollItemCard item = go.GetComponent<ScrollItemCard>();
        listBattleRewardItem.Add(item);
        return item;
    }

    /// <summary>
    /// Uses the same pooling as GetBattleRewardUIItem, except that the clone copies entry 0's local
    /// position instead of zero.
    /// </summary>
    ScrollItemPlayerMonster GetBatchMon()
    {
        ScrollItemPlayerMonster newMon = null;
        for (int i = 0; i < listBatchMonItem.Count; i++)
        {
            if (!listBatchMonItem[i].gameObject.activeSelf)
                return listBatchMonItem[i];
        }

        GameObject go = Instantiate(listBatchMonItem[0].gameObject);
        RectTransform trans = go.transform as RectTransform;
        trans.SetParent(listBatchMonItem[0].transform.parent, false);
        trans.localScale = Vector2.one;
        trans.localPosition = listBatchMonItem[0].transform.localPosition;
        newMon = go.GetComponent<ScrollItemPlayerMonster>();
        listBatchMonItem.Add(newMon);
        return newMon;
    }

    /// <summary>
    /// Each of the nCardSelectCnt cards picks an egg independently, so the same egg can appear more
    /// than once.
    /// </summary>
    public void SetRandomEgg()
    {
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            var listEgg = new List<EggData>(BData.dictEgg.Values);
            GetCardSelectItem().InitEggCard(CardCmd.eEgg, listEgg[GC.GetRandom(0, listEgg.Count)].sID);
        }
    }

    /// <summary>
    /// Takes keys from the front of the GC list for the given mode and removes each one used. Any
    /// other mode leaves the list empty and adds no cards. When the list runs out, it stops with
    /// fewer cards.
    /// </summary>
    public void SetRandomRelic(CardCmd eCmd)
    {
        List<RelicKey> listRelic = new List<RelicKey>();
        if (eCmd == CardCmd.eRelic)
        {
            listRelic = GC.listRandomRelic;
        }
        else if (eCmd == CardCmd.eRareRelic)
        {
            listRelic = GC.listRandomBossRelic;
        }

        for (int i = 0; i < nCardSelectCnt; i++)
        {
            if (listRelic.Count < 1)
            {
                return;
            }
            // Both relic modes create cards with CardCmd.eRelic.
            GetCardSelectItem().InitRelicCard(CardCmd.eRelic, listRelic[0]);
            listRelic.RemoveAt(0);
        }
    }

    /// <summary>
    /// Takes room keys from the front of GC.listRandomRoom one per card, removes each one, and
    /// stops early when none remain.
    /// </summary>
    public void SetRandomRoomCard()
    {
        List<RoomKey> listRoom = GC.listRandomRoom;
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            if (listRoom.Count < 1)
            {
                return;
            }
            GetCardSelectItem().InitRoomCard(CardCmd.eRoom, GC.GetNewPlayerRoom(listRoom[0]));
            listRoom.RemoveAt(0);
        }
    }

    /// <summary>
    /// Draws nCardSelectCnt card types from a weighted bag: rooms 4, eggs 3, and one each of the
    /// two compose types and equipment, 10 entries in all.
    /// </summary>
    public void SetRandomBattleReward()
    {
        List<CardCmd> listCmd = new List<CardCmd>();
        listCmd.Add(CardCmd.eRoom);
        listCmd.Add(CardCmd.eRoom);
        listCmd.Add(CardCmd.eRoom);
        listCmd.Add(CardCmd.eRoom);
        listCmd.Add(CardCmd.eEgg);
        listCmd.Add(CardCmd.eEgg);
        listCmd.Add(CardCmd.eEgg);
        listCmd.Add(CardCmd.eMonCompose);
        listCmd.Add(CardCmd.eMWCompose);
        listCmd.Add(CardCmd.eEquipment);


        List<RoomKey> listRoomKey = GC.listRandomRoom;
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            // Each pick removes one entry of its type. Room cards can therefore repeat up to four
            // times, while compose and equipment appear at most once each. The bag must not run
            // empty before nCardSelectCnt picks.
            CardCmd eCmd = listCmd[GC.GetRandom(0, listCmd.Count)];
            switch (eCmd)
            {
                case CardCmd.eRoom:
                    // Each room card uses the first key in listRoomKey and then removes it, so two
                    // room cards never share a key.
                    GetCardSelectItem().InitRoomCard(eCmd, GC.GetNewPlayerRoom(listRoomKey[0]));
                    listRoomKey.RemoveAt(0);
                    break;
                case CardCmd.eEgg:
                    var listEgg = new List<EggData>(BData.dictEgg.Values);
                    GetCardSelectItem().InitEggCard(eCmd, listEgg[GC.GetRandom(0, listEgg.Count)].sID);
                    // Removes every egg entry, so at most one egg card appears per reward. The
                    // Remove after the switch then finds no egg entry to remove.
                    while (listCmd.Contains(eCmd))
                    {
                        listCmd.Remove(eCmd);
                    }
                    break;
                case CardCmd.eMonCompose:
                    GetCardSelectItem().InitComposeCard(eCmd);
                    break;
                case CardCmd.eMWCompose:
                    GetCardSelectItem().InitComposeCard(eCmd);
                    break;
                case CardCmd.eEquipment:
                    GetCardSelectItem().InitEquipmentCard(eCmd, GC.CreateNewPlayerEquipment(false));
                    break;
            }
            listCmd.Remove(eCmd);
        }
        // Holding this relic adds gold whenever the battle rewards are built.
        if (GC.CheckRelic(RelicKey.eUnknowRelic20))
        {
            AddGold((long)GC.GetRelicValue01(RelicKey.eUnknowRelic20));
        }
    }

    public void SetCultureMonster()
    {
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            short sel = GC.sRandomMonster;
            if (GC.CheckRelic(RelicKey.eGirlPanties))
            {
                // With the relic held, redraws until the unit type is eMonGirl, then calls
                // InActiveRelic on it. The loop ends only once such a unit is drawn.
                while (BData.GetUnit(sel).eUnitType != UnitType.eMonGirl)
                {
                    sel = GC.sRandomMonster;
                }
                GC.InActiveRelic(RelicKey.eGirlPanties);
            }
            UnitData data = BData.GetUnit(sel);

            PlayerMonsterData player = GC.GetNewPlayerMonsterData(data.sID, 0, -1, null, -1, true);
            // The card's monster is created pre-upgraded only when the eBiography relic is held.
            player.bUpgrade = GC.CheckRelic(RelicKey.eBiography);
            GetCardSelectItem().InitUnitCard(CardCmd.eCulture, player);
        }
    }

    void RemoveSelectItemCards()
    {
        // Clears the tracking list and destroys every descendant of the grid, including inactive
        // ones. The grid itself is skipped because GetComponentsInChildren also returns the root
        // transform.
        listCardSelectItem.Clear();
        Transform[] tTrs = glgCardSelect.GetComponentsInChildren<Transform>(true);
        if (tTrs != null)
        {
            for (int i = 0; i < tTrs.Length; i++)
            {
                if (tTrs[i] != glgCardSelect.transform)
                    Destroy(tTrs[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Shows the three dungeon actions in a fixed order: rest, room upgrade, monster upgrade.
    /// </summary>
    public void SetDungeonAction()
    {
        GetDungeonCardItem().InitActionCard(CardCmd.eRest, BData.GetAction(TaskKey.eRest));
        GetDungeonCardItem().InitActionCard(CardCmd.eRoomUpgrade, BData.GetAction(TaskKey.eRoomUpgrade));
        GetDungeonCardItem().InitActionCard(CardCmd.eMonUpgrade, BData.GetAction(TaskKey.eMonUpgrade));
    }

    /// <summary>
    /// Creates a fresh action card under glgCardSelect each time, with no pooling, and records its
    /// GameObject in listCardSelectItem.
    /// </summary>
    ActionCard GetDungeonCardItem()
    {
        ActionCard newItem = null;
        GameObject go = Instantiate(ResourceMgr.GetEtcPrefab("ActionCardItem"));
        RectTransform trans = go.transform as RectTransform;
        trans.SetParent(glgCardSelect.transform, false);
        trans.localScale = Vector2.one;
        newItem = go.GetComponent<ActionCard>();
        listCardSelectItem.Add(go);
        return newItem;
    }

    /// <summary>
    /// Creates a fresh card under the select grid, resets its scale, and tracks it in
    /// listCardSelectItem so that RemoveSelectItemCards finds it along with every other child.
    /// </summary>
    ScrollItemCard GetCardSelectItem()
    {
        ScrollItemCard newItem = null;
        GameObject go = Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        RectTransform trans = go.transform as RectTransform;
        trans.SetParent(glgCardSelect.transform, false);
        trans.localScale = Vector2.one;
        newItem = go.GetComponent<ScrollItemCard>();
        listCardSelectItem.Add(go);
        return newItem;
    }
}
