/*
 * Places one tooltip panel beside a UI element and fills it with title and description entries
 * from a pool of TooltipItem objects. Both init methods put the panel on whichever side of the
 * element faces the screen centre, anchor it to that edge, and then move it under a top-level
 * transform without changing its world position. InitSimpleTooltip shows a single entry.
 * InitTooltip scans a description string for tokens that name relics, a monster's equipment,
 * buffs, powers, skills and rooms, and adds one entry per match. The listView lists make each key
 * appear once per call. Any left mouse press hides the panel in LateUpdate.
 */
using UnityEngine;
using CALMENO;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
	public List<TooltipItem> listItem;
	public RectTransform rtTooltip;
	public VerticalLayoutGroup vlLayout;
    /// <summary>
    /// Keys already shown during the current fill; each init call clears these before adding
    /// entries.
    /// </summary>
    List<BuffKey> listViewBuff = new List<BuffKey>();//중복방지 리스트
    List<PowerKey> listViewPower = new List<PowerKey>();//중복방지 리스트
    List<SkillKey> listViewSkill = new List<SkillKey>();//중복방지 리스트
    List<RoomKey> listViewRoom = new List<RoomKey>();//중복방지 리스트
    List<int> listMWRebirthChar = new List<int>();
    /// <summary>
    /// uIDs of monsters whose equipment entry was already added during this fill.
    /// </summary>
    List<long> listPlayerEquipment = new List<long>();//테이블에 등록되지 않는 장비의 경우만
    List<RelicKey> listViewRelic = new List<RelicKey>();
    public void InitSimpleTooltip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopTrans, bool bRev = false, RectTransform rtPopup = null)
    {
        listViewBuff.Clear();
        listViewPower.Clear();
        listViewSkill.Clear();
        listPlayerEquipment.Clear();
        listViewRelic.Clear();
        listViewRoom.Clear();
        bool bLeft = false;
        if (rtPopup == null)
        {
            // An element right of screen centre puts the tooltip on its left, so the panel grows
            // toward the middle of the screen.
            bLeft = (RectTransformUtility.WorldToScreenPoint(Camera.main, trParent.position).x > Screen.width * 0.5f);
        }
        else
        {
            // Inside a popup, the element's anchored x is compared with half the popup's width
            // instead of the screen.
            bLeft = trParent.anchoredPosition.x > rtPopup.sizeDelta.x * 0.5f;
        }
		// The panel is parented to the element first so the anchors below refer to the element's
		// edges.
		rtTooltip.SetParent(trParent);
		rtTooltip.localScale = new Vector2(1, 1);
		rtTooltip.localRotation = Quaternion.Euler(Vector2.zero);
        if (bRev)
            bLeft = !bLeft;
        if (bLeft)
        {
            // Pivot on the panel's right edge, anchored to the element's left edge and 10 units
            // out. Entries align right so they hug the element; the else branch mirrors this.
            rtTooltip.pivot = new Vector2(1, 0.5f);
            rtTooltip.anchorMin = new Vector2(0, 0);
            rtTooltip.anchorMax = new Vector2(0, 1);
            rtTooltip.anchoredPosition = new Vector2(-10, 0);
            vlLayout.childAlignment = TextAnchor.MiddleRight;
        }
        else
        {
            rtTooltip.pivot = new Vector2(0, 0.5f);
            rtTooltip.anchorMin = new Vector2(1, 0);
            rtTooltip.anchorMax = new Vector2(1, 1);
            rtTooltip.anchoredPosition = new Vector2(10, 0);
            vlLayout.childAlignment = TextAnchor.MiddleLeft;
        }
        // Reparenting with worldPositionStays keeps the panel where it was placed, but it no
        // longer follows the element; z is zeroed afterward.
        rtTooltip.SetParent(rtTopTrans, true);
        rtTooltip.localScale = Vector3.one;
        rtTooltip.localPosition = new Vector3(rtTooltip.localPosition.x, rtTooltip.localPosition.y, 0);
        // Hides every pooled entry; GetTooltipItem then hands them out again from the start of the
        // list.
        for (int i = 0; i < listItem.Count; ++i)
        {
            listItem[i].gameObject.SetActive(false);
        }
        GetTooltipItem().InitTooltipItem(strTitle, strDesc);
    }
    public void InitTooltip(string strDesc, RectTransform trParent, RectTransform rtTopTrans, bool bRev = false, RectTransform rtPopup = null)
	{
        listViewBuff.Clear();
        listViewPower.Clear();
        listViewSkill.Clear();
        listPlayerEquipment.Clear();
        listViewRelic.Clear();
        listViewRoom.Clear();
        bool bLeft = false;
        Vector2 vPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trParent.position);
        if (rtPopup == null)
        {
            bLeft = (vPos.x > Screen.width * 0.5f);
        }
        else
        {
            Vector2 vPosEffect = RectTransformUtility.WorldToScreenPoint(Camera.main, rtPopup.position);
            Debug.Log(rtPopup.sizeDelta.x * 0.5f + "/" + vPos.x + "/" + vPosEffect.x);
            // Subtracts half the popup's screen x from the element's screen x and compares the
            // result with half the popup's width. Example: popup at x 800 and width 600, element
            // at x 750: 750 - 400 = 350 > 300, so the panel goes on the left.
            bLeft = (vPos.x - (vPosEffect.x * 0.5f)) > rtPopup.sizeDelta.x * 0.5f;
        }
        rtTooltip.SetParent(trParent);
        rtTooltip.localScale = new Vector2(1, 1);
        rtTooltip.localRotation = Quaternion.Euler(Vector2.zero);
        if (bRev)
            bLeft = !bLeft;
        if (bLeft)
        {
            rtTooltip.pivot = new Vector2( 1, 0.5f);
            rtTooltip.anchorMin = new Vector2(0, 0);
            rtTooltip.anchorMax = new Vector2(0, 1);
            rtTooltip.anchoredPosition = new Vector2( -10, 0);
            vlLayout.childAlignment = TextAnchor.MiddleRight;
        }
        else
        {
            rtTooltip.pivot = new Vector2( 0, 0.5f);
            rtTooltip.anchorMin = new Vector2(1, 0);
            rtTooltip.anchorMax = new Vector2(1, 1);
            rtTooltip.anchoredPosition = new Vector2( 10, 0);
            vlLayout.childAlignment = TextAnchor.MiddleLeft;
        }
        rtTooltip.SetParent(rtTopTrans, true);
        rtTooltip.localScale = Vector3.one;
        rtTooltip.localPosition = new Vector3(rtTooltip.localPosition.x, rtTooltip.localPosition.y, 0);

        for (int i = 0; i < listItem.Count; ++i)
		{
			listItem[i].gameObject.SetActive (false);
		}
        // Working on a copy lets dataMW be appended below without changing GC.current.dictMonster.
        List<PlayerMonsterData> listPlayerMonsterData = new List<PlayerMonsterData>(GC.current.dictMonster.Values);
        List<BuffData> listBuffData = new List<BuffData>(BData.dictBuff.Values);
        List<PowerData> listPowerData = new List<PowerData>(BData.dictPower.Values);
        List<SkillData> listSkillData = new List<SkillData>(BData.dictSkill.Values);
        List<RelicData> listRelicData = new List<RelicData>(BData.dictRelic.Values);
        List<RoomData> listRoom = new List<RoomData>(BData.dictRoomKind.Values);
        Debug.Log("ToolTip Cmd : " + strDesc);
        // A token [TopBarRelic<key>] adds a titled relic entry and then replaces the whole
        // description with RelicKey<key>. Only that relic's related entries follow, and other
        // tokens in the original text are no longer scanned.
        for (int i = 0; i < listRelicData.Count; ++i)
        {
            if (strDesc.Contains("[TopBarRelic" + listRelicData[i].eKey + "]"))
            {
                GetTooltipItem().InitTooltipItem(BData.GetStrings("UI0010") + " : " + listRelicData[i].strName, GC.GetRelicDesc(listRelicData[i].eKey));
                strDesc = "RelicKey" + listRelicData[i].eKey;
                break;
            }
        }
        // For each relic named in the text, adds entries for buffs and powers whose replace token
        // appears in that relic's own description. The relic itself gets no entry in this loop.
        for (int i = 0; i < listRelicData.Count; ++i)
        {
            if (strDesc.Contains("RelicKey" + listRelicData[i].eKey.ToString()) && !listViewRelic.Contains(listRelicData[i].eKey))
            {
                string strRelicDesc = listRelicData[i].strDesc;
                for (int d = 0; d < listBuffData.Count; ++d)
                {
                    if (strRelicDesc.Contains(listBuffData[d].strReplace) && !listViewBuff.Contains(listBuffData[d].eID))
                    {
                        GetTooltipItem().InitTooltipItem(listBuffData[d].strName, listBuffData[d].strDesc);
                        listViewBuff.Add(listBuffData[d].eID);
                    }
                }
                for (int p = 0; p < listPowerData.Count; ++p)
                {
                    if (strRelicDesc.Contains(listPowerData[p].strReplace) && !listViewPower.Contains(listPowerData[p].eID))
                    {
                        // During defence the power text uses the live unit's fixed attack;
                        // otherwise it uses the calculated attack from GC.statMW.
                        GetTooltipItem().InitTooltipItem(listPowerData[p].strName, GC.GetPowerDesc(listPowerData[p].eID, pageDefence.obj != null && pageDefence.obj.MWUnit != null ? pageDefence.obj.MWUnit.fFixAtk : GC.statMW.fCalcAtk));
                        listViewPower.Add(listPowerData[p].eID);
                    }
                }
                listViewRelic.Add(listRelicData[i].eKey);
            }
        }
        if(GC.current.dataMW != null)  
            listPlayerMonsterData.Add(GC.current.dataMW);
        for (int i = 0; i < listPlayerMonsterData.Count; ++i)
        {
            // Matches a token of the form PlayerEquipment'<uID>'. The break below means only the
            // first matching monster is handled, even when it has no new equipment.
            if (strDesc.Contains("PlayerEquipment'" + listPlayerMonsterData[i].uID + "'")
                && !listPlayerEquipment.Contains(listPlayerMonsterData[i].uID))
            {
                if (listPlayerMonsterData[i].listNewEquipment.Count > 0)
                {
                    // Only the first new equipment piece is described: HP, attack and defence
                    // formatted with N0 (12345 shows as 12,345 in an English culture), then one
                    // line per skill.
                    EquipmentData dataItem = BData.GetEquipment(listPlayerMonsterData[i].listNewEquipment[0].sID);
                    string strMessage = string.Empty;
                    strMessage = BData.GetStrings("UI0096") + ":" + dataItem.nHP.ToString("N0") + "\n";
                    strMessage += BData.GetStrings("UI0094") + ":" + dataItem.nAttack.ToString("N0") + "\n";
                    
                    strMessage += BData.GetStrings("UI0095") + ":" + dataItem.nDefence.ToString("N0");
                    List<SkillKey> listTempSkill = new List<SkillKey>();
                    if (listPlayerMonsterData[i].listNewEquipment[0].listSkill.Count > 0)
                    {
                        strMessage += "\n";
                        for (int d = 0; d < listPlayerMonsterData[i].listNewEquipment[0].listSkill.Count; ++d)
                        {
                            strMessage += BData.GetStrings("UI0001") + ":"
                                + BData.GetSkill(listPlayerMonsterData[i].listNewEquipment[0].listSkill[d]).strName;
                            if (d != listPlayerMonsterData[i].listNewEquipment[0].listSkill.Count - 1)
                                strMessage += "\n";
                            listTempSkill.Add(listPlayerMonsterData[i].listNewEquipment[0].listSkill[d]);
                        }
                    }
                    GetTooltipItem().InitTooltipItem(dataItem.strName, strMessage);
                    listPlayerEquipment.Add(listPlayerMonsterData[i].uID);
                    // The skill entries follow the equipment entry and are marked seen, so the
                    // skill scan below skips them.
                    for (int d = 0; d < listTempSkill.Count; ++d)
                    {
                        GetTooltipItem().InitTooltipItem(BData.GetSkill(listTempSkill[d]).strName, GC.GetSkillDesc(listTempSkill[d]));
                        listViewSkill.Add(listTempSkill[d]);
                    }
                }
                break;
            }
        }
        // Buffs and powers are matched by their strReplace text; any already added from a relic
        // are skipped.
        for (int i = 0; i < listBuffData.Count; ++i)
        {
            if (strDesc.Contains(listBuffData[i].strReplace) && !listViewBuff.Contains(listBuffData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(listBuffData[i].strName, listBuffData[i].strDesc);
                listViewBuff.Add(listBuffData[i].eID);
            }
        }
        for (int i = 0; i < listPowerData.Count; ++i)
        {
            if (strDesc.Contains(listPowerData[i].strReplace) && !listViewPower.Contains(listPowerData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(listPowerData[i].strName, GC.GetPowerDesc(listPowerData[i].eID, pageDefence.obj != null && pageDefence.obj.MWUnit != null ? pageDefence.obj.MWUnit.fFixAtk : GC.statMW.fCalcAtk));
                listViewPower.Add(listPowerData[i].eID);
            }
        }
        for (int i = 0; i < listSkillData.Count; ++i)
        {
            // The trailing comma keeps a key from matching a longer key that starts with the same
            // name. Buffs mentioned in the skill's own description are added right after the
            // skill.
            if (strDesc.Contains("SkillKey" + listSkillData[i].eID.ToString() + ",") && !listViewSkill.Contains(listSkillData[i].eID))
            {
                GetTooltipItem().InitTooltipItem(BData.GetStrings("UI0001") + " : " + listSkillData[i].strName, GC.GetSkillDesc(listSkillData[i].eID));
                listViewSkill.Add(listSkillData[i].eID);
                for (int b = 0; b < listBuffData.Count; ++b)
                {
                    if (listSkillData[i].strDesc.Contains(listBuffData[b].strReplace) && !listViewBuff.Contains(listBuffData[b].eID))
                    {
                        GetTooltipItem().InitTooltipItem(listBuffData[b].strName, listBuffData[b].strDesc);
                        listViewBuff.Add(listBuffData[b].eID);
                    }
                }
            }
        }
        for (int i = 0; i < listRoom.Count; ++i)
        {
            // Rooms are matched by a token of the form [Room<key>].
            if (strDesc.Contains("[Room" + listRoom[i].eRoomKey + "]") && !listViewRoom.Contains(listRoom[i].eRoomKey))
            {                
                GetTooltipItem().InitTooltipItem(listRoom[i].strName, GC.GetRoomDesc(listRoom[i].eRoomKey));
                listViewRoom.Add(listRoom[i].eRoomKey);
            }
        }        
    }
    /// <summary>
    /// Returns the first inactive entry, or clones the first entry under the same parent at the
    /// origin and adds it to the pool. listItem needs at least one entry, and the pool only moves
    /// on once a returned entry is active.
    /// </summary>
    TooltipItem GetTooltipItem()
    {
        for (int i = 0; i < listItem.Count; ++i)
        {
            if (!listItem[i].gameObject.activeSelf)
            {
                return listItem[i];
            }
        }
        GameObject obj = Instantiate(listItem[0].gameObject);
        RectTransform rtObj = obj.transform as RectTransform;
        rtObj.SetParent(listItem[0].transform.parent);
        rtObj.localScale = Vector2.one;
        rtObj.localPosition = Vector2.zero;
        rtObj.localRotation = Quaternion.Euler(Vector2.zero);
        TooltipItem item = obj.GetComponent<TooltipItem>();
        listItem.Add(item);
        return item;
    }
    private void LateUpdate()
    {
        // A left press anywhere closes the tooltip, including a press on the tooltip itself.
        if (Input.GetMouseButtonDown(0))
        {
            gameObject.SetActive(false);
        }
    }
}
