using CALMENO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr {
  /// <summary>
  /// Rebuilds the shared player card list for one command. Every pooled card is hidden first,
  /// because GetListItem only reuses inactive cards. The command's case then reactivates cards and
  /// adjusts the Select/Skip/Next buttons.
  /// </summary>
  public void InitPlayerCardList(CardCmd eCmd)
  {
    eCardSelectCmd = eCmd;
    srPlayerCardListScroll.horizontalNormalizedPosition = 0f;
    for (int i = 0; i < listPlayerCardItem.Count; i++) {
      listPlayerCardItem[i].gameObject.SetActive(false);
    }
    goPlayerCardListSelect.SetActive(true);
    goPlayerCardListSkip.SetActive(false);
    goPlayerCardListNext.SetActive(false);
    List<PlayerMonsterData> listMonster;
    List<PlayerAreaData> listArea;
    switch (eCardSelectCmd) {
    case CardCmd.eSpAstrologerMon:
      List<PlayerMonsterData> listAstrologerMon = new List<PlayerMonsterData>();
      listAstrologerMon.AddRange(GC.current.dictMonster.Values);
      for (int j = 0; j < listAstrologerMon.Count; j++) {
        GetListItem().InitUnitCard(CardCmd.eSpAstrologerMon, listAstrologerMon[j], null, false, 0, 0, 0, 0, -1f, 1f);
      }

      break;
    case CardCmd.eRoomUpgrade:
      listArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
      int nRoomCount = 0;
      for (int k = 0; k < listArea.Count; k++) {
        if (listArea[k].eRoomID.Equals(RoomKey.eNone) || listArea[k].eRoomID.Equals(RoomKey.eDarkRoad))
          continue;

        // Shrines are never offered for an upgrade, even though other room types pass this filter.
        if (BData.GetRoom(listArea[k].eRoomID).eRoomType.Equals(RoomType.eShrine))
          continue;

        if (listArea[k].bRoomUpgrade)
          continue;

        GetListItem().InitRoomCard(CardCmd.eRoomUpgradeItem, listArea[k], false, 0, 0f, 1f);
        nRoomCount++;
      }
      // Skip is always available here, so the player can leave even when no card qualifies. When
      // none qualifies, Select is hidden and the middle text explains why.
      goPlayerCardListSkip.SetActive(true);
      if (nRoomCount == 0) {
        SetMiddleDesc(true, BData.GetStrings("UI0181"));
        goPlayerCardListSelect.SetActive(false);
      }
      SetTopDesc(true, BData.GetStrings("UI0051"));

      break;
    case CardCmd.eMonUpgrade:
      List<PlayerMonsterData> listMon = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
      int nMonCount = 0;
      for (int l = 0; l < listMon.Count; l++) {
        if (!listMon[l].bUpgrade) {
          GetListItem().InitUnitCard(CardCmd.eMonUpgradeItem, listMon[l], null, false, 0, 0, 0, 0, -1f, 1f);
          nMonCount++;
        }
      }
      goPlayerCardListSkip.SetActive(true);
      if (nMonCount == 0) {
        SetMiddleDesc(true, BData.GetStrings("UI0182"));
        goPlayerCardListSelect.SetActive(false);
      }
      SetTopDesc(true, BData.GetStrings("UI0050"));

      break;
    case CardCmd.eRoomChange:
      listArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
      for (int m = 0; m < listArea.Count; m++) {
        if (listArea[m].eRoomID.Equals(RoomKey.eNone) || listArea[m].eRoomID.Equals(RoomKey.eDarkRoad))
          continue;

        GetListItem().InitRoomCard(CardCmd.eRoomChangeItem, listArea[m], false, 0, 0f, 1f);
      }

      break;
    case CardCmd.eRoomDestroy:
      listArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
      for (int n = 0; n < listArea.Count; n++) {
        if (listArea[n].eRoomID.Equals(RoomKey.eNone) || listArea[n].eRoomID.Equals(RoomKey.eDarkRoad))
          continue;

        GetListItem().InitRoomCard(CardCmd.eRoomDestroyItem, listArea[n], false, 0, 0f, 1f);
      }

      break;
    case CardCmd.eRelicDestroy:
      List<RelicKey> listRelic = new List<RelicKey>(GC.current.dictRelic.Keys);
      for (int i = 0; i < listRelic.Count; i++) {
        if (!GC.CheckRelic(listRelic[i]))
          continue;

        GetListItem().InitRelicCard(CardCmd.eRelicDestroyItem, listRelic[i]);
      }

      break;
    case CardCmd.eMonCompose:
      listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
      for (int i = 0; i < listMonster.Count; i++) {
        GetListItem().InitUnitCard(CardCmd.eMonComposeItem, listMonster[i], null, false, 0, 0, 0, 0, -1f, 1f);
      }
      goPlayerCardListNext.SetActive(true);
      goPlayerCardListSelect.SetActive(false);
      bMonCompose = false;
      // After listing, the mode switches from the list command to its item command, and eNowWork
      // records the compose job. Later clicks are then handled as item picks.
      eCardSelectCmd = CardCmd.eMonComposeItem;
      eNowWork = CardCmd.eMonCompose;
      break;
    case CardCmd.eMonDestroy:
    case CardCmd.eMonChange:
    case CardCmd.eMonPromote:
      CardCmd eItemCmd = eCardSelectCmd;
      if (eCardSelectCmd == CardCmd.eMonDestroy) {
        eItemCmd = CardCmd.eMonDestroyItem;
      } else if (eCardSelectCmd == CardCmd.eMonChange) {
        eItemCmd = CardCmd.eMonChangeItem;
      } else if (eCardSelectCmd == CardCmd.eMonPromote) {
        eItemCmd = CardCmd.eMonPromoteItem;
      }
      listMonster = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
      for (int i = 0; i < listMonster.Count; i++) {
        GetListItem().InitUnitCard(eItemCmd, listMonster[i], null, false, 0, 0, 0, 0, -1f, 1f);
      }

      break;
    }
    AllCardUnClick();
  }

  private ScrollItemCard GetMonsterListItem() {
    ScrollItemCard result = null;
    for (int i = 0; i < listMonsterLists.Count; i++) {
      if (!listMonsterLists[i].gameObject.activeSelf) {
        return listMonsterLists[i];
      }
    }
    GameObject gameObject = Object.Instantiate(listMonsterLists[0].gameObject);
    gameObject.transform.SetParent(listMonsterLists[0].transform.parent, false);
    gameObject.transform.localScale = new Vector2(1f, 1f);
    gameObject.transform.localPosition = listMonsterLists[0].transform.localPosition;
    result = gameObject.GetComponent<ScrollItemCard>();
    listMonsterLists.Add(result);
    return result;
  }

  private ScrollItemCard GetMWComposeItem() {
    ScrollItemCard result = null;
    for (int i = 0; i < listMWComposeMon.Count; i++) {
      if (!listMWComposeMon[i].gameObject.activeSelf) {
        return listMWComposeMon[i];
      }
    }
    GameObject gameObject = Object.Instantiate(listMWComposeMon[0].gameObject);
    gameObject.transform.SetParent(listMWComposeMon[0].transform.parent, false);
    gameObject.transform.localScale = new Vector2(1f, 1f);
    gameObject.transform.localPosition = listMWComposeMon[0].transform.localPosition;
    result = gameObject.GetComponent<ScrollItemCard>();
    listMWComposeMon.Add(result);
    return result;
  }

  /// <summary>
  /// Pool lookup: returns the first inactive card. If every card is active, it clones card 0 under
  /// the same parent and adds the clone to the pool. The list must hold at least one card. A
  /// returned card counts as free for as long as it stays inactive.
  /// </summary>
  private ScrollItemCard GetListItem() {
    ScrollItemCard result = null;
    for (int i = 0; i < listPlayerCardItem.Count; i++) {
      if (!listPlayerCardItem[i].gameObject.activeSelf) {
        return listPlayerCardItem[i];
      }
    }
    GameObject gameObject = Object.Instantiate(listPlayerCardItem[0].gameObject);
    gameObject.transform.SetParent(listPlayerCardItem[0].transform.parent, false);
    gameObject.transform.localScale = new Vector2(1f, 1f);
    gameObject.transform.localPosition = listPlayerCardItem[0].transform.localPosition;
    result = gameObject.GetComponent<ScrollItemCard>();
    listPlayerCardItem.Add(result);
    return result;
  }

  private ScrollItemActionStore GetStoreItem() {
    ScrollItemActionStore result = null;
    for (int i = 0; i < listStoreCard.Count; i++) {
      if (!listStoreCard[i].gameObject.activeSelf) {
        return listStoreCard[i];
      }
    }
    GameObject gameObject = Object.Instantiate(listStoreCard[0].gameObject);
    RectTransform rectTransform = gameObject.transform as RectTransform;
    rectTransform.SetParent(listStoreCard[0].transform.parent, false);
    rectTransform.localScale = new Vector2(1f, 1f);
    rectTransform.localPosition = listStoreCard[0].transform.localPosition;
    result = gameObject.GetComponent<ScrollItemActionStore>();
    listStoreCard.Add(result);
    return result;
  }

  public void NextDay() {
    // Unclaimed battle rewards must be confirmed before the day advances.
    bBattleRewardEnd = (GC.listBattleReward.Count == 0);
    if (!bBattleRewardEnd) {
      UIMgr.SetYesOrNo("NextDay", BData.GetStrings("UI0115"), false);
    } else {
      UIMgr.PlaySoundOneShot("Sword confirm");
      if (eBattleKind.Equals(TaskKey.eBossBattle)) {
        GC.HealMawangByRate(1f);
        GC.AddInt(ValueKey.eBossBattle, 1);
        GPGSMgr.single.CheckAchievement();
        GC.SetActionTree();
        UIMgr.ChangeScene("2_Defence", 1f, 2f, Color.black);
        SaveData();
      } else {
        NextScene(true);
      }
    }
  }

  private IEnumerator EndBossBattle(float fFadeIn, float fFadeOut) {
    float fTimer = 0f;
    float fRate = 0f;
    Color clTemp = imgTempBossEndBlack.color;
    clTemp.a = 0f;
    while (fFadeIn > 0f) {
      // Unscaled time keeps the fade running while the game's time scale is changed.
      fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeIn);
      fRate = fTimer / fFadeIn;
      clTemp.a = fRate;
      imgTempBossEndBlack.color = clTemp;
      // The timer is clamped to fFadeIn, so the rate ends at exactly 1 and this equality ends the
      // loop. With fFadeIn at 0 or less, the fade is skipped entirely.
      if (fTimer.Equals(fFadeIn)) {
        break;
      }
      yield return null;
    }
    txtTempBossEnd.gameObject.SetActive(true);
    txtTempBossEnd.text = "\"" + BData.GetStrings("UI0097").Replace("[1]", GC.nBossBattle.ToString()) + "\"";
    yield return new WaitForSeconds(1f);
    GC.eDungeonUIType = UIActionType.eActionCardTree;
    UIMgr.ChangeScene("2_Defence", 1f, 0.5f, Color.black);
  }

  public void SkipCardSelect() {
    UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
    UIMgr.SetYesOrNo("SkipRewardSelect", BData.GetStrings("UI0176"), false);
  }

  public void SkipBuild() {
    UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
    UIMgr.SetYesOrNo("SkipBuild", BData.GetStrings("UI0043"), false);
  }

  public void RealSkipBuild() {
    // Drops the head of the pending dungeon-set queue, which must not be empty. The next entry is
    // shown if one remains; otherwise the scene moves on.
    GC.listDungeonSetData.RemoveAt(0);
    if (GC.listDungeonSetData.Count > 0) {
      SettingUI(UIActionType.eDungeonSet, false);
    } else {
      NextScene(true);
    }
  }

  public void BuyStoreItem() {
    ScrollItemActionStore scrollItemActionStore = (ScrollItemActionStore)objSeleItem;
    int nPrice = scrollItemActionStore.nPrice;
    // Modification entries are free here, so the gold check and the deduction after the switch use
    // 0 for them.
    if (scrollItemActionStore.data.eKey == ActionStoreKey.eRoomModi || scrollItemActionStore.data.eKey == ActionStoreKey.eMonModi) {
      nPrice = 0;
    }
    // The gold check comes before any side effect, so a failed purchase changes nothing.
    if (GC.nGold < nPrice) {
      return;
    }
    switch (scrollItemActionStore.data.eKey) {
    case ActionStoreKey.eMonModi:
      SetSelectItem(ItemType.eNone, null, true);
      btnSpecialMonsterModiSelect.interactable = false;
      RefreshMonsterSpecialModiList();
      SettingUI(UIActionType.eMonsterSpeicalModiList, true);
      break;
    case ActionStoreKey.eRoomModi:
      SetSelectItem(ItemType.eNone, null, true);
      btnSpecialModiSelect.interactable = false;
      RefreshRoomSpecialModiList();
      SettingUI(UIActionType.eRoomSpecialModiList, true);
      break;
    case ActionStoreKey.eBuildPack:
      GC.AddInt(ValueKey.eStoreBuyBuild, 1);
      // The purchase counter is incremented before it seeds the draw, so the first purchase seeds
      // with 1, the second with 2, and so on.
      GC.SetRandomSeed(RandomKey.eActionStoreBuildPack, GC.GetInt(ValueKey.eStoreBuyBuild));
      GC.listCardSelector.Add("eRoom,3");
      SettingUI(UIActionType.eCardSelector, true);
      break;
    case ActionStoreKey.eEgg:
      GC.AddInt(ValueKey.eStoreBuyEgg, 1);
      GC.SetRandomSeed(RandomKey.eActionStoreEgg, GC.GetInt(ValueKey.eStoreBuyEgg));
      // The egg selection is inserted at the head of the queue, while a build pack is appended at
      // the tail.
      GC.listCardSelector.Insert(0, "eCulture,3");
      SettingUI(UIActionType.eCardSelector, true);
      GC.SetLog(LogKey.eNoCultureDays, -1);
      break;
    case ActionStoreKey.eMonCompose:
      GC.AddInt(ValueKey.eStoreBuyMonCompose, 1);
      listComposeMon.Clear();
      SettingUI(UIActionType.eMonsterCompose, true);
      InitMonsterComposeList();
      break;
    case ActionStoreKey.eMWCompose:
      GC.AddInt(ValueKey.eStoreBuyMWCompose, 1);
      listComposeMon.Clear();
      SettingUI(UIActionType.eCompareAndList, true);
      InitCompareList(CardCmd.eUnitDetail, GC.current.dataMW, CardCmd.eMWComposeItem, false);
      // [V2] is the required number of picks, 2. Right after the Clear this reads as 0 of 2.
      SetTopDesc(true, BData.GetStrings("UI0155").Replace("[V1]", listComposeMon.Count.ToString()).Replace("[V2]", 2 + string.Empty));
      break;
    }
    UIMgr.PlaySoundOneShot("se_108_gold");
    GC.nGold -= nPrice;
    InitStoreList();
  }

  public void InitUnitSkillChangeUI(PlayerMonsterData data) {
    SetTopDesc(true, BData.GetStrings("UI0270"));
    listSeleCngItem.Clear();
    dataSkillCngMon = data;
    itemSkillCngUnit.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataSkillCngMon, null, false, 0, 0, 0, 0, -1f, 1f);
    textChangeUnitSkillPrice.text = "0";
    goSkillCng.SetActive(false);
    for (int i = 0; i < listSkillCngItem.Count; i++) {
      listSkillCngItem[i].gameObject.SetActive(false);
    }
    List<SkillKey> listStartSkill = new List<SkillKey>();
    listStartSkill.AddRange(BData.GetUnit(data.sID).listStartSkill);
    List<SkillKey> listSkill = new List<SkillKey>();
    listSkill.AddRange(data.listSkill);
    for (int j = 0; j < listSkill.Count; j++) {
      if (listStartSkill.Contains(listSkill[j])) {
        // Starting skills of the unit's base data are flagged true on their item.
        nextSkillChnItem.InitItem(listSkill[j], true);
      } else {
        nextSkillChnItem.InitItem(listSkill[j], false);
      }
    }
  }

  public void SelectChangeSkill(ScrollItemSkill item, bool bRemove = false) {
    if (bRemove) {
      listSeleCngItem.Remove(item);
    } else {
      listSeleCngItem.Add(item);
    }
    // The price depends on how many skills are selected. The confirm button appears only when at
    // least one skill is picked and gold covers the price.
    int changeUnitSkillPrice = GC.GetChangeUnitSkillPrice(listSeleCngItem.Count);
    textChangeUnitSkillPrice.text = ((listSeleCngItem.Count > 0) ? changeUnitSkillPrice.ToString() : "0");
    goSkillCng.SetActive(listSeleCngItem.Count > 0 && GC.nGold >= changeUnitSkillPrice);
  }

  public void OnChangeSkill() {
    if (GC.nGold < GC.GetChangeUnitSkillPrice(listSeleCngItem.Count)) {
      return;
    }
    // Slot indices are captured before any skill is removed. Each new skill is then inserted at
    // the slot the old one held, so skill order is kept.
    List<int> listIndex = new List<int>();
    for (int i = 0; i < listSeleCngItem.Count; i++) {
      listIndex.Add(dataSkillCngMon.listSkill.IndexOf(listSeleCngItem[i].eKey));
    }
    List<SkillKey> listLearnable = new List<SkillKey>();
    listLearnable.AddRange(BData.listLearnableSkill);
    for (int j = 0; j < listSeleCngItem.Count; j++) {
      dataSkillCngMon.listSkill.Remove(listSeleCngItem[j].eKey);
      SkillKey eKey = listLearnable[GC.GetRandom(0, listLearnable.Count)];
      dataSkillCngMon.listSkill.Insert(listIndex[j], eKey);
      listSeleCngItem[j].SetChange(BData.GetSkill(eKey).strName);
    }
    GC.AddInt(ValueKey.eChangeUnitSkill, listSeleCngItem.Count);
    GC.nGold -= GC.GetChangeUnitSkillPrice(0);
    textChangeUnitSkillPrice.text = "0";
    goSkillCng.SetActive(false);
    bUnitSkillChangeEnd = true;
    eNowWork = CardCmd.eMonSkillChange;
    StartCoroutine(ChangeSkillAni());
  }

  private IEnumerator ChangeSkillAni() {
    itemSkillCngUnit.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataSkillCngMon, null, false, 0, 0, 0, 0, -1f, 1f);
    for (int i = 0; i < listSeleCngItem.Count; i++) {
      listSeleCngItem[i].Changing();
      yield return new WaitForSeconds(0.5f);
    }
    yield return new WaitForSeconds(1f);
    InitUnitSkillChangeUI(dataSkillCngMon);
  }

  public void CancelChangeUnitSkill() {
    InitAstrologer();
  }

  public void InitAstrologer() {
    SetSelectItem(ItemType.eUnit, null, true);
    SettingUI(UIActionType.eViewCardList, true);
    InitPlayerCardList(CardCmd.eSpAstrologerMon);
    obj.goPlayerCardListSelect.SetActive(false);
    obj.goPlayerCardListNext.SetActive(true);
    SetTopDesc(true, BData.GetStrings("UI0269"));
  }

  public void selectActionTree(TaskKey eKey, int nIdxX, int nIdxY, int loc) {
    grTopbar.enabled = false;
    selectActionCard.InitActionCard(CardCmd.eActionSelect, BData.GetAction(GC.current.eTaskTree[nIdxX, nIdxY]), nIdxX, nIdxY, -1, 1);
    actionTreeCanvas.SelectActionCard();
    actionTreeCanvas.moveCards(eKey, nIdxX, nIdxY, loc, selectActionCard);
    if (eKey == TaskKey.eDealer) {
      GC.SetLog(LogKey.eNoDealerDays, -1);
    }
  }

  public void SelectActionCard(TaskKey eKey, int nIdxX, int nIdxY) {
    GC.SetTaskTreePoint(nIdxX, nIdxY);
    // The day advances before the chosen card's branch runs, so every branch sees the new day.
    GC.nDay++;
    textDay.text = "D+" + GC.nDay;
    switch (eKey) {
    case TaskKey.eAstrologer:
      bUnitSkillChangeEnd = false;
      eNowWork = CardCmd.eMonSkillChange;
      InitAstrologer();
      break;
    case TaskKey.eGeneralBattle:
    case TaskKey.eSpecialBattle:
    case TaskKey.eBossBattle:
      GC.eBattleType = eKey;
      GC.eDungeonUIType = UIActionType.eBattle;
      StartCoroutine(UIMgr.WaitAndChangeScene(0f, "2_Defence", 1f, 1f, Color.black));
      break;
    case TaskKey.eDungeon:
      GC.listCardSelector.Add("eDungeon,3");
      SettingUI(UIActionType.eCardSelector, true);
      break;
    case TaskKey.eEvent:
      // Roughly a 15% chance that an event becomes a battle, unless eUnknowRelic6 is held.
      if (GC.GetRandom(0, 100) < 15 && !GC.CheckRelic(RelicKey.eUnknowRelic6)) {
        GC.eBattleType = eKey;
        GC.eDungeonUIType = UIActionType.eBattle;
        StartCoroutine(UIMgr.WaitAndChangeScene(0f, "2_Defence", 1f, 1f, Color.black));
      } else {
        WaitAndSettingUI(0f, 1f, 1f, UIActionType.eActionEvent);
        GC.listCardSelector.Clear();
        InitActionEvent(BData.GetRandomEvent());
      }
      break;
    case TaskKey.eTreasure:
      GC.listCardSelector.Add("eRelic,3");
      SettingUI(UIActionType.eCardSelector, true);
      break;
    case TaskKey.eDealer:
      bStoreEnd = false;
      RefreshStoreList();
      InitStoreList();
      WaitAndSettingUI(0f, 1f, 1f, UIActionType.eActionDealer);
      break;
    }
    RefreshTopBar();
    // Entries queued above are cleared here. SettingUI(eCardSelector) must read them before this
    // point.
    GC.listCardSelector.Clear();
  }

  public void WaitAndSettingUIUnder(float fDelay, float fFadeOut, float fWait, float fFadeIn, bool bNextScene, UIActionType eType = UIActionType.eNone) {
    StartCoroutine(SettingUIUnder(fDelay, fFadeOut, fWait, fFadeIn, bNextScene, eType));
  }

  /// <summary>
  /// Order: fade to black, wait, swap the UI or the scene, then fade back in. The top bar stays
  /// disabled until the swap is done.
  /// </summary>
  public IEnumerator SettingUIUnder(float fDelay, float fFadeOut, float fWait, float fFadeIn, bool bNextScene, UIActionType eType) {
    grTopbar.enabled = false;
    if (fDelay > 0f) {
      yield return new WaitForSeconds(fDelay);
    }
    imgTopUnderScreen.gameObject.SetActive(true);
    imgTopUnderScreen.canvasRenderer.SetAlpha(0f);
    imgTopUnderScreen.CrossFadeAlpha(1f, fFadeOut, false);
    if (fWait > 0f) {
      yield return new WaitForSeconds(fWait);
    }
    if (bNextScene) {
      NextScene(false);
    } else {
      SettingUI(eType, true);
    }
    imgTopUnderScreen.canvasRenderer.SetAlpha(1f);
    imgTopUnderScreen.CrossFadeAlpha(0f, fFadeIn, false);
    grTopbar.enabled = true;
    if (fFadeIn > 0f) {
      yield return new WaitForSeconds(fFadeIn);
    }
    imgTopUnderScreen.gameObject.SetActive(false);
  }

  public void WaitAndSettingUI(float fDelay, float fFadeOut, float fFadeIn, UIActionType eType) {
    // The UI switches after fDelay + fFadeOut. For example, delay 0 and fade-out 1 switch after
    // 1s, when the shutter is fully dark.
    StartCoroutine(WaitAndSettingUI(fDelay + fFadeOut, eType, null, true));
    Shutter.single.Fade(string.Empty, fDelay, fFadeIn, fFadeOut);
  }

  public void SetSelectItem(ItemType eType, object objItem, bool bNull = false) {
    if (bNull) {
      eSeleType = ItemType.eNone;
      objSeleItem = null;
    } else {
      eSeleType = eType;
      // Types not listed keep the previous objSeleItem but still change eSeleType.
      switch (eType) {
      case ItemType.eMW:
        objSeleItem = (PlayerMonsterData)objItem;
        break;
      case ItemType.eRoom:
        objSeleItem = (PlayerAreaData)objItem;
        break;
      case ItemType.eUnit:
        objSeleItem = (PlayerMonsterData)objItem;
        break;
      case ItemType.eEgg:
        // Unboxing requires exactly the listed type. A boxed int passed for eEgg, for example,
        // throws InvalidCastException.
        objSeleItem = (short)objItem;
        break;
      case ItemType.eRelic:
        objSeleItem = (RelicKey)objItem;
        break;
      case ItemType.eUID:
        objSeleItem = (long)objItem;
        break;
      case ItemType.eEquipment:
        objSeleItem = (PlayerEquipmentData)objItem;
        break;
      case ItemType.eStoreItem:
        objSeleItem = (ScrollItemActionStore)objItem;
        break;
      }
    }
  }

  public void SettingLeftCard(ItemType eType, object objItem) {
    switch (eType) {
    case ItemType.eRoom:
      itemLeftCard.InitRoomCard(CardCmd.eRoomDetail, (PlayerAreaData)objItem);
      break;
    case ItemType.eUnit:
    case ItemType.ePlayerMonster:
      itemLeftCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, (PlayerMonsterData)objItem);
      break;
    case ItemType.eRelic:
      itemLeftCard.InitRelicCard(CardCmd.eRelicDetail, (RelicKey)objItem);
      break;
    }
  }

  public void InitBattleRewardUI() {
    for (int i = 0; i < listBattleRewardItem.Count; i++) {
      listBattleRewardItem[i].gameObject.SetActive(false);
    }
    bBattleRewardEnd = false;
    int nIdx = 0;
    while (nIdx < GC.listBattleReward.Count) {
      object objIcon = null;
      if (GC.listBattleReward[nIdx].Equals(ItemType.eGold)) {
        objIcon = (int)nBattleGold;
      } else if (GC.listBattleReward[nIdx].Equals(ItemType.eRelicOne)) {
        // The seed is keyed by the slot index, so redrawing the list shows the same relic in the
        // same slot.
        GC.SetRandomSeed(RandomKey.eBattleRewardRelicOne, nIdx);
        objIcon = GC.eRandomRelic;
        if ((RelicKey)objIcon == RelicKey.eNone) {
          // No relic is left to draw, so the slot is dropped and nIdx is not advanced. The next
          // entry moves into this index.
          GC.listBattleReward.RemoveAt(nIdx);
          continue;
        }
      } else if (GC.listBattleReward[nIdx].Equals(ItemType.eRareRelics) && GC.listRandomBossRelic.Count <= 0) {
        // With no boss relics left, the rare-relic slot is replaced by a plain battle reward
        // appended at the end. Remove drops the first eRareRelics, which is the one at nIdx
        // because earlier ones were already replaced.
        GC.listBattleReward.Add(ItemType.eBattleReward);
        GC.listBattleReward.Remove(ItemType.eRareRelics);
        continue;
      }
      GetBattleRewardUIItem().InitBattleReward(CardCmd.eBattleReward, GC.listBattleReward[nIdx], objIcon, nIdx);
      nIdx++;
    }
  }

  public void RefreshStoreList() {
    listStoreRoom.Clear();
    listStoreRelic.Clear();
    listStoreUnit.Clear();
    srStoreScroll.horizontalNormalizedPosition = 0f;
    for (int i = 0; i < 3; i++) {
      RoomData room = BData.GetRoom(GC.eRandomRoom);
      // Redraws until the room is new and has a positive price. At least three such rooms must be
      // drawable, or the loop does not end.
      while (listStoreRoom.Contains(room.eRoomKey) || room.nPrice <= 0) {
        room = BData.GetRoom(GC.eRandomRoom);
      }
      listStoreRoom.Add(room.eRoomKey);
    }
    for (int j = 0; j < 3; j++) {
      UnitData unit = BData.GetUnit(GC.sRandomMonster);
      while (listStoreUnit.Contains(unit.sID) || unit.nPrice <= 0) {
        unit = BData.GetUnit(GC.sRandomMonster);
      }
      listStoreUnit.Add(unit.sID);
    }
    for (int k = 0; k < 2; k++) {
      RelicKey eRandomRelic = GC.eRandomRelic;
      // eNone means no relic can be drawn. It is accepted and skipped, so the store may offer
      // fewer than two relics.
      while (eRandomRelic != RelicKey.eNone && listStoreRelic.Contains(eRandomRelic)) {
        eRandomRelic = GC.eRandomRelic;
      }
      if (eRandomRelic != RelicKey.eNone) {
        listStoreRelic.Add(eRandomRelic);
      }
    }
  }

  public void InitStoreList() {
    itemSpecialModiStore = null;
    for (int i = 0; i < listStoreCard.Count; i++) {
      listStoreCard[i].itemCard.rtTransform.localScale = new Vector2(1f, 1f);
      listStoreCard[i].itemCard.btnCard.interactable = false;
      listStoreCard[i].gameObject.SetActive(false);
    }
    // One store card per configured key. The two modification cards are remembered so they can be
    // updated later.
    List<ActionStoreKey> listKey = new List<ActionStoreKey>(BData.dictActionStore.Keys);
    for (int j = 0; j < listKey.Count; j++) {
      ScrollItemActionStore storeItem = GetStoreItem();
      storeItem.InitStoreItem(listKey[j]);
      if (listKey[j] == ActionStoreKey.eRoomModi) {
        itemSpecialModiStore = storeItem;
      } else if (listKey[j] == ActionStoreKey.eMonModi) {
        itemSpecialMonModiStore = storeItem;
      }
    }
  }

  public void InitStartOptionEvent(List<StartOptionData> _data) {
    for (int i = 0; i < listEventItem.Count; i++) {
      listEventItem[i].gameObject.SetActive(false);
    }
    imgEventImage.sprite = ResourceMgr.GetEventSprite("eMonsterGate");
    bStartOptionEnd = false;
    for (int j = 0; j < _data.Count; j++) {
      // The description is overwritten on each option, so the last option decides the text.
      if (_data[j].eKey.Equals(EventKey.eStartOptionEnd)) {
        txtEventDesc.text = BData.GetStrings("UI0129");
      } else {
        txtEventDesc.text = BData.GetStrings("UI0128");
      }
      GetActionEventItem().InitDist(string.Empty, _data[j].arrCmd, _data[j].arrSubDist, true);
    }
  }

  public void InitActionEvent(EventData _data = null) {
    for (int i = 0; i < listEventItem.Count; i++) {
      listEventItem[i].gameObject.SetActive(false);
    }
    bEventEnd = false;
    if (_data != null) {
      dataActionEvent = _data;
    } else {
      dataActionEvent = BData.GetRandomEvent();
    }
    // Every shown event is recorded in the run's event history.
    GC.current.listEvent.Add(dataActionEvent.eKey);
    txtEventDesc.text = dataActionEvent.strMsg;
    imgEventImage.sprite = dataActionEvent.sprite;
    // "-" marks an unused choice slot.
    if (!dataActionEvent.strDist01.Equals("-")) {
      GetActionEventItem().InitDist(dataActionEvent.strDist01, dataActionEvent.arrCmd01, dataActionEvent.arrSubDist01, false);
    }
    if (!dataActionEvent.strDist02.Equals("-")) {
      GetActionEventItem().InitDist(dataActionEvent.strDist02, dataActionEvent.arrCmd02, dataActionEvent.arrSubDist02, false);
    }
    if (!dataActionEvent.strDist03.Equals("-")) {
      GetActionEventItem().InitDist(dataActionEvent.strDist03, dataActionEvent.arrCmd03, dataActionEvent.arrSubDist03, false);
    }
    // If an event choice queued card selections, the card selector opens right away.
    if (GC.listCardSelector.Count != 0) {
      obj.SettingUI(UIActionType.eCardSelector, true);
    }
  }
}
