/*
 * One selectable battle reward. InitItem stores the reward type and an untyped value, shows the
 * matching icon and label, and activates the item. OnSelect applies the reward, hides the item and
 * removes its type from GC.listBattleReward. The value is unboxed by direct cast, so it must be a
 * boxed int for gold and a RelicKey for a single relic; the other types ignore it.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemBattleReward : MonoBehaviour
{
    public Image imgGold;
    public Image imgRelic;
    public Image imgRewards;
    public Text txtReward;

    private ItemType eType;
    private object objValue;


    public void InitItem(ItemType _eType, object _objValue)
    {
        this.eType = _eType;
        this.objValue = _objValue;

        switch (this.eType)
        {
            case CALMENO.ItemType.eGold:
                {
                    this.imgGold.gameObject.SetActive(true);
                    this.txtReward.text = ((int)objValue).ToString() + " " + BData.GetStrings("UI0092");
                }
                break;

            case ItemType.eRelicOne:
                {
                    this.imgRelic.gameObject.SetActive(true);
                    this.imgRelic.sprite = BData.GetRelic((RelicKey)objValue).sprite;
                    // The label is the localized prefix followed by the relic name in angle
                    // brackets.
                    this.txtReward.text = BData.GetStrings("UI0033") + "<" + BData.GetRelic((RelicKey)objValue).strName + ">";
                }
                break;

            case ItemType.eRareRelics:
                {
                    this.imgRelic.gameObject.SetActive(true);
                    // The relic icon is shown without setting a sprite, so it keeps whatever
                    // sprite the image already has.
                    this.txtReward.text = BData.GetStrings("UI0032");
                }
                break;

            case ItemType.eBattleReward:
                {
                    this.imgRewards.gameObject.SetActive(true);
                    this.txtReward.text = BData.GetStrings("UI0093");
                }
                break;
        }
            
        this.gameObject.SetActive(true);
    }
    
    public void OnSelect()
    {
        switch (this.eType)
        {
            case CALMENO.ItemType.eGold:
                {
                    UIMgr.PlaySoundOneShot("se_108_gold");
                    pageDefence.obj.AddGold((int)objValue);
                }
                break;

            case ItemType.eRelicOne:
                {
                    pageDefence.obj.GetRelic((RelicKey)objValue);
                    // After the relic is granted, the card selector opens only if an entry is
                    // waiting in GC.listCardSelector.
                    if(GC.listCardSelector.Count > 0)
                    {
                        pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                    }
                }
                break;

            case ItemType.eRareRelics:
                {
                    // Queues a comma-separated card-selector entry of "eRareRelic" and 3, then
                    // opens the selector.
                    GC.listCardSelector.Add("eRareRelic,3");
                    pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                }
                break;

            case ItemType.eBattleReward:
                {
                    // With eBookSale held, the number after the comma is that relic's first value
                    // truncated to int, otherwise 3. For example, a value of 4.7 gives
                    // "eBattleReward,4".
                    string _strSpecial = "eBattleReward,";
                    UIMgr.PlaySoundOneShot("DropScroll02");
                    if (GC.CheckRelic(RelicKey.eBookSale))
                        _strSpecial += (int)GC.GetRelicValue01(RelicKey.eBookSale);
                    else
                        _strSpecial += 3;
                    GC.listCardSelector.Add(_strSpecial);
                    pageDefence.obj.SettingUI(UIActionType.eCardSelector, true);
                }
                break;
        }

        this.gameObject.SetActive(false);
        // List.Remove deletes only the first matching entry, so two rewards of one type each
        // remove one entry.
        GC.listBattleReward.Remove(eType);
    }
}
