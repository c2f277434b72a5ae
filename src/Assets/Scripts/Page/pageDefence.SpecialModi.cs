/*
 * Adds several screens to the defence page. Room special modification and monster fusion work the
 * same way: Init stores the chosen target, resets its material slots and switches the UI. Refresh
 * then marks or lists what can still fill an empty slot, and Start sends the filled slots to GC
 * once the recipe count is met. Tutorial pop-ups page through a list of strings by index. A
 * coroutine slides the power and mana panels, Succession routes leftover rooms and monsters to
 * their setup screens, dungeon-visit buffs are totalled from live monsters' skills, and the
 * auto-attack toggle is kept in step with a stored option.
 */
#region VAR
#pragma warning disable 0618, 0168, 0067, 0414, 0219
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#endregion

public partial class pageDefence : UIMgr
{
    #region SpecialModi
    //----------------------------------------
    // 오브젝트개조
    //----------------------------------------
    public class MonsterDataAddBattleStat : IEquatable<MonsterDataAddBattleStat>, IComparable<MonsterDataAddBattleStat>
    {
        public CALMENO.PlayerMonsterData data;
        public CALMENO.BattleStat battleStat;

        public MonsterDataAddBattleStat(CALMENO.PlayerMonsterData _data)
        {
            data = _data;
            // Passes false to GC.GetBaseStat and keeps the result as a snapshot; sorting by HP,
            // Atk or Def reads this snapshot, not live values.
            battleStat = GC.GetBaseStat(data, false);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            // Anything that is not a MonsterDataAddBattleStat compares unequal instead of
            // throwing.
            MonsterDataAddBattleStat objAsPart = obj as MonsterDataAddBattleStat;
            if (objAsPart == null) return false;
            else return Equals(objAsPart);
        }

        public bool Equals(MonsterDataAddBattleStat other)
        {
            if (other == null) return false;
            return data.uID.Equals(other.data.uID);
        }

        public override int GetHashCode()
        {
            // Hashes the same uID that Equals compares, so the two stay consistent in dictionaries
            // and sets.
            return data.uID.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[MonsterDataAddBattleStat: battleStat={0}]", battleStat);
        }

        /// <summary>
        /// The default comparison sorts by snapshot HP, ascending.
        /// </summary>
        public int CompareTo(MonsterDataAddBattleStat other)
        {
            return CompareTo(other, MonsterSort.eHP);
        }

        /// <summary>
        /// Compares ascending by the chosen key: the three stat keys read the snapshot, while
        /// level, uID and grade read the raw data. A null other returns 1, so this item counts as
        /// greater and nulls come first in an ascending sort.
        /// </summary>
        public int CompareTo(MonsterDataAddBattleStat other, MonsterSort monsterSort)
        {
            if (other == null)
                return 1;
            switch (monsterSort)
            {
                case MonsterSort.eHP:
                    return battleStat.fCalcHP.CompareTo(other.battleStat.fCalcHP);
                case MonsterSort.eAtk:
                    return battleStat.fCalcAtk.CompareTo(other.battleStat.fCalcAtk);
                case MonsterSort.eDef:
                    return battleStat.fCalcDef.CompareTo(other.battleStat.fCalcDef);
                case MonsterSort.eLv:
                    return data.nLevel.CompareTo(other.data.nLevel);
                case MonsterSort.eGet:
                    return data.uID.CompareTo(other.data.uID);
                case MonsterSort.eGrade:
                    return data.byGrade.CompareTo(other.data.byGrade);
                // Any MonsterSort value not listed above, including 0, returns 1 and so never
                // reports equality.
                default: return 1;
            }
        }
    }


