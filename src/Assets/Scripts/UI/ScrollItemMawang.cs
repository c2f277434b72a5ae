/*
 * Shows one selectable demon-lord entry: the icon of its monster, found through the key's data,
 * and a lock mark when bLock is true.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemMawang : MonoBehaviour
{
    public Image imgThumb;
    public Image imgBG;
    public Image imgLock;
    [HideInInspector]
    public MawangKey eKey;
   
    public void InitItem(MawangKey _eKey, bool bLock)
    {
        eKey = _eKey;
        imgThumb.sprite = BData.GetUnit(BData.GetMawang(eKey).sMonID).imgIcon;
        imgLock.gameObject.SetActive(bLock);
        gameObject.SetActive(true);
    }
}
