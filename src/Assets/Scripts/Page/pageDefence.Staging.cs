/*
 * Sets up the staging parts of the defence page: the card-selection screen, the battle-result
 * rows, the card show animations, the placement particles, the mana bar and power targeting.
 * InitSelector fills the selection screen by branching on a CardCmd. InitBattleResult hides the
 * pooled result rows and restarts a coroutine that fills them one by one, and ViewBattleResult
 * then moves on to the reward UI. Each Show* overload takes one card per entry from NextShowCard
 * and passes its index and the group size so the card can place itself. RefreshMana redraws the
 * mana slots and may fire the last clicked power, while OnReadyPower and isUnitTouchable decide
 * which colliders take touches for the selected power.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Stores the command and count in fields, then resets the screen before filling it. Save is
    /// hidden and skip is shown by default, and RemoveSelectItemCards clears the last selection's
    /// cards so new ones are not added on top of them.
    /// </summary>
    public void InitSelector(CardCmd _eCmd, int _nCardCnt)
    {
        eCardSelectCmd = _eCmd;
        nCardSelectCnt = _nCardCnt;
        goCardSelectSave.SetActive(false);
        goCardSkip.SetActive(true);
        RemoveSelectItemCards();
        switch (eCardSelectCmd)
        {
            case CardCmd.eRoom:
                SetRandomRoomCard();
                SetTopDesc(true, BData.GetStrings("UI0258"));
                break;
            case CardCmd.eRelic:
            case CardCmd.eRareRelic:
                SetRandomRelic(_eCmd);
                break;
            case CardCmd.eBattleReward:
                SetRandomBattleReward();
                goTutorialButton.SetActive(true);
                nowTutorialKind = TutorialKinds.eBattleReward;
                // The PlayerPrefs flag makes the tutorial open by itself only the first time. It
                // is set to 1 right after showing, and the tutorial button stays active so the
                // player can reopen it by hand.
                if (PlayerPrefs.GetInt("TutorialBattleReward", 0) == 0)
                {
                    ShowTutorial(TutorialKinds.eBattleReward);
                    PlayerPrefs.SetInt("TutorialBattleReward", 1);
                }
                break;
            case CardCmd.eCulture:
                SetCultureMonster();
                SetTopDesc(true, BData.GetStrings("UI0257"));
                break;
            case CardCmd.eDungeon:
                // The dungeon branch turns skip off again, so the player cannot skip this screen.
                goCardSkip.SetActive(false);
                goCardSelectSave.SetActive(false);

                goTutorialButton.SetActive(true);
                nowTutorialKind = TutorialKinds.eDungeon;
                if (PlayerPrefs.GetInt("TutorialDungeon", 0) == 0)
                {
                    ShowTutorial(TutorialKinds.eDungeon);
                    PlayerPrefs.SetInt("TutorialDungeon", 1);
                }
                SetDungeonAction();
                // 유귀의 병실 거쳐가면 회복
                if (GC.CheckRelic(RelicKey.eMassageParlor))
                {
                    // The heal is floor(monster count / 5) times the relic value rounded to an
                    // int. For example, 12 monsters and a relic value of 3.4 give 2 * 3 = 6, and
                    // fewer than 5 monsters give 0.
                    GC.HealMawangByNumber(Mathf.FloorToInt(GC.current.dictMonster.Count / 5) * Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.eMassageParlor)));
                }
                break;
            case CardCmd.eEgg:
                SetRandomEgg();
                break;
            case CardCmd.eEquipment:
                for (int i = 0; i < 3; i++)
                {
                    // Each of the three cards gets newly created equipment; the false argument
                    // here and true in the rare branch are the only difference between the two
                    // loops.
                    GetCardSelectItem().InitEquipmentCard(eCardSelectCmd, GC.CreateNewPlayerEquipment(false));
                }
                break;
            case CardCmd.eRareEquipment:
                for (int i = 0; i < 3; i++)
                {
                    GetCardSelectItem().InitEquipmentCard(eCardSelectCmd, GC.CreateNewPlayerEquipment(true));
                }
                break;
            default:
                // Any command not handled above shows a message instead of cards.
                SetMsg(BData.GetStrings("UI0072"), true);
                break;
        }
    }

    /// <summary>
    /// Pooled lookup: returns the first inactive row after activating it. Only when every row is in
    /// use does it clone the row at index 0, so the list must hold at least that template.
    /// </summary>
    private ScrollItemBattleResult GetBattleResultItem()
    {
        // 없는 아이템이면 새로 주고
        for (int i = 0; i < listBattleResultItem.Count; i++)
        {
            if (!listBattleResultItem[i].gameObject.activeSelf)
            {
                listBattleResultItem[i].gameObject.SetActive(true);
                return listBattleResultItem[i];
            }
        }
        var go = GameObject.Instantiate(listBattleResultItem[0].gameObject);
        var rt = go.transform as RectTransform;
        // Parenting with worldPositionStays false and resetting the scale keep the clone laid out
        // like the template under the same parent.
        rt.SetParent(listBattleResultItem[0].transform.parent, false);
        rt.localScale = new Vector2(1, 1);
        var item = go.GetComponent<ScrollItemBattleResult>();
        listBattleResultItem.Add(item);
        go.SetActive(true);
        return item;
    }

    public void InitBattleResult()
    {
        // Resets the touch counter and end flag and hides every row, so GetBattleResultItem hands
        // rows out again from the start.
        nResultTouch = 0;
        bBattleResultEnd = false;

        for (int i = 0; i < listBattleResultItem.Count; i++)
        {
            listBattleResultItem[i].gameObject.SetActive(false);
        }
        // A running fill coroutine is stopped first so two coroutines never fill rows at the same
        // time.
        if (crBattleResult != null)
        {
            StopCoroutine(crBattleResult);
        }

        crBattleResult = StartCoroutine(BattleResultOn());
    }

    /// <summary>
    /// Fills two rows, units then rooms, with a fNewTime pause before each so they appear one after
    /// the other.
    /// </summary>
    private IEnumerator BattleResultOn(float fNewTime = .05f)
    {
        // 경험치를 획득할 key 값들을 모아둔다
        List<long> listExpRoom = new List<long>(dictRoom.Keys);
        // 경험치를 획득할 key 값들을 모아둔다. (마왕이랑 몬스터 모두)
        List<PlayerMonsterData> listExpUnit = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        // The dataMW entry is appended to the monsters and Reverse moves it to the front of the
        // unit list.
        listExpUnit.Add(GC.current.dataMW);
        listExpUnit.Reverse();
        if (listExpUnit.Count > 0)
        {
            // Total unit exp is split evenly and rounded up. For example, 100 exp over 7 units
            // gives 100 / 7 = 14.29, so each unit gets 15.
            nIndiUnitExp = Mathf.CeilToInt((float)nTotalUnitExp / listExpUnit.Count);
        }
        yield return new WaitForSeconds(fNewTime);
        var item = GetBattleResultItem();
        item.InitItem(ItemType.eUnit, listExpUnit, nIndiUnitExp);
        yield return new WaitForSeconds(fNewTime);
        item = GetBattleResultItem();
        item.InitItem(ItemType.eRoom, listExpRoom, nRoomExp);
    }

    /// <summary>
    /// If the reward is not marked ended, it only plays a sound and switches to the reward UI, and
    /// the result coroutine keeps running. Otherwise it stops the coroutine, initializes the reward
    /// UI, switches to it and flags the result as ended.
    /// </summary>
    public void ViewBattleResult()
    {
        if (bBattleRewardEnd == false)
        {
            PlaySoundOneShot("Sword confirm");
            SettingUI(UIActionType.eBattleReward);
            return;
        }

        if (crBattleResult != null)
        {
            StopCoroutine(crBattleResult);
        }
        InitBattleRewardUI();
        SettingUI(UIActionType.eBattleReward);
        bBattleResultEnd = true;
    }

    #region 카드 디테일 애니메이션 show
    /// <summary>
    /// Each disappear card is a single card from NextShowCard set up with a destroy command before
    /// its animation plays.
    /// </summary>
    public void ShowDisappearRoom(PlayerAreaData data)
    {
        var item = NextShowCard;
        item.InitRoomCard(CardCmd.eRoomDestroy, data);
        item.ShowDisappear();
    }

    public void ShowDisappearMonster(PlayerMonsterData data)
    {
        var item = NextShowCard;
        item.InitUnitCard(CardCmd.eMonDestroy, data);
        item.ShowDisappear();
    }

    /// <summary>
    /// The single-item overloads wrap the item in a one-element list so only the list version holds
    /// the layout logic.
    /// </summary>
    public void ShowAcquireRoom(PlayerAreaData data)
    {
        List<PlayerAreaData> list = new List<PlayerAreaData>();
        list.Add(data);
        ShowAcquireRoom(list);
    }

    /// <summary>
    /// Each room takes the next show card; passing i and list.Count lets each card position itself
    /// within the group.
    /// </summary>
    public void ShowAcquireRoom(List<PlayerAreaData> list)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            ScrollItemCard item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitRoomCard(CardCmd.eRoomDetail, list[i]);
            arrItem[i].ShowAcquire(i, list.Count);
        }
    }

    public void ShowAcquireMonster(PlayerMonsterData data)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        list.Add(data);
        ShowAcquireMonster(list);
    }

    public void ShowAcquireMonster(List<PlayerMonsterData> list)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitUnitCard(CardCmd.ePlayerMonsterDetail, list[i]);
            arrItem[i].ShowAcquire(i, list.Count);
        }
    }

    public void ShowChangeMonster(PlayerMonsterData dataBefore, PlayerMonsterData dataAfter)
    {
        List<PlayerMonsterData> listBefore = new List<PlayerMonsterData>();
        List<PlayerMonsterData> listAfter = new List<PlayerMonsterData>();
        listBefore.Add(dataBefore);
        listAfter.Add(dataAfter);
        ShowChangeMonster(listBefore, listAfter);
    }

    /// <summary>
    /// Before and after entries are paired by index, so listAfter must have at least as many
    /// entries as listBefore.
    /// </summary>
    public void ShowChangeMonster(List<PlayerMonsterData> listBefore, List<PlayerMonsterData> listAfter)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[listBefore.Count];
        for (int i = 0; i < listBefore.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitUnitCard(CardCmd.ePlayerMonsterDetail, listBefore[i], listAfter[i]);
            arrItem[i].ShowChange(i, listBefore.Count);
        }
    }

    public void ShowUpgradeRoom(PlayerAreaData data)
    {
        List<PlayerAreaData> list = new List<PlayerAreaData>();
        list.Add(data);
        ShowUpgradeRoom(list);
    }

    public void ShowUpgradeRoom(List<PlayerAreaData> list)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitRoomCard(CardCmd.eRoomDetail, list[i]);
            arrItem[i].ShowUpgrade(i, list.Count);
        }
    }

    public void ShowUpgradeMonster(PlayerMonsterData data)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        list.Add(data);
        ShowUpgradeMonster(list);
    }

    public void ShowUpgradeMonster(List<PlayerMonsterData> list)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitUnitCard(CardCmd.ePlayerMonsterDetail, list[i]);
            arrItem[i].ShowUpgrade(i, list.Count);
        }
    }

    public void ShowComposeMonster(PlayerMonsterData[] arrData, PlayerMonsterData pBeforeData)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        for (int i = 0; i < arrData.Length; i++)
        {
            list.Add(arrData[i]);
        }
        ShowComposeMonster(list, pBeforeData);
    }

    /// <summary>
    /// The compose sound plays once per call, not once per card. Only the last card receives pData;
    /// every other card gets null.
    /// </summary>
    public void ShowComposeMonster(List<PlayerMonsterData> list, PlayerMonsterData pData)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        PlaySoundOneShot("se_051_monCom");

        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitUnitCard(CardCmd.ePlayerMonsterDetail, list[i]);
            if (i == list.Count - 1)
            {
                arrItem[i].ShowCompose(i, list.Count, pData);
            }
            else
            {
                arrItem[i].ShowCompose(i, list.Count, null);
            }
        }
    }

    public void ShowSpecialModiRoom(PlayerAreaData[] arrData, PlayerAreaData pBeforeData)
    {
        List<PlayerAreaData> list = new List<PlayerAreaData>();
        for (int i = 0; i < arrData.Length; i++)
        {
            list.Add(arrData[i]);
        }
        ShowSpecialModiRoom(list, pBeforeData);
    }

    /// <summary>
    /// Same pattern as the monster compose, but for rooms, using ePlayerRoomDetail and
    /// ShowRoomCompose.
    /// </summary>
    public void ShowSpecialModiRoom(List<PlayerAreaData> list, PlayerAreaData pData)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        PlaySoundOneShot("se_051_monCom");
        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            arrItem[i] = item;
            arrItem[i].InitRoomCard(CardCmd.ePlayerRoomDetail, list[i]);
            if (i == list.Count - 1)
            {
                arrItem[i].ShowRoomCompose(i, list.Count, pData);
            }
            else
            {
                arrItem[i].ShowRoomCompose(i, list.Count, null);
            }
        }
    }

    public void ShowSpecialModiMon(PlayerMonsterData[] arrData, PlayerMonsterData pBeforeData)
    {
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        for (int i = 0; i < arrData.Length; i++)
        {
            list.Add(arrData[i]);
        }
        ShowSpecialModiMon(list, pBeforeData);
    }

    public void ShowSpecialModiMon(List<PlayerMonsterData> list, PlayerMonsterData pData)
    {
        ScrollItemCard[] arrItem = new ScrollItemCard[list.Count];
        PlaySoundOneShot("se_051_monCom");

        for (int i = 0; i < list.Count; i++)
        {
            var item = NextShowCard;
            // The card is initialized before it is stored in the array, which gives the same
            // result as the order used in ShowComposeMonster.
            item.InitUnitCard(CardCmd.ePlayerMonsterDetail, list[i]);
            arrItem[i] = item;
            if (i == list.Count - 1)
            {
                arrItem[i].ShowCompose(i, list.Count, pData);
            }
            else
            {
                arrItem[i].ShowCompose(i, list.Count, null);
            }
        }
    }

    public void ShowUpgradeParticle(Vector2 vPos)
    {
        psUpgrade.Play(vPos);
    }
    #endregion
    #region 방/몬스터 배치 연출
    /// <summary>
    /// Coroutine that backs up and hides the UI, then plays a sound and a spawn particle at each
    /// queued area one frame apart. Every key in listBatchParticleArea must exist in dictArea.
    /// </summary>
    public IEnumerator ViewBatchRoomMonster(bool bRollBack = true)
    {
        BackupUI(false);
        AllUIViewOff();
        for (int i = 0; i < listBatchParticleArea.Count; i++)
        {
            PlaySoundOneShot("CraftingWood01_build");
            ParticleMgr.Play("Spawn", dictArea[listBatchParticleArea[i]].transform.position);
            yield return null;
        }
        // After a 1.5 s wait the UI is either restored or the saved state is dropped by clearing
        // bUIActiveSave.
        yield return new WaitForSeconds(1.5f);
        if (bRollBack)
        {
            RollbackUI();
        }
        else
        {
            bUIActiveSave = false;
        }
        // The queue is cleared so the next placement starts with no areas.
        listBatchParticleArea.Clear();
    }
    #endregion
    #region 전투
    /// <summary>
    /// Slots below nCastedMana are full, the next slot shows the fractional part, and later slots
    /// are empty. Slots at or past nMaxMana are hidden and reset. For example, fMana 3.6 with max 5
    /// gives slots 0 to 2 full, slot 3 at 0.6 and slot 4 empty.
    /// </summary>
    public void RefreshMana()
    {
        int nCastedMana = Mathf.FloorToInt(GC.fMana); // 현재 마나치
        float fStockedMana = GC.fMana - nCastedMana; // 지금 차는 마나

        for (int i = 0; i < listMana.Count; i++)
        {
            listMana[i].gameObject.SetActive(i < GC.nMaxMana);
            if (i >= GC.nMaxMana)
            {
                listMana[i].Init();
            }
            else if (i < nCastedMana)
            {
                listMana[i].SetMana(1.0f);
            }
            else if (i >= nCastedMana + 1)
            {
                listMana[i].SetMana(0.0f);
            }
            else
            {
                if (GC.nMaxMana <= nCastedMana)
                {
                    listMana[i].SetMana(1.0f); // 전체가 찬 상황
                }
                else
                {
                    listMana[i].SetMana(fStockedMana); // 일부만 찬 상황
                }
            }
        }
        // 마나의 변화가 있기 때문에 가지고 있는 스킬도 마나가 충분한지 체크한다.
        for (int i = 0; i < listPower.Count; i++)
        {
            // Each power button rechecks its cost against the new mana.
            listPower[i].RefreshManaCost();
        }
        // 주력 스킬
        if (bMWAutoAtk && eLastClickPower != PowerKey.eNone && GC.fMana >= GC.GetPowerCost(eLastClickPower)) // 자동으로 때림.
        {
            // Auto attack fires the last clicked power with a null target, and only when at least
            // one hero is present.
            if (listAllHero.Count > 0)
            {
                OnActivePower(eLastClickPower, null);
            }
        }
    }

    /// <summary>
    /// Records the selected power and sets eLastClickPower, preferring GC.eLastPower when it is
    /// set. It then sets the colliders: units follow isUnitTouchable, areas take touches only when
    /// no power is selected, and the board always does.
    /// </summary>
    public void OnReadyPower(CALMENO.PowerKey eID)
    {
        eSelectedPower = eID;
        if (GC.eLastPower != PowerKey.eNone)
        {
            eLastClickPower = GC.eLastPower;
        }
        else
        {
            eLastClickPower = eSelectedPower;
        }
        List<Area> listArea = new List<Area>(dictArea.Values);
        bool bCheckUnit = isUnitTouchable;
        bool bCheckArea = eSelectedPower == PowerKey.eNone;
        bool bCheckBoard = true;
        // 영웅
        for (int i = 0; i < listAllUnit.Count; i++)
        {
            listAllUnit[i].SetCollider(bCheckUnit);
        }
        // 던전
        for (int i = 0; i < listArea.Count; i++)
        {
            listArea[i].SetCollider(bCheckArea);
        }
        // 마왕
        if (MWUnit != null)
        {
            MWUnit.SetCollider(bCheckUnit);
        }
        // 보드
        bgBattle.boxCollider.enabled = bCheckBoard;
    }

    /// <summary>
    /// Outside battle, units are always touchable. In battle they are touchable when no power is
    /// selected or when the selected power targets an ally or an enemy.
    /// </summary>
    public bool isUnitTouchable
    {
        get
        {
            if (GC.eDungeonUIType != UIActionType.eBattle)
            {
                return true;
            }
            TargetFindType eType = TargetFindType.eNone;
            if (eSelectedPower != PowerKey.eNone)
            {
                eType = BData.GetPower(eSelectedPower).eTarget;
            }
            return (eSelectedPower == PowerKey.eNone) || (eType == TargetFindType.eAlly || eType == TargetFindType.eEnemy);
        }
    }

    /// <summary>
    /// Outside battle this does nothing. In battle, a background tap fires the selected power with
    /// unitCloseMW as its target.
    /// </summary>
    public void OnClickBackground()
    {
        if (GC.eDungeonUIType != UIActionType.eBattle)
        {
            return;
        }
        OnActivePower(eSelectedPower, unitCloseMW);
    }
    #endregion
}
