/*
 * Shows a fusion recipe card and decides whether it can be chosen. InitItem removes one owned
 * monster ID from dictHaveUnit for each recipe slot it fills, so cards filled one after another
 * with the same dictionary compete for the same monsters. A card is choosable only when its recipe
 * is unlocked and every slot found a monster. OnClick then marks this card as the only selected
 * one in the defence page's list and hands the page a new monster carrying just the target ID.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

// 몬스터 융합 레시피 카드: 만들 몬스터와 재료 몬스터들
public class ScrollItemMonsterSpecialModi : MonoBehaviour
{
    public Image imgMonster;
    public Text textName;
    public Image imgLock;    // 해금되지 않은 레시피
    public Image imgSelect;
    public Button btn;
    public List<ScrollItemMonsterSpecialModiItem> listMaterialItem;

    private UnitData data;
    private bool bAble;  // 재료를 모두 가지고 있음

    ScrollItemMonsterSpecialModiItem nextMaterialItem
    {
        get
        {
            // This getter leaves the item hidden, so the same hidden item keeps being returned
            // until something activates it.
            for (int i = 0; i < listMaterialItem.Count; i++)
            {
                if (!listMaterialItem[i].gameObject.activeSelf)
                    return listMaterialItem[i];
            }
            GameObject obj = Instantiate(listMaterialItem[0].gameObject);
            obj.transform.SetParent(listMaterialItem[0].transform.parent, false);
            obj.transform.localScale = Vector2.one;
            ScrollItemMonsterSpecialModiItem item = obj.GetComponent<ScrollItemMonsterSpecialModiItem>();
            listMaterialItem.Add(item);
            return item;
        }
    }

    public void InitItem(UnitData _data, Dictionary<short, List<long>> dictHaveUnit, bool bSetting = true)
    {
        data = _data;

        imgMonster.sprite = data.imgIcon;
        textName.text = data.strName;

        bool bLock = !BData.listUnlockModiMonster.Contains(data);
        imgLock.gameObject.SetActive(bLock);
        imgSelect.gameObject.SetActive(false);

        bAble = !bLock;
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            // 같은 재료가 여럿이면 가진 몬스터를 하나씩 씀
            List<long> listHave;
            // Example: a recipe needing the same monster twice with one owned removes it for the
            // first slot, so the second slot finds an empty list and clears bAble.
            bool bHave = dictHaveUnit.TryGetValue(data.listRecipe[i], out listHave) && listHave.Count > 0;
            if (bHave)
                listHave.RemoveAt(0);
            else
                bAble = false;

            nextMaterialItem.InitItem(this, data.listRecipe[i], bHave, bLock, bSetting);
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (!bAble)
            return;

        List<ScrollItemMonsterSpecialModi> list = pageDefence.obj.listSpecialMonsterModiList;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].imgSelect.gameObject.SetActive(list[i] == this);
        }

        // 만들 몬스터 (InitSpecialModiMonsterMake가 sID를 읽음)
        PlayerMonsterData dataMake = new PlayerMonsterData();
        dataMake.sID = data.sID;
        pageDefence.obj.SetSelectItem(ItemType.eUnit, dataMake);
        pageDefence.obj.btnSpecialMonsterModiSelect.interactable = true;
    }
}
