/*
 * Turns the player's card and list selections on a UI page into game-state changes, and decides
 * which screen comes next. OnSelectCard branches on eCardSelectCmd, which InitCompareList and
 * InitMonsterComposeList set beforehand, so the next confirm runs the matching branch. Most
 * branches finish through NextScene or WaitAndSettingUIUnder. NextScene checks the completion
 * flags (bMonEquipSet, bMWCompose, bMonCompose, bEventEnd, bStoreEnd and others) in a fixed
 * priority order, together with eNowWork. The sorted monster lists reuse pooled card objects:
 * every pooled card is hidden first, and cards are then filled in sorted order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Clears the click state of the cards in every card list on the page, skipping cards that are
    /// not active in the hierarchy. Most lists call OnUnClick only when isClick is set; the
    /// selector list calls it on every active item that has a ScrollItemCard.
    /// </summary>
    public void AllCardUnClick()
    {
        for (int i = 0; i < listCardSelectItem.Count; i++)
        {
            // Inactive pooled cards are skipped, so cards hidden by a re-sort keep whatever click
            // state they last had.
            if (listCardSelectItem[i].gameObject.activeInHierarchy)
            {
                if (listCardSelectItem[i].GetComponent<ScrollItemCard>() != null)
                {
                    listCardSelectItem[i].GetComponent<ScrollItemCard>().OnUnClick();
                }
            }
        }
        for (int i = 0; i < listPlayerCardItem.Count; i++)
        {
            if (listPlayerCardItem[i].gameObject.activeInHierarchy)
            {
                if (listPlayerCardItem[i].isClick)
                {
                    listPlayerCardItem[i].OnUnClick();
                }
            }
        }
        for (int i = 0; i < listStoreCard.Count; i++)
        {
            if (listStoreCard[i].gameObject.activeInHierarchy)
            {
                if (listStoreCard[i].isClick)
                {
                    listStoreCard[i].OnUnClick();
                }
            }
        }
        for (int i = 0; i < listTopbarMonViewItem.Count; i++)
        {
            if (listTopbarMonViewItem[i].gameObject.activeInHierarchy)
            {
                if (listTopbarMonViewItem[i].isClick)
                {
                    listTopbarMonViewItem[i].OnUnClick();
                }
            }
        }
        for (int i = 0; i < listMonsterLists.Count; i++)
        {
            if (listMonsterLists[i].gameObject.activeInHierarchy)
            {
                if (listMonsterLists[i].isClick)
                {
                    listMonsterLists[i].OnUnClick();
                }
            }
        }
        for (int i = 0; i < listMWComposeMon.Count; i++)
        {
            if (listMWComposeMon[i].gameObject.activeInHierarchy)
            {
                if (listMWComposeMon[i].isClick)
                {
                    listMWComposeMon[i].OnClick();
                }
            }
        }
        for (int i = 0; i < listChoiceMonCom.Count; i++)
        {
            if (listChoiceMonCom[i].gameObject.activeInHierarchy)
            {
                if (listChoiceMonCom[i].isClick)
                {
                    listChoiceMonCom[i].OnUnClick();
                }
            }
        }
    }
    #region ##### テスト用 ######

    /// <summary>
    /// Sets bStoreEnd before calling NextScene, so the store check in NextScene passes and does not
    /// reopen the dealer screen.
    /// </summary>
    public void StoreBuyEnd()
    {
        bStoreEnd = true;
        NextScene(true);
    }
    #endregion

    #region #### UIの遷移に関わるもの ######
    /// <summary>
    /// Chooses the next screen in priority order. Pending card selectors come first. After that,
    /// the current task's skip prompt appears only when the task is unfinished. Then come the
    /// event, battle reward, store and start option screens, the boss-battle ending at night, and
    /// the return to monster placement. Only when every check passes is the game saved and the
    /// action tree faded in.
    /// </summary>
    public void NextScene(bool bShutPlay = true)
    {
        Debug.Log("Now Action : " + eCardSelectCmd.ToString());
        // A non-empty GC.listCardSelector sends control straight to the card selector UI, and none
        // of the completion checks below are reached.
        if (GC.listCardSelector.Count == 0)
        {
            // Each skip prompt fires only while eNowWork names that task and its done flag is
            // still false. For example, a player leaving equipment setup without equipping
            // anything gets the "SkipMonEquipSet" question.
            if(eNowWork == CALMENO.CardCmd.eMonEquipmentSet && bMonEquipSet == false)
            {
                SetYesOrNo("SkipMonEquipSet", BData.GetStrings("UI0170"), false);
                // The early returns leave eNowWork unchanged, so the answer to the prompt can
                // still refer to the task being skipped.
                return;
            }
            else if (eNowWork == CALMENO.CardCmd.eMWCompose && bMWCompose == false)
            {
                SetYesOrNo("SkipMWCompose", BData.GetStrings("UI0171"), false);
                return;
            }
            else if (eNowWork == CALMENO.CardCmd.eMonCompose && bMonCompose == false)
            {
                SetYesOrNo("SkipMonCompose", BData.GetStrings("UI0172"), false);
                return;
            }
            else if(eNowWork == CALMENO.CardCmd.eMonSkillChange && bUnitSkillChangeEnd == false)
            {
                SetYesOrNo("SkipUnitSkillChange", BData.GetStrings("UI0268"), false);
                return;
            }
            else if (bEventEnd == false)
            {
                SettingUI(CALMENO.UIActionType.eActionEvent);
                return;
            }
            else if (bBattleRewardEnd == false)
            {
                SettingUI(CALMENO.UIActionType.eBattleReward);
                return;
            }
            else if (bStoreEnd == false)
            {
                SettingUI(CALMENO.UIActionType.eActionDealer);
                return;
            }
            else if (bStartOptionEnd == false)
            {
                SettingUI(CALMENO.UIActionType.eStartOption);
                return;
            }
            else if(eBattleKind.Equals( CALMENO.TaskKey.eBossBattle) && bEnterNight)
            {
                SettingUI(CALMENO.UIActionType.eEndBossBattle);
                return;
            }
            else if (GC.bDungeonSetToMonSet)
            {
                SettingUI(CALMENO.UIActionType.eMonsterSet);
                return;
            }
            else
            {
                // All pending steps are finished: the command is cleared, data is saved, and the
                // shutter fade runs with the key "InitActionTree".
                eCardSelectCmd = CALMENO.CardCmd.eNone;
                SaveData();
                // bShutPlay picks 1 or 0 for both trailing fade arguments. The default true passes
                // 1 and 1.
                Shutter.single.Fade("InitActionTree", 0f
                    , (bShutPlay ? 1 : 0), (bShutPlay ? 1 : 0));
            }
        }
        else
        {
            obj.SettingUI(CALMENO.UIActionType.eCardSelector);
        }
        // Reached only through the final else or the selector branch, since every other branch
        // returns first.
        eNowWork = CALMENO.CardCmd.eNone;
    }
    #endregion

    #region #### MRInfo ######
    /// <summary>
    /// Adds a relic and applies its immediate effect. eNone and relics the player already owns
    /// return at once, so no sound, UI wait or effect runs twice for a duplicate.
    /// </summary>
    public void GetRelic(CALMENO.RelicKey eKey)
    {
        if (eKey.Equals(CALMENO.RelicKey.eNone))
        {
            return;
        }
        if(GC.CheckRelic(eKey))
        {
            return;
        }

        GC.AddRelic(eKey);
        PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
        // The UI wait is queued before the effect switch and uses eNone as its target action.
        WaitAndSettingUIUnder(0f, 0.5f, 2f, 0.5f, true, CALMENO.UIActionType.eNone);
        List<CALMENO.PlayerAreaData> listDatas = new List<CALMENO.PlayerAreaData>();
        switch (eKey)
        {
            case CALMENO.RelicKey.eUnknowRelic4:
                {
                    List<long> listLong;
                    CALMENO.PlayerAreaData tempArea;
                    // The upgrade count comes from the relic's own value, and the loop stops early
                    // once GC.GetUnupgradePlayerAreas returns an empty list. For example, a value
                    // of 3 with only one area left performs one upgrade and then breaks.
                    for (int i = 0; i < GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUnknowRelic4); i++)
                    {
                        // The candidate list is fetched again on each pass instead of once before
                        // the loop.
                        listLong = GC.GetUnupgradePlayerAreas();
                        if (listLong.Count == 0)
                        {
                            break;
                        }
                        // The random index runs over 0 to Count, matching how it is used as a list
                        // index here.
                        tempArea = GC.GetPlayerAreaData(listLong[GC.GetRandom(0, listLong.Count)]);
                        GC.UpgradePlayerAreaRoom(tempArea);
                        listDatas.Add(tempArea);
                    }
                }

                // The upgrade effect is shown only when at least one area was actually upgraded.
                if (listDatas.Count > 0)
                {
                    ShowUpgradeRoom(listDatas);
                }
                break;

            // All three expansion relics share the same call, so their differences, if any, lie
            // inside GC.PlayerDungeonExpand.
            case CALMENO.RelicKey.eDungeonExpand:
            case CALMENO.RelicKey.eDungeonExpand2:
            case CALMENO.RelicKey.eDungeonExpand3:
                GC.PlayerDungeonExpand();
                break;

            case CALMENO.RelicKey.eRemoveAllShrine:
                // The loop walks a separate list built from the blueprint values, so removing
                // areas during the loop does not change the collection being enumerated.
                listDatas = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                for (int i = 0; i < listDatas.Count; i++)
                {
                    // Empty slots have no room data to look up, so they are skipped before
                    // BData.GetRoom is called.
                    if (listDatas[i].eRoomID == CALMENO.RoomKey.eNone)
                    {
                        continue;
                    }
                    if (BData.GetRoom(listDatas[i].eRoomID).eRoomType != CALMENO.RoomType.eShrine)
                    {
                        continue;
                    }

                    // The disappear effect is started while the area still exists, and only then
                    // is the area removed.
                    ShowDisappearRoom(listDatas[i]);
                    GC.RemovePlayerArea(listDatas[i].uID, true);
                }
                // The dungeon view is refreshed once, after all shrines are removed, not once per
                // removal.
                RefreshDungeon();
                break;
        }
    }
    /// <summary>
    /// Composes the monsters in listComposeMon, then sets bMonCompose so a later NextScene does not
    /// ask whether to skip composition.
    /// </summary>
    public void OnClickMonCompose()
    {
        GC.UnitCompose(listComposeMon);
        RefreshBatchMonster();
        bMonCompose = true;
        WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
    }
    /// <summary>
    /// Shows the two possible composition results so the player can pick one. Each selected
    /// material is tried as the base in turn. The method reads list[0] and list[1], so listMaterial
    /// must hold at least two entries. Nothing is committed here; OnChoiceMonCompose does that
    /// later.
    /// </summary>
    public void InitChoiceMonCompose(List<long> listMaterial)
    {
        SetTopDesc(true, BData.GetStrings("UI0264"));
        // The choice panel replaces the compose list, and the confirm button stays hidden until
        // SelectMonComposeChoice reports a click.
        goUIChoiceMonCompose.SetActive(true);
        goUIMonsterComposeList.SetActive(false);
        btnChoiceConfirm.gameObject.SetActive(false);
        // Stored so OnChoiceMonCompose and the random fallback can find the materials afterwards.
        listChoiceMaterial = listMaterial;
        for (int i = 0; i < listChoiceMonCom.Count; i++)
        {
            listChoiceMonCom[i].gameObject.SetActive(false);
        }
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
        for (int i = 0; i < listMaterial.Count; i++)
        {
            CALMENO.PlayerMonsterData temp = GC.GetPlayerMonster(listMaterial[i]);
            // Each material is fetched and its copy member is stored, so the previews below work
            // on those values.
            list.Add(temp.copy);
        }
        // origin1 keeps the base monster as it was before composing, so the level and stat deltas
        // can be measured against it.
        CALMENO.PlayerMonsterData origin1 = list[0].copy;
        CALMENO.PlayerMonsterData result1 = GC.UnitNewCompose(list[0], list);
        // Gives the fill fraction of the result's experience bar. For example, nExp 30 with 120
        // needed gives 0.25. The result is 0 when there is no experience or the required amount is
        // not positive, which avoids dividing by zero.
        float needEXP1 = result1.nExp > 0 && GC.CalcNeedExpMonster(result1.nLevel, result1.byGrade) > 0
            ? (float)result1.nExp / (float)GC.CalcNeedExpMonster(result1.nLevel, result1.byGrade)
            : 0;
        CALMENO.BattleStat ori1 = GC.CalcBaseStat(origin1.sID, origin1.bUpgrade, false, false
                        , origin1.nLevel, origin1.byGrade, origin1.listSkill
                        , origin1.dictLevelUp, origin1.listEquipment);
        CALMENO.BattleStat res1 = GC.CalcBaseStat(result1.sID, result1.bUpgrade, false, false
                        , result1.nLevel, result1.byGrade, result1.listSkill
                        , result1.dictLevelUp, result1.listEquipment);
        // Same preview as above, this time with the second material as the base.
        CALMENO.PlayerMonsterData origin2 = list[1].copy;
        CALMENO.PlayerMonsterData result2 = GC.UnitNewCompose(list[1], list);
        float needEXP2 = result2.nExp > 0 && GC.CalcNeedExpMonster(result2.nLevel, result2.byGrade) > 0
            ? (float)result2.nExp / (float)GC.CalcNeedExpMonster(result2.nLevel, result2.byGrade)
            : 0;
        CALMENO.BattleStat ori2 = GC.CalcBaseStat(origin2.sID, origin2.bUpgrade, false, false
                        , origin2.nLevel, origin2.byGrade, origin2.listSkill
                        , origin2.dictLevelUp, origin2.listEquipment);
        CALMENO.BattleStat res2 = GC.CalcBaseStat(result2.sID, result2.bUpgrade, false, false
                        , result2.nLevel, result2.byGrade, result2.listSkill
                        , result2.dictLevelUp, result2.listEquipment);
        // The stat deltas are truncated by the int casts. For example, an HP gain of 12.7 is shown
        // as 12.
        itemChoiceMonCom.InitUnitCard(CALMENO.CardCmd.eMonComposeChoice, result1, null, true
            , result1.nLevel - origin1.nLevel
            , (int)(res1.fCalcHP - ori1.fCalcHP), (int)(res1.fCalcAtk - ori1.fCalcAtk), (int)(res1.fCalcDef - ori1.fCalcDef)
            , needEXP1, 1f);
        itemChoiceMonCom.InitUnitCard(CALMENO.CardCmd.eMonComposeChoice, result2, null, true
            , result2.nLevel - origin2.nLevel
            , (int)(res2.fCalcHP - ori2.fCalcHP), (int)(res2.fCalcAtk - ori2.fCalcAtk), (int)(res2.fCalcDef - ori2.fCalcDef)
            , needEXP2, 1f);

        itemChoiceMonCom.InitMonComposeCard(CALMENO.CardCmd.eMonComposeChoice);
    }
    /// <summary>
    /// Remembers the chosen result and shows the confirm button only while a card is clicked.
    /// </summary>
    public void SelectMonComposeChoice(CALMENO.PlayerMonsterData data, bool bClick)
    {
        dataChoiceMon = data;
        btnChoiceConfirm.gameObject.SetActive(bClick);
    }
    /// <summary>
    /// With no chosen result, a normal composition runs on the stored materials. Otherwise the
    /// chosen preview becomes a new monster.
    /// </summary>
    public void OnChoiceMonCompose()
    {
        if (dataChoiceMon == null)
        {
            // 랜덤한 합성
            GC.UnitCompose(listChoiceMaterial);
        }
        else
        {
            GC.CreateNewPlayerMonster(dataChoiceMon, false);
            // The two materials are looked up for the animation before the loop below removes
            // them. Swapping these steps would make the lookups run after removal.
            ShowComposeMonster(new CALMENO.PlayerMonsterData[] { GC.GetPlayerMonster(listChoiceMaterial[0])
                , GC.GetPlayerMonster(listChoiceMaterial[1])}, dataChoiceMon);
            for (int i = 0; i < listChoiceMaterial.Count; i++)
            {
                GC.RemovePlayerMonster(listChoiceMaterial[i], false);
            }
        }
        // Both paths mark composition as done and then return to monster placement after the UI
        // wait.
        bMonCompose = true;
        RefreshBatchMonster();
        WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
    }
    /// <summary>
    /// Throws away the current pair and reopens the compose list with nothing selected.
    /// </summary>
    public void CancleMonComposeChoice()
    {
        goUIChoiceMonCompose.SetActive(false);
        listComposeMon.Clear();

        SettingUI(CALMENO.UIActionType.eMonsterCompose);
        InitMonsterComposeList();
    }
    #endregion

    #region  ######### 기타 ############
    /// <summary>
    /// Applies the selected card according to eCardSelectCmd and does nothing while it is eNone.
    /// The save indicator is hidden and the reveal coroutine is stopped before any branch runs, so
    /// this happens even when a branch then returns because objSeleItem is null.
    /// </summary>
    public void OnSelectCard()
    {
        if (eCardSelectCmd == CALMENO.CardCmd.eNone)
        {
            return;
        }
        goCardSelectSave.SetActive(false);
        if (crShowCardSelect != null)
        {
            StopCoroutine(crShowCardSelect);
        }
        if (goUICardSelect.activeInHierarchy)
        {
            for (int i = 0; i < listCardSelectItem.Count; i++)
            {
                // Plays the select particle on every card whose x scale is not 1, but only while
                // the card-select panel is active.
                if (listCardSelectItem[i].transform.localScale.x != 1)
                {
                    ParticleMgr.Play("UICardSelect", listCardSelectItem[i].transform.position);
                }
            }
        }
        switch (eCardSelectCmd)
        {
            case CALMENO.CardCmd.eSpAstrologerMon:
                {
                    // Most branches need a selected object and return without acting when
                    // objSeleItem is null.
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    SettingUI(CALMENO.UIActionType.eUnitSkillChange);
                    InitUnitSkillChangeUI((CALMENO.PlayerMonsterData)objSeleItem);
                }
                break;
            case CALMENO.CardCmd.eMonEquipmentSet:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    // 적용한 덱리스트의 장비 넣어주기
                    GC.AddMonsterEquipment((long)objSeleItem == 0
                            ? GC.current.dataMW : GC.GetPlayerMonster((long)objSeleItem)
                        , GC.dataTempEquipment);
                    // Setting the flag before NextScene stops it from offering the equipment-set
                    // skip prompt.
                    bMonEquipSet = true;
                    PlaySoundOneShot("DropGauntlets01_setEq");
                    NextScene();
                }
                break;
            case CALMENO.CardCmd.eEquipment:
            case CALMENO.CardCmd.eRareEquipment:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    // The chosen equipment is kept in GC.dataTempEquipment. The compare list then
                    // opens in eMonEquipmentSet mode with the main unit included, so the next
                    // confirm goes to the equipment-set branch above.
                    GC.dataTempEquipment = (CALMENO.PlayerEquipmentData)objSeleItem;
                    SettingUI(CALMENO.UIActionType.eCompareAndList);
                    InitCompareList(CALMENO.CardCmd.eEquipmentDetail, GC.dataTempEquipment, CALMENO.CardCmd.eMonEquipmentSet, true);
                    SetTopDesc(true, BData.GetStrings("UI0157"));
                    PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                }
                break;
            case CALMENO.CardCmd.eMWComposeItem:
                {
                    // Uses the monsters collected in listComposeMon during the compare-list step.
                    GC.MWCompose(listComposeMon);
                    RefreshBatchMonster();
                    bMWCompose = true;
                    WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);

                }
                break;
            case CALMENO.CardCmd.eMWCompose:
                {
                    // Selections are cleared before the compare list opens, so the description
                    // placeholders become "0" and "2".
                    listComposeMon.Clear();
                    PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    SettingUI(CALMENO.UIActionType.eCompareAndList);


                    // Opens the list in eMWComposeItem mode, so the next confirm runs the MW
                    // composition branch.
                    InitCompareList(CALMENO.CardCmd.eUnitDetail, GC.current.dataMW, CALMENO.CardCmd.eMWComposeItem);

                    SetTopDesc(true, BData.GetStrings("UI0155")
                        .Replace("[V1]", listComposeMon.Count.ToString())
                        .Replace("[V2]", 2 + string.Empty));

                }
                break;
            case CALMENO.CardCmd.eMonComposeItem:
                {
                    // Seeds the composition random generator from a stored counter before
                    // composing, so results depend on that counter and not on earlier random
                    // calls.
                    GC.SetRandomSeed(CALMENO.RandomKey.eMonComposeSkill, (int)GC.GetLong(CALMENO.ValueKey.eMonsterCompose));
                    // When the choice-compose store item is owned, the player picks between the
                    // two previews; otherwise a normal composition runs at once.
                    if (GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eChoiceComposeMode))
                    {
                        Debug.Log("몬스터 합성 선택");
                        InitChoiceMonCompose(listComposeMon);
                    }
                    else
                    {
                        Debug.Log("몬스터 일반 합성");
                        GC.UnitCompose(listComposeMon);
                        RefreshBatchMonster();
                        bMonCompose = true;
                        WaitAndSettingUIUnder(0f, 0.5f, 2.5f, 1f, false, CALMENO.UIActionType.eMonsterSet);
                    }
                }
                break;
            case CALMENO.CardCmd.eMonCompose:
                {
                    // Starts a fresh composition: clears the selection and rebuilds the list, so
                    // "[V1]" is filled with 0.
                    listComposeMon.Clear();
                    InitMonsterComposeList();

                    SetTopDesc(true, BData.GetStrings("UI0148")
                        .Replace("[V1]", listComposeMon.Count.ToString())
                        .Replace("[V2]", 2 + string.Empty));
                }
                break;
            case CALMENO.CardCmd.eRoom:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    // The chosen area is queued in GC.listDungeonSetData before the dungeon-set UI
                    // opens.
                    GC.listDungeonSetData.Add((CALMENO.PlayerAreaData)objSeleItem);
                    PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    SettingUI(CALMENO.UIActionType.eDungeonSet);
                }
                break;
            case CALMENO.CardCmd.eRelic:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    this.GetRelic((CALMENO.RelicKey)objSeleItem);
                }
                break;
            case CALMENO.CardCmd.eEgg:
                {
                    PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    // Puts a culture selector at the front of the pending list, so the card
                    // selector shown next offers culture cards, using the ",3" parameter.
                    GC.listCardSelector.Insert(0, CALMENO.CardCmd.eCulture.ToString() + ",3");
                    SettingUI(CALMENO.UIActionType.eCardSelector);
                    GC.SetLog(CALMENO.LogKey.eNoCultureDays, -1);
                }
                break;
            case CALMENO.CardCmd.eCulture:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    CALMENO.PlayerMonsterData pmd = (CALMENO.PlayerMonsterData)objSeleItem;
                    GC.CreateNewPlayerMonster(pmd, true);
                    PlaySoundOneShot("PowerUp04_culture");
                    // The biography relic is deactivated after a monster is created, when the
                    // player owns it.
                    if (GC.CheckRelic(CALMENO.RelicKey.eBiography))
                    {
                        GC.InActiveRelic(CALMENO.RelicKey.eBiography);
                    }
                    SettingUI(CALMENO.UIActionType.eMonsterSet);
                }
                break;
            case CALMENO.CardCmd.eRoomUpgradeItem:
                {// 패배시 성장/비전 선택지
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    // The area is looked up by uID again for the effect, after the upgrade has
                    // been applied.
                    GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData((long)objSeleItem));
                    ShowUpgradeRoom(GC.GetPlayerAreaData((long)objSeleItem));
                    WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true, CALMENO.UIActionType.eNone);

                }
                break;
            case CALMENO.CardCmd.eMonUpgradeItem:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    GC.UpgradePlayerMonster((long)objSeleItem);
                    ShowUpgradeMonster(GC.GetPlayerMonster((long)objSeleItem));
                    WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true, CALMENO.UIActionType.eNone);
                }
                break;
            case CALMENO.CardCmd.eMonChangeItem:
                {// 유물 - 유전자변형게
                    if (objSeleItem == null)
                    {
                        return;
                    }
                    List<CALMENO.UnitData> uList = BData.listUnlockMonster;
                    CALMENO.PlayerMonsterData playerMon = GC.GetPlayerMonster((long)objSeleItem);
                    // The new monster type is drawn at random from BData.listUnlockMonster.
                    GC.ChangePlayerMonster(playerMon, uList[GC.GetRandom(0, uList.Count)].sID);
                    RefreshBatchMonster();
                    NextScene();
                }
                break;
            case CALMENO.CardCmd.eMonPromoteItem:
                {// 유물 - 테라포밍
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    // copyMon keeps the state before promotion, so the change effect can show
                    // before and after.
                    CALMENO.PlayerMonsterData oriMon = GC.GetPlayerMonster((long)objSeleItem);
                    CALMENO.PlayerMonsterData copyMon = oriMon.copy;
                    // Grade is raised to at least 4. A monster already at grade 4 or higher keeps
                    // its grade.
                    if (oriMon.nGrade < 4)
                    {
                        oriMon.nGrade = 4;
                    }
                    // Each of the five passes adds exactly the experience needed at the current
                    // level and then levels up. For example, a level 3 monster is taken through
                    // five level-ups.
                    for (int i = 0; i < 5; i++)
                    {
                        oriMon.nExp += GC.CalcNeedExpMonster(oriMon.nLevel, oriMon.byGrade);
                        GC.LevelUpPlayerMonster(oriMon, true);
                    }
                    obj.ShowChangeMonster(copyMon, oriMon);
                    WaitAndSettingUIUnder(0f, 0.25f, 2f, 1f, true, CALMENO.UIActionType.eNone);
                }
                break;
            case CALMENO.CardCmd.eRoomChangeItem:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    CALMENO.PlayerAreaData tempData = GC.GetPlayerAreaData((long)objSeleItem);
                    // Builds a random new room and carries over the old room's accumulated
                    // experience before replacing the old room.
                    CALMENO.PlayerAreaData newData = GC.GetNewPlayerRoom(GC.eRandomRoom, -1, -1);
                    // 이전 방의 EXP 합쳐서 레벨업
                    newData.nExp += GC.GetAccuRoomExp(tempData);
                    // Levels the new room while its accumulated experience covers the next level's
                    // requirement. Rooms whose table experience is 0 are not leveled at all.
                    while (BData.GetRoom(newData.eRoomID).nExp > 0
                        && GC.CalcNeedExpRoom(newData.eRoomID, newData.nLevel) <= newData.nExp)
                    {
                        GC.LevelUpPlayerRoom(newData);
                    }
                    // The new room takes over the old area's uID, so its position in the dungeon
                    // is kept.
                    GC.CreateNewPlayerRoom(tempData.uID, newData);
                    RefreshDungeon();
                    NextScene();
                    // The room and monster placement view is started after NextScene has been
                    // called.
                    StartCoroutine(ViewBatchRoomMonster(true));
                }
                break;
            case CALMENO.CardCmd.eRoomDestroyItem:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    GC.RemovePlayerArea((long)objSeleItem, true);
                    RefreshDungeon();
                    NextScene();
                }
                break;
            case CALMENO.CardCmd.eRelicDestroyItem:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    GC.RemoveRelic((CALMENO.RelicKey)objSeleItem);
                    NextScene();
                }
                break;
            case CALMENO.CardCmd.eMonDestroyItem:
                {
                    if (objSeleItem == null)
                    {
                        return;
                    }

                    // The monster is removed before the placement view refreshes and the next
                    // screen is chosen.
                    GC.RemovePlayerMonster((long)objSeleItem, true);
                    RefreshBatchMonster();
                    NextScene();
                }
                break;
        }
    }
    #endregion

    #region ############ Compare List ############
    /// <summary>
    /// Rebuilds the compare list from every player monster using pooled cards, sorted by the saved
    /// mode. Equipment setting and MW composition each keep their own sort key, so each list
    /// remembers its own order. isInit true keeps the saved mode; false advances it.
    /// </summary>
    public void SortCompareMonster(bool isInit = true)
    {
        for (int i = 0; i < listMWComposeMon.Count; i++)
        {
            listMWComposeMon[i].gameObject.SetActive(false);
        }
        ScrollRectCompareItems.horizontalNormalizedPosition = 0f;
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        List<MonsterDataAddBattleStat> tempList;
        if (eCardSelectCmd == CALMENO.CardCmd.eMonEquipmentSet)
        {
            // In equipment-set mode the main unit's card is placed ahead of the sorted monsters,
            // since it can also receive equipment.
            GetMWComposeItem().InitUnitCard(eCardSelectCmd, GC.current.dataMW
            , null, false, 0, 0, 0, 0, -1f);
            tempList = SortPlayersMonsters(BtCompareSortText, isInit, list, "monsterSortEquipment");
        }
        else
        {
            tempList = SortPlayersMonsters(BtCompareSortText, isInit, list, "monsterSortCompose");
        }
        // Clears the current unit selection and hides the confirm button, so a rebuilt list starts
        // with nothing chosen.
        SetSelectItem(CALMENO.ItemType.eUnit, null, true);
        goMWComposeConfirm.SetActive(false);

        for (int i = 0; i < tempList.Count; i++)
        {
            GetMWComposeItem().InitUnitCard(eCardSelectCmd, tempList[i].data
            , null, false, 0, 0, 0, 0, -1f);
        }
        PlaySoundOneShot("DropScroll02");
    }
    /// <summary>
    /// Shows the item being compared in the fixed card and then fills the list. _listCmd becomes
    /// eCardSelectCmd, which decides what OnSelectCard does next. Entering equipment setting or MW
    /// composition resets that task's done flag and eNowWork, so NextScene can offer a skip prompt.
    /// </summary>
    public void InitCompareList(CALMENO.CardCmd _compareCardCmd, object dataCompare, CALMENO.CardCmd _listCmd, bool bIncludeMW = false)
    {
        eCardSelectCmd = _listCmd;
        goMWComposeBack.SetActive(false);
        goMWComposeConfirm.SetActive(false);

        // Only unit and equipment details fill the compare card; any other command leaves it
        // unchanged.
        if (_compareCardCmd == CALMENO.CardCmd.eUnitDetail)
        {
            itemMWComposeCard.InitUnitCard(_compareCardCmd, (CALMENO.PlayerMonsterData)dataCompare, null
                , false, 0, 0, 0, 0, -1f);
        }
        else if (_compareCardCmd == CALMENO.CardCmd.eEquipmentDetail)
        {
            itemMWComposeCard.InitEquipmentCard(_compareCardCmd, (CALMENO.PlayerEquipmentData)dataCompare);
        }
        if (bIncludeMW)
        {
            GetMWComposeItem().InitUnitCard(eCardSelectCmd, GC.current.dataMW
                , null, false, 0, 0, 0, 0, -1f);
        }

        if (eCardSelectCmd == CALMENO.CardCmd.eMonEquipmentSet)
        {
            bMonEquipSet = false;
            eNowWork = CALMENO.CardCmd.eMonEquipmentSet;
        }
        else if (eCardSelectCmd == CALMENO.CardCmd.eMWComposeItem)
        {
            bMWCompose = false;
            eNowWork = CALMENO.CardCmd.eMWCompose;

        }

        SortCompareMonster();
    }
    #endregion

    #region ################# Monster List ################ 

    /// <summary>
    /// Fills the monster list view with the main unit's card first and then the saved sort order of
    /// all monsters.
    /// </summary>
    public void InitMonsterList()
    {
        for (int i = 0; i < listMonsterLists.Count; i++)
        {
            listMonsterLists[i].gameObject.SetActive(false);
        }
        MWMonsterLists.InitUnitCard(CALMENO.CardCmd.ePlayerMonView, GC.current.dataMW
        , null, false, 0, 0, 0, 0, -1f);

        SortMonsterList(true);
    }
    /// <summary>
    /// Rebuilds the monster list from pooled cards. Called with false, it moves to the next sort
    /// mode before sorting.
    /// </summary>
    public void SortMonsterList(bool isInit = false)
    {
        for (int i = 0; i < listMonsterLists.Count; i++)
        {
            listMonsterLists[i].gameObject.SetActive(false);
        }
        ScrollRectMonsterLists.horizontalNormalizedPosition = 0f;
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        List<MonsterDataAddBattleStat> tempList = SortPlayersMonsters(BtTextMonsterList, isInit, list, "monsterList");

        for (int i = 0; i < tempList.Count; i++)
        {
            GetMonsterListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, tempList[i].data
            , null, false, 0, 0, 0, 0, -1f);
        }
        PlaySoundOneShot("DropScroll02");
    }
    #endregion

    #region ######### 확장 ############
    /// <summary>
    /// Reads the saved sort mode for SortKey, defaulting to eHP. When isInit is false it moves one
    /// step forward and wraps from eGrade back to eHP. The mode is shown on the button text, the
    /// monsters are sorted with CompareTo and then reversed, and the mode is saved again. For
    /// example, a saved eGrade with isInit false becomes eHP.
    /// </summary>
    List<MonsterDataAddBattleStat> SortPlayersMonsters(Text BtSortText, bool isInit, List<CALMENO.PlayerMonsterData> listMon, string SortKey)
    {
        MonsterSort eMonsterSort = (MonsterSort)PlayerPrefs.GetInt(SortKey, (int)MonsterSort.eHP);
        if (!isInit)
        {
            if (eMonsterSort == MonsterSort.eGrade)
            {
                eMonsterSort = MonsterSort.eHP;
            }
            else
            {
                eMonsterSort = eMonsterSort + 1;
            }
        }
        switch (eMonsterSort)
        {
            case MonsterSort.eAtk:
                BtSortText.text = BData.GetStrings("UI0150");
                break;
            case MonsterSort.eHP:
                BtSortText.text = BData.GetStrings("UI0149");
                break;
            case MonsterSort.eDef:
                BtSortText.text = BData.GetStrings("UI0151");
                break;
            case MonsterSort.eLv:
                BtSortText.text = BData.GetStrings("UI0173");
                break;
            case MonsterSort.eGet:
                BtSortText.text = BData.GetStrings("UI0174");
                break;
            case MonsterSort.eGrade:
                BtSortText.text = BData.GetStrings("UI0175");
                break;
            // Values outside the listed modes, such as a stale saved number, show the HP label.
            // Sorting still uses the raw value.
            default:
                BtSortText.text = BData.GetStrings("UI0149");
                break;
        }
        List<MonsterDataAddBattleStat> SortedList = new List<MonsterDataAddBattleStat>();
        for (int i = 0; i < listMon.Count; i++)
        {
            // Each monster is wrapped so the sort can compare values derived from its battle
            // stats.
            SortedList.Add(new MonsterDataAddBattleStat(listMon[i]));
        }

        SortedList.Sort((MonsterDataAddBattleStat x, MonsterDataAddBattleStat y) =>
        {
            return x.CompareTo(y, eMonsterSort);
        });
        // The order that CompareTo produces is reversed, and the reversed list is returned.
        SortedList.Reverse();
        // Saved after every call, so an advanced mode persists under this list's own key.
        PlayerPrefs.SetInt(SortKey, (int)eMonsterSort);
        return SortedList;
    }
    /// <summary>
    /// Lists the main unit and then every monster in dictionary order, with no sorting, and clears
    /// all click states at the end.
    /// </summary>
    public void InitTopbarPlayerCardList()
    {
        GetTopbarMonViewListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, GC.current.dataMW
            , null, false, 0, 0, 0, 0, -1f);
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        for (int i = 0; i < list.Count; i++)
        {
            GetTopbarMonViewListItem().InitUnitCard(CALMENO.CardCmd.ePlayerMonView, list[i]
            , null, false, 0, 0, 0, 0, -1f);
        }
        AllCardUnClick();
    }
    #endregion

    #region ########### Monster Compose ############
    /// <summary>
    /// Opens the monster composition screen with no selection. eCardSelectCmd is set to
    /// eMonComposeItem, so confirming composes the chosen pair. bMonCompose and eNowWork are reset
    /// so NextScene asks before skipping.
    /// </summary>
    public void InitMonsterComposeList()
    {
        SettingUI(CALMENO.UIActionType.eMonsterCompose);
        eCardSelectCmd = CALMENO.CardCmd.eMonComposeItem;
        // The two fixed slots are hidden before sorting so that each only reappears if a selected
        // monster is placed in it.
        monsterComposeFirst.gameObject.SetActive(false);
        monsterComposeSecond.gameObject.SetActive(false);

        SortMonsterComposeList(true);
        // The selection is cleared after the sort, so the list built here shows every monster in
        // the pool.
        listComposeMon.Clear();
        goMonsterComposeSelect.SetActive(false);
        goMonsterComposeNext.SetActive(true);
        bMonCompose = false;
        eNowWork = CALMENO.CardCmd.eMonCompose;

        SetTopDesc(true, BData.GetStrings("UI0148")
              .Replace("[V1]", listComposeMon.Count.ToString())
              .Replace("[V2]", 2 + string.Empty));
    }
    /// <summary>
    /// Rebuilds the composition list. The first selected uID goes to the first fixed slot, any
    /// other selected uID goes to the second slot, and the remaining monsters go to pooled target
    /// cards.
    /// </summary>
    public void SortMonsterComposeList(bool isInit = false)
    {
        for (int i = 0; i < listMonsterComposeTargetLists.Count; i++)
        {
            listMonsterComposeTargetLists[i].gameObject.SetActive(false);
        }
        ScrollRectMonsterComposeLists.horizontalNormalizedPosition = 0f;
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);
        List<MonsterDataAddBattleStat> tempList = SortPlayersMonsters(txtMonsterComposeList, isInit, list, "monsterComposeList");

        for (int i = 0; i < tempList.Count; i++)
        {
            if (listComposeMon.Count > 0 && listComposeMon[0] == tempList[i].data.uID)
            {
                monsterComposeFirst.InitUnitCard(CALMENO.CardCmd.eMonComposeItem, tempList[i].data
                 , null, false, 0, 0, 0, 0, -1f);
                monsterComposeFirst.isClick = true;
            }
            else if (listComposeMon.IndexOf(tempList[i].data.uID) != -1)
            {
                ScrollItemCard item = GetMonsterListItem();
                monsterComposeSecond.InitUnitCard(CALMENO.CardCmd.eMonComposeItem, tempList[i].data
                , null, false, 0, 0, 0, 0, -1f);
                monsterComposeSecond.isClick = true;
            }
            else
            {
                getMonsterComposeTarget().InitUnitCard(CALMENO.CardCmd.eMonComposeItem, tempList[i].data
                , null, false, 0, 0, 0, 0, -1f);
            }
        }

        // Shifts the list's left edge to leave room for the fixed slots that are showing: 675 when
        // the second slot is active, otherwise 345 when only the first is, and 0 when neither is.
        if (monsterComposeSecond.gameObject.activeSelf)
        {
            rtMonsterComposeLists.offsetMin = new Vector2(675, 0f);
        }
        else if(monsterComposeFirst.gameObject.activeSelf)
        {
            rtMonsterComposeLists.offsetMin = new Vector2(345, 0f);
        }
        else
        {
            rtMonsterComposeLists.offsetMin = new Vector2(0, 0f);
        }

        PlaySoundOneShot("DropScroll02");
    }
    /// <summary>
    /// Returns the first inactive pooled target card. When all cards are in use, it clones element
    /// 0 under the same parent and adds the clone to the pool, so the list must hold at least one
    /// card.
    /// </summary>
    ScrollItemCard getMonsterComposeTarget()
    {
        for (int i = 0; i < listMonsterComposeTargetLists.Count; i++)
        {
            if (listMonsterComposeTargetLists[i].gameObject.activeSelf == false)
            {
                return listMonsterComposeTargetLists[i];
            }
        }
        // 카드가 없으면 복사
        ScrollItemCard returnCard = null;
        GameObject newObj = Instantiate(listMonsterComposeTargetLists[0].gameObject);
        RectTransform newRT = newObj.transform as RectTransform;
        newObj.transform.SetParent(listMonsterComposeTargetLists[0].transform.parent, false);
        // The clone is reset to unit scale and placed at the template's local position, so the
        // scroll layout starts from the template's placement.
        newObj.transform.localScale = new Vector2(1f, 1f);
        newObj.transform.localPosition = listMonsterComposeTargetLists[0].transform.localPosition;
        returnCard = newObj.GetComponent<ScrollItemCard>();
        listMonsterComposeTargetLists.Add(returnCard);
        return returnCard;
    }
    #endregion
}
