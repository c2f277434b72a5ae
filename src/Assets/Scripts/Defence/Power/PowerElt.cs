/*
 * Runs one power button. SetPower binds it to a power key, its sprite and its mana cost.
 * RefreshManaCost tints it by whether current mana covers that cost, and OnClick hands the key to
 * the defence page. Two separate coroutines run on it, a looping spin of the auto marker and a
 * short highlight pulse, and OnDisable stops both.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PowerElt : MonoBehaviour
{
    public PowerKey eID;
    public Image imgPower;
    public Text textMana;
    public RectTransform rtAuto;
    private Coroutine crAuto;
    private Coroutine cr;
    private Vector3 initScale;

    public bool isUsable { get { return GC.fMana >= GC.GetPowerCost(eID); } }


    private float showAniTime = 20f;

    public void SetPower(PowerKey _eID, bool bRefreshCost = true)
    {
        eID = _eID;

        var data = BData.GetPower(eID);
        imgPower.sprite = data.sprite;

        if (textMana != null)
            textMana.text = GC.GetPowerCost(eID).ToString();
        if(rtAuto != null)
            rtAuto.gameObject.SetActive(false);

        // The scale at bind time is the base that ShowHighlight scales from and returns to.
        initScale = transform.localScale;

        if (bRefreshCost)
            RefreshManaCost();
    }

    public void OnClick()
    {
        pageDefence.obj.OnActivePower(eID);
        if(pageDefence.obj.bMWAutoAtk)
            pageDefence.obj.RefreshPowerAuto(eID);

    }

    public void SetAuto(bool bAct)
    {
        if (crAuto != null)
            StopCoroutine(crAuto);
        // The marker shows and spins only when the page's auto-attack mode is on and bAct is true.
        rtAuto.gameObject.SetActive(pageDefence.obj.bMWAutoAtk && bAct);
        if (pageDefence.obj.bMWAutoAtk && bAct)
            crAuto = StartCoroutine(AutoAniAtk());
    }

    void OnDisable()
    {
        if (crAuto != null)
            StopCoroutine(crAuto);
        if (cr != null)
            StopCoroutine(cr);
    }

    IEnumerator AutoAniAtk()
    {
        var fTime = 0f;
        while(true)
        {
            // fTime grows by 0.5 per unscaled second, so one full turn takes two seconds and keeps
            // going while the game is paused. Resetting fTime at 1 starts the next turn.
            fTime = Mathf.Min(fTime+(Time.unscaledDeltaTime * 0.5f), 1f);
            rtAuto.localRotation = Quaternion.Euler(0, 0, -360 * fTime);
            if (fTime == 1f) fTime = 0f;
            yield return null;
        }
    }

    public void SetHighlight(bool bEnable)
    {
        if (cr != null)
            StopCoroutine(cr);

        imgPower.rectTransform.anchoredPosition = Vector2.zero;
        if (bEnable)
            cr = StartCoroutine(ShowHighlight());
        else
            transform.localScale = Vector3.one;
            
    }

    public void RefreshManaCost()
    {
        if (textMana != null)
            textMana.color = isUsable ? Color.white : Color.red;
        imgPower.color = isUsable ? Color.white : Color.gray;
    }

    IEnumerator ShowHighlight()
    {
        var fTime = 0f;
        var fRate = 0f;
        while (fTime < 1f)
        {
            // A showAniTime of 20 makes the pulse last about 0.05 unscaled seconds. The scale is
            // initScale times 1 plus 0.1 times the eased rate, and it settles back to initScale.
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * showAniTime);
            fRate = Easing.Back.InOut(fTime);
            transform.localScale = initScale * (1f + fRate * 0.1f);
            yield return null;
        }
        transform.localScale = initScale;
    }
}
