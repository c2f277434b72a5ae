/*
 * Keeps a stack of UI pages above one root page and plays music and effects through two audio
 * sources it adds to itself. The root instance makes itself the static base in Awake. AddPage
 * instantiates a prefab and Register pushes it, taking input away from the page below and giving
 * the new page a higher canvas sorting order. RemoveTop pops and destroys the focused page and
 * gives input back to the page now on top. Message, yes/no and scene-change popups are all created
 * through AddPage, so they stack the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class UIMgr : UIPage
{
    public static Camera uiCamera;
    /// <summary>
    /// Root page at the bottom of the stack. Register and RemoveTop treat it as index -1 and read
    /// its sorting layer, so they need Awake to have run first.
    /// </summary>
    public static UIMgr single = null;
    /// <summary>
    /// Pages pushed above the root, ordered bottom to top; the last entry is the one Register just
    /// focused.
    /// </summary>
    public static List<UIPage> listPage = new List<UIPage>();
    private static bool loadPackage = false;

    public static UIPage focused;
    public Camera _uiCamera;
    public static AudioSource musicAudioSource;
    public static AudioSource fxAudioSource;
    protected override void Awake ()
	{
		base.Awake ();
        musicAudioSource = gameObject.AddComponent<AudioSource>();
        fxAudioSource = gameObject.AddComponent<AudioSource>();
        single = this;
        focused = this;
        registered = true;
        // The list is static and outlives a scene, so each new root clears pages left from the
        // previous one.
        listPage.Clear();
        if (!loadPackage)
        {
            loadPackage = true;
        }
    }
    public virtual void Resume()
    {

    }    
    /// <summary>
    /// 새로운 UI 페이지 등록
    /// </summary>
	public static void Register(UIPage page)
    {
        page.registered = true;
        // Walks from the current top toward the root (i == -1), switching off the raycaster and
        // the component of each still-enabled page, and stops at the first disabled one. In a
        // normal stack only the previous top is still enabled. The root keeps its component
        // enabled and only loses its raycaster.
        for (int i = listPage.Count - 1; i >= -1; --i)
        {
            UIPage target = i < 0 ? single : listPage[i];
            if (!target.enabled) break;
            GraphicRaycaster rayTarget = target.GetComponent<GraphicRaycaster>();
            rayTarget.enabled = false;
            if (i > -1)
                target.enabled = false;            
        }
        
        focused = page;
        focused.GetComponent<Canvas>().sortingLayerID = single.GetComponent<Canvas>().sortingLayerID;
        // Each level draws ten orders above the one below: the first pushed page gets 10, the
        // second 20, the third 30.
        focused.GetComponent<Canvas>().sortingOrder = listPage.Count * 10 + 10;
		listPage.Add(page);
    }
    /// <summary>
    /// 맨위 페이지 제거
    /// </summary>
	public static void RemoveTop()
    {
        UIPage removePage = focused;
        // The root is never popped, so calling this with no pages above it does nothing.
        if (removePage == null || removePage == single)
            return;
		listPage.Remove (removePage);
		// Unity destroys the object at the end of the frame, but the page is already out of the
		// list, so the count below is the new depth.
		Destroy (removePage.gameObject);		
        
        int nCount = listPage.Count;
        if (nCount > 0)
        {
            focused = listPage[nCount - 1];
        }
        else
        {
            focused = single;
        }
        // Turns pages back on from the new top downward until it meets one still enabled. At the
        // latest this is the root, which Register never disables. Only the focused page keeps its
        // raycaster on; every page passed over has it switched off.
        for (int i = listPage.Count - 1; i > -2; --i)
        {
            UIPage target = i < 0 ? single : listPage[i];
            GraphicRaycaster rayTarget = target.GetComponent<GraphicRaycaster>();
            rayTarget.enabled = target == focused;
            if (target.enabled) break;
            if (i > -1)
                target.enabled = true;            
        }
        focused.Focused();
    }
    /// <summary>
    /// 프리팹을 생성하고 페이지로 등록
    /// [자체 메뉴, 팝업등 다양하게 적용됨]
    /// </summary>
	public static UIPage AddPage(string strName)
    {        
		// If the prefab has no UIPage component, this returns null without registering, and the
		// instantiated object stays in the scene.
		GameObject obj = Instantiate (ResourceMgr.GetEtcPrefab (strName));
        UIPage page = obj.GetComponent<UIPage>();
        if (page == null)
            return null;
		Register (page);
		return page;
    }    
	public static void PlaySoundOneShot(string strName)
	{
		AudioClip clip = ResourceMgr.GetAudio(strName);
        if (clip == null)
            return;

        
		fxAudioSource.PlayOneShot(clip, GC.option.fEffectVolume);	
    }
    public static void PlayMusic(string strName)
    {
        // Looping is set even when the clip lookup fails and nothing starts.
        musicAudioSource.loop = true;
        AudioClip clip = ResourceMgr.GetAudio(strName);
        if (clip == null)
            return;

        musicAudioSource.clip = clip;
        ChangeVolume();
        musicAudioSource.Play();
    }
    public static void ChangeVolume()
    {
        musicAudioSource.volume = GC.option.fBgmVolume;
    }
    public static void StopMusic()
    {
        musicAudioSource.Stop();

    }
    public static void SetMsg(string strMsg, bool bConfirm = true, bool bClose = false,
        string strCmd = "")
    {
        // Each call creates a new PopupMsg page on top of the stack; earlier popups are not
        // reused.
        PopupMsg msg = (PopupMsg)AddPage("PopupMsg");
        msg.SetMsg(strMsg, bConfirm, bClose, strCmd);
    }
    public static void SetYesOrNo(string cmd, string strMsg, bool canClose = false)
    {

        PopupMsg msg = UIMgr.AddPage("PopupMsg") as PopupMsg;
        msg.SetYesNo(cmd, strMsg, canClose);
    }

    public static PopupMsg GetMsg()
    {
        return (PopupMsg)AddPage("PopupMsg");
    }
    public static void ChangeScene(string strScene, float fFadeOut, float fFadeIn, Color colorFade)
    {
        PopupSceneChanger changer = (PopupSceneChanger)AddPage("PopupSceneChanger");
        changer.SetScreenChange(strScene, fFadeOut, fFadeIn, colorFade);
        
    }
    /// <summary>
    /// Runs only when started with StartCoroutine on some MonoBehaviour. WaitForSeconds counts
    /// scaled time, so a timeScale of zero holds it back.
    /// </summary>
    public static IEnumerator WaitAndChangeScene(float fWait, string strScene, float fFadeOut, float fFadeIn, Color colorFade)
    {
        yield return new WaitForSeconds(fWait);
        ChangeScene(strScene, fFadeOut, fFadeIn, colorFade);
    }
    public static IEnumerator WaitAndPlayMusic(float fWait, string strName)
    {
        yield return new WaitForSeconds(fWait);
        PlayMusic(strName);
    }
}