    /// <summary>
    /// Slides the two panels in from the sides (bEnable true) or out to them (false). The mana
    /// panel moves along x and the power panel mirrors it at -x. Progress grows by unscaled time
    /// times 0.8, so it runs while timeScale is 0 and takes about 1.25 seconds.
    /// </summary>
    IEnumerator ShowBattlePanel(bool bEnable)
    {
        if (bEnable)
        {
            // On show, both panels are first parked off screen at ±640 and held there for a
            // quarter second before the slide starts.
            rtPowerPanel.anchoredPosition = new Vector2(640f, 40f);
            rtManaPanel.anchoredPosition = new Vector2(-640f, 40f);
            yield return new WaitForSeconds(0.25f);
        }
        else
        {
            rtPowerPanel.anchoredPosition = rtManaPanel.anchoredPosition = new Vector2(0f, 40f);
        }

        // Showing runs x from -640 to 0 and hiding from 0 to -640; example: halfway in time,
        // Exponential.Out already puts x close to 0 when showing.
        float startPos = bEnable ? -640 : 0;
        float changeValue = bEnable ? 640f : -640f;
        float currentTime = 0f;
        const float Speed = 0.8f;
        Vector2 pos = new Vector2(startPos, 40f);
        while (true)
        {
            currentTime += Time.unscaledDeltaTime * Speed;
            pos.x = startPos + changeValue * Easing.Exponential.Out(currentTime);
            rtManaPanel.anchoredPosition = pos;
            // Negating x mirrors the mana panel's position for the power panel, so the two move in
            // opposite directions.
            pos.x = -pos.x;
            rtPowerPanel.anchoredPosition = pos;

            // Progress can pass 1 on the last frame, so the loop ends after that frame and the
            // positions are set exactly below.
            if (currentTime > 1f) break;
            yield return null;
        }

        // Snaps both panels to their final place so the result does not depend on frame timing.
        if (!bEnable)
        {
            rtPowerPanel.anchoredPosition = new Vector2(640f, 40f);
            rtManaPanel.anchoredPosition = new Vector2(-640f, 40f);
        }
        else
            rtPowerPanel.anchoredPosition = rtManaPanel.anchoredPosition = new Vector2(0f, 40f);


        yield break;
    }

    /// <summary>
    /// Plays the click sound and goes back to the battle result screen.
    /// </summary>
    public void BackBattleReward()
    {
        PlaySoundOneShot("Pickup&Clicks114_btClick");
        SettingUI(CALMENO.UIActionType.eBattleResult);
    }
    #endregion


    #region SpecialModi
    /// <summary>
    /// Returns a pooled room list entry. It reuses the first inactive one or clones entry 0 under
    /// the same parent, so the list must hold at least one entry. The pool only grows, and the
    /// returned entry is active with all of its material slots hidden.
    /// </summary>
    public ScrollItemRoomSpecialModi nextSpecialModiListItem
    {
        get
        {
            ScrollItemRoomSpecialModi result = null;
            for (int n = 0; n < listSpecialModiList.Count; n++)
            {
                if (listSpecialModiList[n].gameObject.activeSelf == false)
                {
                    result = listSpecialModiList[n];
                    break;
                }
            }
            if (result == null)
            {
                GameObject go = GameObject.Instantiate(listSpecialModiList[0].gameObject);
                RectTransform rt = go.transform as RectTransform;
                // Passing false keeps the clone's local layout, and the position and scale are
                // then reset so it lines up with the others.
                rt.SetParent(listSpecialModiList[0].transform.parent, false);
                rt.localPosition = Vector3.zero;
                rt.localScale = Vector3.one;
                result = go.GetComponent<ScrollItemRoomSpecialModi>();
                listSpecialModiList.Add(result);
            }

            for (int n = 0; n < result.listMaterialItem.Count; ++n)
            {
                result.listMaterialItem[n].gameObject.SetActive(false);
            }
            result.gameObject.SetActive(true);
            return result;
        }
    }

