/*
 * Renders one card widget for a room, unit, relic, egg, equipment piece, level-up choice, battle
 * reward or fixed command, and reacts to clicks on it. Each Init method first calls ResetCard,
 * which hides most optional elements and restores size and scale. It then stores the CardCmd and
 * the item data in fields and fills texts and sprites, often through the Refresh helpers. OnClick
 * later reads eCardCmd and those stored fields to show a tooltip, fill the compose slots, or call
 * selection methods on pageDefence.obj, toggling isClick to drive the ClickAni scale animation.
 * The Show methods place the card in a centred row and start coroutines that animate compose,
 * upgrade, change, acquire and disappear effects before deactivating the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// One reusable card: the same instance is refilled by whichever Init method runs last, so fields
/// from an earlier fill can persist unless that Init overwrites them.
/// </summary>
public class ScrollItemCard : MonoBehaviour
{
    [HideInInspector]
    public ObscuredInt nPrice = 0;
    /// <summary>
    /// Base scale written by ResetCard from fResize. ClickAni scales relative to it, so a card
    /// reset with fResize 0.8 grows to 0.88 when clicked and shrinks back to 0.8.
    /// </summary>
    private Vector2 vDefSize = Vector2.zero;
    /// <summary>
    /// OnClick's eAction branch declares a local with this same name and passes that local on, so
    /// this field is not written there.
    /// </summary>
    public int actionCardLoc = 1;
    /// <summary>
    /// Tooltip key handed to GC.SetTooltip; an empty string means no tooltip is shown. Init methods
    /// append comma-terminated entries, and ResetCard empties it first so entries from an earlier
    /// fill do not pile up.
    /// </summary>
    public string strTooltip = string.Empty;
    /// <summary>
    /// Backing value for isClick; ResetCard clears it directly so that no animation starts.
    /// </summary>
    bool bClickFlag = false;
    /// <summary>
    /// Handle of the running ClickAni coroutine, kept so the isClick setter and ResetCard can stop
    /// it before anything else changes the scale.
    /// </summary>
    Coroutine cr;
    /// <summary>
    /// Speed multiplier for ClickAni: at 10 the animation finishes in about 0.1 s of unscaled time.
    /// </summary>
    private float fTimeClickAni = 10;
    public Button btnCard;
    public RectTransform rtTransform;
    public Image imgCardFrame;
    public RectTransform rtThumb;
    /// <summary>
    /// Shown by RefreshMonDesc only for a non-mawang unit with a positive uBattleArea, and only
    /// when the caller allows the batch icon.
    /// </summary>
    public Image imgMonBatchState;
    public Image imgDescBg;

    public Text txtName;
    public Text txtDesc;
    public Text textType;
    public Text textMonDescL;
    public Text textMonDescR;

    // Room
    public RectTransform rtRoomBG;
    public Image imgRoom;

    // Egg
    public RectTransform rtEggBG;
    public Image imgEgg;

    // Unit
    public Image imgMon;
    public Image imgRelic;
    public Image imgEquipment;
    public Image imgMonEquipment;
    public Image imgCompose;
    public Image imgBuildDeck;

    public Image imgRoomModi;   //영토수정
    public Image imgMonModi;    //유닛수정

    public Image imgBattleReward;
    public Image imgMonCompose;
    public Image imgRebirthStoreIcon;
    /// <summary>
    /// Grade stars indexed from 0. A grade g lights stars 0 through g, so grade 2 shows three
    /// stars. Some loops check the list count and some index it directly, which requires at least g
    /// + 1 entries.
    /// </summary>
    public List<Image> listGradeStar;
    /// <summary>
    /// Role chosen by the most recent Init call. OnClick, OnUnClick and RefreshMonDesc branch on
    /// it, and ResetCard does not clear it.
    /// </summary>
    public CardCmd eCardCmd;

    /// <summary>
    /// Reward type and value stored by InitBattleReward and consumed by SelectBattleReward. The
    /// value is a boxed int for gold and a boxed RelicKey for a single relic.
    /// </summary>
    CALMENO.ItemType eBattleRewardType;
    object objBattleRewardVal;
    /// <summary>
    /// Factor passed to GC.SetRandomSeed when a rare relic or battle reward is chosen.
    /// </summary>
    int nSeedFac;
    PlayerEquipmentData dataPlayerEquipment;
    LevelUpKey eLevelUpKey;
    /// <summary>
    /// Read by the eStore branch of OnClick to choose the SetSelectItem type and the item passed
    /// along.
    /// </summary>
    CALMENO.ItemType eStoreItemType;
    object objStoreItem;
    public PlayerAreaData dataPlayerArea;
    /// <summary>
    /// Cached copy of the unit last drawn by RefreshMonDesc. These fields outlive each call, so a
    /// later call with dataPlayerMonster null draws the previously cached unit.
    /// </summary>
    long uUnitID;
    short sUnitID;
    int nUnitLv;
    bool bUnitUpgrade;
    List<SkillKey> listUnitSkill;
    List<PlayerEquipmentData> listUnitEquipment;

    public PlayerMonsterData dataPlayerMonster;
    /// <summary>
    /// Unit shown after a change; StartChange swaps the face to it partway through the spin.
    /// </summary>
    PlayerMonsterData dataPlayerMonsterAfter;
    byte byUnitGrade;

    public RelicKey eRelicKey;
    short sEggID;
    /// <summary>
    /// Action key and grid indices passed to selectActionTree when an eAction card is clicked.
    /// </summary>
    ActionData dataAction;
    int nActionCardIdxX;
    int nActionCardIdxY;
    /// <summary>
    /// Single image used in place of the star row when a unit's grade is 5.
    /// </summary>
    public Image sixGradeStar;
    public Image mwLabel;

    /// <summary>
    /// Selection state that drives the click scale animation. The setter stops any running ClickAni
    /// and starts a new one only when the value changes, then stores it. Assigning the current
    /// value therefore halts the animation wherever it is.
    /// </summary>
    public bool isClick
    {
        get
        {
            return bClickFlag;
        }
        set
        {
            if (cr != null) StopCoroutine(cr);
            if (value != bClickFlag)
            {
                // The coroutine starts before bClickFlag is stored; ClickAni receives the new
                // value as its argument and does not read the field.
                cr = StartCoroutine(ClickAni(value));
            }
            bClickFlag = value;
        }
    }
    /// <summary>
    /// Puts the card back into a neutral layout before every Init. It shows name, description and
    /// type, hides the kind-specific images and stars, clears the tooltip and click state, and sets
    /// the size to 294 by 420. fResize becomes the uniform scale.
    /// </summary>
    public void ResetCard(float fResize = 1)
    {
        // Written directly rather than through isClick, so no shrink animation starts; the running
        // coroutine is stopped separately further down.
        bClickFlag = false;
        strTooltip = string.Empty;
        txtName.gameObject.SetActive(true);
        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);
        textType.gameObject.SetActive(true);
        rtRoomBG.gameObject.SetActive(false);
        rtEggBG.gameObject.SetActive(false);
        imgMon.gameObject.SetActive(false);
        imgRelic.gameObject.SetActive(false);
        textMonDescR.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(false);
        imgEquipment.gameObject.SetActive(false);
        imgMonEquipment.gameObject.SetActive(false);
        imgCompose.gameObject.SetActive(false);
        imgMonModi.gameObject.SetActive(false);
        imgRoomModi.gameObject.SetActive(false);
        imgMonBatchState.gameObject.SetActive(false);
        imgBattleReward.gameObject.SetActive(false);
        // These optional references are null-checked, so a card without them still resets without
        // throwing.
        if (imgMonCompose != null)
        {
            imgMonCompose.gameObject.SetActive(false);
        }
        if (imgRebirthStoreIcon != null)
        {
            imgRebirthStoreIcon.gameObject.SetActive(false);
        }
        
        // Undoes the component disable that the unit and compose-slot layouts apply to the
        // description text.
        txtDesc.enabled = true;
        txtName.color = Color.white;
        sixGradeStar.gameObject.SetActive(false);
        for (int i=0; i<listGradeStar.Count; i++)
        {
            listGradeStar[i].gameObject.SetActive(false);
        }
        if (mwLabel != null)
        {
            mwLabel.gameObject.SetActive(false);
        }
        // Fixed card size, applied before the scale so every fill starts from the same rect.
        rtTransform.sizeDelta = new Vector2(294, 420);
        if (cr != null) StopCoroutine(cr);


        // Card, thumbnail and vDefSize all take the same scale. Later ClickAni scaling multiplies
        // from this value, so the two must stay in step.
        rtThumb.localScale = rtTransform.localScale = vDefSize = new Vector2(fResize, fResize);
    }
    /// <summary>
    /// Empty compose slot: no unit is bound, the three stat labels appear on the left and "???"
    /// appears for each value on the right.
    /// </summary>
    public void InitMonComposeCard(CardCmd _eCardCmd)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = BData.GetStrings("UI0263");
        textType.text = BData.GetStrings("UI0012");
        // No unit is bound to this card, so any reader of dataPlayerMonster on it sees null.
        dataPlayerMonster = null;

        imgMonCompose.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        rtRoomBG.gameObject.SetActive(false);
        // Disables only the Text component and keeps its GameObject active; ResetCard re-enables
        // it on the next fill.
        if (txtDesc.enabled)
            txtDesc.enabled = false;
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
        textMonDescR.text = "???" + "\n" + "???" + "\n" + "???";
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The egg id is stored because the eEgg click branches pass it to SetSelectItem.
    /// </summary>
    public void InitEggCard(CardCmd _eCardCmd, short _sID)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        sEggID = _sID;
        RefreshEgg(_sID);
        gameObject.SetActive(true);
    }

    public void InitRelicCard(CardCmd _eCardCmd, RelicKey _eRelicKey)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        eRelicKey = _eRelicKey;
        // The tooltip key is "RelicKey" followed by the enum name.
        strTooltip = "RelicKey" + eRelicKey.ToString();
        RefreshRelic(_eRelicKey);
        gameObject.SetActive(true);

    }
    /// <summary>
    /// Binds a player unit. pAfterActionData is kept for StartChange. bCompare with the nGrow
    /// values appends growth deltas, and fFixExp replaces the experience ratio while comparing.
    /// fResize sets the scale through ResetCard.
    /// </summary>
    public void InitUnitCard(CardCmd _eCardCmd, PlayerMonsterData pData, PlayerMonsterData pAfterActionData = null, bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1, float fResize = 1)
    {
        ResetCard(fResize);
        eCardCmd = _eCardCmd;
        dataPlayerMonster = pData;
        dataPlayerMonsterAfter = pAfterActionData;
        // Appends one entry per skill; ResetCard has already emptied the key, so two skills give
        // "SkillKey" plus the first, a comma, "SkillKey" plus the second, and a trailing comma.
        for (int i = 0; i < pData.listSkill.Count; i++)
            strTooltip += "SkillKey" + pData.listSkill[i] + ",";
        List<PlayerEquipmentData> listTempEquipment = null;
        // Only for eMonEquipmentSet, the candidate in GC.dataTempEquipment is wrapped in a
        // one-item list so RefreshMonDesc shows stat gaps against the unit's current first
        // equipment.
        if (_eCardCmd == CardCmd.eMonEquipmentSet)
        {
            listTempEquipment = new List<PlayerEquipmentData> {
                GC.dataTempEquipment
            };
        }
        // bUpg is false here, so the upgraded name appears only when the unit's own bUpgrade is
        // set. The batch icon is suppressed for the two rebirth-store commands.
        RefreshMonDesc(false, listTempEquipment, bCompare, nGrowLv, nGrowHP, nGrowAtk, nGrowDef, fFixExp, (eCardCmd != CardCmd.eRebirthStoreUnlock && eCardCmd != CardCmd.eRebirthStoreDetail));
        gameObject.SetActive(true);
    }

    public void InitRoomCard(CardCmd _eCardCmd, PlayerAreaData pData, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0, float fResize = 1)
    {
        ResetCard(fResize);
        // Empty slots (eNone) and eDarkRoad hide the card and return before eCardCmd and
        // dataPlayerArea are set, so those fields keep their values from the previous fill.
        if (pData.eRoomID.Equals(RoomKey.eNone))    // 룸 비어
        {
            gameObject.SetActive(false);
            return;
        }
        else if (pData.eRoomID.Equals(RoomKey.eDarkRoad))
        {
            gameObject.SetActive(false);
            return;
        }
        eCardCmd = _eCardCmd;
        dataPlayerArea = pData;
        // Passes the area's stored upgrade flag; the eRoomUpgradeItem click later redraws with
        // true to preview the upgrade.
        RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, bCompare, nGrowLv, fFixExp);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Level-up choice card: name and description come from the same level-up entry, looked up once
    /// for each text.
    /// </summary>
    public void InitLevelUpKey(CardCmd _eCardCmd, LevelUpKey eKey)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        eLevelUpKey = eKey;
        txtName.text = BData.GetLevelUp(eKey).strName;
        txtName.color = Color.white;
        textType.text = BData.GetStrings("UI0132");
        txtDesc.text = BData.GetLevelUp(eKey).strDesc;
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Equipment card: the left column holds the three stat labels plus one skill label per skill,
    /// and the right column holds the matching values and skill names. Each skill is also added to
    /// the tooltip key.
    /// </summary>
    public void InitEquipmentCard(CardCmd _eCardCmd, PlayerEquipmentData _dataEquipment)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        dataPlayerEquipment = _dataEquipment;
        // Static data looked up by the player equipment's sID; stats and sprite come from it,
        // while skills come from the player copy.
        EquipmentData data = BData.GetEquipment(_dataEquipment.sID);
        txtName.text = data.strName;
        txtDesc.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
        // Adds a newline before the first skill label and between labels but none after the last.
        // The right column repeats this pattern, so both columns keep the same line count.
        for (int i = 0; i < dataPlayerEquipment.listSkill.Count; i++)
        {
            if (i == 0)
                textMonDescL.text += "\n";
            textMonDescL.text += BData.GetStrings("UI0001");
            if (i != dataPlayerEquipment.listSkill.Count - 1)
                textMonDescL.text += "\n";

            strTooltip += "SkillKey" + dataPlayerEquipment.listSkill[i].ToString() + ",";
        }
        // Stats are formatted with N0, so 1500 prints with a group separator, such as 1,500 under
        // an English culture.
        textMonDescR.text = data.nHP.ToString("N0") + "\n" + data.nAttack.ToString("N0") + "\n" + data.nDefence.ToString("N0");
        for (int i = 0; i < dataPlayerEquipment.listSkill.Count; i++)
        {
            if (i == 0)
                textMonDescR.text += "\n";
            textMonDescR.text += BData.GetSkill(dataPlayerEquipment.listSkill[i]).strName;
            if (i != dataPlayerEquipment.listSkill.Count - 1)
                textMonDescR.text += "\n";
        }
        textType.text = BData.GetStrings("UI0156");
        imgEquipment.gameObject.SetActive(true);
        imgEquipment.sprite = data.sprite;
        // Lights stars 0 through byGrade, so grade 3 lights four. listGradeStar must hold at least
        // byGrade + 1 images or this indexing throws.
        for (int i = 0; i <= data.byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Fixed command card for building a deck; it binds no item data.
    /// </summary>
    public void InitBuildPack(CardCmd _eCardCmd)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = BData.GetStrings("UI0177");
        textType.text = BData.GetStrings("UI0179");
        txtDesc.text = BData.GetStrings("UI0178");
        imgDescBg.gameObject.SetActive(true);
        imgBuildDeck.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    // 영토 수정 카드 초기화
    public void InitRoomModi(CardCmd _eCardCmd)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = BData.GetStrings("UI0185");
        textType.text = BData.GetStrings("UI0186");
        txtDesc.text = BData.GetStrings("UI0187");
        imgDescBg.gameObject.SetActive(true);
        imgRoomModi.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    // 몬스터 추가 수정 카드 초기화
    public void InitMonModi(CardCmd _eCardCmd)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = BData.GetStrings("UI0219");
        textType.text = BData.GetStrings("UI0220");
        txtDesc.text = BData.GetStrings("UI0221");
        imgDescBg.gameObject.SetActive(true);
        imgMonModi.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// eMonCompose takes one set of strings and the monster icon; any other command gets the second
    /// set and the other icon.
    /// </summary>
    public void InitComposeCard(CardCmd _eCardCmd)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0144") : BData.GetStrings("UI0152");
        textType.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0145") : BData.GetStrings("UI0153");
        txtDesc.text = (eCardCmd == CardCmd.eMonCompose) ? BData.GetStrings("UI0146") : BData.GetStrings("UI0154");
        imgDescBg.gameObject.SetActive(true);
        imgCompose.sprite = (eCardCmd == CardCmd.eMonCompose)
             ? ResourceMgr.GetEtcSprite("MonLevelUpIcon")
             : ResourceMgr.GetEtcSprite("MWLevelUpIcon");
        imgCompose.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Rebirth-store ability card; it differs from InitFunctionCard only in the first string key of
    /// the type label.
    /// </summary>
    public void InitAbilityCard(CardCmd _eCardCmd, RebirthStoreData data)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = GC.GetRebirthStoreName(data.eKey);
        txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);
        textType.text = BData.GetStrings("UI0213") + " " + BData.GetStrings("UI0130");
        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = data.icon;
        gameObject.SetActive(true);
    }
    public void InitFunctionCard(CardCmd _eCardCmd, RebirthStoreData data)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        txtName.text = GC.GetRebirthStoreName(data.eKey);
        txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);
        textType.text = BData.GetStrings("UI0214") + " " + BData.GetStrings("UI0130");
        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = data.icon;
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Reward card. objValue must be an int for eGold and a RelicKey for eRelicOne; the other types
    /// ignore it. Any ItemType outside the four cases skips the switch and leaves the texts as they
    /// were.
    /// </summary>
    public void InitBattleReward(CardCmd _eCardCmd, ItemType eItemType, object objValue, int _nSeedFac)
    {
        ResetCard(1f);
        eCardCmd = _eCardCmd;
        eBattleRewardType = eItemType;
        objBattleRewardVal = objValue;
        nSeedFac = _nSeedFac;
        switch (eItemType)
        {
            case ItemType.eGold:
                // Unboxes objValue as int; a boxed value of any other type throws
                // InvalidCastException here.
                txtName.text = ((int)objValue) + " " + BData.GetStrings("UI0092");
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward1");
                txtDesc.text = BData.GetStrings("UI0026");
                break;
            case ItemType.eRelicOne:
                textType.text = BData.GetStrings("UI0076");
                // The relic is looked up twice, once for its sprite and once for its name shown
                // inside angle brackets.
                imgBattleReward.sprite = BData.GetRelic((RelicKey)objValue).sprite;
                txtName.text = BData.GetStrings("UI0033") + "<" + BData.GetRelic((RelicKey)objValue).strName + ">";
                txtDesc.text = GC.GetRelicDesc((RelicKey)objValue);
                break;
            case ItemType.eRareRelics:
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward2");
                txtName.text = BData.GetStrings("UI0032");
                txtDesc.text = BData.GetStrings("UI0196");
                break;
            case ItemType.eBattleReward:
                txtName.text = BData.GetStrings("UI0093");
                textType.text = BData.GetStrings("UI0076");
                imgBattleReward.sprite = ResourceMgr.GetEtcSprite("reward3");
                txtDesc.text = BData.GetStrings("UI0195");
                break;
        }
        // The reward image is enabled whichever branch ran, including none.
        imgBattleReward.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Egg face; the type label is set to the egg's name as well.
    /// </summary>
    void RefreshEgg(short sID)
    {
        EggData data = BData.GetEgg(sID);
        txtName.text = data.strName;
        txtDesc.text = data.strDesc;
        textType.text = data.strName;
        rtEggBG.gameObject.SetActive(true);
        // The sprite is loaded by the name stored in the egg data, not by its id.
        imgEgg.sprite = ResourceMgr.GetEggSprite(data.strSprite);
    }

    /// <summary>
    /// Relic face: name, description, sprite and grade stars. Grades 0 to 5 each pick a type label;
    /// any other grade leaves textType as it was.
    /// </summary>
    void RefreshRelic(RelicKey eID)
    {
        RelicData data = BData.GetRelic(eID);
        txtName.text = data.strName;
        txtDesc.color = Color.white;
        txtDesc.text = GC.GetRelicDesc(data.eKey);
        imgRelic.gameObject.SetActive(true);
        imgRelic.sprite = data.sprite;
        // Re-fetches the relic for its grade and lights stars 0 through byGrade without a bounds
        // check.
        for (int i = 0; i <= BData.GetRelic(eID).byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }
        switch (data.byGrade)
        {
            case 0:
                textType.text = BData.GetStrings("UI0033");     // 일반
                break;
            case 1:
                textType.text = BData.GetStrings("UI0104");     // 전용
                break;
            case 2:
                textType.text = BData.GetStrings("UI0032");     // 희귀
                break;
            case 3:
                textType.text = BData.GetStrings("UI0031");     // 각인
                break;
            case 4:
                textType.text = BData.GetStrings("UI0029");     // 저주
                break;
            case 5:
                textType.text = BData.GetStrings("UI0030");     // 히든
                break;
        }
    }

    /// <summary>
    /// Builds the unit face. It copies unit fields from dataPlayerMonster into the cached fields,
    /// then draws the sprite, equipment icon and stars. It composes the type line with level and
    /// experience and fills the stat column from GC.CalcBaseStat. bUpg previews the upgraded state,
    /// listTempEquipment shows gains against the current equipment, and bCompare adds the nGrow
    /// deltas and fFixExp.
    /// </summary>
    void RefreshMonDesc(bool bUpg = false, List<PlayerEquipmentData> listTempEquipment = null, bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1f, bool bBatchIcon = true)
    {

        bool isMW = false;
        // Stays empty when no unit is bound, so the stat calculation then sees no level-up
        // bonuses.
        Dictionary<LevelUpKey, ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();
        // With dataPlayerMonster null, the cached fields from the previous call are reused and
        // isMW stays false. The experience text further down still reads dataPlayerMonster.nExp
        // unless bCompare is true.
        if (dataPlayerMonster != null)
        {
            uUnitID = dataPlayerMonster.uID;
            sUnitID = dataPlayerMonster.sID;
            nUnitLv = dataPlayerMonster.nLevel;
            bUnitUpgrade = dataPlayerMonster.bUpgrade;
            listUnitEquipment = dataPlayerMonster.listNewEquipment;
            listUnitSkill = dataPlayerMonster.listSkill;
            dictLevelUp = dataPlayerMonster.dictLevelUp;
            byUnitGrade = dataPlayerMonster.byGrade;
            isMW = (BData.GetUnit(dataPlayerMonster.sID).eUnitType == UnitType.eMawang);
            if (mwLabel != null)
            {
                // The mawang label is hidden on rebirth-store detail cards even for a mawang unit.
                mwLabel.gameObject.SetActive(isMW && eCardCmd != CardCmd.eRebirthStoreDetail);
            }
            // The batch icon needs bBatchIcon, a positive uBattleArea and a non-mawang unit, all
            // at once.
            imgMonBatchState.gameObject.SetActive(bBatchIcon && dataPlayerMonster.uBattleArea > 0 && !isMW);
        }

        // Looked up by the cached sUnitID, which covers both the fresh and the reused case.
        UnitData dataUnit = BData.GetUnit(sUnitID);
        if (txtDesc.enabled)
            txtDesc.enabled = false;
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        rtRoomBG.gameObject.SetActive(false);
        imgMon.gameObject.SetActive(true);
        imgMon.sprite = ResourceMgr.GetSprite(dataUnit.strSprite);
        // listUnitEquipment must not be null here; only its first entry supplies the icon.
        if (listUnitEquipment.Count > 0)
        {
            imgMonEquipment.sprite = BData.GetEquipment(listUnitEquipment[0].sID).sprite;
            imgMonEquipment.gameObject.SetActive(true);
        }
        // Grade 5 uses the single sixGradeStar image. Otherwise the row is drawn only when the
        // base unit data's byGrade is below 5, lighting stars 0 through byUnitGrade and capped by
        // the list size.
        if (byUnitGrade == 5)
        {
            sixGradeStar.gameObject.SetActive(true);
        }
        else if (dataUnit.byGrade < 5)
        {
            sixGradeStar.gameObject.SetActive(false);
            for (int i = 0; i <= byUnitGrade; i++)
            {
                if (i < listGradeStar.Count)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
            }
        }
        txtName.text = dataUnit.strName;
        if (isMW)
            textType.text = BData.GetStrings("UI0014");
        else if (dataUnit.isHero)
            textType.text = BData.GetStrings("UI0103");
        else
            textType.text = BData.GetStrings("UI0012");

        // Levels are stored zero-based and shown plus one. With nUnitLv 4, bCompare and nGrowLv 2
        // this appends " Lv.5" then a green "(▲2)"; a negative value gives a red ▼ with its
        // absolute value, and 0 gives a gray "(-)".
        textType.text += " Lv." + (nUnitLv + 1) + ((bCompare) ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-") + ")</color>" : string.Empty);
        // When comparing, the ratio is fFixExp shown in green. Otherwise it is nExp divided by
        // GC.CalcNeedExpMonster for the current level and grade, formatted P1, so 30 of 120 shows
        // about 25.0%.
        textType.text += "(" + ((bCompare) ? ("<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>") : ((float)dataPlayerMonster.nExp / GC.CalcNeedExpMonster(nUnitLv, byUnitGrade)).ToString("P1")) + ")";
        // Either the bUpg preview or the unit's own upgrade flag switches the calculation to
        // upgraded stats.
        BattleStat statCheck = GC.CalcBaseStat(dataUnit.sID, bUnitUpgrade || bUpg, dataUnit.isHero, isMW, nUnitLv, byUnitGrade, listUnitSkill, dictLevelUp, listUnitEquipment);
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
        // Each gap is the candidate's stat minus the current first equipment's stat, or minus 0
        // when the unit has none. For example, 120 HP over 80 HP gives 40, shown as ▲40. Without a
        // candidate the gap is 0.
        int nHPEquipmentGap = (listTempEquipment != null && listTempEquipment.Count > 0) ? (BData.GetEquipment(listTempEquipment[0].sID).nHP - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nHP : 0)) : 0;
        int nAtkEquipmentGap = (listTempEquipment != null && listTempEquipment.Count > 0) ? (BData.GetEquipment(listTempEquipment[0].sID).nAttack - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nAttack : 0)) : 0;
        int nDefEquipmentGap = (listTempEquipment != null && listTempEquipment.Count > 0) ? (BData.GetEquipment(listTempEquipment[0].sID).nDefence - ((listUnitEquipment != null && listUnitEquipment.Count > 0) ? BData.GetEquipment(listUnitEquipment[0].sID).nDefence : 0)) : 0;
        // Each stat line can carry two suffixes: the equipment gap when listTempEquipment is
        // non-null, and the growth delta when bCompare is set. Both use green ▲, red ▼ or gray
        // (-). The third line ends without a newline, so skill rows append cleanly.
        textMonDescR.text = statCheck.fCalcHP.ToString("N0") + (listTempEquipment != null ? (nHPEquipmentGap > 0 ? "<color='#00ff00'> (▲" + nHPEquipmentGap : nHPEquipmentGap < 0 ? "<color='red'> (▼" + Mathf.Abs(nHPEquipmentGap) : "<color='gray'> (-") + ")</color>" : string.Empty) + (bCompare ? (nGrowHP > 0 ? "<color='#00ff00'> (▲" + nGrowHP : nGrowHP < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowHP) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n";
        textMonDescR.text += statCheck.fCalcAtk.ToString("N0") + (listTempEquipment != null ? (nAtkEquipmentGap > 0 ? "<color='#00ff00'> (▲" + nAtkEquipmentGap : nAtkEquipmentGap < 0 ? "<color='red'> (▼" + Mathf.Abs(nAtkEquipmentGap) : "<color='gray'> (-") + ")</color>" : string.Empty) + (bCompare ? (nGrowAtk > 0 ? "<color='#00ff00'> (▲" + nGrowAtk : nGrowAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowAtk) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n";
        textMonDescR.text += statCheck.fCalcDef.ToString("N0") + (listTempEquipment != null ? (nDefEquipmentGap > 0 ? "<color='#00ff00'> (▲" + nDefEquipmentGap : nDefEquipmentGap < 0 ? "<color='red'> (▼" + Mathf.Abs(nDefEquipmentGap) : "<color='gray'> (-") + ")</color>" : string.Empty) + (bCompare ? (nGrowDef > 0 ? "<color='#00ff00'> (▲" + nGrowDef : nGrowDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowDef) : "<color='gray'> (-") + ")</color>" : string.Empty);

        // Upgraded units have their name placed into the template's [1] placeholder and the whole
        // stat column wrapped in green.
        if (bUpg || bUnitUpgrade)
        {
            txtName.text = BData.GetStrings("UI0098").Replace("[1]", txtName.text);
            txtName.color = new Color(0.75555557f, 0.0666666701f, 1.08f);
            textMonDescR.text = "<color='#00ff00'>" + textMonDescR.text + "</color>";

        }
        else
        {
            txtName.color = Color.white;
        }
        // Skill rows are appended after the colour wrap and stay uncoloured. Each left label pairs
        // with one right line holding the skill name and its grade in parentheses.
        for (int i = 0; i < listUnitSkill.Count; i++)
        {
            textMonDescL.text += "\n" + BData.GetStrings("UI0001");
            textMonDescR.text += "\n" + BData.GetSkill(listUnitSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listUnitSkill[i]).nGrade) + ")";
        }
    }

    /// <summary>
    /// Room face: shows the description area and room background, hides the unit columns, and sets
    /// stars, name, type label with level and experience, description and sprite. The experience
    /// ratio reads dataPlayerArea rather than eID.
    /// </summary>
    void RefreshRoomDesc(RoomKey eID, int nLv = 0, bool bUpgrade = false, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0f)
    {
        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(false);
        textMonDescR.gameObject.SetActive(false);
        rtRoomBG.gameObject.SetActive(true);
        imgMon.gameObject.SetActive(false);
        // Stars 0 through the room grade, indexed without a bounds check.
        for (int i = 0; i <= BData.GetRoom(eID).byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }

        txtName.text = BData.GetRoom(eID).strName;
        txtName.color = Color.white;
        // Room types outside these four cases leave textType with whatever it already held.
        switch (BData.GetRoom(eID).eRoomType)
        {
            case RoomType.eFight:       //DETAIL 영토
                textType.text = BData.GetStrings("UI0002");
                break;
            case RoomType.eTrap:        //DETAIL 함정
                textType.text = BData.GetStrings("UI0004");
                break;
            case RoomType.eFunction:    //DETAIL 기능
                textType.text = BData.GetStrings("UI0006");
                break;
            case RoomType.eShrine:      //DETAIL 성소
                textType.text = BData.GetStrings("UI0008");
                break;
        }
        if (bUpgrade)
        {
            // The upgraded name is built from the room's base name, so the earlier name assignment
            // is overwritten.
            txtName.text = BData.GetStrings("UI0099").Replace("[1]", BData.GetRoom(eID).strName);
            txtName.color = Color.green;
        }


        // Level is zero-based in data and shown plus one.
        textType.text += " Lv." + (nLv + 1);
        if (bCompare)
        {
            textType.text += ((bCompare) ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-") + ")</color>" : string.Empty);
        }
        // Without comparison, the ratio uses dataPlayerArea's experience and required experience,
        // so dataPlayerArea must be set. A required value of 0 shows 0% instead of dividing by
        // zero.
        textType.text += "(" + ((bCompare) ? ("<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>") : ((GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv) > 0) ? ((float)dataPlayerArea.nExp / GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv)).ToString("P1") : 0.ToString("P1"))) + ")";

        // The description is for level nLv + nGrowLv, so a comparison shows the text of the level
        // being reached.
        txtDesc.text = GC.GetRoomDesc(eID, nLv + nGrowLv, bUpgrade);
        // The tooltip becomes the room's raw description, replacing anything set earlier.
        strTooltip = BData.GetRoom(eID).strDesc;
        imgRoom.sprite = ResourceMgr.GetRoomSprite(eID.ToString());
    }

    /// <summary>
    /// Deselects the card. Upgrade-item cards first redraw without the upgraded preview that
    /// OnClick drew, then isClick false plays the shrink animation.
    /// </summary>
    public void OnUnClick()
    {
        switch (eCardCmd)
        {
            case CardCmd.eRoomUpgradeItem:
                // Redraws with the area's stored upgrade flag, undoing the forced true used while
                // selected.
                RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade);
                break;
            case CardCmd.eMonUpgradeItem:
                // Default arguments redraw from the cached unit fields without bUpg or a
                // comparison.
                RefreshMonDesc();
                break;
        }
        isClick = false;
    }
    /// <summary>
    /// Routes a click by eCardCmd. Battle rewards, detail views, monster-modification materials,
    /// rebirth-store detail and removals from a compose slot are handled first and return without
    /// toggling selection. Other cards toggle: a selected card reverts through OnUnClick and undoes
    /// its command, and an unselected card becomes the selection and runs its command.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("Card Cmd : " + eCardCmd);
        if (eCardCmd.Equals(CardCmd.eBattleReward))
        {
            SelectBattleReward();
            return;
        }
        else if (
        eCardCmd.Equals(CardCmd.eRoomDetail) ||
        eCardCmd.Equals(CardCmd.eUnitDetail) ||
        eCardCmd.Equals(CardCmd.eRelicDetail) ||
        eCardCmd.Equals(CardCmd.ePlayerMonsterDetail) ||
        eCardCmd.Equals(CardCmd.eEquipmentDetail))
        {
            // Any open tooltip is hidden first, so only this card's tooltip remains.
            if (pageDefence.obj != null && pageDefence.obj.tooltip != null)
            {
                pageDefence.obj.tooltip.gameObject.SetActive(false);
            }
            if (strTooltip.Length > 0 && pageDefence.obj != null)
            {
                GC.SetTooltip(strTooltip, rtTransform, pageDefence.obj.rtTopBoard);
            }
            return;
        }
        else if (eCardCmd == CardCmd.eMonModiMaterial)
        {
            // Finds the first material entry whose sUnitID matches this unit's type and records
            // this unit's uID as the chosen one, then refreshes the material view.
            short sUnitID = dataPlayerMonster.sID;
            for (int i = 0; i < pageDefence.obj.itemSpecialMonsterModi.listMaterialItem.Count; i++)
            {
                if (pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[i].sUnitID == sUnitID)
                {
                    pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[i].uSelectID = dataPlayerMonster.uID;
                    break;
                }
            }
            pageDefence.obj.RefreshSpecialMonsterModiMaterial();

            return;
        }
        else if (eCardCmd == CardCmd.eRebirthStoreDetail)
        {
            return;
        }
        else if (eCardCmd.Equals(CardCmd.eMonComposeItem))
        {
            // The scroll position is captured before sorting and restored afterwards so the list
            // keeps its place.
            float scrollPos = pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition;
            // If this unit is in the first slot it is removed. The remaining unit, if any, moves
            // into the first slot and the second slot is hidden. [V1] receives the new count and
            // [V2] the fixed maximum of 2.
            if (pageDefence.obj.monsterComposeFirst.gameObject.activeSelf && pageDefence.obj.monsterComposeFirst.dataPlayerMonster.uID == dataPlayerMonster.uID)
            {
                pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);
                if (pageDefence.obj.listComposeMon.Count == 0)
                    pageDefence.obj.monsterComposeFirst.gameObject.SetActive(false);
                else
                {
                    pageDefence.obj.monsterComposeFirst.InitUnitCard(CardCmd.eMonComposeItem, GC.GetPlayerMonster(pageDefence.obj.listComposeMon[0]));
                    pageDefence.obj.monsterComposeSecond.gameObject.SetActive(false);
                }
                pageDefence.obj.goMonsterComposeSelect.SetActive(false);
                pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", 2 + string.Empty));
                pageDefence.obj.SortMonsterComposeList(true);
                pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = scrollPos;
                return;
            }
            else if (pageDefence.obj.monsterComposeSecond.gameObject.activeSelf && pageDefence.obj.monsterComposeSecond.dataPlayerMonster.uID == dataPlayerMonster.uID)
            {
                // A unit in the second slot is simply removed and that slot hidden; the first slot
                // is untouched.
                pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);
                pageDefence.obj.monsterComposeSecond.gameObject.SetActive(false);

                pageDefence.obj.goMonsterComposeSelect.SetActive(false);
                pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", 2 + string.Empty));
                pageDefence.obj.SortMonsterComposeList(true);
                pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = scrollPos;
                return;
            }
        }


        // Only cards whose command did not return above reach here. A selected card reverts
        // through OnUnClick first, and isClick is false for every case below.
        if (isClick)
        {
            OnUnClick();

            switch (eCardCmd)
            {
                case CardCmd.eMWComposeItem:
                    // Removing the material and redrawing the mawang card without comparison drops
                    // the preview of its gain. The confirm button hides once the list is empty.
                    pageDefence.obj.listComposeMon.Remove(dataPlayerMonster.uID);
                    pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0155"));
                    if (pageDefence.obj.listComposeMon.Count < 1)
                    {
                        pageDefence.obj.goMWComposeConfirm.SetActive(false);
                    }
                    pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW);
                    break;
                case CardCmd.eMonEquipmentSet:
                    pageDefence.obj.goMWComposeConfirm.SetActive(false);
                    break;
                case CardCmd.eMonComposeChoice:
                    // isClick is already false after OnUnClick, so this passes null and false.
                    pageDefence.obj.SelectMonComposeChoice(null, isClick);
                    break;
                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(false);
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster);
                    break;

                case CardCmd.eRoomChangeItem:
                case CardCmd.eRoomDestroyItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID);
                    break;
                case CardCmd.eMonChangeItem:
                case CardCmd.eMonDestroyItem:
                case CardCmd.eMonPromoteItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID);
                    break;
                case CardCmd.eRoom:
                    pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea);
                     pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eCulture:
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eEgg:
                    pageDefence.obj.SetSelectItem(ItemType.eEgg, sEggID);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eMWCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eEquipment:
                case CardCmd.eRareEquipment:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    pageDefence.obj.SetSelectItem(ItemType.eEquipment, dataPlayerEquipment);
                    break;
                case CardCmd.eRoomUpgradeItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID);
                    break;
                case CardCmd.eMonUpgradeItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID);
                    break;
                case CardCmd.eMonCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
                case CardCmd.eRelicDestroyItem:
                case CardCmd.eRelic:
                    pageDefence.obj.SetSelectItem(ItemType.eRelic, eRelicKey);
                    pageDefence.obj.goCardSelectSave.SetActive(false);
                    break;
            }
        }
        else
        {
            // Selecting: the global tooltip is hidden, then this card's tooltip is anchored to the
            // top board, or to the card itself when there is no page object.
            if (GC.tooltip != null)
            {
                GC.tooltip.gameObject.SetActive(false);
            }
            if (strTooltip.Length > 0)
            {
                GC.SetTooltip(strTooltip, rtTransform, (pageDefence.obj != null) ? pageDefence.obj.rtTopBoard : rtTransform);
            }
            // Other cards are unselected, except for compose items, which allow two selections at
            // once.
            if (eCardCmd != CardCmd.eMonComposeItem && pageDefence.obj != null)
                pageDefence.obj.AllCardUnClick();

            // Set before the switch so handlers that read it, such as SelectMonComposeChoice,
            // receive true.
            isClick = true;

            // Records which kind of card is selected on the page.
            if (pageDefence.obj != null)
                pageDefence.obj.eCardSelectCmd = eCardCmd;

            switch (eCardCmd)
            {

                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(true);
                    // The false argument matches every select branch here, while the deselect
                    // branch above omits it.
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
                    break;
                case CardCmd.eMonComposeChoice:
                    pageDefence.obj.SelectMonComposeChoice(dataPlayerMonster, isClick);
                    break;
                case CardCmd.eMonEquipmentSet:
                    pageDefence.obj.goMWComposeConfirm.SetActive(true);
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID, false);
                    break;
                case CardCmd.eEquipment:
                case CardCmd.eRareEquipment:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    pageDefence.obj.SetSelectItem(ItemType.eEquipment, dataPlayerEquipment, false);
                    break;
                case CardCmd.eMWComposeItem:
                    // Mawang compose takes a single material: the list is cleared and refilled
                    // with this unit.
                    pageDefence.obj.listComposeMon.Clear();
                    pageDefence.obj.listComposeMon.Add(dataPlayerMonster.uID);
                    pageDefence.obj.SetTopDesc(false);
                    if (!pageDefence.obj.goMWComposeConfirm.activeSelf && pageDefence.obj.listComposeMon.Count == 1)
                    {
                        pageDefence.obj.goMWComposeConfirm.SetActive(true);
                    }
                    // Works on a copy of the mawang data and adds the experience this unit yields.
                    // It then calls GC.LevelUpPlayerMonster until the copy's nExp falls below the
                    // requirement for its current level and grade.
                    PlayerMonsterData dataMW = GC.current.dataMW.copy;
                    int nAddMWExp = GC.GetAccuMonExp(dataPlayerMonster);
                    dataMW.nExp += nAddMWExp;
                    while (dataMW.nExp >= GC.CalcNeedExpMonster(dataMW.nLevel, dataMW.byGrade))
                    {
                        GC.LevelUpPlayerMonster(dataMW, false);
                    }
                    // Growth values are the differences between the levelled copy and the real
                    // data. The int casts truncate toward zero, so 12.7 becomes 12.
                    int nGrowLv = dataMW.nLevel - GC.current.dataMW.nLevel;
                    int nGrowAtk = (int)(GC.GetBaseStat(dataMW, false, true).fCalcAtk - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcAtk);
                    int nGrowDef = (int)(GC.GetBaseStat(dataMW, false, true).fCalcDef - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcDef);
                    int nGrowHP = (int)(GC.GetBaseStat(dataMW, false, true).fCalcHP - GC.GetBaseStat(GC.current.dataMW, false, false).fCalcHP);
                    // Remaining fraction toward the next level on the copy, 0 when either the
                    // experience or the requirement is not positive.
                    float fFixExp = (dataMW.nExp > 0 && GC.CalcNeedExpMonster(dataMW.nLevel, dataMW.byGrade) > 0) ? ((float)dataMW.nExp / GC.CalcNeedExpMonster(dataMW.nLevel, dataMW.byGrade)) : 0f;
                    // The real mawang data is drawn with comparison on, so the card shows its
                    // current stats plus the predicted gains.
                    pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW, null, true, nGrowLv, nGrowHP, nGrowAtk, nGrowDef, fFixExp);
                    break;
                case CardCmd.eMWCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonComposeItem:
                    // At most two units can be chosen. A third click is refused with a message,
                    // the flag is reset, and the method returns before the sound.
                    if (pageDefence.obj.listComposeMon.Count >= 2)
                    {
                        isClick = false;
                        UIMgr.SetMsg(BData.GetStrings("UI0147"), true, false);
                        return;
                    }
                    float fScrollPos = pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition;
                    if (GC.tooltip != null)
                    {
                        GC.tooltip.gameObject.SetActive(false);
                    }
                    // Fills the first empty slot: the first slot if it is hidden, otherwise the
                    // second. The slot card is marked clicked and shows its tooltip.
                    pageDefence.obj.listComposeMon.Add(dataPlayerMonster.uID);
                    if (!pageDefence.obj.monsterComposeFirst.gameObject.activeSelf)
                    {
                        pageDefence.obj.monsterComposeFirst.gameObject.SetActive(true);
                        pageDefence.obj.monsterComposeFirst.InitUnitCard(CardCmd.eMonComposeItem, dataPlayerMonster);
                        pageDefence.obj.monsterComposeFirst.isClick = true;
                        if (pageDefence.obj.monsterComposeFirst.strTooltip.Length > 0)
                        {
                            GC.SetTooltip(pageDefence.obj.monsterComposeFirst.strTooltip, pageDefence.obj.monsterComposeFirst.rtTransform, pageDefence.obj.rtTopBoard);
                        }
                        pageDefence.obj.goPlayerCardListSelect.SetActive(false);
                        pageDefence.obj.SortMonsterComposeList(true);
                    }
                    else
                    {
                        pageDefence.obj.monsterComposeSecond.gameObject.SetActive(true);
                        pageDefence.obj.monsterComposeSecond.InitUnitCard(CardCmd.eMonComposeItem, dataPlayerMonster);
                        pageDefence.obj.monsterComposeSecond.isClick = true;
                        if (pageDefence.obj.monsterComposeSecond.strTooltip.Length > 0)
                        {
                            GC.SetTooltip(pageDefence.obj.monsterComposeSecond.strTooltip, pageDefence.obj.monsterComposeSecond.rtTransform, pageDefence.obj.rtTopBoard);
                        }
                        pageDefence.obj.SortMonsterComposeList(true);
                    }
                    pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0148").Replace("[V1]", pageDefence.obj.listComposeMon.Count.ToString()).Replace("[V2]", 2 + string.Empty));
                    pageDefence.obj.ScrollRectMonsterComposeLists.horizontalNormalizedPosition = fScrollPos;

                    // The select button appears once both slots are filled.
                    if (!pageDefence.obj.goMonsterComposeSelect.activeSelf && pageDefence.obj.listComposeMon.Count == 2)
                    {
                        pageDefence.obj.goMonsterComposeSelect.SetActive(true);
                    }


                    break;
                case CardCmd.eMonCompose:
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eRoom:
                    pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eAction:
                    // While the top action card menu is open, the click is reverted at once.
                    if (pageDefence.obj.bTopActionCardMenu)
                    {
                        OnUnClick();
                        break;
                    }
                    // Picks a side from the card's screen x: the left half gives 2, exactly
                    // centred gives 1 and the right half gives 0. On a 1920-wide screen, x = 500
                    // gives 2.
                    Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);

                    int actionCardLoc = 0;

                    if (screenPos.x < Screen.width * 0.5f)
                    {
                        actionCardLoc = 2;
                    }
                    else if (screenPos.x == Screen.width * 0.5f)
                    {
                        actionCardLoc = 1;
                    }
                    else
                    {
                        actionCardLoc = 0;
                    }

                    pageDefence.obj.selectActionTree(dataAction.eKey, nActionCardIdxX, nActionCardIdxY, actionCardLoc);
                    // The card hides itself after handing the action off.
                    gameObject.SetActive(false);
                    break;
                case CardCmd.eRelic:
                case CardCmd.eRelicDestroyItem:
                    pageDefence.obj.SetSelectItem(ItemType.eRelic, eRelicKey, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eEgg:
                    pageDefence.obj.SetSelectItem(ItemType.eEgg, sEggID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eCulture:
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eRest:
                    // The confirmation text shows 30% of the mawang's calculated HP in green; 1000
                    // HP shows 300.
                    UIMgr.SetYesOrNo("Rest", BData.GetStrings("UI0075").Replace("[1]", "<color='#00ff00'>" + ((GC.statMW.fCalcHP * 0.3f).ToString("N0") + "</color>")), false);
                    break;
                case CardCmd.eRoomUpgrade:
                    pageDefence.obj.SettingUI(UIActionType.eViewCardList, true);
                    pageDefence.obj.InitPlayerCardList(CardCmd.eRoomUpgrade);
                    break;
                case CardCmd.eMonUpgrade:
                    pageDefence.obj.SettingUI(UIActionType.eViewCardList, true);
                    pageDefence.obj.InitPlayerCardList(CardCmd.eMonUpgrade);
                    break;
                case CardCmd.eRoomUpgradeItem:
                    // Previews the upgraded room by forcing bUpgrade true; OnUnClick restores the
                    // stored flag.
                    RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, true);
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonUpgradeItem:
                    // Previews upgraded stats through bUpg; OnUnClick redraws without it.
                    RefreshMonDesc(true);
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eStore:
                    // Item types other than room, unit and relic pick no selection but still show
                    // the buy button.
                    if (eStoreItemType == CALMENO.ItemType.eRoom)
                    {
                        pageDefence.obj.SetSelectItem(ItemType.eRoom, objStoreItem, false);
                    }
                    else if (eStoreItemType == CALMENO.ItemType.eUnit)
                    {
                        pageDefence.obj.SetSelectItem(ItemType.eUnit, objStoreItem, false);
                    }
                    else if (eStoreItemType == CALMENO.ItemType.eRelic)
                    {
                        pageDefence.obj.SetSelectItem(ItemType.eRelic, objStoreItem, false);
                    }
                    pageDefence.obj.btnStoreBuy.gameObject.SetActive(true);
                    // Buy is enabled only when nPrice does not exceed GC.nGold, so an equal price
                    // is affordable.
                    pageDefence.obj.btnStoreBuy.interactable = (nPrice <= GC.nGold);
                    pageDefence.obj.SettingLeftCard(pageDefence.obj.eSeleType, objStoreItem);
                    break;
                case CardCmd.eRoomChangeItem:
                case CardCmd.eRoomDestroyItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eMonChangeItem:
                case CardCmd.eMonDestroyItem:
                case CardCmd.eMonPromoteItem:
                    pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID, false);
                    pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;

                // These commands only take the selection and run nothing more.
                case CardCmd.eRoomModi:
                    break;
                case CardCmd.eBuildDeck:
                    break;
                case CardCmd.ePlayerMonView:
                    break;
                // Unknown commands show an error with the command name and return before the
                // sound, so the card stays marked clicked.
                default:
                    UIMgr.SetMsg(BData.GetStrings("UI0072") + "\n(Error : " + eCardCmd + ")", true, false);
                    return;

            }
            UIMgr.PlaySoundOneShot("DropBones01_selectCard");
        }
    }


    /// <summary>
    /// Eases the scale linearly between vDefSize and 1.1 times vDefSize over 1/fTimeClickAni
    /// seconds. It uses unscaled time, so it still runs when the time scale is 0. Clicking grows
    /// the card and unclicking shrinks it from 1.1.
    /// </summary>
    public IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0;
        float fSize = 0;
        float fPlus = 0.1f;
        while (true)
        {
            // Clamped to 1, so the last frame lands exactly on the end value before the loop
            // exits.
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * fTimeClickAni);
            if (bClick)
                fSize = 1 + fTime * fPlus;
            else
                fSize = 1 + fPlus - fTime * fPlus;
            rtTransform.localScale = vDefSize * fSize;
            if (fTime >= 1) break;
            yield return null;
        }
        // Writes the exact target again so float error cannot leave a slightly off scale.
        if (bClick)
            rtTransform.localScale = vDefSize * (1 + fPlus);
        else
            rtTransform.localScale = vDefSize;
        yield break;
    }
    #region startAni
    /// <summary>
    /// Starts the action-card selection animation on this card's own coroutine runner.
    /// </summary>
    public void StartActionCardSelectAni()
    {
        StartCoroutine(ActionSelectAni());
    }
    /// <summary>
    /// Fires a particle at the current position, jumps the card 500 units down, and eases it back
    /// up with a back-out overshoot over one second. It then grows the scale to 5 with exponential
    /// easing, ignoring vDefSize, and does not deactivate the card.
    /// </summary>
    IEnumerator ActionSelectAni()
    {
        float fTime = 0;
        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        rtTransform.anchoredPosition = new Vector2(0, -500);
        while (fTime < 1)
        {
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime);
            rtTransform.anchoredPosition = new Vector2(0, -500 + 500 * Easing.Back.Out(fTime));
            yield return null;
        }
        fTime = 0;
        while (fTime < 1)
        {
            fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime);
            rtTransform.localScale = Vector2.one * (1 + 4 * Easing.Exponential.Out(fTime));
            yield return null;
        }
    }


    /// <summary>
    /// Starts the card from the dungeon top-bar button's anchored position with anchors moved to
    /// the top-right corner, so the two positions share an origin.
    /// </summary>
    public void ShowDisappear()
    {
        RectTransform rtTopBtn = pageDefence.obj.btnTopBarDungeon.transform as RectTransform;

        rtTransform.anchorMax = rtTransform.anchorMin = new Vector2(1, 1);
        StartCoroutine(StartDisappear(rtTopBtn.anchoredPosition));
    }
    /// <summary>
    /// Lays out nMax cards 300 units apart around the centre: nMax 3 gives x = -300, 0 and 300 for
    /// nCnt 0, 1 and 2. nMax 0 or less leaves the position unchanged. The compose animation then
    /// shows dataAfter.
    /// </summary>
    public void ShowCompose(int nCnt, int nMax, PlayerMonsterData dataAfter)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + 300 * nCnt, 0);
        }

        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        StartCoroutine(StartCompose(nCnt, dataAfter));
    }
    /// <summary>
    /// Room variant of ShowCompose; same row layout, then the room overload of StartCompose.
    /// </summary>
    public void ShowRoomCompose(int nCnt, int nMax, PlayerAreaData dataAfter)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + 300 * nCnt, 0);
        }

        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        StartCoroutine(StartCompose(nCnt, dataAfter));
    }
    /// <summary>
    /// Same row layout, then the upgrade pop-in delayed by nCnt frames.
    /// </summary>
    public void ShowUpgrade(int nCnt, int nMax)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + 300 * nCnt, 0);
        }

        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        StartCoroutine(StartUpgrade(nCnt));
    }
    /// <summary>
    /// Same row layout, then the acquire animation, which starts with no delay.
    /// </summary>
    public void ShowAcquire(int nCnt, int nMax)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + 300 * nCnt, 0);
        }

        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        StartCoroutine(StartAcquire());
    }
    /// <summary>
    /// Same row layout, then the flip that swaps to dataPlayerMonsterAfter.
    /// </summary>
    public void ShowChange(int nCnt, int nMax)
    {
        if (nMax == 1)
        {
            rtTransform.anchoredPosition = Vector2.zero;
        }
        else if (nMax > 1)
        {
            rtTransform.anchoredPosition = new Vector2(-150 * (nMax - 1) + 300 * nCnt, 0);
        }

        rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
        StartCoroutine(StartChange());
    }
    /// <summary>
    /// Flies off by a random left and downward offset from GC.GetRandom. It grows from near zero
    /// scale with exponential easing and fades linearly over about 1.67 s, then deactivates.
    /// </summary>
    IEnumerator StartDisappear(Vector2 vStartPos)
    {
        rtTransform.anchoredPosition = vStartPos;
        Vector2 vMovePos = new Vector2(-50 - GC.GetRandom(0, 350), -250 - GC.GetRandom(0, 100));
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // A CanvasGroup is added on first use so the whole card can fade. An added one ignores
        // raycasts and interaction, while an existing one keeps its own settings.
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;
        while (true)
        {
            fTime = fTime + Time.unscaledDeltaTime * 0.6f;
            fRate = Easing.Exponential.Out(fTime);
            cg.alpha = 1 - (fTime);
            rtTransform.localScale = Vector3.one * fRate;
            rtTransform.anchoredPosition = vStartPos + vMovePos * fRate;
            if (fTime >= 1)
            {
                gameObject.SetActive(false);
                yield break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Waits nDelay frames so cards in a row start staggered, then slides x to 0 with
    /// exponential-in easing over one second and spins 720 degrees around Y. A null pData hides the
    /// card and deactivates it after the spin; otherwise the card is redrawn as the result and
    /// fades out over half a second.
    /// </summary>
    IEnumerator StartCompose(int nDelay, PlayerMonsterData pData)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;
        rtTransform.localScale = Vector3.one;
        for (int i = 0; i < nDelay; i++)
        {
            yield return null;
        }
        // The start position is read after the delay, so it reflects the row slot set by the Show
        // method.
        float fX = rtTransform.anchoredPosition.x;
        float fY = rtTransform.anchoredPosition.y;
        while (true)
        {
            fTime = fTime + Time.unscaledDeltaTime * 1;
            fRate = Easing.Exponential.In(fTime);

            rtTransform.anchoredPosition = new Vector2((1 - fRate) * fX, fY);
            if (fTime >= 1)
                break;
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        float fMaxRoY = 720f;
        fTime = 0;
        if (pData == null)
        {
            cg.alpha = 0;
        }
        else
        {
            cg.alpha = 1;
            // InitUnitCard runs ResetCard, which resets scale and size but leaves position and
            // rotation, so the spin continues on the new face.
            InitUnitCard(CardCmd.ePlayerMonsterDetail, pData);
            ParticleMgr.Play("UICardSelect", transform.position);
        }
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Quartic.Out(fTime);
            // Two full turns; at 360 and 720 degrees the card faces forward again.
            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * (fRate), 0);
            if (fRate == 1)
                break;
            yield return null;
        }
        // WaitForSeconds uses scaled time, unlike the loops, so this pause stretches or stops with
        // the time scale.
        yield return new WaitForSeconds(0.5f);
        if (pData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            fTime = 0;
            while (true)
            {
                fTime += Time.unscaledDeltaTime * 2;
                cg.alpha = 1 - fTime;
                if (fTime >= 1)
                {
                    gameObject.SetActive(false);
                    yield break;
                }
                yield return null;
            }
        }

    }
    /// <summary>
    /// Room overload of the compose animation; it is identical except that the result is drawn
    /// through InitRoomCard as ePlayerRoomDetail.
    /// </summary>
    IEnumerator StartCompose(int nDelay, PlayerAreaData pData)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;
        rtTransform.localScale = Vector3.one;
        for (int i = 0; i < nDelay; i++)
        {
            yield return null;
        }
        float fX = rtTransform.anchoredPosition.x;
        float fY = rtTransform.anchoredPosition.y;
        while (true)
        {
            fTime = fTime + Time.unscaledDeltaTime * 1;
            fRate = Easing.Exponential.In(fTime);

            rtTransform.anchoredPosition = new Vector2((1 - fRate) * fX, fY);
            if (fTime >= 1)
                break;
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        float fMaxRoY = 720f;
        fTime = 0;
        if (pData == null)
        {
            cg.alpha = 0;
        }
        else
        {
            cg.alpha = 1;
            // InitRoomCard hides the card again if the result is an empty or eDarkRoad slot.
            InitRoomCard(CardCmd.ePlayerRoomDetail, pData);
            ParticleMgr.Play("UICardSelect", transform.position);
        }
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Quartic.Out(fTime);
            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * (fRate), 0);
            if (fRate == 1)
                break;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if (pData == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            fTime = 0;
            while (true)
            {
                fTime += Time.unscaledDeltaTime * 2;
                cg.alpha = 1 - fTime;
                if (fTime >= 1)
                {
                    gameObject.SetActive(false);
                    yield break;
                }
                yield return null;
            }
        }
    }
    /// <summary>
    /// Starts at zero scale, waits nDelay frames, and grows to full size in 0.5 s of unscaled time.
    /// It holds for one scaled second, fades over one second, then deactivates.
    /// </summary>
    IEnumerator StartUpgrade(int nDelay)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;
        rtTransform.localScale = Vector3.zero;
        for (int i = 0; i < nDelay; i++)
        {
            yield return null;
        }

        pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
        while (true)
        {
            fTime += Time.unscaledDeltaTime * 2;
            fRate = Easing.Exponential.Out(fTime);

            rtTransform.localScale = Vector3.one * fRate;
            if (fTime >= 1)
                break;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        fTime = 0;
        cg.alpha = 1;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1 - fTime;
            if (fTime >= 1)
            {
                gameObject.SetActive(false);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// After a half-second pause, spins 720 degrees with cubic in-out easing. Once past 75% of the
    /// curve it swaps the face to dataPlayerMonsterAfter, which must be non-null, and bChange
    /// ensures the swap happens only once.
    /// </summary>
    IEnumerator StartChange()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;
        rtTransform.localScale = Vector3.one;
        // The pivot is centred so the Y spin turns the card about its middle.
        rtTransform.pivot = new Vector2(0.5f, 0.5f);
        rtTransform.localRotation = Quaternion.Euler(0, 0, 0);
        yield return new WaitForSeconds(0.5f);

        float fMaxRoY = 720f;
        bool bChange = false;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);
            fRate = Easing.Cubic.InOut(fTime);
            rtTransform.localRotation = Quaternion.Euler(0, fMaxRoY * (fRate), 0);
            if (fRate > 0.75f && !bChange)
            {
                // This InitUnitCard call passes no after-data, so dataPlayerMonsterAfter becomes
                // null once the swap runs.
                InitUnitCard(CardCmd.eMonChange, dataPlayerMonsterAfter);
                ParticleMgr.Play("UICardSelect", transform.position);
                bChange = true;
            }

            if (fRate == 1)
                break;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        fTime = 0;
        cg.alpha = 1;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1 - fTime;
            if (fTime >= 1)
            {
                gameObject.SetActive(false);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Pops the card in over 0.5 s, holds for half a second and fades over one second, then
    /// deactivates.
    /// </summary>
    IEnumerator StartAcquire()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = false;
        }
        cg.alpha = 1;
        float fTime = 0;
        float fRate = 0;

        rtTransform.localScale = Vector3.zero;


        // The particle position is the anchored position cast to a 3D vector, not the world
        // position used by the other effects.
        ParticleMgr.Play("UICardSelect", (Vector3)rtTransform.anchoredPosition);


        while (true)
        {
            fTime += Time.unscaledDeltaTime * 2;
            fRate = Easing.Exponential.Out(fTime);

            rtTransform.localScale = Vector3.one * fRate;
            if (fTime >= 1)
                break;
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        fTime = 0;
        cg.alpha = 1;
        while (true)
        {
            fTime += Time.unscaledDeltaTime;
            cg.alpha = 1 - fTime;
            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Shows the equipped item's tooltip when the cached equipment list has entries. The key embeds
    /// the unit's uID in single quotes, and the local strTooltip leaves the field untouched.
    /// </summary>
    public void OnClickMonEquipment()
    {
        if (listUnitEquipment != null && listUnitEquipment.Count > 0)
        {
            string strTooltip = "PlayerEquipment'" + dataPlayerMonster.uID + "'";
            GC.SetTooltip(strTooltip, rtTransform, pageDefence.obj.rtTopBoard);
        }
    }

    /// <summary>
    /// Dictionary variant of the equipment card, built from static data. It sets no stars, tooltip
    /// key or eCardCmd, so a click uses whichever command the card held before.
    /// </summary>
    public void InitEquipmentCardForDic(EquipmentData data)
    {
        ResetCard(1);

        txtName.text = data.strName;
        txtDesc.gameObject.SetActive(false);
        imgDescBg.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
        for (int i = 0; i < data.listSkill.Count; i++)
        {
            if (i == 0)
                textMonDescL.text += "\n";
            textMonDescL.text += BData.GetStrings("UI0001");
            if (i != data.listSkill.Count - 1)
                textMonDescL.text += "\n";
        }
        textMonDescR.text = data.nHP.ToString("N0") + "\n" + data.nAttack.ToString("N0") + "\n" + data.nDefence.ToString("N0");
        for (int i = 0; i < data.listSkill.Count; i++)
        {
            if (i == 0)
                textMonDescR.text += "\n";
            textMonDescR.text += BData.GetSkill(data.listSkill[i]).strName;
            if (i != data.listSkill.Count - 1)
                textMonDescR.text += "\n";
        }
        textType.text = BData.GetStrings("UI0156");
        imgEquipment.gameObject.SetActive(true);
        imgEquipment.sprite = data.sprite;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors RefreshRoomDesc for level 0 without an upgrade. It adds no level or experience
    /// suffix and no tooltip, so it needs no dataPlayerArea.
    /// </summary>
    public void InitRoomCardForDic(RoomKey _eRoomKey)
    {
        ResetCard(1);
        imgDescBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);
        textMonDescL.gameObject.SetActive(false);
        textMonDescR.gameObject.SetActive(false);
        rtRoomBG.gameObject.SetActive(true);
        imgMon.gameObject.SetActive(false);
        for (int i = 0; i <= BData.GetRoom(_eRoomKey).byGrade; i++)
        {
            listGradeStar[i].gameObject.SetActive(true);
        }

        txtName.text = BData.GetRoom(_eRoomKey).strName;
        txtName.color = Color.white;
        switch (BData.GetRoom(_eRoomKey).eRoomType)
        {
            case RoomType.eFight:       //DETAIL 영토
                textType.text = BData.GetStrings("UI0002");
                break;
            case RoomType.eTrap:        //DETAIL 함정
                textType.text = BData.GetStrings("UI0004");
                break;
            case RoomType.eFunction:    //DETAIL 기능
                textType.text = BData.GetStrings("UI0006");
                break;
            case RoomType.eShrine:      //DETAIL 성소
                textType.text = BData.GetStrings("UI0008");
                break;
        }
        // Level 0 and no upgrade select the base description.
        txtDesc.text = GC.GetRoomDesc(_eRoomKey, 0, false);
        imgRoom.sprite = ResourceMgr.GetRoomSprite(_eRoomKey.ToString());
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Dictionary variant of the relic card; unlike InitRelicCard, it sets no tooltip key or
    /// eCardCmd.
    /// </summary>
    public void InitRelicCardForDic(CALMENO.RelicKey _eRelicKey)
    {
        ResetCard(1);
        RefreshRelic(_eRelicKey);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Dictionary unit card from static unit data: heroes show "?" for each stat, others show base
    /// HP, attack and defence. Starting skills fill the extra rows.
    /// </summary>
    public void InitUnitCardForDic(CALMENO.UnitData data)
    {
        ResetCard(1);
        imgMon.gameObject.SetActive(true);
        imgMon.sprite = ResourceMgr.GetSprite(data.strSprite);
        txtName.text = data.strName;
        if (data.isHero)
            textType.text = BData.GetStrings("UI0103");
        else
            textType.text = BData.GetStrings("UI0012");

        txtDesc.gameObject.SetActive(false);
        textMonDescL.gameObject.SetActive(true);
        textMonDescR.gameObject.SetActive(true);
        textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
        if (data.isHero)
            textMonDescR.text = "?" + "\n" + "?" + "\n" + "?";
        else
            textMonDescR.text = data.fHPBase.ToString("N0") + "\n" + data.fATKBase.ToString("N0") + "\n" + data.fDEFBase.ToString("N0");

        for (int i = 0; i < data.listStartSkill.Count; i++)
        {
            textMonDescL.text += "\n" + BData.GetStrings("UI0001");
            textMonDescR.text += "\n" + BData.GetSkill(data.listStartSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(data.listStartSkill[i]).nGrade) + ")";
        }
        // Grade 5 uses the single image; grades below 5 light stars 0 through byGrade, capped by
        // the list size.
        if (data.byGrade == 5)
        {
            sixGradeStar.gameObject.SetActive(true);
        }
        else if (data.byGrade < 5)
        {
            sixGradeStar.gameObject.SetActive(false);
            for (int i = 0; i <= data.byGrade; i++)
            {
                if (i < listGradeStar.Count)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
            }
        }

        imgMon.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies the chosen reward, hides the card and removes its type from GC.listBattleReward.
    /// Remove drops only the first matching entry, so duplicate types stay queued.
    /// </summary>
    public void SelectBattleReward()
    {
        switch (eBattleRewardType)
        {
            case ItemType.eGold:
                UIMgr.PlaySoundOneShot("se_108_gold");
                pageDefence.obj.AddGold((int)objBattleRewardVal);
                break;
            case ItemType.eRelicOne:
                pageDefence.obj.GetRelic((RelicKey)objBattleRewardVal);
                // Opens the selector only if entries are already queued.
                if (GC.listCardSelector.Count > 0)
                    pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                break;
            case ItemType.eRareRelics:
                // Seeding happens before the selector entry is queued, so the selector draws from
                // the seeded sequence.
                GC.SetRandomSeed(RandomKey.eBattleRewardBossRelic, nSeedFac);
                GC.listCardSelector.Add("eRareRelic,3");
                pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                break;
            case ItemType.eBattleReward:
                GC.SetRandomSeed(RandomKey.eBattleReward, nSeedFac);
                string cardSelectData = "eBattleReward,";
                UIMgr.PlaySoundOneShot("DropScroll02");

                // The queued count is 3, or the eBookSale relic's first value truncated to int
                // when that relic is held; a value of 4.0 gives "eBattleReward,4".
                if (GC.CheckRelic(RelicKey.eBookSale))
                    cardSelectData += (int)GC.GetRelicValue01(RelicKey.eBookSale);
                else
                    cardSelectData += 3;

                GC.listCardSelector.Add(cardSelectData);
                pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                break;

        }
        gameObject.SetActive(false);
        GC.listBattleReward.Remove(eBattleRewardType);
    }
}
