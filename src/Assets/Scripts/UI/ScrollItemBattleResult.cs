/*
 * Fills one battle-result section with monster rows or room rows, each given the same experience
 * amount. Both InitItem overloads first hide every pooled row and set the heading, then take one
 * row per entry from nextItem, which clones the first row when none is hidden.
 */
using CALMENO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 전투 결과: 경험치를 받는 몬스터 줄, 방 줄
public class ScrollItemBattleResult : MonoBehaviour
{
    public Text textTitle;
    public List<ScrollItemBattleResultItem> listItem;

    ScrollItemBattleResultItem nextItem
    {
        get
        {
            for (int i = 0; i < listItem.Count; i++)
            {
                if (!listItem[i].gameObject.activeSelf)
                {
                    listItem[i].gameObject.SetActive(true);
                    return listItem[i];
                }
            }
            // At least one row must be in listItem to copy; SetParent with false keeps the clone's
            // local layout under the same parent.
            GameObject obj = Instantiate(listItem[0].gameObject);
            obj.transform.SetParent(listItem[0].transform.parent, false);
            obj.transform.localScale = Vector2.one;
            ScrollItemBattleResultItem item = obj.GetComponent<ScrollItemBattleResultItem>();
            listItem.Add(item);
            obj.SetActive(true);
            return item;
        }
    }

    public void InitItem(ItemType eType, List<PlayerMonsterData> listData, int nExp)
    {
        ResetItem(eType);
        for (int i = 0; i < listData.Count; i++)
        {
            nextItem.InitUnit(listData[i], nExp);
        }
    }

    public void InitItem(ItemType eType, List<long> listUID, int nExp)
    {
        ResetItem(eType);
        for (int i = 0; i < listUID.Count; i++)
        {
            // Each room is looked up by its ID through GC before its row is filled.
            nextItem.InitRoom(GC.GetPlayerAreaData(listUID[i]), nExp);
        }
    }

    void ResetItem(ItemType eType)
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }
        textTitle.text = BData.GetStrings(eType == ItemType.eRoom ? "UI0071" : "UI0012");
    }
}
