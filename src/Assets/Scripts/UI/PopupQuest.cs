/*
 * Lists every quest in BData.dictQuest as a pooled ScrollItemQuest row and shows the GC.uMaseog
 * amount. On Start it first completes each unfinished quest whose GC.CheckQuest value has reached
 * 1, then builds the list, so the rows and the amount reflect those completions. RefreshQuestList
 * can be called again later to rebuild the list in place.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupQuest : UIPage
{
    public static PopupQuest single;

    public RectTransform rtTitle;

    public Text textMaseog;
    public Text textTitle;
    public List<ScrollItemQuest> listQuest;

    /// <summary>
    /// Returns the first inactive pooled row; otherwise it clones listQuest[0] under the same
    /// parent at the same position and adds the clone to the pool. listQuest must hold at least one
    /// template row.
    /// </summary>
    public ScrollItemQuest nextQuestItem
    {
        get
        {
            for (int i = 0; i < listQuest.Count; i++)
            {
                if (!listQuest[i].gameObject.activeSelf)
                    return listQuest[i];
            }
            GameObject obj = Instantiate(listQuest[0].gameObject);
            RectTransform rt = obj.transform as RectTransform;
            obj.transform.SetParent(listQuest[0].transform.parent, false);
            obj.transform.localScale = new Vector2(1, 1);
            obj.transform.localPosition = listQuest[0].transform.localPosition;
            ScrollItemQuest item = obj.GetComponent<ScrollItemQuest>();
            listQuest.Add(item);
            return item;
        }
    }

    protected override void Start()
    {
        base.Start();
        single = this;

        textTitle.text = BData.GetStrings("UI0047");
        // Fits the title text to its preferred width, then shifts rtTitle left by 40% of that
        // width, e.g. a width of 200 gives x = -80.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTitle.preferredWidth);
        rtTitle.anchoredPosition = new Vector2(textTitle.rectTransform.sizeDelta.x * 0.4f * -1f, rtTitle.anchoredPosition.y);
        
        List<QuestData> listQuestData = new List<QuestData>(BData.dictQuest.Values);
        for (int i = 0; i < listQuestData.Count; i++)
        {
            int nComplete = GC.GetPlayerQuestCompleteStep(listQuestData[i].eType);
            // A quest whose complete step has reached the length of listMax is finished, so it is
            // skipped.
            if (nComplete >= listQuestData[i].listMax.Count) continue;

            if (GC.CheckQuest(listQuestData[i]) >= 1f)
                GC.CompleteQuest(listQuestData[i]);
        }

        RefreshQuestList();
    }

    public void RefreshQuestList()
    {
        textMaseog.text = GC.uMaseog.ToString("N0");
        
        // Rows are hidden first because nextQuestItem only reuses inactive rows.
        for (int i = 0; i < listQuest.Count; i++)
        {
            listQuest[i].gameObject.SetActive(false);
        }

        List<QuestData> listQuestData = new List<QuestData>(BData.dictQuest.Values);
        for (int i = 0; i < listQuestData.Count; i++)
        {
            nextQuestItem.InitItem(listQuestData[i]);
        }
    }

    #region Callback Func
    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
    #endregion
}
