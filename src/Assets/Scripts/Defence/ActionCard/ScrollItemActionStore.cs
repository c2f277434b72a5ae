/*
 * Runs one entry of the action store. InitStoreItem loads the ActionStoreData for a key, prices
 * it, sets up the shown card and tooltip text, and for the two modification keys counts how many
 * unlocked recipes can be made now. The nPrice property recomputes the price on every read, so the
 * label and the gold check in OnClick use the same formula. OnClick toggles this entry as the
 * page's selected store item, and OnUnClick clears the flag on this entry and its card.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemActionStore : MonoBehaviour
{
    public GameObject goAble;
    public Text txtAble;
    public ScrollItemCard itemCard;
    public Text txtPrice;
    public ActionStoreData data;
    public bool isClick;
    private string tooltipStr = string.Empty;

    /// <summary>
    /// The price is the base price plus nInc times the stored purchase count for the key, cut by
    /// the relic fraction and rounded up. Example: base 100, nInc 20 and a count of 3 give 160; a
    /// relic value of 0.1 then gives CeilToInt(144.0) = 144. Keys with no case here, such as
    /// eMonModi, get no increment.
    /// </summary>
    public int nPrice
    {
        get
        {
            int nPrice = data.nPrice;
            switch(data.eKey)
            {
                case ActionStoreKey.eEgg:
                    nPrice += data.nInc * GC.GetInt(ValueKey.eStoreBuyEgg); 
                    break;
                case ActionStoreKey.eMonCompose:
                    nPrice += data.nInc * GC.GetInt(ValueKey.eStoreBuyMonCompose);
                    break;
                case ActionStoreKey.eMWCompose:
                    nPrice += data.nInc * GC.GetInt(ValueKey.eStoreBuyMWCompose); 
                    break;
                case ActionStoreKey.eBuildPack:
                    nPrice += data.nInc * GC.GetInt(ValueKey.eStoreBuyBuild);
                    break;
                case ActionStoreKey.eRoomModi:
                     nPrice += data.nInc *GC.GetInt(ValueKey.eStoreBuyRoomModi);
                    break;
            }
            nPrice = Mathf.CeilToInt(nPrice * (1 - GC.GetRelicValue01(RelicKey.eTransDeed)));
            return nPrice;
        }
    }
    public void Refresh()
    {
        // Only eRoomModi and eMonModi change the count, so for any other key the badge shows 0.
        var nCount = 0;
        if(data.eKey == ActionStoreKey.eRoomModi)
        {
            var dicRoom = GC.GetAreaByRoomKey();

            var listRoomData = BData.listUnlockModiRoom;
            for(int i = 0; i < listRoomData.Count; i++)
            {
                var bChk = BData.listUnlockModiRoom.Contains(listRoomData[i]);
                if (!bChk)
                    continue;
                // Each candidate gets its own fresh copy of the area lists, so whatever
                // CheckSpecialModiAble does with the dictionary for one candidate cannot carry
                // over to the next candidate or into dicRoom.
                var dicTempRoom = new Dictionary<RoomKey, List<long>>();
                foreach (var item in dicRoom)
                {
                    List<long> list = new List<long>();
                    list.AddRange(item.Value);
                    dicTempRoom.Add(item.Key, list);
                }
                bool bNextChk = true;
                // A candidate counts only if every one of its recipes passes; the first failure
                // stops the check.
                for (int j = 0; j < listRoomData[i].listRecipe.Count; j++)
                {
                    if(!pageDefence.obj.CheckSpecialModiAble(listRoomData[i].listRecipe[j], dicTempRoom))
                    {
                        bNextChk = false;
                        break;
                    }
                }
                if (bNextChk)
                    nCount++;
            }
           
        }
        else if(data.eKey == ActionStoreKey.eMonModi)
        {
            var dicSID = GC.GetPlayerMonsterBySID();
            var listUnit = BData.listUnlockModiMonster;
            for (int i = 0; i < listUnit.Count; i++)
            {
                var bChk = BData.listUnlockModiMonster.Contains(listUnit[i]);
                if (!bChk)
                    continue;
                // Monsters for which CheckSpecialModiMonster returns true are left out of the
                // count.
                if (GC.CheckSpecialModiMonster(listUnit[i].sID))
                    continue;
                var dicTempSID = new Dictionary<short, List<long>>();
                foreach (var item in dicSID)
                {
                    List<long> list = new List<long>();
                    list.AddRange(item.Value);
                    dicTempSID.Add(item.Key, list);
                }
                bool bNextChk = true;
                for (int j = 0; j < listUnit[i].listRecipe.Count; j++)
                {
                    if (!pageDefence.obj.CheckSpecialModiAble(listUnit[i].listRecipe[j], dicTempSID))
                    {
                        bNextChk = false;
                        break;
                    }
                }
                if (bNextChk)
                    nCount++;
            }
           
        }

        // The badge is shown here because InitStoreItem hides it before calling this. N0 formats
        // the count with group separators and no decimals.
        goAble.SetActive(true);
        txtAble.text = nCount.ToString("N0");
    }

    public void InitStoreItem(ActionStoreKey eKey)
    {
        data = BData.GetActionStoreData(eKey);
        // The label is written from nPrice only at init, so it does not follow later counter or
        // relic changes until InitStoreItem runs again.
        txtPrice.text = nPrice + "G";
        isClick = false;
        goAble.SetActive(false);
        tooltipStr = string.Empty;
        switch (eKey)
        {
            case ActionStoreKey.eEgg:
                var list = new List<EggData>(BData.dictEgg.Values);
                itemCard.InitEggCard(CardCmd.eEgg, list[GC.GetRandom(0, list.Count)].sID);
                tooltipStr = BData.GetStrings("UI0233");
                break;
            case ActionStoreKey.eMonCompose:
                itemCard.InitComposeCard(CardCmd.eMonCompose); 
                tooltipStr = BData.GetStrings("UI0239");
                break;
            case ActionStoreKey.eMWCompose:
                itemCard.InitComposeCard(CardCmd.eMWCompose);
                tooltipStr = BData.GetStrings("UI0234");
                break;
            case ActionStoreKey.eBuildPack:
                itemCard.InitBuildPack(CardCmd.eBuildDeck); 
                tooltipStr = BData.GetStrings("UI0238");
                break;
            case ActionStoreKey.eRoomModi:
                // Refresh runs before the card is set up, and it is what shows again the count
                // badge hidden above.
                Refresh();
                itemCard.InitRoomModi(CardCmd.eRoomModi);
                tooltipStr = BData.GetStrings("UI0235");
                break;
            case ActionStoreKey.eMonModi:
                Refresh();
                itemCard.InitMonModi(CardCmd.eMonModi);
                tooltipStr = BData.GetStrings("UI0236");
                break;
        }
        gameObject.SetActive(true);
    }
        
    public void OnClick()
    {
        // A second click on a selected entry hides the shared select button and deselects the
        // entry.
        if (isClick)
        {
            pageDefence.obj.btnActionStoreSelect.gameObject.SetActive(false);
            OnUnClick();
            return;
        }
        pageDefence.obj.AllCardUnClick();
        pageDefence.obj.SetSelectItem(ItemType.eStoreItem, this, false);
        pageDefence.obj.btnActionStoreSelect.gameObject.SetActive(true);
        if (data.eKey == ActionStoreKey.eMonModi || data.eKey == ActionStoreKey.eRoomModi)
            pageDefence.obj.txtActionStoreSelect.text = BData.GetStrings("UI0299");
        else
            pageDefence.obj.txtActionStoreSelect.text = BData.GetStrings("UI0064");
        
        // The button stays visible but cannot be pressed when gold is below the current price. The
        // check uses the same nPrice that the label shows.
        if (GC.nGold >= nPrice)
            pageDefence.obj.btnActionStoreSelect.interactable = true;
        else
            pageDefence.obj.btnActionStoreSelect.interactable = false;
        isClick = true;
        itemCard.isClick = isClick;
        if (GC.tooltip != null)
            GC.tooltip.gameObject.SetActive(false);

        // Because of Trim, a tooltip string made only of whitespace counts as empty, so no tooltip
        // opens for it.
        if (tooltipStr.Trim().Length > 0)
            GC.SetSimpleTooltip(BData.GetStrings("UI0237"), tooltipStr, GetComponent<RectTransform>(), pageDefence.obj.rtTopBoard);

    }
    public void OnUnClick()
    {
        isClick = false;
        if (itemCard.isClick)
            itemCard.isClick = false;

    }
}
