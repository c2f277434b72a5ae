/*
 * Runs a two-tab store popup: BData packs grouped by category fill a pooled ScrollItemMaseogStore
 * list, and a pack's detail panel shows its entries as ScrollItemRebirthStore cards. Selecting a
 * pack sets eSelectItem and enables Buy. Buying an eMaseog pack records the purchase, seeds the
 * unlock draw and opens a panel offering up to three weighted-random entries, and SaveUnlockCard
 * commits the chosen one. Other packs are bought through Purchaser with the ShopID of the same
 * name, after a yes/no prompt when some of their entries are already at their maximum. Escape
 * closes the innermost open panel first.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupRebirthStore : UIPage
{
    /// <summary>
    /// Set in Awake; row scripts call back into the popup through this reference, so it must be set
    /// before they are clicked.
    /// </summary>
    public static PopupRebirthStore single;

    #region Field
    public RebirthStoreCategory eSeleCategory;
    /// <summary>
    /// OnClose runs a cloud save only when this is true; Awake resets it to false.
    /// </summary>
    public bool bPurchased;

    /// <summary>
    /// Key of the pack chosen in the main list, or eNone; ItemBuy, OnRealBuyProduct,
    /// RefreshUnlockList and SaveUnlockCard all read it.
    /// </summary>
    ValueKey eSelectItem;
    public List<ScrollItemMaseogStore> listItem;
    public List<Image> listCategoryImg;
    public Text textCategory1;
    public Text textCategory2;
    public Text textCategory3;
    public Text textCategory4;
    public Text textMaseog;
    public Text textTitle;
    public Text textBack;
    public Text textBuy;
    public Button btnBuy;

    [Header("Pack Detail")]
    ValueKey eSelectPackKey;
    public GameObject goPackDetail;
    public Text textDetailTitle;
    public Text textDetailCate1;
    public Text textDetailCate2;
    public Text textDetailCate3;
    public List<Image> listDetailCateImg;
    public List<ScrollItemRebirthStore> listDetailCards;

    [Header("Select Card")]
    ValueKey eSelectUnlock;
    public GameObject goUnlockCardSelect;

    public Text textSelectCardTitle;
    public List<ScrollItemRebirthStore> listSelectCard;
    public Button btnUnlockCardSelect;
    public Text textUnlockCard;

    /// <summary>
    /// Packs grouped by eCategory, built once in Awake from BData.dictRebirthStorePack.
    /// </summary>
    Dictionary<RebirthStoreCategory, List<RebirthStorePackData>> dictRebirthStore = new Dictionary<RebirthStoreCategory, List<RebirthStorePackData>>();
    #endregion

    /// <summary>
    /// Same pooling as the other two getters below: the first inactive row, or else a clone of
    /// element 0 placed at the parent origin with its scale and added to the list. Each list needs
    /// one template row.
    /// </summary>
    ScrollItemMaseogStore nextItem
    {
        get
        {
            for (int i = 0; i < listItem.Count; i++)
            {
                if (!listItem[i].gameObject.activeSelf)
                    return listItem[i];
            }
            GameObject obj = Instantiate(listItem[0].gameObject);
            obj.transform.SetParent(listItem[0].transform.parent);
            obj.transform.localPosition = new Vector2(0, 0);
            obj.transform.localScale = listItem[0].transform.localScale;
            ScrollItemMaseogStore item = obj.GetComponent<ScrollItemMaseogStore>();
            listItem.Add(item);
            return item;
        }
    }

    ScrollItemRebirthStore nextDetailItem
    {
        get
        {
            for (int i = 0; i < listDetailCards.Count; i++)
            {
                if (!listDetailCards[i].gameObject.activeSelf)
                    return listDetailCards[i];
            }
            GameObject obj = Instantiate(listDetailCards[0].gameObject);
            obj.transform.SetParent(listDetailCards[0].transform.parent);
            obj.transform.localPosition = new Vector2(0, 0);
            obj.transform.localScale = listDetailCards[0].transform.localScale;
            ScrollItemRebirthStore item = obj.GetComponent<ScrollItemRebirthStore>();
            listDetailCards.Add(item);
            return item;
        }
    }

    ScrollItemRebirthStore nextUnlockItem
    {
        get
        {
            for (int i = 0; i < listSelectCard.Count; i++)
            {
                if (!listSelectCard[i].gameObject.activeSelf)
                    return listSelectCard[i];
            }
            GameObject obj = Instantiate(listSelectCard[0].gameObject);
            obj.transform.SetParent(listSelectCard[0].transform.parent);
            obj.transform.localPosition = new Vector2(0, 0);
            obj.transform.localScale = listSelectCard[0].transform.localScale;
            ScrollItemRebirthStore item = obj.GetComponent<ScrollItemRebirthStore>();
            listSelectCard.Add(item);
            return item;
        }
    }

    #region Unity Function
    protected override void Awake()
    {
        base.Awake();
        single = this;

        textCategory1.text = BData.GetStrings("UI0230");
        textCategory2.text = BData.GetStrings("UI0271");
        textCategory3.text = BData.GetStrings("UI0217");
        textTitle.text = BData.GetStrings("UI0216");
        textMaseog.text = GC.uMaseog.ToString("N0");
        textBack.text = BData.GetStrings("UI0203");
        textBuy.text = BData.GetStrings("UI0064");
        btnBuy.interactable = false;

        textDetailCate1.text = BData.GetStrings("UI0213");
        textDetailCate2.text = BData.GetStrings("UI0214");
        textDetailCate3.text = BData.GetStrings("UI0217");

        textSelectCardTitle.text = BData.GetStrings("UI0255");
        textUnlockCard.text = BData.GetStrings("UI0130");
        btnUnlockCardSelect.interactable = false;

        goPackDetail.SetActive(false);
        goUnlockCardSelect.SetActive(false);

        bPurchased = false;

        // Each pack is appended to its category's list, and the list is created the first time
        // that category appears.
        List<RebirthStorePackData> listDetail = new List<RebirthStorePackData>(BData.dictRebirthStorePack.Values);
        for (int i = 0; i < listDetail.Count; i++)
        {
            List<RebirthStorePackData> listPackData;
            if (dictRebirthStore.ContainsKey(listDetail[i].eCategory))
                listPackData = dictRebirthStore[listDetail[i].eCategory];
            else
            {
                listPackData = new List<RebirthStorePackData>();
                dictRebirthStore.Add(listDetail[i].eCategory, listPackData);
            }

            listPackData.Add(listDetail[i]);
            dictRebirthStore[listDetail[i].eCategory] = listPackData;
        }

        // When a key's total bought count exceeds its nMax, GC.SetPlayerRebirthStoreDataCnt is
        // called with nMax, e.g. 7 with nMax 5 becomes 5; a count equal to nMax is left as it is.
        List<ValueKey> listRefresh = new List<ValueKey>(BData.dictRebirthStore.Keys);
        for (int i = 0; i < listRefresh.Count; i++)
        {
            RebirthStoreData data = BData.GetRebirthStore(listRefresh[i]);
            if (GC.GetRebirthStoreTotalBuyCnt(data.eKey) > data.nMax)
                GC.SetPlayerRebirthStoreDataCnt(data.eKey, data.nMax);
        }
        // Opens on the eMaseog tab with the first tab image highlighted and no detail tab
        // highlighted.
        SelectCategoryMaseog(listCategoryImg[0]);
        ResetDetailCategory();

        textMaseog.text = GC.uMaseog.ToString("N0");
    }
    #endregion

    #region Get Info
    /// <summary>
    /// Rebuilds the main list for one category; a category with no packs shows an empty list. The
    /// category is stored so that RefreshList can rebuild the same tab after a purchase.
    /// </summary>
    public void SelectCategory(RebirthStoreCategory eCate)
    {
        Debug.Log(eCate);

        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }

        List<RebirthStorePackData> listPackData;
        if (dictRebirthStore.ContainsKey(eCate))
            listPackData = dictRebirthStore[eCate];
        else
            listPackData = new List<RebirthStorePackData>();

        // Under eForbidden, each pack is hidden once its paired item has been bought, e.g.
        // eOriTania after eMWIfrit, and eOriInheritMonster is hidden once eSuccessionMon reaches
        // its nMax. List.Remove does nothing for a pack that is not in the list.
        if (eCate == RebirthStoreCategory.eForbidden)
        {
            if (GC.CheckBuyRebirthStoreItem(ValueKey.eMWIfrit)) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriTania));
            if (GC.CheckBuyRebirthStoreItem(ValueKey.eMWMino)) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriEmma));
            if (GC.CheckBuyRebirthStoreItem(ValueKey.eMWRich)) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriRebecca));
            if (GC.CheckBuyRebirthStoreItem(ValueKey.eMWNymph)) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriFloria));
            if (GC.CheckBuyRebirthStoreItem(ValueKey.eMWMermaid)) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriMeriel));

            Debug.Log(GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon) + "/" + BData.GetRebirthStore(ValueKey.eSuccessionMon).nMax);
            if (GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon) >= BData.GetRebirthStore(ValueKey.eSuccessionMon).nMax) listPackData.Remove(BData.GetRebirthStorePackData(ValueKey.eOriInheritMonster));
        }

        for (int i = 0; i < listPackData.Count; i++)
        {
            nextItem.InitItem(listPackData[i]);
        }

        eSeleCategory = eCate;
    }

    /// <summary>
    /// Fills the detail panel with the entries of the pack in eSelectPackKey that match the tab.
    /// eUnlock matches any of eUnlockMW, eUnlockUnit, eUnlockRoom and eUnlockRelic; every other tab
    /// needs an exact eCategory match.
    /// </summary>
    public void SelectDetailCategory(RebirthStoreCategory eCate)
    {
        for (int i = 0; i < listDetailCards.Count; i++)
        {
            listDetailCards[i].gameObject.SetActive(false);
        }

        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelectPackKey);
        for (int i = 0; i < data.listDetail.Count; i++)
        {
            RebirthStoreData d = BData.GetRebirthStore(data.listDetail[i]);

            if (eCate != RebirthStoreCategory.eUnlock && eCate != d.eCategory)
                continue;
            if (eCate == RebirthStoreCategory.eUnlock && d.eCategory != RebirthStoreCategory.eUnlockMW && d.eCategory != RebirthStoreCategory.eUnlockUnit
                && d.eCategory != RebirthStoreCategory.eUnlockRoom && d.eCategory != RebirthStoreCategory.eUnlockRelic) continue;

            // The buy-count label is shown for every pack outside eForbidden.
            nextDetailItem.InitItem(d, data, data.eCategory != RebirthStoreCategory.eForbidden);
        }
    }

    /// <summary>
    /// The Select* handlers below call these reset methods and then enable only the tapped image,
    /// so one tab per row stays highlighted.
    /// </summary>
    public void ResetCategory()
    {
        for (int i = 0; i < listCategoryImg.Count; i++)
        {
            listCategoryImg[i].enabled = false;
        }
    }

    public void ResetDetailCategory()
    {
        for (int i = 0; i < listDetailCateImg.Count; i++)
        {
            listDetailCateImg[i].enabled = false;
        }
    }

    public void SelectCategoryMaseog(Image imgButton)
    {
        ResetCategory();
        imgButton.enabled = true;
        SelectCategory(RebirthStoreCategory.eMaseog);
    }

    public void SelectCategoryForbidden(Image imgButton)
    {
        // The flag makes the UI0289 message appear only on the first visit to this tab.
        if (!GC.GetBool(ValueKey.eImsorryForbidden))
        {
            GC.SetBool(ValueKey.eImsorryForbidden, true);
            UIMgr.SetMsg(BData.GetStrings("UI0289"), true);
        }

        ResetCategory();
        imgButton.enabled = true;
        SelectCategory(RebirthStoreCategory.eForbidden);
    }

    public void SelectCategoryAbility(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(RebirthStoreCategory.eAbility);
    }

    public void SelectCategoryFunction(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(RebirthStoreCategory.eFunction);
    }

    public void SelectCategoryPack(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(RebirthStoreCategory.ePack);
    }

    public void SelectCategoryUnlock(Image imgButton)
    {
        ResetDetailCategory();
        imgButton.enabled = true;
        SelectDetailCategory(RebirthStoreCategory.eUnlock);
    }

    public void RefreshList()
    {
        textMaseog.text = GC.uMaseog.ToString("N0");
        SelectCategory(eSeleCategory);
    }

    public void OnClose()
    {
        // BData.ResetMWUnlockItem runs before the page is removed, and the cloud save runs only
        // when bPurchased is set.
        BData.ResetMWUnlockItem();
        UIMgr.RemoveTop();
        if (bPurchased) GPGSMgr.single.CloudSave();
    }

    /// <summary>
    /// eNone, which rows send when deselected, disables Buy; otherwise Buy needs uMaseog of at
    /// least the pack's nCost.
    /// </summary>
    public void SelectItem(ValueKey eKey)
    {
        eSelectItem = eKey;

        btnBuy.interactable = eKey != ValueKey.eNone && GC.uMaseog >= BData.GetRebirthStorePackData(eSelectItem).nCost;
    }

    public void ItemBuy()
    {
        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelectItem);
        // Buy was enabled at selection time, so the cost is checked again here.
        if (data.eCategory == RebirthStoreCategory.eMaseog && GC.uMaseog < data.nCost) return;

        if (data.eCategory == RebirthStoreCategory.eMaseog)
        {
            // First of two BuyRebirthStore calls for one pack: mode 0 here, and mode 1 in
            // SaveUnlockCard once an entry is chosen.
            GC.BuyRebirthStore(eSelectItem, 0);
            // The seed is the buy count plus the key value × 100, e.g. a count of 2 and a key
            // value of 5 give 502. It is set before RefreshUnlockList draws its cards.
            GC.SetRandomSeed(RandomKey.eRebirthStoreUnlock, (int)GC.GetPlayerRebirthStoreData(eSelectItem).nBuyCnt + (int)data.eKey * 100);

            RefreshUnlockList();
            goUnlockCardSelect.SetActive(true);
        }
        else
        {
            Dictionary<ValueKey, int> dictUnlockPack = new Dictionary<ValueKey, int>();

            // Counts the detail entries already at nMax, once per occurrence in listDetail, e.g.
            // [A, A, B] with A maxed gives {A: 2} and sum 2.
            int sum = 0;
            for (int i = 0; i < data.listDetail.Count; i++)
            {
                Debug.Log(data.listDetail[i].ToString());
                if (GC.GetRebirthStoreTotalBuyCnt(data.listDetail[i]) >= BData.GetRebirthStore(data.listDetail[i]).nMax)
                {
                    if (!dictUnlockPack.ContainsKey(data.listDetail[i]))
                        dictUnlockPack.Add(data.listDetail[i], 0);

                    dictUnlockPack[data.listDetail[i]]++;
                    sum++;
                }
            }
            int refundMaseog = 10;
            // With sum 2 the text gets "20 (2x10)", followed by one "<name x count>, " part per
            // maxed key; the " x count" part appears only when the count exceeds 1.
            string itemMsg = "\n" + BData.GetStrings("UI0291").Replace("[1]", (sum * refundMaseog) + " (" + sum + "x" + refundMaseog + ")") + "\n▼\n\n";
            foreach (KeyValuePair<ValueKey, int> kv in dictUnlockPack)
            {
                itemMsg += "<" + GC.GetRebirthStoreName(kv.Key) + (kv.Value > 1 ? " x " + kv.Value : string.Empty) + ">, ";
            }

            // The yes/no prompt is tagged "RealPurchase"; when nothing is maxed the purchase
            // starts at once.
            if (dictUnlockPack.Count > 0) UIMgr.GetMsg().SetYesNo("RealPurchase", BData.GetStrings("UI0290").Replace("[1]", refundMaseog.ToString()) + itemMsg);
            else OnRealBuyProduct();
        }
    }

    public void OnRealBuyProduct()
    {
        // The ShopID is found by the enum name of eSelectItem, so ShopID needs a member with
        // exactly that name or Enum.Parse throws.
        ShopID type = (ShopID)System.Enum.Parse(typeof(ShopID), eSelectItem.ToString());
        Purchaser.single.BuyProductByShopID(type);
    }

    /// <summary>
    /// Draws up to three distinct entries of the selected pack for the unlock panel. Entries at
    /// nMax, units already in listUnlockUnit and rooms already in listUnlockRoom are left out. Each
    /// remaining key goes into listRange nRate times, so with rates 3 and 1 the first key fills
    /// three of the four slots.
    /// </summary>
    public void RefreshUnlockList()
    {
        for (int i = 0; i < listSelectCard.Count; i++)
        {
            listSelectCard[i].gameObject.SetActive(false);
        }

        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelectItem);
        List<ValueKey> listRange = new List<ValueKey>();
        for (int i = 0; i < data.listDetail.Count; i++)
        {
            RebirthStoreData d = BData.GetRebirthStore(data.listDetail[i]);

            if (GC.GetRebirthStoreTotalBuyCnt(d.eKey) >= d.nMax) continue;
            if (d.eCategory == RebirthStoreCategory.eUnlockUnit && GC.current.listUnlockUnit != null && GC.current.listUnlockUnit.Contains((short)d.fValue)) continue;
            if (d.eCategory == RebirthStoreCategory.eUnlockRoom && GC.current.listUnlockRoom != null && GC.current.listUnlockRoom.Contains((RoomKey)System.Enum.Parse(typeof(RoomKey), d.strValue))) continue;

            for (int r = 0; r < d.nRate; r++)
            {
                listRange.Add(d.eKey);
            }
        }

        // After each draw all copies of the key are removed, so no card repeats. Fewer than three
        // distinct keys give fewer cards, and none gives an empty panel.
        for (int i = 0; i < 3; i++)
        {
            if (listRange.Count == 0) break;

            ValueKey eKey = listRange[GC.GetRandom(0, listRange.Count)];
            RebirthStoreData d = BData.GetRebirthStore(eKey);

            nextUnlockItem.InitItem(d, null, data.eCategory != RebirthStoreCategory.eForbidden);

            while (listRange.Contains(eKey)) listRange.Remove(eKey);
        }

        // The confirm button stays off until SelectUnlockCard receives a real key.
        btnUnlockCardSelect.interactable = false;
    }
    #endregion

    #region DetailPackage
    /// <summary>
    /// Stores the pack key before SelectCategoryAbility, which reads it through
    /// SelectDetailCategory, and opens the panel on the eAbility tab.
    /// </summary>
    public void ShowPackDetail(ScrollItemMaseogStore item)
    {
        eSelectPackKey = item.eKey;
        RebirthStorePackData data = BData.GetRebirthStorePackData(item.eKey);
        
        textDetailTitle.text = data.strName;

        goPackDetail.SetActive(true);
        SelectCategoryAbility(listDetailCateImg[0]);
    }

    public void OnDetailClose()
    {
        goPackDetail.SetActive(false);
    }
    #endregion
    #region UnlockReward
    /// <summary>
    /// Clears isClick on every other active card with a different key, so only one card stays
    /// selected; eNone disables the confirm button.
    /// </summary>
    public void SelectUnlockCard(ValueKey eKey)
    {
        eSelectUnlock = eKey;
        for (int i = 0; i < listSelectCard.Count; i++)
        {
            if (listSelectCard[i].gameObject.activeSelf && listSelectCard[i].itemCard.isClick && listSelectCard[i].data.eKey != eKey)
                listSelectCard[i].itemCard.isClick = false;
        }
        btnUnlockCardSelect.interactable = eSelectUnlock != ValueKey.eNone;
    }

    public void SaveUnlockCard()
    {
        // Completes the pack purchase begun in ItemBuy, unlocks the chosen entry, refreshes the
        // counts in the main list and cloud-saves at once, whatever bPurchased holds.
        GC.BuyRebirthStore(eSelectItem, 1);
        GC.UnlockRebirthStoreItem(eSelectItem, eSelectUnlock);

        goUnlockCardSelect.SetActive(false);
        PopupRebirthStore.single.RefreshList();
        UIMgr.SetMsg(BData.GetStrings("UI0256").Replace("[V1]", GC.GetRebirthStoreName(eSelectUnlock)));
        GPGSMgr.single.CloudSave();
    }
    #endregion
    protected override void Update()
    {
        base.Update();
        // Escape acts only while this page is focused, and it closes the innermost layer: the
        // detail panel first, then the unlock panel, else the page itself.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            if (goPackDetail.activeInHierarchy)
                OnDetailClose();
            else if (goUnlockCardSelect.activeInHierarchy)
            {
                // Escape cannot leave the unlock panel: with nothing chosen the UI0255 message is
                // shown, and otherwise the choice is cleared and the tooltip hidden while the
                // panel stays open.
                if (eSelectUnlock == ValueKey.eNone)
                {
                    UIMgr.SetMsg(BData.GetStrings("UI0255"));
                    return;
                }
                else PopupRebirthStore.single.SelectUnlockCard(ValueKey.eNone);

                if (GC.tooltip != null)
                    GC.tooltip.gameObject.SetActive(false);
            }
            else
                OnClose();
        }
    }
}
