/*
 * Full-screen fade transition that outlives the scene load. It fades imgScreen up to opaque over
 * the fade-out time, loads the target scene asynchronously, fades back to transparent over the
 * fade-in time, then destroys itself. Timing uses unscaled delta time, so the fades still run when
 * Time.timeScale is zero.
 */
using CALMENO;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupSceneChanger : UIPage
{
    [SerializeField]
    public Image imgScreen;

    protected override void Awake()
    {
        base.Awake();
        // Keeps this object alive through LoadSceneAsync so the fade-in can finish on the new
        // scene.
        DontDestroyOnLoad(this);
    }

    public void SetScreenChange(string strTargetScene, float fFadeOutTime, float fFadeInTime, Color colorFade)
    {
        this.imgScreen.color = colorFade;
        StartCoroutine(ChangeScene(strTargetScene, fFadeOutTime, fFadeInTime, colorFade));
    }

    IEnumerator ChangeScene(string strScene, float fFadeOutTime, float fFadeInTime, Color colorFade)
    {
        float fTimer = 0.0f;
        float fRate = 0.0f;
        colorFade.a = 0.0f;
        // Sorting order 10001 draws the fade above canvases with a lower order.
        canvas.sortingOrder = 10001;
        while (fFadeOutTime > 0.0f)
        {
            // Clamping to the duration lets the exact Equals check end the loop at alpha 1. A zero
            // or negative duration skips that fade entirely.
            fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeOutTime);
            fRate = fTimer/ fFadeOutTime;

            colorFade.a = fRate;
            this.imgScreen.color = colorFade;

            if (fTimer.Equals(fFadeOutTime))
            {
                break;
            }

            yield return null;
        }

        yield return SceneManager.LoadSceneAsync(strScene);

        fTimer = 0.0f;
        colorFade.a = 1.0f;
        while (fFadeInTime > 0.0f)
        {
            fTimer = Mathf.Min(fTimer + Time.unscaledDeltaTime, fFadeInTime);
            fRate = fTimer / fFadeInTime;

            colorFade.a = 1.0f - fRate;
            this.imgScreen.color = colorFade;

            if (fTimer.Equals(fFadeInTime))
            {
                break;
            }

            yield return null;
        }

        // Destroys the whole GameObject once the fade-in completes.
        Destroy(this.gameObject);
    }
}
