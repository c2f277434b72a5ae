/*
 * Shows one slot of the player's monster list. ItemActive shows an empty slot, and InitItem fills
 * it with a monster's icon and list position. The isClick property sends the monster to the page's
 * left card and plays a short grow animation.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemPlayerMonster : MonoBehaviour
{
    public Text txtMonName;
    public Text txtMonDesc;
    public Text txtRecoverCost;
    public Text txtBattleSet;
    public Image imgMonIcon;
    public Image imgChk;
    public Image imgFrame;
    public Button btnRecover;
    public Button btnSetBattle;
    public PlayerMonsterData data;
    public RectTransform rtTransform;
    public int pos;
    private bool bClickFlag;
    private Coroutine cr;


    public void ItemActive()
    {
        gameObject.SetActive(true);
       
        imgMonIcon.gameObject.SetActive(false);
        imgFrame.gameObject.SetActive(false);
    }

    public void InitItem(PlayerMonsterData _data, int _pos)
    {
        pos = _pos;
        data = _data;
        imgMonIcon.gameObject.SetActive(true);
        if (imgFrame != null)
            imgFrame.gameObject.SetActive(true);
        imgMonIcon.sprite = BData.GetUnit(data.sID).imgIcon;
        gameObject.SetActive(true);
    }

    public void SetBattleDisposition()
    {
        // The page is told which list position was chosen and sorts the list again before this
        // slot is marked as selected.
        pageDefence.obj.nSelectBatchMonsterPos = pos;
        pageDefence.obj.RefreshBatchMonsterListSort(true);
        isClick = true;
    }

    public bool isClick
    {
        get { return bClickFlag; }
        set
        {
            bClickFlag = value;
            // Any running scale animation is stopped first, so two animations never compete over
            // localScale.
            if (cr != null)
                StopCoroutine(cr);
            if (bClickFlag)
            {
                pageDefence.obj.SettingLeftCard(ItemType.ePlayerMonster, data);
                // StartCoroutine cannot run on an inactive object, so a hidden slot is selected
                // without the animation.
                if(gameObject.activeInHierarchy)
                    cr = StartCoroutine(ClickAni(value));
            }
            else
            {
                // Deselecting snaps back to normal scale at once instead of animating.
                rtTransform.localScale = Vector2.one;
            }
        }
    }

    IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0f;
        float fSize = 0f;
        float fPlus = .2f;
        while (true)
        {
            // Ten times deltaTime makes the animation last about 0.1 seconds of scaled time, so it
            // freezes while the game is paused. The scale eases from 1.0 to 1.2.
            fTime = Mathf.Min(1f, fTime + Time.deltaTime * 10);

            if (bClick)
                fSize = 1 + Easing.Exponential.Out(fTime) * fPlus;
            else
                fSize = 1 + fPlus - Easing.Exponential.Out(fTime)* fPlus;
            rtTransform.localScale = Vector2.one * fSize;

            if (fTime >= 1f)
                break;
            yield return null;
        }
        if(bClick)
            rtTransform.localScale = Vector2.one * (1 + fPlus);
         else
            rtTransform.localScale = Vector2.one;
        yield break;
    }

}
