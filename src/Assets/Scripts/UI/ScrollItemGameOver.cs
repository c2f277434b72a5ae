/*
 * Fills a row's description and point texts, then activates the row.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemGameOver : MonoBehaviour
{
    public Text txtDesc;
    public Text txtPt;

    public void InitItem(string strDesc, long nPt)
    {
        txtDesc.text = strDesc;
        txtPt.text = nPt.ToString();

        gameObject.SetActive(true);
    }
}
