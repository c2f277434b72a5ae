using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#if UNITY_IOS
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SocialPlatforms.GameCenter;
#endif
using CALMENO;

public partial class pageDefence : UIMgr
{
    public void RefreshMonsterSpecialModiList()
    {
        for (int i = 0; i < listSpecialMonsterModiList.Count; i++)
        {
            listSpecialMonsterModiList[i].gameObject.SetActive(false);
        }
        var dic = GC.GetPlayerMonsterBySID();

        var listSpecialUnit = BData.listSpecialModiMonster;
        List<Dictionary<short, List<long>>> listHaveUnit = new List<Dictionary<short, List<long>>>();

        List<UnitData> possible = new List<UnitData>();
        List<UnitData> impossible = new List<UnitData>();
        List<UnitData> unreleased = new List<UnitData>();

        for (int i = 0; i < listSpecialUnit.Count; i++)
        {
            Dictionary<short, List<long>> tempHaveUnit = new Dictionary<short, List<long>>();
            Dictionary<short, List<long>> tempHaveUnit2 = new Dictionary<short, List<long>>();

            foreach (var data in dic)
            {
                List<long> listTemp = new List<long>();
                List<long> listTemp2 = new List<long>();
                listTemp.AddRange(data.Value);
                listTemp2.AddRange(data.Value);
                tempHaveUnit.Add(data.Key, listTemp);
                tempHaveUnit2.Add(data.Key, listTemp2);
            }
            listHaveUnit.Add(tempHaveUnit);

            bool bUnlocked = BData.listUnlockModiMonster.Contains(listSpecialUnit[i]);
            if (!bUnlocked)
            {
                unreleased.Add(listSpecialUnit[i]);
                continue;
            }

            bool bCanMake = true;
            for (int j = 0; j < listSpecialUnit[i].listRecipe.Count; j++)
            {
                if (!CheckSpecialModiAble(listSpecialUnit[i].listRecipe[j], tempHaveUnit2))
                {
                    impossible.Add(listSpecialUnit[i]);
                    bCanMake = false;
                    break;
                }
            }

            if (bCanMake)
            {
                possible.Add(listSpecialUnit[i]);
            }
        }

        List<UnitData> list = new List<UnitData>();
        list.AddRange(possible);
        list.AddRange(impossible);
        list.AddRange(unreleased);

        Debug.Log(list.Count + "/" + listSpecialUnit.Count);
        for (int i = 0; i < list.Count; i++)
        {
            nextSpecialMonsterModiListItem.InitItem(list[i], listHaveUnit[i], false);
        }
    }

