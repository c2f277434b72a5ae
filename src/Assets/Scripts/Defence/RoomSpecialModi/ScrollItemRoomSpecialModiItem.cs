/*
 * Shows one room slot in the room special-modification panel. InitItem sets its sprite, its lock
 * and have overlays, and its grade stars. OnClick has two uses: in setting mode it clears an
 * assigned area, and otherwise it shows the room tooltip and passes the click on to the parent
 * item.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemRoomSpecialModiItem : MonoBehaviour
{
    public Image imgRoom;
    public RoomKey eRoomKey;
    public Image imgLock;
    public bool bLock;
    public Image imgHave;
    private bool bSetting;
    public RectTransform rt;
    public Button btn;
    public bool bHave;

    private ScrollItemRoomSpecialModi itemParent;
    private RectTransform rtToolTip;
    private RectTransform rtPopup;

    private long uAreaID; 

    public List<GameObject> listGradeStar;
    /// <summary>
    /// Assigning a nonzero area ID hides the imgHave overlay, and setting it back to 0 shows the
    /// overlay again.
    /// </summary>
    public long uSelectID { get { return uAreaID; }
        set
        {
            uAreaID = value;
            imgHave.gameObject.SetActive(uAreaID == 0);
        }
    }
    public void InitItem( ScrollItemRoomSpecialModi _itemParent, RoomKey eKey, RectTransform _rtToolTip, bool bChk = false, bool _bLock = false, bool _bSetting = false, RectTransform _rtPopup = null)
    {
        bSetting = _bSetting;
        eRoomKey = eKey;
        bLock = _bLock;
        bHave = bChk;
        itemParent = _itemParent;
        rtToolTip = _rtToolTip;
        rtPopup = _rtPopup;

        imgRoom.sprite = BData.GetRoom(eKey).imgRoom;
        imgRoom.rectTransform.offsetMax = new Vector2(-10, -10);
        imgRoom.rectTransform.offsetMin = new Vector2(10, 10);
        // The backing field is set directly, skipping the setter, so the overlay state chosen just
        // below is not overwritten.
        uAreaID = 0;
        if (_bLock)
        {
            imgLock.gameObject.SetActive(bLock);
            imgHave.gameObject.SetActive(true);
        }
        else
        {
           
            imgLock.gameObject.SetActive(false);
            imgHave.gameObject.SetActive(!bChk);
        }
        int nGrade = BData.GetRoom(eRoomKey).byGrade;
        for(int i = 0; i < listGradeStar.Count; i++)
        {
            // Stars show up to and including index byGrade, so grade 0 shows one star and grade 2
            // shows three, limited by how many stars the list holds.
            if (i <= nGrade)
                listGradeStar[i].gameObject.SetActive(true);
            else
                listGradeStar[i].gameObject.SetActive(false);
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        Debug.Log(bSetting);
        if (bSetting)
        {
            // An empty slot ignores the click. A filled one is cleared, and the page refreshes its
            // material list.
            if (uSelectID == 0)
                return;
            uSelectID = 0;
            if (pageDefence.obj != null)
            {
                pageDefence.obj.RefreshSpecialModiMaterial();
            }
        }
        else
        {
            if(rtPopup != null)
            {
                Debug.Log(rtPopup.name);
            }
            if(rtToolTip != null)
            {
                Debug.Log(rtToolTip.name);
            }
            GC.SetTooltip("[Room" + eRoomKey + "]", rt, rtToolTip, false, rtPopup);
            // 선택
            if (itemParent.btn != null && itemParent.btn.enabled)
            {
                itemParent.OnClick();
            }
        }
    }

}
