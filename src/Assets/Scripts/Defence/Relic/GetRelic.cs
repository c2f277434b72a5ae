/*
 * Shows the relic just gained, with its sprite, name and description, then fades it in and out
 * over fShowTime seconds and hides the object. Calling it again restarts the fade.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 유물 획득 알림: 방금 얻은 유물을 잠시 보여줌
public class GetRelic : MonoBehaviour
{
    public CanvasGroup cg;
    public Image imgRelic;
    public Text textName;
    public Text textDesc;

    public float fShowTime = 2f;
    private Coroutine cr;

    public void ShowRelicGetAny(RelicKey eKey)
    {
        RelicData data = BData.GetRelic(eKey);
        imgRelic.sprite = data.sprite;
        textName.text = data.strName;
        textDesc.text = GC.GetRelicDesc(eKey);

        gameObject.SetActive(true);
        if (cr != null)
            StopCoroutine(cr);
        // Stopping the running coroutine lets a new relic start its fade from zero.
        cr = StartCoroutine(ShowAni());
    }

    IEnumerator ShowAni()
    {
        float fTime = 0f;
        while (fTime < fShowTime)
        {
            // Unscaled time keeps the fade running while Time.timeScale is 0. The clamp makes the
            // last frame reach alpha 0 before the object hides.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fShowTime);
            // 처음과 끝 0.25초 동안 나타나고 사라짐
            cg.alpha = Mathf.Min(1f, Mathf.Min(fTime, fShowTime - fTime) * 4f);
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
