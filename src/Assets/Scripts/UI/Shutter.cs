/*
 * Fades a full-screen black image in and back out, and while the screen is black it runs a command
 * named by a string. It also keeps a pool of card items for reuse. Fade cancels any fade already
 * running, and imgBlack blocks input only while a fade runs.
 */
using CALMENO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shutter : MonoBehaviour {

    
    private Coroutine cr;
    public static Shutter single;
    public Image imgBlack;
    private string strCmd;
    private bool bFadeOut = false;
    
    public List<ScrollItemCard> listCard;
    /// <summary>
    /// Reuses the first inactive card and activates it. If all cards are active, a new CardItem
    /// prefab is parented beside listCard[0], centred, given a disabled button and added to the
    /// pool, so listCard must already hold at least one card.
    /// </summary>
    public ScrollItemCard NextShowCard
    {
        get
        {
            for (int i  = 0; i < listCard.Count; i++)
            {
                if (listCard[i].gameObject.activeInHierarchy)
                    continue;
                listCard[i].gameObject.SetActive(true);
                return listCard[i];
            }
            var go = GameObject.Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
            RectTransform rtNew = go.transform as RectTransform;
            rtNew.SetParent(listCard[0].rtTransform.parent, false);
            rtNew.anchorMax = Vector2.one * 0.5f;
            rtNew.anchorMin = Vector2.one * 0.5f;
            var script = go.GetComponent<ScrollItemCard>();
            script.btnCard.enabled = false;
            listCard.Add(script);
            
            return script;
        }
    }
    public void Awake()
    {
        single = this;
        imgBlack.raycastTarget = false;
    }

    public void Fade(string _strCmd, float fDelay = 0f, float fFadeIn = 1f, float fFadeOut = 1f)
    {
        if (cr != null)
            StopCoroutine(cr);
        strCmd = _strCmd;
        cr  = StartCoroutine(FadeInOut(fDelay, fFadeOut, fFadeIn));
      
    }

    IEnumerator FadeInOut(float fDelay, float fFadeOut, float fFadeIn)
    {
        // The delay uses scaled time, while both fades below use unscaled time.
        if (fDelay > 0)
            yield return new     WaitForSeconds(fDelay);
        Color co = imgBlack.color;
        float fTime = 0f;
        imgBlack.raycastTarget = true;
        while (true)
        {
            // Min clamps fTime to exactly fFadeOut, which lets the Equals check end the loop.
            // Alpha rises from 0 to 1 and always starts at 0, whatever the image's alpha was
            // before.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeOut);
            co.a = fTime / fFadeOut;
            imgBlack.color = co;
            yield return null;
            if (fTime.Equals(fFadeOut))
                break;
        }

        if(strCmd.Equals("InitActionTree"))
        {
            pageDefence.obj.actionTreeCanvas.InitActionTree();
            pageDefence.obj.SettingUI(UIActionType.eActionCardTree);
            // 리뷰
            if (!GC.GetBool(ValueKey.eReview) && (int)GC.current.nDay > 20)
            {
                // The flag is set before the prompt appears, so the prompt is asked only once.
                // PopupMsg handles the Yes answer in its Review case.
                GC.SetBool(ValueKey.eReview, true);
                UIMgr.GetMsg().SetYesNo("Review", BData.GetStrings("UI0163"));
            }
        }
        fTime = 0f;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeIn);
            co.a = 1f - (fTime / fFadeIn);
            imgBlack.color = co;
            yield return null;
            if (fTime.Equals(fFadeIn))
                break;
        }
        imgBlack.raycastTarget = false;
        yield break;
    }
}
