/*
 * Shows the stored settings in GC.option on two volume sliders and four switches, and writes the
 * user's changes back to GC.option. Awake loads the slider values and the localized labels, and
 * shows the title and retire entries only when a pageDefence instance exists. It then redraws each
 * switch from the current values. Each toggle or slider handler changes a GC.option field and then
 * calls the matching redraw method, so the picture always follows the data. The title, retire and
 * quit buttons only open yes/no prompts. Closing, by button or by Escape, saves the options and
 * pops this page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using System;
using UnityEngine.SceneManagement;

public class pageOption : UIPage
{
    public Toggle toggleDamage;
    public Toggle toggleMusicSound;
    public Toggle toggleEffectSound;
    public Toggle toggleGentleman;

    public Slider sliderMusic;
    public Slider sliderEffect;

    public GameObject goTitle;
    public GameObject goRetire;
    public GameObject goQuit;
    public Text textTitleMenu;
    public Text textRetireMenu;
    public Text textQuit;

    public Text textDamage;
    public Text textBGM;
    public Text textFX;
    public Text textGentleman;

    public Text textTitle;
    public RectTransform rtTitle;
    public RectTransform rtRetire;
    

    
    protected override void Awake()
    {
        base.Awake();
        // The sliders get the stored volumes before the switches are redrawn at the end of Awake,
        // so both controls start from the same values.
        sliderMusic.value = GC.option.fBgmVolume;
        sliderEffect.value = GC.option.fEffectVolume;
        // The title and retire entries are shown only while pageDefence.obj is not null.
        goTitle.SetActive(pageDefence.obj != null);
        goRetire.SetActive(pageDefence.obj != null);


        textTitleMenu.text = BData.GetStrings("UI0135");
        textRetireMenu.text = BData.GetStrings("UI0142");
        textQuit.text = BData.GetStrings("UI0120");
        textBGM.text = BData.GetStrings("UI0137");
        textFX.text = BData.GetStrings("UI0138");
        textGentleman.text = BData.GetStrings("UI0287");
        textDamage.text = BData.GetStrings("UI0295");

        goQuit.SetActive(true);

        // Redraws every switch from GC.option. The music and effect switches also set Toggle.isOn
        // here, based on whether their volume is exactly zero.
        toggleMusicStateChange();
        toggleEffectStateChange();
        toggleGentlemanChange();
        toggleShowDamageText();
    }
    protected override void Start()
    {
        base.Start();
        // Sizes each label to the width of its text, then moves its container left by 40% of that
        // width. For example, a title 200 units wide puts rtTitle at x = -80 and keeps its y.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2(textTitle.rectTransform.sizeDelta.x * 0.4f * (-1f), rtTitle.anchoredPosition.y);
        textRetireMenu.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textRetireMenu.preferredWidth);
        rtRetire.anchoredPosition = new Vector2(textRetireMenu.rectTransform.sizeDelta.x * 0.4f * (-1f), rtRetire.anchoredPosition.y);
    }
    #region dmage Toggle
    /// <summary>
    /// When off, this paints the "On" image black and moves the "pointer" child to x = -50. When
    /// on, it paints the image purple (99, 65, 186) and puts the pointer at x = 0. All four redraw
    /// methods need children named exactly "On", holding an Image, and "pointer".
    /// </summary>
    private void toggleShowDamageText()
    {
        if (!GC.option.bShowDmageText)
        {
            toggleDamage.transform.Find("On").GetComponent<Image>().color = new Color(0.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f);
            toggleDamage.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0, 0);
        }
        else
        {
            toggleDamage.transform.Find("On").GetComponent<Image>().color = new Color(99f / 255f, 65f / 255f, 186f / 255f);
            toggleDamage.transform.Find("pointer").transform.localPosition = new Vector3(0, 0, 0);
        }
    }
    #endregion
    #region music Toggle
    /// <summary>
    /// The music switch shows off only when the volume is exactly 0.0. Any other value, such as
    /// 0.05 from the slider, shows it on.
    /// </summary>
    private void toggleMusicStateChange()
    {
        if (GC.option.fBgmVolume == 0.0f)
        {
            toggleMusicSound.transform.Find("On").GetComponent<Image>().color = new Color(0.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f);
            toggleMusicSound.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0, 0);
            // In Unity, assigning isOn raises onValueChanged when the value changes, so any
            // handler bound to this toggle can run again from here.
            toggleMusicSound.isOn = false;
        }
        else
        {
            toggleMusicSound.transform.Find("On").GetComponent<Image>().color = new Color(99f / 255f, 65f / 255f, 186f / 255f);
            toggleMusicSound.transform.Find("pointer").transform.localPosition = new Vector3(0, 0, 0);
            toggleMusicSound.isOn = true;
        }
    }
    #endregion
    #region Effect Toggle
    private void toggleEffectStateChange()
    {
        if (GC.option.fEffectVolume == 0.0f)
        {
            toggleEffectSound.transform.Find("On").GetComponent<Image>().color = new Color(0.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f);
            toggleEffectSound.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0, 0);
            toggleEffectSound.isOn = false;
        }
        else
        {
            toggleEffectSound.transform.Find("On").GetComponent<Image>().color = new Color(99f / 255f, 65f / 255f, 186f / 255f);
            toggleEffectSound.transform.Find("pointer").transform.localPosition = new Vector3(0, 0, 0);
            toggleEffectSound.isOn = true;
        }
    }
    #endregion
    #region gentleManMode Toggle
    private void toggleGentlemanChange()
    {
        if (!GC.option.bGentleman)
        {
            toggleGentleman.transform.Find("On").GetComponent<Image>().color = new Color(0.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f);
            toggleGentleman.transform.Find("pointer").transform.localPosition = new Vector3(-50, 0, 0);
        }
        else
        {
            toggleGentleman.transform.Find("On").GetComponent<Image>().color = new Color(99f / 255f, 65f / 255f, 186f / 255f);
            toggleGentleman.transform.Find("pointer").transform.localPosition = new Vector3(0, 0, 0);
        }
    }
    #endregion
    #region OnToggled
    /// <summary>
    /// Flips the damage-text flag and redraws the switch. GC.option is saved only in OnClose.
    /// </summary>
    public void toggledShowDamageMode()
    {
        if (GC.option.bShowDmageText)
        {
            GC.option.bShowDmageText = false;

        }
        else
        {
            GC.option.bShowDmageText = true;
        }

        toggleShowDamageText();
    }

    /// <summary>
    /// Reads the toggle's new isOn. Turning it on from silence restores full volume (0 becomes
    /// 1.0). Turning it on while the volume is nonzero keeps the volume. Turning it off sets 0.
    /// </summary>
    public void toggledMusicSound()
    {
        if (toggleMusicSound.isOn && GC.option.fBgmVolume == 0.0f)
        {
            GC.option.fBgmVolume = 1.0f;
        }
        else if (!toggleMusicSound.isOn)
        {
            GC.option.fBgmVolume = 0.0f;
        }
        sliderMusic.value = GC.option.fBgmVolume;
        toggleMusicStateChange();

        // Of the two toggle handlers, only the music one calls UIMgr.ChangeVolume.
        UIMgr.ChangeVolume();
    }

    /// <summary>
    /// Follows the same isOn rule as the music handler, for the effect volume.
    /// </summary>
    public void toggledEffectSound()
    {
       
        if (toggleEffectSound.isOn && GC.option.fEffectVolume == 0.0f)
        {
            GC.option.fEffectVolume = 1.0f;
        }
        else if (!toggleEffectSound.isOn)
        {
            GC.option.fEffectVolume = 0.0f;
        }
        sliderEffect.value = GC.option.fEffectVolume;
        toggleEffectStateChange();
    }

    /// <summary>
    /// Flips the gentleman flag and redraws its switch.
    /// </summary>
    public void toggledGentlemanMode()
    {
        if (GC.option.bGentleman)
        {
            GC.option.bGentleman = false;

        }
        else
        {
            GC.option.bGentleman = true;
        }
        toggleGentlemanChange();
    }
    #endregion

   
    /// <summary>
    /// Copies the slider into GC.option, applies it through UIMgr and lets the defence page refresh
    /// if one exists. It then redraws the switch, so dragging the slider to 0 shows the switch as
    /// off.
    /// </summary>
    public void ChangeBgmSoundVolume()
    {
        GC.option.fBgmVolume = sliderMusic.value;
        UIMgr.ChangeVolume();
        if (pageDefence.obj != null)
        {
            pageDefence.obj.SetOptionValue();
        }
        toggleMusicStateChange();
    }

    /// <summary>
    /// Works like the music slider handler, but does not call UIMgr.ChangeVolume.
    /// </summary>
    public void ChangeEffectSoundVolume()
    {
        GC.option.fEffectVolume = sliderEffect.value;
        if (pageDefence.obj != null)
        {
            pageDefence.obj.SetOptionValue();
        }
        toggleEffectStateChange();
    }

    /// <summary>
    /// Plays a click and opens a yes/no dialog keyed "GoToMain". This method does not leave the
    /// page itself.
    /// </summary>
    public void GotoMain()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        UIMgr.GetMsg().SetYesNo("GoToMain", BData.GetStrings("UI0136"), false);
    }

    public void OnQuit()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        UIMgr.GetMsg().SetYesNo("Quit", BData.GetStrings("UI0131"), false);
    }

    public void OnRetire()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        UIMgr.GetMsg().SetYesNo("Retire", BData.GetStrings("UI0143"), false);
    }

    protected override void Update()
    {
        base.Update();

        // Escape closes the page only while UIMgr reports this page as focused. If another page is
        // focused, the key is ignored here.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
            OnClose();
    }

    /// <summary>
    /// Saves the options before the page is removed. It also copies isAutoMWAtk, which this page
    /// never changes, into the defence page's bMWAutoAtk when a defence page exists.
    /// </summary>
    public void OnClose()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        SaveManager.OptionDataSave();
        if (pageDefence.obj != null)
        {
            pageDefence.obj.bMWAutoAtk = GC.option.isAutoMWAtk;
        }
        UIMgr.RemoveTop();
    }
}
