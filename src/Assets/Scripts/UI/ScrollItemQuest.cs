/*
 * Shows a quest's current step: its target, reward and progress bar.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemQuest : MonoBehaviour
{
    public Text textDesc;
    public Text textProgress;
    public Text textReward;
    public RectTransform rtProgress;
    public GameObject goComplete;  // 모든 단계 완료

    public void InitItem(QuestData data)
    {
        int nStep = GC.GetPlayerQuestCompleteStep(data.eType);
        bool bComplete = nStep >= data.listMax.Count;
        // Once every step is done, the last step's target and reward stay shown; with three steps
        // and nStep 3, index 2 is used.
        int nIdx = bComplete ? data.listMax.Count - 1 : nStep;
        int nMax = data.listMax[nIdx];
        float fRate = GC.CheckQuest(data);

        textDesc.text = data.strDesc;
        // Progress is capped at the target, so 120 against a target of 100 shows 100/100.
        textProgress.text = Mathf.Min(GC.GetQuestStatus(data), nMax).ToString("N0") + "/" + nMax.ToString("N0");
        textReward.text = data.listReward[nIdx].ToString("N0");
        rtProgress.anchorMax = new Vector2(fRate, 1);
        rtProgress.offsetMax = Vector2.zero;
        goComplete.SetActive(bComplete);

        gameObject.SetActive(true);
    }
}