    public void RefreshRoomSpecialModiList()
    {
        for (int i = 0; i < listSpecialModiList.Count; i++)
        {
            listSpecialModiList[i].gameObject.SetActive(false);
        }

        var dic = GC.GetAreaByRoomKey();

        var listSpecialRoom = BData.listSpecialModiRoom;
        
        List<Dictionary<RoomKey, List<long>>> listHaveSubRoom = new List<Dictionary<RoomKey, List<long>>>();

        List<RoomData> possible = new List<RoomData>();
        List<RoomData> impossible = new List<RoomData>();
        List<RoomData> unreleased = new List<RoomData>();

        for (int i = 0; i < listSpecialRoom.Count; i++)//스폐셜 룸 종류수 만큼 반복
        {
            Dictionary<RoomKey, List<long>> tempHaveSubRoom = new Dictionary<RoomKey, List<long>>();
            Dictionary<RoomKey, List<long>> tempHaveSubRoom2 = new Dictionary<RoomKey, List<long>>();

            foreach (var data in dic)
            {
                List<long> listTemp = new List<long>();
                List<long> listTemp2 = new List<long>();
                listTemp.AddRange(data.Value);
                listTemp2.AddRange(data.Value);
                tempHaveSubRoom.Add(data.Key, listTemp);
                tempHaveSubRoom2.Add(data.Key, listTemp2);
            }
            listHaveSubRoom.Add(tempHaveSubRoom);

            bool bUnlocked = BData.listUnlockModiRoom.Contains(listSpecialRoom[i]);
            if (!bUnlocked)
            {
                unreleased.Add(listSpecialRoom[i]);
                continue;
            }

            bool bCanMake = true;
            for (int j = 0; j < listSpecialRoom[i].listRecipe.Count; j++)
            {
                if (!CheckSpecialModiAble(listSpecialRoom[i].listRecipe[j], tempHaveSubRoom2))
                {
                    impossible.Add(listSpecialRoom[i]);
                    bCanMake = false;
                    break;
                }
            }

            if (bCanMake)
            {
                possible.Add(listSpecialRoom[i]);
            }
        }
        
        List<RoomData> list = new List<RoomData>();
        list.AddRange(possible);
        list.AddRange(impossible);
        list.AddRange(unreleased);
        
        Debug.Log(list.Count + "/" + listSpecialRoom.Count);
        for (int i = 0; i < list.Count; i++)
        {
            nextSpecialModiListItem.InitItem(list[i], listHaveSubRoom[i], rtTopBoard, null, false);
        }
    }
    public bool CheckSpecialModiAble(RoomKey eKey, Dictionary<RoomKey, List<long>> dicHaveRoom)//스페셜 룸 리스트에서 필요구역들을 소유하고 있는지 체크
    {
        if (dicHaveRoom.ContainsKey(eKey))
        {
            List<long> list = dicHaveRoom[eKey];
            if (list.Count > 0)
            {
                list.RemoveAt(0);
                dicHaveRoom[eKey] = list;
            }
            if (list.Count == 0)
            {
                dicHaveRoom.Remove(eKey);
            }

            return true;
        }

        return false;
    }

    public bool CheckSpecialModiAble(short sID, Dictionary<short, List<long>> dictHaveUnit)
    {
        if (dictHaveUnit.ContainsKey(sID))
        {
            List<long> list = dictHaveUnit[sID];
            if (list.Count > 0)
            {
                list.RemoveAt(0);
                dictHaveUnit[sID] = list;
            }
            if (list.Count == 0)
            {
                dictHaveUnit.Remove(sID);
            }

            return true;
        }

        return false;
    }

    private ScrollItemCard GetTopbarMonViewListItem()
    {
        ScrollItemCard item = null;
        for (int i = 0; i < listTopbarMonViewItem.Count; i++)
        {
            if (!listTopbarMonViewItem[i].gameObject.activeSelf)
            {
                return listTopbarMonViewItem[i];
            }
        }
        GameObject go = Instantiate(listTopbarMonViewItem[0].gameObject);
        RectTransform rt = go.transform as RectTransform;
        rt.SetParent(listTopbarMonViewItem[0].transform.parent, false);
        rt.localScale = new Vector2(1f, 1f);
        rt.localPosition = listTopbarMonViewItem[0].transform.localPosition;
        item = go.GetComponent<ScrollItemCard>();
        listTopbarMonViewItem.Add(item);
        return item;
    }

    private EventDistItem GetActionEventItem()
    {
        for (int i = 0; i < listEventItem.Count; i++)
        {
            if (!listEventItem[i].gameObject.activeSelf)
            {
                return listEventItem[i];
            }
        }
        GameObject go = Instantiate(listEventItem[0].gameObject);
        RectTransform rt = go.transform as RectTransform;
        rt.SetParent(listEventItem[0].transform.parent);
        rt.transform.localPosition = Vector2.zero;
        rt.transform.localScale = Vector2.one;
        EventDistItem item = go.GetComponent<EventDistItem>();
        listEventItem.Add(item);
        return item;
    }

