/*
 * Shows a timed alert: InitAlert activates the object, fills the texts, picks a background sprite
 * and restarts the fade coroutine, while Update jitters the canvas group around its resting
 * position until Shake's intensity runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AlertBox : MonoBehaviour
{
    public Text txtAlertMsg;
    public Text txtAlertDesc;
    public CanvasGroup cg;

    Color color;
    Vector3 originPosition;
    Quaternion originRotation;

    public UnityEngine.UI.Image backImage;
    public Sprite defaultSprite;
    public Sprite[] skillSprite;

    public bool isShaked;
    public float shake_decay = 0.01f;
    public float coef_shake_intensity = 1f;
    float shake_intensity = 0f;

    Coroutine cr;

    void Awake()
    {
        // Captured once; Update snaps the group back here whenever shaking ends.
        originPosition = cg.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (shake_intensity > 0)
        {
            cg.transform.localPosition = originPosition + Random.insideUnitSphere * coef_shake_intensity;
            // Intensity only counts frames down; with defaults 1 and 0.01 the jitter lasts about
            // 100 frames.
            shake_intensity -= shake_decay;
        }
        else
        {
            cg.transform.localPosition = originPosition;
        }
    }

    public void InitAlert(string Msg, string Desc, bool Shaking = false)
    {
        gameObject.SetActive(true);

        txtAlertMsg.text = Msg;

        if (isShaked && Shaking)
        {
            Shake();
        }

        if (txtAlertDesc != null)
        {
            txtAlertDesc.text = Desc;
        }

        if (Shaking)
            backImage.sprite = skillSprite[Random.Range(0, skillSprite.Length)];
        else
            backImage.sprite = defaultSprite;


        // Stopping the earlier fade gives a new alert its full 1.5 seconds.
        if (cr != null)
        {
            StopCoroutine(cr);
        }
        cr = StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        color = Color.white;

        float fAlpha = 0;
        cg.alpha = 1;

        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            // Alpha drops 4 per unscaled second, so fading takes about 0.25 seconds even while
            // paused.
            fAlpha += Time.unscaledDeltaTime * 4;
            cg.alpha = 1 - fAlpha;

            if (cg.alpha <= 0)
                break;

            yield return null;
        }

        this.gameObject.SetActive(false);
    }

    public void Shake()
    {
        shake_intensity = coef_shake_intensity;
    }
}
