/*
 * Shows the shared message popup in one of two modes: SetMsg for a single confirm button and
 * SetYesNo for a yes/no pair. Each mode stores a command string. ClickYes and ClickNo switch on
 * that string to run the matching game action, and most cases pop the popup with UIMgr.RemoveTop
 * before or after the action. While the popup has focus, Update maps Escape to Close, then No,
 * then Yes, depending on which buttons are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class PopupMsg : UIPage
{
    public Text textMsg;
    public GameObject goConfirm;

    public GameObject goYes;
    public GameObject goNo;
    public GameObject goClose;
    public RectTransform rtPanel;


    /// <summary>
    /// This string selects the action in ClickYes and ClickNo; an empty or unknown value just
    /// closes the popup.
    /// </summary>
    private string strCmd = string.Empty;

    public void SetMsg(string strMsg, bool bConfirm = true, bool bClose = false, string cmd  = "")
    {
        goConfirm.SetActive(bConfirm);
        goYes.SetActive(false);
        goNo.SetActive(false);
        goClose.SetActive(bClose);
        textMsg.text = strMsg;

        // The panel grows only when the text's preferred height is over 286; for example, a height
        // of 300 sets the panel to 380. Shorter text leaves the panel at whatever size it already
        // has.
        if(textMsg.preferredHeight + 64 > 350)
        {
            rtPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMsg.preferredHeight + 80);
        }
        strCmd = cmd;
    }
    public void SetYesNo(string cmd, string strMsg, bool canClose = false)
    {
        strCmd = cmd;
        goYes.SetActive(true);
        goNo.SetActive(true);
        goClose.SetActive(canClose);
        goConfirm.SetActive(false);
        textMsg.text = strMsg;

        if (textMsg.preferredHeight + 64 > 350)
        {
            rtPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textMsg.preferredHeight + 80);
        }

    }
    /// <summary>
    /// base.Update runs first so that the UIPage per-frame work still happens.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(UIMgr.focused == this)
            {
                // When only the confirm button is visible, Escape acts as Yes, which for an
                // unknown command just closes the popup.
                if(goClose.activeInHierarchy)
                {
                    Close();
                }
                else if(goNo.activeInHierarchy)
                {
                    ClickNo();
                }
                else
                {
                    ClickYes();
                }
            }
        }
    }

    public void ClickYes()
    {
        UIMgr.PlaySoundOneShot("Sword confirm");
        switch (strCmd)
        {
            case "SkipRoomSucc":
                UIMgr.RemoveTop();
                if(pageTitle.obj != null)
                {
                    pageTitle.obj.bSkip = true;
                    pageTitle.obj.OnDiffSelect();
                }
                break;
            case "SkipMonSucc" :
                UIMgr.RemoveTop();
                if (pageTitle.obj != null)
                {
                    pageTitle.obj.bSkip = true;
                    pageTitle.obj.InitRoomSuccession(false);
                }
                break;
            case "RealPurchase":
                UIMgr.RemoveTop();
                PopupRebirthStore.single.OnRealBuyProduct();
                break;
            case "SkipUnitSkillChange":
                UIMgr.RemoveTop();
                pageDefence.obj.bUnitSkillChangeEnd = true;
                pageDefence.obj.NextScene(true);
                break;

            case "RebirthChk":
                {
                    UIMgr.RemoveTop();
                    // Player data is saved before the change to the title scene is requested.
                    SaveManager.PlayerDataSave();
                    UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
                    UIMgr.PlaySoundOneShot("se_111_rebirth");
                    break;
                }
            case "RoomSpecialModi":
                {
                    UIMgr.RemoveTop();
                    pageDefence.obj.InitSpecialModiRoomMake();
                    break;
                }
            // This answers the review prompt that Shutter raises after the action tree fades in.
            case "Review":
                UIMgr.RemoveTop();
                Application.OpenURL("market://details?id=com.VeldaFen.DungeonMaker");
                break;
            case "SkipBuild":
                UIMgr.RemoveTop();
                pageDefence.obj.RealSkipBuild();
                break;
            case "Retire":
                // Retire and Quit do not remove the popup themselves.
                GC.OnRetire();
                break;
            case "Quit":
                Application.Quit();
                break;
            case "GoToMain":
                UIMgr.RemoveTop();
                UIMgr.ChangeScene("1_Title", 1f, 0.5f, Color.black);
                break;
            case "Rest":
                {
                    // 30% 회복
                    GC.HealMawangByRate(0.3f);
                    // eRestGetMana raises max mana before eRestRegenMana fills mana, so the refill
                    // includes the new point.
                    if(GC.CheckRelic(RelicKey.eRestGetMana))
                        GC.nMaxMana++;
                    if (GC.CheckRelic(RelicKey.eRestRegenMana))
                        GC.fMana = GC.nMaxMana;

                    // These relics add their value to the stored stats each time Rest is
                    // confirmed.
                    if (GC.CheckRelic(RelicKey.eUnknowRelic1))
                        GC.AddFloat(ValueKey.eMonsterATK, GC.GetRelicValue01(RelicKey.eUnknowRelic1));
                    if (GC.CheckRelic(RelicKey.eUnknowRelic2))
                        GC.AddFloat(ValueKey.eTrapDamageRate, GC.GetRelicValue01(RelicKey.eUnknowRelic2));
                    if (GC.CheckRelic(RelicKey.eUnknowRelic18))
                        GC.AddMWStat(BuffKey.eHP, GC.GetRelicValue01ToInt(RelicKey.eUnknowRelic18));
                    
                    //그리고 지나가기
                    pageDefence.obj.NextScene(true);
                    UIMgr.RemoveTop();
                    break;
                }
            case "NextDay":
                {
                    // Pending battle rewards are cleared before the next day starts.
                    GC.listBattleReward.Clear();
                    UIMgr.RemoveTop();
                    pageDefence.obj.NextDay();
                    break;
                }
            case "MonsterBatch":
                {
                    // SaveMonsterBatch runs while the popup is still on the stack, and the popup
                    // is removed afterwards.
                    pageDefence.obj.SaveMonsterBatch(true);
                    UIMgr.RemoveTop();
                    break;
                }
            case "SkipMonEquipSet":
                {
                    pageDefence.obj.bMonEquipSet = true;
                    pageDefence.obj.NextScene(true);
                    UIMgr.RemoveTop();
                    break;
                }
            case "SkipMWCompose":
                {
                    pageDefence.obj.bMWCompose = true;
                    pageDefence.obj.NextScene(true);
                    UIMgr.RemoveTop();
                    break;
                }
            case "SkipMonCompose":
                {
                    pageDefence.obj.bMonCompose = true;
                    pageDefence.obj.NextScene(true);
                    UIMgr.RemoveTop();
                    break;
                }
            case "SkipRewardSelect":
                {
                    // Any card-select reveal still running is stopped before the scene advances.
                    if(pageDefence.obj.crShowCardSelect != null)
                    {
                        StopCoroutine(pageDefence.obj.crShowCardSelect);
                    }
                    pageDefence.obj.NextScene(true);
                    UIMgr.RemoveTop();
                    break;
                }
            default:
                UIMgr.RemoveTop();
                break;
        }
    }
    public void ClickNo()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        switch (strCmd)
        {
            // Declining a rest also clears every card selection on the page.
            case "Rest":
            {
                pageDefence.obj.AllCardUnClick();
                UIMgr.RemoveTop();
                break;
            }
            
            default:
                UIMgr.RemoveTop();
                break;
        }
    }
    public void Close()
    {
        UIMgr.RemoveTop();
    }
}
