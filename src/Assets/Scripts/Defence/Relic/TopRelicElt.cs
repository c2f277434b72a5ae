/*
 * Shows one relic icon in the top bar. SetRelic sets the sprite and, for repeatable relics, a
 * count, and it caches the RectTransform and its scale. isClick animates the icon between that
 * scale and 10% larger. SetRelic has to run before isClick is set, because ClickAni reads the
 * cached rt and vDefSize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CALMENO;

public class TopRelicElt : MonoBehaviour
{
    public Image imgRelic;
    public Image imgHighlight;
    public Text textCount;
    public GameObject goCount;
    private RelicKey eID;
    public popupRelicInven popupMain;
    private bool bClickFlag;
    private Coroutine cr;
    private Vector3 vDefSize;
    private RectTransform rt;

    private float fTimeClickAni = 10f;

    public bool isClick
    {
        get { return bClickFlag; }
        set
        {
            // The animation starts only when the value actually changes, so setting the same value
            // again leaves the current scale alone.
            if (value != bClickFlag)
            {
                if (cr != null)
                    StopCoroutine(cr);
                cr = StartCoroutine(ClickAni(value));
            }

            bClickFlag = value;
        }
    }

    public void SetRelic(RelicKey _eID, int nCount = 0, bool bHighlight = false)
    {
        eID = _eID;
        imgHighlight.sprite = imgRelic.sprite = BData.GetRelic(eID).sprite;
        if(BData.GetRelic(eID).bRepeat)
        {
            goCount.SetActive(true);
            textCount.text = GC.GetRelicCount(eID).ToString();
            // A repeatable relic the player holds none of is grayed out, and its zero count is
            // still shown.
            if(GC.GetRelicCount(eID) == 0)
                imgRelic.color = Color.gray;
            else
                imgRelic.color = Color.white;
        }
        else
        {
            goCount.SetActive(false);
            imgRelic.color = Color.white;
        }
        rt = GetComponent<RectTransform>();
        vDefSize = rt.localScale;
    }

    IEnumerator ShowHighlight()
    {
        imgHighlight.gameObject.SetActive(false);
        yield break;
    }

    public void OnClick()
    {
        // Clicks do nothing unless the relic inventory popup's main view has focus.
        if (popupRelicInven.single.isFocusedMain)
        {
            // The tooltip key is built from the enum name; for example, eTransDeed gives
            // "[TopBarReliceTransDeed]".
            GC.SetTooltip("[TopBarRelic" + eID + "]", rt, popupRelicInven.single.rt, false, popupRelicInven.single.rt);

            if (popupMain != null)
                popupMain.resetRelicList();
            isClick = true;
        }
    }


    public IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0f;
        float fSize = 0;
        float fPlus = 0.1f;
        while (true)
        {
            // Ten times unscaled deltaTime gives a linear change over about 0.1 seconds, which
            // also runs while the game is paused.
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * fTimeClickAni);

            if (bClick)
                fSize = 1 + fTime * fPlus;
            else
                fSize = 1 + fPlus - fTime * fPlus;
            rt.localScale = vDefSize * fSize;

            if (fTime >= 1f)
                break;
            yield return null;
        }
        if (bClick)
            rt.localScale = vDefSize * (1 + fPlus);
        else
            rt.localScale = vDefSize;
        yield break;
    }
}
