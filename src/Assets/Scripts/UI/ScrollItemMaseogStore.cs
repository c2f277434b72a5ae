/*
 * A selectable pack row in PopupRebirthStore's main list. InitItem fills the name, bought count,
 * price and thumbnail, and grays out packs that cannot be bought. The isClick setter animates the
 * thumbnail scale with ClickAni and reports the selection to PopupRebirthStore.single.SelectItem,
 * and OnClick keeps at most one row selected across the popup's listItem.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class ScrollItemMaseogStore : MonoBehaviour
{
    bool bClick;
    /// <summary>
    /// Every set notifies the popup, even with an unchanged value, so InitItem's isClick = false
    /// sends SelectItem(eNone) and each list rebuild leaves Buy disabled. Any running animation is
    /// stopped first, and a new one starts only when the value changes.
    /// </summary>
    public bool isClick
    {
        get
        {
            return bClick;
        }
        set
        {
            if (cr != null)
            {
                StopCoroutine(cr);
            }
            if (value != bClick)
                cr = StartCoroutine(ClickAni(value));
            bClick = value;
            if (bClick)
            {
                PopupRebirthStore.single.SelectItem(eKey);
            }
            else
            {
                PopupRebirthStore.single.SelectItem(ValueKey.eNone);
            }
        }
    }

    Coroutine cr;
    public RectTransform rtImage;
    public Image imgItemThumb;
    public Image imgThumb;
    public Text textPrice;
    public Text textDetail;
    public Text textName;
    public Text textCnt;
    public Button btn;
    [HideInInspector]
    public ValueKey eKey;
    int nTotalItem;
    int nNowBuyItem;
    public Image imgPriceIcon;

    /// <summary>
    /// eMaseog rows stay buyable while bought entries are fewer than the pack total, e.g. 3 of 5 is
    /// buyable and 5 of 5 is not. eForbidden rows stay buyable until their ShopID is purchased, and
    /// other categories never are.
    /// </summary>
    bool bBuyAble
    {
        get
        {
            if(data.eCategory == RebirthStoreCategory.eMaseog) return nTotalItem > nNowBuyItem;
            if(data.eCategory == RebirthStoreCategory.eForbidden) return !GC.CheckShopPurchase((ShopID)System.Enum.Parse(typeof(ShopID), data.eKey.ToString()));
            return false;
        }
    }

    RebirthStorePackData data;
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it restores the
    /// thumbnail to its unscaled size.
    /// </summary>
    public void Reset()
    {
        rtImage.localScale = new Vector2(1f, 1f);
    }

    public void InitItem(RebirthStorePackData data)
    {
        this.data = data;
        eKey = data.eKey;
        textDetail.text = BData.GetStrings("UI0229");

        textName.text = data.strName;

        if (data.eCategory == RebirthStoreCategory.eMaseog)
        {
            nTotalItem = data.nTotalCnt;
            nNowBuyItem = 0;
            // Sums the bought counts of all detail entries, e.g. counts of 1 and 2 with nTotalCnt
            // 5 show "(3/5)".
            for (int i = 0; i < data.listDetail.Count; i++)
            {
                nNowBuyItem += GC.GetRebirthStoreTotalBuyCnt(data.listDetail[i]);
            }
            textCnt.text = "(" + nNowBuyItem + "/" + nTotalItem + ")";
            textCnt.gameObject.SetActive(true);
        }
        else if(data.eCategory == RebirthStoreCategory.eForbidden)
        {
            textCnt.gameObject.SetActive(false);
        }

        btn.interactable = bBuyAble;
        imgItemThumb.sprite = data.icon;
        imgItemThumb.color = bBuyAble ? Color.white : Color.gray;

        if (data.eCategory == RebirthStoreCategory.eMaseog)
        {
            imgPriceIcon.sprite = ResourceMgr.GetEtcSprite("maseog");
            textPrice.text = data.nCost.ToString("N0");
            imgPriceIcon.gameObject.SetActive(true);
            // The price text starts 40 units in, leaving room for the icon. eForbidden rows hide
            // the icon and use the full width for the store price from Purchaser.
            textPrice.rectTransform.offsetMin = new Vector2(40f, 0f);
        }
        else if(data.eCategory == RebirthStoreCategory.eForbidden)
        {
            imgPriceIcon.gameObject.SetActive(false);
            textPrice.rectTransform.offsetMin = Vector2.zero;
            ShopID type = (ShopID)System.Enum.Parse(typeof(ShopID), data.eKey.ToString());
            textPrice.text = Purchaser.single.GetProductPrice(type);
        }

        gameObject.SetActive(true);

        isClick = false;
    }

    public void OnClick()
    {
        for (int i = 0; i < PopupRebirthStore.single.listItem.Count; i++)
        {
            // Deselects every other selected row before toggling this one.
            if (PopupRebirthStore.single.listItem[i].isClick && this != PopupRebirthStore.single.listItem[i])
                PopupRebirthStore.single.listItem[i].isClick = false;
        }
        isClick = !isClick;
    }

    /// <summary>
    /// Scales the image between 1 and 1.1 over about 0.2 s of unscaled time, so it also runs while
    /// Time.timeScale is 0. For example, after 0.1 s fTime is 0.5 and the scale is 1.05 in either
    /// direction; the final scale is set exactly after the loop.
    /// </summary>
    public IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0f;
        float fSize = 0f;
        float fPlus = 0.1f;

        while (true)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * 5f);
            if (bClick)
            {
                fSize = 1f + fTime * fPlus;
            }
            else
            {
                fSize = 1f + fPlus - (fTime * fPlus);
            }

            rtImage.localScale = Vector2.one * fSize;

            if (fTime >= 1f) break;
            yield return null;
        }

        if (bClick)
        {
            rtImage.localScale = Vector2.one * (1f + fPlus);
        }
        else
        {
            rtImage.localScale = Vector2.one;
        }
    }
}
