/*
 * A card tile used both in PopupRebirthStore's pack detail list and in its unlock choice panel.
 * InitItem stores the entry, sizes the tile to the card, shows an optional buy-count label and
 * builds the card type that matches the entry's category. OnClick toggles the card, reports it to
 * SelectUnlockCard and shows or hides the tooltip.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ScrollItemRebirthStore : MonoBehaviour
{
    public RectTransform rtMainPanel;
    public RectTransform rtPopup;

    public Text txtName;
    public Text txtDesc;

    public Text txtCost;

    public Button btnBuy;

    public ScrollItemCard itemCard;
    public RectTransform rt;
    public RebirthStoreData data;

    public GameObject goAccBuyCnt;
    public Text textAccBuyCnt;

    public void InitItem(RebirthStoreData _data, RebirthStorePackData _dataPack = null, bool bBuyCnt = false)
    {
        data = _data;

        rt.sizeDelta = itemCard.rtTransform.sizeDelta;
        // Tiles without goAccBuyCnt skip the "(bought / nMax)" label.
        if (goAccBuyCnt != null)
        {
            goAccBuyCnt.SetActive(bBuyCnt);
            textAccBuyCnt.text = "(" + GC.GetRebirthStoreTotalBuyCnt(data.eKey) + " / " + data.nMax + ")";
        }

        switch (_data.eCategory)
        {
            case RebirthStoreCategory.eUnlockRelic:
                // Relic and room entries name their key in strValue, which must match a RelicKey
                // or RoomKey member or Enum.Parse throws. Unit entries pass fValue cast to short,
                // and other categories leave the card as it is.
                itemCard.InitRelicCard(CardCmd.eRebirthStoreDetail, (RelicKey)System.Enum.Parse(typeof(RelicKey), _data.strValue));
                break;
            case RebirthStoreCategory.eUnlockRoom:
                itemCard.InitRoomCard(CardCmd.eRebirthStoreDetail, GC.GetNewPlayerRoom((RoomKey)System.Enum.Parse(typeof(RoomKey), _data.strValue)));
                break;
            case RebirthStoreCategory.eUnlockMW:
            case RebirthStoreCategory.eUnlockUnit:
                itemCard.InitUnitCard(CardCmd.eRebirthStoreDetail, GC.GetNewPlayerMonsterData((short)_data.fValue), null);
                break;
            case RebirthStoreCategory.eAbility:
                itemCard.InitAbilityCard(CardCmd.eRebirthStoreDetail, _data);
                break;
            case RebirthStoreCategory.eFunction:
                itemCard.InitFunctionCard(CardCmd.eRebirthStoreDetail, _data);
                break;
            default:
                break;
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        itemCard.isClick = !itemCard.isClick;
        // Selecting tells the popup to deselect other cards and shows the tooltip placed against
        // rt within rtMainPanel; deselecting sends eNone and hides any tooltip.
        if (itemCard.isClick)
        {
            PopupRebirthStore.single.SelectUnlockCard(data.eKey);
            GC.SetTooltip(itemCard.strTooltip, rt, rtMainPanel, false, rtPopup);
        }
        else
        {
            PopupRebirthStore.single.SelectUnlockCard(ValueKey.eNone);
            if (GC.tooltip != null)
                GC.tooltip.gameObject.SetActive(false);
        }
    }

    public void ItemBuy()
    {
    }
}
