using UnityEngine;
using UnityEngine.UI;

// 전투 마나 한 칸
public class ManaElt : MonoBehaviour
{
    public Image imgMana;     // 차오르는 마나
    public GameObject goFull; // 다 찬 마나

    public void Init()
    {
        SetMana(0f);
    }

    public void SetMana(float fRate)
    {
        // The top edge sits at fRate of the parent's height. A zero offsetMax keeps it exactly on
        // the anchor.
        imgMana.rectTransform.anchorMax = new Vector2(1f, fRate);
        imgMana.rectTransform.offsetMax = Vector2.zero;
        goFull.SetActive(fRate >= 1f);
    }
}
