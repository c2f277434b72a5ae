/*
 * Fills one tooltip row with a title and a description, then shows it.
 */
using UnityEngine;
using UnityEngine.UI;

// 툴팁 한 칸 (제목, 설명)
public class TooltipItem : MonoBehaviour
{
    public Text textTitle;
    public Text textDesc;

    public void InitTooltipItem(string strTitle, string strDesc)
    {
        textTitle.text = strTitle;
        textDesc.text = strDesc;
        gameObject.SetActive(true);
    }
}