    #region AllUIView
    public void AllUIViewOff()
    {
        if (dictUIActive == null)
        {
            dictUIActive = new Dictionary<GameObject, bool>();
            dictUIActive.Add(goUIBattle, false);
            dictUIActive.Add(goUIBattleReward, false);
            dictUIActive.Add(actionTreeCanvas.gameObject, false);
            dictUIActive.Add(goUICardSelect, false);
            dictUIActive.Add(goUIPlayerCardList, false);
            dictUIActive.Add(goUIDealerStore, false);
            dictUIActive.Add(goUIActionEvent, false);
            dictUIActive.Add(goUIMonsterSet, false);
            dictUIActive.Add(goUIDungeonSet, false);
            dictUIActive.Add(itemLeftCard.gameObject, false);
            dictUIActive.Add(goUIBattleResult, false);
            dictUIActive.Add(goUIQuest, false);
            dictUIActive.Add(goMenuTitle, false);
            dictUIActive.Add(goTopDesc, false);
            dictUIActive.Add(goMiddleDesc, false);
            dictUIActive.Add(goUITopbarMonView, false);
            dictUIActive.Add(goUIMWCompose, false);
            dictUIActive.Add(goUIMonsterList, false);
            dictUIActive.Add(goUIRoomSpecialModiList, false);
            dictUIActive.Add(goUIRoomSpecialModi, false);
            dictUIActive.Add(goUIMonsterComposeList, false);
            dictUIActive.Add(goUIMonsterSpecialModiList, false);
            dictUIActive.Add(goUIMonsterSpecialModi, false);
            dictUIActive.Add(goTutorial, false);
            dictUIActive.Add(goTutorialButton, false);
            dictUIActive.Add(goUIChoiceMonCompose, false);
            dictUIActive.Add(goUIUnitSkillChange, false);
        }

        List<GameObject> list = new List<GameObject>();
        list.AddRange(dictUIActive.Keys);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(false);
        }
        actionTreeCanvas.actionTreertTransform.localPosition = Vector3.zero;
        selectActionCard.gameObject.SetActive(false);
    }

    public IEnumerator WaitAndSettingUI(float fWait, UIActionType eType, PlayerAreaData _dataRoom = null, bool bSound = true)
    {
        yield return new WaitForSeconds(fWait);
        if (_dataRoom != null)
        {
            GC.listDungeonSetData.Add(_dataRoom);
        }
        SettingUI(eType, bSound);
    }
    public IEnumerator WaitAndAction(float fWait, string strCmd)
    {
        yield return new WaitForSeconds(fWait);
        if (strCmd == "NextScene")
        {
            NextScene(true);
        }
    }

    public void SettingUI(UIActionType eType, bool bSound = true)
    {
        grTopbar.enabled = true;

        AllUIViewOff();
        GC.eDungeonUIType = eType;
        if (crShowCardSelect != null)
        {
            StopCoroutine(crShowCardSelect);
        }

        string strSound = string.Empty;

        switch (eType)
        {
            case UIActionType.eNone:
                return;
        }

        if (eType != UIActionType.eBattle)
        {
            OnReadyPower(PowerKey.eNone);
        }

        switch (eType)
        {
            case UIActionType.eUnitSkillChange:
                goUIUnitSkillChange.SetActive(true);
                break;
            case UIActionType.eMonsterSpeicalModi:
                goUIMonsterSpecialModi.SetActive(true);

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eMonsterSpeicalModi;
                if (PlayerPrefs.GetInt("TutorialMonsterSpeicalModi", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eMonsterSpeicalModi);
                    PlayerPrefs.SetInt("TutorialMonsterSpeicalModi", 1);
                }
                break;
            case UIActionType.eMonsterSpeicalModiList:
                goUIMonsterSpecialModiList.SetActive(true);

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eMonsterSpeicalModiList;
                if (PlayerPrefs.GetInt("TutorialMonsterSpeicalModiList", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eMonsterSpeicalModiList);
                    PlayerPrefs.SetInt("TutorialMonsterSpeicalModiList", 1);
                }
                break;
            case UIActionType.eRoomSpecialModi:
                goUIRoomSpecialModi.SetActive(true);

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eRoomSpecialModi;
                if (PlayerPrefs.GetInt("TutorialRoomSpecialModi", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eRoomSpecialModi);
                    PlayerPrefs.SetInt("TutorialRoomSpecialModi", 1);
                }
                break;
            case UIActionType.eRoomSpecialModiList:
                goUIRoomSpecialModiList.SetActive(true);

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eRoomSpecialModiList;
                if (PlayerPrefs.GetInt("TutorialRoomSpecialModiList", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eRoomSpecialModiList);
                    PlayerPrefs.SetInt("TutorialRoomSpecialModiList", 1);
                }
                break;
            case UIActionType.eCompareAndList:
                goUIMWCompose.SetActive(true);
                break;
            case UIActionType.eStartOption:
                strSound = "bgm_event";
                goUIActionEvent.SetActive(true);
                break;
            case UIActionType.eQuest:
                goUIQuest.SetActive(true);
                SetMenuTitle(true, "UI0106");
                break;
            case UIActionType.eBattleResult:
                goUIBattleResult.SetActive(true);
                txtBattleResultTitle.text = "- " + BData.GetStrings("UI0105") + " -";
                ShowMainPanel(rtBattleResultPanel);
                btnTopBarActionCard.interactable = false;
                btnTopBarDungeon.interactable = false;
                btnTopBarMonster.interactable = false;
                btnTopBarQuest.interactable = false;
                strSound = "readyForBattle2";
                break;
            case UIActionType.eBattle:
                goUIBattle.SetActive(true);
                btnTopBarActionCard.interactable = false;
                btnTopBarDungeon.interactable = false;
                btnTopBarMonster.interactable = false;
                btnTopBarQuest.interactable = false;

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eBattle;
                if (PlayerPrefs.GetInt("TutorialBattle", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eBattle);
                    PlayerPrefs.SetInt("TutorialBattle", 1);
                }

                eBattleKind = GC.eBattleType;
                _uiCamera.orthographicSize = 225;
                if (GC.GetRandom(0, 1) == 0)
                {
                    strSound = "battle03";
                }
                else
                {
                    strSound = "battle04";
                }

                SetDay(true);
                break;
            case UIActionType.eActionCardTree:
                strSound = "intro";
                goDay.SetActive(true);
                textDay.text = "D+" + GC.nDay;
                actionTreeCanvas.gameObject.SetActive(true);
                btnTopBarActionCard.interactable = false;
                btnTopBarDungeon.interactable = true;
                btnTopBarMonster.interactable = true;
                btnTopBarQuest.interactable = true;

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eActionCard;
                if (PlayerPrefs.GetInt("TutorialActionCard", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eActionCard);
                    PlayerPrefs.SetInt("TutorialActionCard", 1);
                }
                break;
            case UIActionType.eBattleReward:
                ShowMainPanel(rtBattleRewardPanel);
                txtBattleRewardTitle.text = "- " + BData.GetStrings("UI0076") + " -";
                goBattleRewardBack.SetActive(true);
                goUIBattleReward.SetActive(true);
                break;
            case UIActionType.eCardSelector:
                goUICardSelect.SetActive(true);
                crShowCardSelect = StartCoroutine(ShowCardSelect());
                string[] selector = GC.listCardSelector[0].Split(',');
                InitSelector((CardCmd)Enum.Parse(typeof(CardCmd), selector[0]), int.Parse(selector[1]));
                GC.listCardSelector.RemoveAt(0);
                break;
            case UIActionType.eMonsterSet:
                nSelectBatchMonsterPos = 0;
                GC.bDungeonSetToMonSet = false;
                goUIMonsterSet.SetActive(true);
                strSound = "readyForBattle2";

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eMonsterSet;
                if (PlayerPrefs.GetInt("TutorialMonsterSet", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eMonsterSet);
                    PlayerPrefs.SetInt("TutorialMonsterSet", 1);
                }

                monsterBatchSort = MonsterSort.eHP;
                SetTopDesc(true, BData.GetStrings("UI0039"));
                RefreshBatchMonsterListSort(true);
                break;
            case UIActionType.eActionDealer:
                SetTopDesc(true, BData.GetStrings("UI0180"));
                goUIDealerStore.SetActive(true);
                btnActionStoreSelect.gameObject.SetActive(false);
                if (itemSpecialModiStore != null)
                {
                    itemSpecialModiStore.Refresh();
                }
                if (itemSpecialMonModiStore != null)
                {
                    itemSpecialMonModiStore.Refresh();
                }
                break;
            case UIActionType.eDungeonSet:
                strSound = "readyForBattle2";
                goUIDungeonSet.SetActive(true);
                btnDungeonSet.gameObject.SetActive(false);
                btnDungeonUpg.gameObject.SetActive(false);
                btnDungeonChn.gameObject.SetActive(false);
                itemDungeonSet.gameObject.SetActive(false);
                itemDungeonUpg.gameObject.SetActive(false);
                itemDungeonChn.gameObject.SetActive(false);
                itemLeftCard.gameObject.SetActive(false);
                itemRightCard.gameObject.SetActive(false);

                goTutorialButton.SetActive(true);
                nowTutorialKind = CALMENO.TutorialKinds.eDungeonSet;
                if (PlayerPrefs.GetInt("TutorialDungeonSet", 0) == 0)
                {
                    ShowTutorial(CALMENO.TutorialKinds.eDungeonSet);
                    PlayerPrefs.SetInt("TutorialDungeonSet", 1);
                }

                textBuildSkip.text = BData.GetStrings("UI0100");
                if (GC.listDungeonSetData.Count > 0)
                {
                    SettingLeftCard(ItemType.eRoom, GC.listDungeonSetData[0]);
                }
                break;
            case UIActionType.eActionEvent:
                btnTopBarActionCard.interactable = true;
                btnTopBarDungeon.interactable = true;
                btnTopBarMonster.interactable = true;
                btnTopBarQuest.interactable = true;
                strSound = "bgm_event";
                goUIActionEvent.SetActive(true);
                break;
            case UIActionType.eViewCardList:
                goUIPlayerCardList.SetActive(true);
                break;
            case UIActionType.eEndBossBattle:
                goUIBattle.SetActive(true);

                goEndBossBattle.SetActive(true);
                strSound = "boss_battle";
                eBattleKind = TaskKey.eNone;
                StartCoroutine(EndBossBattle(1.5f, 1f));
                break;
            case UIActionType.eTopbarViewCard:
                SetMenuTitle(true, "UI0112");
                goUIMonsterList.SetActive(true);
                break;
            case UIActionType.eMonsterCompose:
                goUIMonsterComposeList.SetActive(true);
                break;
        }

        if (strSound.Length > 0)
        {
            if (bSound)
            {
                PlayMusic(strSound);
            }
        }
    }
    #endregion
    #region 결합

    #region 버튼 UI
    public void ShowMainPanel(RectTransform rtPanel)
    {

        if (crMainPanel != null)
        {
            StopCoroutine(crMainPanel);
        }
        crMainPanel = StartCoroutine(StartShowMainPanel(rtPanel));
    }
    private IEnumerator StartShowMainPanel(RectTransform rtPanel)
    {
        CanvasGroup cg = rtPanel.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = rtPanel.gameObject.AddComponent<CanvasGroup>();
        }
        cg.alpha = 0f;
        float fTime = 0f;
        float fRate = 0f;
        while (fTime < 1f)
        {
            fTime += Time.unscaledDeltaTime;
            fTime = Mathf.Clamp(fTime, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);
            rtPanel.anchoredPosition = new Vector2(0f, -100 + 100 * fRate);
            cg.alpha = fRate;
            yield return null;
        }
    }

    private IEnumerator ShowAnyButton(RectTransform rtButton, float fStartX, float fMoveX, float fStartY, float fMoveY, float fSpeed)
    {
        float fTime = 0f;
        float fRate = 0f;
        while (fTime < 1)
        {
            fTime += Time.unscaledDeltaTime * fSpeed;
            fTime = Mathf.Clamp(fTime, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);
            rtButton.anchoredPosition = new Vector2(fStartX + fMoveX * fRate, fStartY + fMoveY * fRate);
            yield return null;
        }
    }
    #endregion




    #region FX


    #region CardSelect
    private IEnumerator ShowCardSelect()
    {
        Vector2 vSpacing = new Vector2(0f, 0f);
        float fTime;
        float fRate;
        fTime = 0f;
        while (true)
        {
            fTime += Time.unscaledDeltaTime * 1f;
            fTime = Mathf.Min(1f, fTime);
            fRate = Easing.Exponential.Out(fTime);
            vSpacing.x = 35f * fRate;
            glgCardSelect.spacing = vSpacing;

            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
    }
    #endregion

    public void RefreshPowerAuto(PowerKey eKey)
    {
        GC.eLastPower = eLastClickPower = eKey;
        for (int i = 0; i < listPower.Count; i++)
        {
            if (listPower[i].gameObject.activeSelf && listPower[i].gameObject.activeInHierarchy)
            {
                listPower[i].SetAuto(bMWAutoAtk && listPower[i].eID == eLastClickPower);
            }
        }
    }
    public void RefreshPower()
    {
        MawangData data = BData.GetMawang(GC.current.eMawang);
        for (int i = 0; i < listPower.Count; i++)
        {
            listPower[i].gameObject.SetActive(i < data.listPower.Count);
            if (i < data.listPower.Count)
            {
                if (GC.GetMWRebirthData(data.eID).nRebirthLv >= BData.GetPower(data.listPower[i]).nMinLevel)
                {
                    listPower[i].SetPower(data.listPower[i], true);
                }
                else
                {
                    listPower[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ReturnToDungeonCardSelector()
    {
        if (bEventEnd)
        {
            GC.listCardSelector.Clear();
            GC.listCardSelector.Add("eDungeon,3");
            SettingUI(UIActionType.eCardSelector);
        }
        else
        {
            SettingUI(UIActionType.eActionEvent);
        }
        PlaySoundOneShot("Pickup&Clicks114_btClick");
    }
    #endregion
    #region 결과창
    #region 이벤트

    public void OnSelectEventDist(EventKey[] _eSubDist, string[] _aryCmd, bool bStartOption)
    {
        EventKey eKey = EventKey.eNone;

        bool bSelected = CalcActionEvent(_aryCmd);
        if (bSelected)
        {
            eKey = _eSubDist[0];
        }
        else
        {
            eKey = _eSubDist[1];
        }

        if (eKey.Equals(EventKey.eNone))
        {
            bEventEnd = true;
            bStartOptionEnd = true;
            if (bStartOption)
            {
                GC.eDungeonUIType = UIActionType.eActionCardTree;
                ChangeScene("2_Defence", 1f, 2f, Color.black);
                SaveData();
            }
            else
            {
                NextScene(true);
            }
        }
        else
        {
            RefreshTopBar();
            if (bStartOption)
            {
                List<StartOptionData> list = new List<StartOptionData>();
                list.Add(BData.GetStartOption(eKey));
                InitStartOptionEvent(list);
                if (listBatchParticleArea.Count > 0)
                {
                    StartCoroutine(ViewBatchRoomMonster(true));
                }
            }
            else
            {
                InitActionEvent(BData.GetEvent(eKey));
            }
        }
    }
    #endregion
    #endregion



    #endregion
}