    /// <summary>
    /// Same pooling as the room list, for monster fusion entries; it needs at least one entry
    /// already in listSpecialMonsterModiList.
    /// </summary>
    public ScrollItemMonsterSpecialModi nextSpecialMonsterModiListItem
    {
        get
        {
            ScrollItemMonsterSpecialModi result = null;
            for (int n = 0; n < listSpecialMonsterModiList.Count; n++)
            {
                if (listSpecialMonsterModiList[n].gameObject.activeSelf == false)
                {
                    result = listSpecialMonsterModiList[n];
                    break;
                }
            }
            if (result == null)
            {
                GameObject go = GameObject.Instantiate(listSpecialMonsterModiList[0].gameObject);
                RectTransform rt = go.transform as RectTransform;
                rt.SetParent(listSpecialMonsterModiList[0].transform.parent, false);
                rt.localPosition = Vector3.zero;
                rt.localScale = Vector3.one;
                result = go.GetComponent<ScrollItemMonsterSpecialModi>();
                listSpecialMonsterModiList.Add(result);
            }

            for (int n = 0; n < result.listMaterialItem.Count; ++n)
            {
                result.listMaterialItem[n].gameObject.SetActive(false);
            }
            result.gameObject.SetActive(true);
            return result;
        }
    }

    /// <summary>
    /// Opens the room special modification screen for the area in objSeleItem, which must be a
    /// PlayerAreaData; nothing happens when nothing is selected.
    /// </summary>
    public void InitSpecialModiRoomMake()
    {
        if (objSeleItem == null)
            return;

        txtSpecialModiStart.text = BData.GetStrings("UI0190");
        textSpecialModiBack.text = BData.GetStrings("UI0203");

        CALMENO.PlayerAreaData areaData = (CALMENO.PlayerAreaData)objSeleItem;
        // eSpecialModiMain is kept so StartSpecialModi can later read the same room's recipe.
        eSpecialModiMain = areaData.eRoomID;
        CALMENO.RoomData room = BData.GetRoom(eSpecialModiMain);

        // Slots are hidden before InitItem; the empty dictionary means no material is chosen yet.
        for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; ++i)
        {
            itemSpecialModi.listMaterialItem[i].gameObject.SetActive(false);
        }
        itemSpecialModi.InitItem(room, new Dictionary<CALMENO.RoomKey, List<long>>(), rtTopBoard);

