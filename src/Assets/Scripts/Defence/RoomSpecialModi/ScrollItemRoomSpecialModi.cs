/*
 * Shows one recipe card for a special room modification: the room to make, a lock, and one
 * material slot per recipe entry, drawn from a growing pool. Clicking an able card highlights it,
 * hands pageDefence the room to make, and enables its select button.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

// 방 특수개조 레시피 카드: 만들 방과 재료 방들
public class ScrollItemRoomSpecialModi : MonoBehaviour
{
    public Image imgRoom;
    public Text textName;
    public Image imgLock;    // 해금되지 않은 레시피
    public Image imgSelect;
    public Button btn;
    public List<ScrollItemRoomSpecialModiItem> listMaterialItem;

    private RoomData data;
    private bool bAble;  // 재료를 모두 가지고 있음

    /// <summary>
    /// Reuses the first inactive pool entry, or clones entry 0 under the same parent. Entry 0 must
    /// exist.
    /// </summary>
    ScrollItemRoomSpecialModiItem nextMaterialItem
    {
        get
        {
            for (int i = 0; i < listMaterialItem.Count; i++)
            {
                if (!listMaterialItem[i].gameObject.activeSelf)
                    return listMaterialItem[i];
            }
            GameObject obj = Instantiate(listMaterialItem[0].gameObject);
            obj.transform.SetParent(listMaterialItem[0].transform.parent, false);
            obj.transform.localScale = Vector2.one;
            ScrollItemRoomSpecialModiItem item = obj.GetComponent<ScrollItemRoomSpecialModiItem>();
            listMaterialItem.Add(item);
            return item;
        }
    }

    public void InitItem(RoomData _data, Dictionary<RoomKey, List<long>> dictHaveRoom, RectTransform rtToolTip, RectTransform rtPopup = null, bool bSetting = true)
    {
        data = _data;

        imgRoom.sprite = data.imgRoom;
        textName.text = data.strName;

        // Locked cards are never able, whatever materials the player holds.
        bool bLock = !BData.listUnlockModiRoom.Contains(data);
        imgLock.gameObject.SetActive(bLock);
        imgSelect.gameObject.SetActive(false);

        bAble = !bLock;
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            // 같은 재료가 여럿이면 가진 방을 하나씩 씀
            List<long> listHave;
            // The caller's dictionary is consumed. For example, with recipe [A, A] and one A
            // owned, the first slot takes it and the second finds none, so bAble becomes false.
            // Cards sharing one dictionary see rooms that earlier cards used as already gone.
            bool bHave = dictHaveRoom.TryGetValue(data.listRecipe[i], out listHave) && listHave.Count > 0;
            if (bHave)
                listHave.RemoveAt(0);
            else
                bAble = false;

            nextMaterialItem.InitItem(this, data.listRecipe[i], rtToolTip, bHave, bLock, bSetting, rtPopup);
        }

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        // Clicks on cards that are locked or lack materials do nothing.
        if (!bAble)
            return;

        List<ScrollItemRoomSpecialModi> list = pageDefence.obj.listSpecialModiList;
        for (int i = 0; i < list.Count; i++)
        {
            // Highlights only this card across the whole list.
            list[i].imgSelect.gameObject.SetActive(list[i] == this);
        }

        // 만들 방 (InitSpecialModiRoomMake가 eRoomID를 읽음)
        PlayerAreaData dataMake = new PlayerAreaData();
        dataMake.eRoomID = data.eRoomKey;
        pageDefence.obj.SetSelectItem(ItemType.eRoom, dataMake);
        pageDefence.obj.btnSpecialModiSelect.interactable = true;
    }
}
