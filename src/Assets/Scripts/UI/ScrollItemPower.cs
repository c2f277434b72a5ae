/*
 * Shows one power entry with its sprite and, when bLock is true, a lock mark; the key stays
 * readable through eKey.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPower : MonoBehaviour
{
    public Image imgThumb;
    public Image imgFrame;
    public Image imgLock;
    public PowerKey eKey;
    public void InitItem(PowerKey _eKey, bool bLock)
    {
        eKey = _eKey;
        imgThumb.sprite = BData.GetPower(eKey).sprite;
        imgLock.gameObject.SetActive(bLock);
        gameObject.SetActive(true);
    }
}