        SettingUI(CALMENO.UIActionType.eRoomSpecialModi);
        // Clears every area's build check mark; RefreshSpecialModiMaterial then turns on only the
        // valid candidates.
        List<Area> listArea = new List<Area>(dictArea.Values);
        for (int n = 0; n < listArea.Count; n++)
        {
            listArea[n].goBuildChk.SetActive(false);
        }
        RefreshSpecialModiMaterial();
    }

    /// <summary>
    /// Marks every placed room that could fill a still-empty material slot. Rooms are grouped by
    /// room key, areas already chosen in any slot are left out, and all other marks are cleared
    /// first. Example: two slots need key A, one already holds area 7, and rooms of key A sit on
    /// areas 7 and 9: only area 9 is marked.
    /// </summary>
    public void RefreshSpecialModiMaterial()
    {
        List<Room> listRoom = new List<Room>(dictRoom.Values);
        Dictionary<CALMENO.RoomKey, List<Room>> dictRoomList = new Dictionary<CALMENO.RoomKey, List<Room>>();
        for (int n = 0; n < listRoom.Count; ++n)
        {
            listRoom[n].scArea.goBuildChk.SetActive(false);
            List<Room> list;
            if (dictRoomList.ContainsKey(listRoom[n].eRoom))
            {
                list = dictRoomList[listRoom[n].eRoom];
            }
            else
            {
                list = new List<Room>();
                dictRoomList.Add(listRoom[n].eRoom, list);
            }
            list.Add(listRoom[n]);
            dictRoomList[listRoom[n].eRoom] = list;
        }

        // A uSelectID of 0 means the slot is empty; the stored IDs are area UIDs, compared below
        // with scArea.uAreaUID.
        List<long> listSelect = new List<long>();
        for (int n = 0; n < itemSpecialModi.listMaterialItem.Count; ++n)
        {
            if (itemSpecialModi.listMaterialItem[n].uSelectID == 0)
                continue;
            listSelect.Add(itemSpecialModi.listMaterialItem[n].uSelectID);
        }

        for (int n = 0; n < itemSpecialModi.listMaterialItem.Count; ++n)
        {
            // Filled slots offer no candidates, so only empty slots decide which areas are marked.
            if (itemSpecialModi.listMaterialItem[n].uSelectID > 0)
                continue;
            CALMENO.RoomKey roomKey = itemSpecialModi.listMaterialItem[n].eRoomKey;
            if (dictRoomList.ContainsKey(roomKey) == false)
                continue;
            List<Room> roomList = dictRoomList[roomKey];
            for (int i = 0; i < roomList.Count; ++i)
            {
                if (listSelect.Contains(roomList[i].scArea.uAreaUID) == false)
                {
                    roomList[i].scArea.goBuildChk.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Puts area uID into the first empty slot whose room key matches that room's key, then redraws
    /// the marks. uID must be a key of dictRoom. If no empty slot matches, nothing is filled, but
    /// the marks are still redrawn.
    /// </summary>
    public void SelectSpecialModiMaterial(long uID)
    {
        Debug.Log(uID);
        for (int n = 0; n < itemSpecialModi.listMaterialItem.Count; ++n)
        {
            if (itemSpecialModi.listMaterialItem[n].uSelectID == 0 && itemSpecialModi.listMaterialItem[n].eRoomKey == dictRoom[uID].eRoom)
            {
                itemSpecialModi.listMaterialItem[n].uSelectID = uID;
                break;
            }
        }

        RefreshSpecialModiMaterial();
    }

    /// <summary>
    /// Sends the chosen areas to GC only when at least as many slots are filled as the room's
    /// recipe lists.
    /// </summary>
    public void StartSpecialModi()
    {
        Debug.Log("특수개조 시작");

        List<CALMENO.RoomKey> canMakeList = new List<CALMENO.RoomKey>();
        canMakeList.AddRange(BData.GetRoom(eSpecialModiMain).listRecipe);

        List<long> makeList = new List<long>();
        // Collects filled slots from the front and stops at the first empty one. Example: recipe
        // of 3 and slots [12, 0, 15] give makeList [12], so 3 > 1 shows message UI0189 and nothing
        // is made.
        for (int n = 0; n < itemSpecialModi.listMaterialItem.Count; ++n)
        {
            if (itemSpecialModi.listMaterialItem[n].uSelectID == 0)
            {
                break;
            }
            makeList.Add(itemSpecialModi.listMaterialItem[n].uSelectID);
        }

        if (canMakeList.Count > makeList.Count)
        {
            SetMsg(BData.GetStrings("UI0189"));
            return;
        }

        GC.MakeSpecialModiRoom(eSpecialModiMain, makeList);
    }

    //----------------------------------------
    // 튜토리얼
    //----------------------------------------
    public void ClickTutorialButton()
    {
        ShowTutorial(nowTutorialKind);
    }

    /// <summary>
    /// Fills tutorialTextList with the pages for one tutorial kind and shows page 0. Next is shown
    /// only for the kinds with more than one page, and Back always starts hidden. A kind not listed
    /// in the switch leaves the list empty and keeps the previous title and text.
    /// </summary>
    public void ShowTutorial(CALMENO.TutorialKinds tutorialKind)
    {
        goTutorialButton.SetActive(true);
        goTutorial.SetActive(true);

        goTutoBackButton.SetActive(false);
        goTutoNextButton.SetActive(false);
        tutorialTextList.Clear();

        switch (tutorialKind)
        {
            //전투 튜토리얼(최초 진입시)
            case CALMENO.TutorialKinds.eActionCard:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(true);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0225");
                tutorialTextList.Add(BData.GetStrings("UI0226"));
                tutorialTextList.Add(BData.GetStrings("UI0227"));
                tutorialTextList.Add(BData.GetStrings("UI0228"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eDungeon:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0231");
                tutorialTextList.Add(BData.GetStrings("UI0232"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eBattleReward:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(true);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0240");
                tutorialTextList.Add(BData.GetStrings("UI0241"));
                tutorialTextList.Add(BData.GetStrings("UI0242"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eMonsterSet:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0243");
                tutorialTextList.Add(BData.GetStrings("UI0244"));
                TextTutorial.text = tutorialTextList[0];
                break;
            //전투배치 튜토리얼
            case CALMENO.TutorialKinds.eBattle:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0245");
                tutorialTextList.Add(BData.GetStrings("UI0246"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eDungeonSet:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0247");
                tutorialTextList.Add(BData.GetStrings("UI0248"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eRoomSpecialModiList:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0249");
                tutorialTextList.Add(BData.GetStrings("UI0250"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eRoomSpecialModi:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0249");
                tutorialTextList.Add(BData.GetStrings("UI0251"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eMonsterSpeicalModiList:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0252");
                tutorialTextList.Add(BData.GetStrings("UI0253"));
                TextTutorial.text = tutorialTextList[0];
                break;
            case CALMENO.TutorialKinds.eMonsterSpeicalModi:
                tutorialTextListPos = 0;
                goTutoNextButton.SetActive(false);
                goTutoBackButton.SetActive(false);
                textTitle.text = BData.GetStrings("UI0252");
                tutorialTextList.Add(BData.GetStrings("UI0254"));
                TextTutorial.text = tutorialTextList[0];
                break;
        }
    }

    /// <summary>
    /// Hides only the pop-up; the tutorial button and the page list stay as they are.
    /// </summary>
    public void CloseTutorial()
    {
        goTutorial.SetActive(false);
    }

    /// <summary>
    /// Moves one page forward and closes the pop-up once it goes past the last page. Example with 3
    /// pages: from 0, Next goes to 1 and shows Back; Next goes to 2 and hides Next, since 2 equals
    /// Count - 1.
    /// </summary>
    public void OnClickTutorialNextButton()
    {
        tutorialTextListPos += 1;
        Debug.Log("tutorialTextListPos:" + tutorialTextListPos);
        if (tutorialTextListPos >= tutorialTextList.Count)
        {
            CloseTutorial();
            return;
        }
        TextTutorial.text = tutorialTextList[tutorialTextListPos];
        if (tutorialTextListPos > 0)
        {
            goTutoBackButton.SetActive(true);
        }
        if (tutorialTextListPos == tutorialTextList.Count - 1)
        {
            goTutoNextButton.SetActive(false);
        }
    }

    /// <summary>
    /// Moves one page back and closes the pop-up below page 0. Next is shown again because a later
    /// page now exists, and Back is hidden on page 0.
    /// </summary>
    public void OnClickTutorialBackButton()
    {
        tutorialTextListPos -= 1;
        Debug.Log("tutorialTextListPos:" + tutorialTextListPos);
        if (tutorialTextListPos < 0)
        {
            CloseTutorial();
            return;
        }
        TextTutorial.text = tutorialTextList[tutorialTextListPos];

        goTutoNextButton.SetActive(true);
        if (tutorialTextListPos == 0)
        {
            goTutoBackButton.SetActive(false);
        }
    }

    //----------------------------------------
    // 몬스터합성
    //----------------------------------------
    public void InitSpecialModiMonsterMake()
    {
        if (objSeleItem == null)
            return;

        txtSpecialMonsterModiStart.text = BData.GetStrings("UI0223");
        textSpecialMonsterModiBack.text = BData.GetStrings("UI0203");


        CALMENO.PlayerMonsterData monsterData = (CALMENO.PlayerMonsterData)objSeleItem;
        sSpecialMonsterModiMain = monsterData.sID;

        if (GC.CheckSpecialModiMonster(sSpecialMonsterModiMain))
        {
            SetMsg(BData.GetStrings("UI0286"));
            return;
        }

        for (int i = 0; i < itemSpecialMonsterModi.listMaterialItem.Count; ++i)
        {
            itemSpecialMonsterModi.listMaterialItem[i].gameObject.SetActive(false);
        }
        // The empty dictionary starts the fusion entry with no materials chosen; the slots are
        // hidden first, as in the room version.
        itemSpecialMonsterModi.InitItem(BData.GetUnit(sSpecialMonsterModiMain), new Dictionary<short, List<long>>());

        SettingUI(CALMENO.UIActionType.eMonsterSpeicalModi);
        RefreshSpecialMonsterModiMaterial();
    }

    /// <summary>
    /// Offers owned monsters as fusion material. The pooled cards are hidden first, and only
    /// monsters whose species is in the target's recipe and not already chosen are passed on. The
    /// chosen list holds species IDs (sUnitID), so once one monster of a species fills a slot,
    /// every monster of that species is left out.
    /// </summary>
    public void RefreshSpecialMonsterModiMaterial()
    {
        for (int n = 0; n < listSpecialMonsterModiMaterial.Count; ++n)
        {
            listSpecialMonsterModiMaterial[n].gameObject.SetActive(false);
        }

        CALMENO.UnitData monsterData = BData.GetUnit(sSpecialMonsterModiMain);
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>(GC.current.dictMonster.Values);

        List<short> listSelect = new List<short>();
        for (int n = 0; n < itemSpecialMonsterModi.listMaterialItem.Count; ++n)
        {
            // A uSelectID of 0 or below means the slot is still empty, so it adds nothing to the
            // chosen species.
            if (itemSpecialMonsterModi.listMaterialItem[n].uSelectID <= 0)
                continue;
            listSelect.Add(itemSpecialMonsterModi.listMaterialItem[n].sUnitID);
        }

        for (int n = 0; n < list.Count; ++n)
        {
            if (monsterData.listRecipe.Contains(list[n].sID) == false)
                continue;
            if (listSelect.Contains(list[n].sID))
                continue;

            itemSpecialMonsterModiMaterial.InitUnitCard(CALMENO.CardCmd.eMonModiMaterial, list[n]);
        }
    }

    /// <summary>
    /// Like StartSpecialModi, but for monsters: it counts leading filled slots up to the first
    /// empty one and needs at least the recipe's count. Otherwise it shows UI0189 and returns
    /// before calling GC.
    /// </summary>
    public void StartSpecialMonsterModi()
    {
        Debug.Log("몬스터 융합 시작");
        List<short> canMakeList = new List<short>();
        canMakeList.AddRange(BData.GetUnit(sSpecialMonsterModiMain).listRecipe);

        List<long> makeList = new List<long>();
        for (int n = 0; n < itemSpecialMonsterModi.listMaterialItem.Count; ++n)
        {
            if (itemSpecialMonsterModi.listMaterialItem[n].uSelectID == 0)
            {
                break;
            }
            makeList.Add(itemSpecialMonsterModi.listMaterialItem[n].uSelectID);
        }

        if (canMakeList.Count > makeList.Count)
        {
            SetMsg(BData.GetStrings("UI0189"));
            return;
        }

        GC.MakeSpecialModiMonster(sSpecialMonsterModiMain, makeList);
    }
    #endregion

    #region TA
    //----------------------------------------
    // 계승
    //----------------------------------------
    public void Succession()
    {
        if (GC.current.listSuccRoom.Count > 0)
        {
            GC.listDungeonSetData.AddRange(GC.current.listSuccRoom);

            SettingUI(CALMENO.UIActionType.eDungeonSet);

            if (GC.current.listSuccMonster.Count > 0)
                GC.bDungeonSetToMonSet = true;
        }
        else if (GC.current.listSuccMonster.Count > 0)
        {
            SettingUI(CALMENO.UIActionType.eMonsterSet);
        }
    }
    #endregion

    #region VisitBuff

    /// <summary>
    /// Sort keys for MonsterDataAddBattleStat.CompareTo; they start at 1, so 0 is not a member and
    /// falls into that method's default branch.
    /// </summary>
    public enum MonsterSort
    {
        eHP = 1,
        eAtk,
        eDef,
        eLv,
        eGet,
        eGrade,
    }

    /// <summary>
    /// Rebuilds dictDungeonVisitBuff from scratch as a sum over every living monster's
    /// eDungeonVisit skills. Example: two live monsters whose skills each give key X a value of 5
    /// end with X = 10, while a dead one adds nothing.
    /// </summary>
    public void RefreshDungeonVisitBuff()
    {
        dictDungeonVisitBuff.Clear();
        List<Unit> list = listAllMonster;
        CALMENO.SkillData skill;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isDead)
            {
                continue;
            }
            for (int j = 0; j < list[i].listSkill.Count; j++)
            {
                skill = BData.GetSkill(list[i].listSkill[j]);
                if (skill.eType != CALMENO.SkillType.eDungeonVisit)
                {
                    continue;
                }
                // arrBuffKey and arrBuffValue are read in parallel by index, so arrBuffValue needs
                // at least as many entries as arrBuffKey.
                for (int n = 0; n < skill.arrBuffKey.Length; n++)
                {
                    AddDungeonVisitBuff(skill.arrBuffKey[n], skill.arrBuffValue[n]);
                }
                // The eRedWyvern skill also adds eBurn equal to that monster's level, on top of
                // its listed buffs.
                if (skill.eID == CALMENO.SkillKey.eRedWyvern)
                {
                    AddDungeonVisitBuff(CALMENO.BuffKey.eBurn, list[i].nLevel);
                }
            }
        }
    }

    /// <summary>
    /// Adds nValue to the running total for eID, starting it at 0 the first time; repeats add up,
    /// and negative values lower the total.
    /// </summary>
    public void AddDungeonVisitBuff(CALMENO.BuffKey eID, int nValue)
    {
        if (!dictDungeonVisitBuff.ContainsKey(eID))
        {
            dictDungeonVisitBuff.Add(eID, 0);
        }
        dictDungeonVisitBuff[eID] += nValue;
    }
    #endregion

    #region AutoPower

    /// <summary>
    /// Shows the auto-attack control only when the eAutoPower rebirth store item is bought, then
    /// redraws it from GC.option.isAutoMWAtk. Off means black with the knob at x -40, and on means
    /// purple with the knob at 0.
    /// </summary>
    private void toggleAutoAtkStateChange()
    {
        bool bUnlock = GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eAutoPower);

        goAutoAtkElt.SetActive(bUnlock);
        if (bUnlock == false) return;

        // Copies the option into bMWAutoAtk so the page's flag matches the stored setting after
        // each redraw.
        bMWAutoAtk = GC.option.isAutoMWAtk;
        if (GC.option.isAutoMWAtk == false)
        {
            imgToggleAutoAtk.color = new Color(0, 0, 0);
            trToggleAutoAtk.localPosition = new Vector3(-40, 0, 0);
        }
        else
        {
            imgToggleAutoAtk.color = new Color(0.38666666f, 0.25333333f, 0.72888887f);
            trToggleAutoAtk.localPosition = new Vector3(0, 0, 0);
        }
        // Off passes eNone. On passes GC.eLastPower when it is set, and otherwise the power
        // currently selected on obj.
        RefreshPowerAuto(GC.option.isAutoMWAtk == false ? CALMENO.PowerKey.eNone : (GC.eLastPower != CALMENO.PowerKey.eNone ? GC.eLastPower :
            // 이전 찬스가 없으면 현재 찬스를 쓴다
            obj.eSelectedPower));
    }

    /// <summary>
    /// Flips the stored option first, so the redraw below reads the new value.
    /// </summary>
    public void toggledAutoAtk()
    {
        // 토글기능
        GC.option.isAutoMWAtk = !GC.option.isAutoMWAtk;

        toggleAutoAtkStateChange();
    }
    #endregion

}
