/*
 * Drives one material slot for a special unit transformation. InitItem resets the stars and
 * overlays, sets the icon, then picks which overlays to show from the lock flag, a recipe and
 * already-used check, or ownership. It also shows stars by grade. Clicks either clear this slot's
 * selection or pass to the parent item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 정령 변환재료

public class ScrollItemMonsterSpecialModiItem : MonoBehaviour
{
    public Image imgMonster;  // 유닛 이미지
    public short sUnitID;
	public Image imgLock;  // 소환 불가능 유닛 이미지
	public bool bLock;  // 소환 불가능 유닛 유무 체크
    public Image imgHave;  // 유닛 이미지를 전부 막는 이미지
	public Image imgAlready;  // 이미 사용된 재료일 경우 표시되는 이미지
	public RectTransform rt;
	public Button btn;
	bool bSetting;
    public bool bHave;  // 보유 유무 여부

    ScrollItemMonsterSpecialModi itemParent;
    long uUnitID;
	/// <summary>
	/// Setting this also shows the cover image when the value is 0, so clearing a selection covers
	/// the icon again.
	/// </summary>
	public long uSelectID  // 선택된 유닛 ID
	{
		get { return uUnitID; }
		set {
			uUnitID = value;
			imgHave.gameObject.SetActive(uUnitID == 0);
		}
	}
	public List<GameObject> listGradeStar;
    public Image img6Star;  // 6등급 이미지

    public void InitItem(ScrollItemMonsterSpecialModi _itemParent, short sID, bool bChk = false, bool _bLock = false, bool _bSetting = false)
    {
		for (int i = 0; i < listGradeStar.Count; ++i)
			listGradeStar[i].gameObject.SetActive(false);

		bSetting = _bSetting;
        uSelectID = 0;
		sUnitID = sID;
        bLock = _bLock;
        bHave = bChk;
        itemParent = _itemParent;
        imgMonster.sprite = BData.GetUnit(sUnitID).imgIcon;
        imgMonster.rectTransform.offsetMax = new Vector2(-10, -10);
        imgMonster.rectTransform.offsetMin = new Vector2(10, 10);
		imgAlready.gameObject.SetActive(false);
		imgLock.gameObject.SetActive(false);
		if (_bLock)
		{
			imgLock.gameObject.SetActive(bLock);
			imgHave.gameObject.SetActive(true);
		}
		else
		{
			// Units with a recipe that pass this check are shown as already used and covered,
			// whether owned or not.
			if (BData.GetUnit(sUnitID).listRecipe.Count > 0 && GC.CheckSpecialModiMonster(sUnitID))
			{
				imgAlready.gameObject.SetActive(true);
				imgHave.gameObject.SetActive(true);
			}
			else { 
				imgLock.gameObject.SetActive(false);
				imgHave.gameObject.SetActive(!bChk);
			}
		}

		img6Star.gameObject.SetActive(false);
        int iGrade = BData.GetUnit(sID).byGrade; // 별 색상 대신 해당 유닛의 등급별로 별 개수 보유
        // Grades 0 to 4 show grade+1 stars, so grade 2 lights stars 0 to 2. Grade 5 shows only the
        // 6-star image.
        if (iGrade < 5)
        {
			for (int i = 0; i < listGradeStar.Count; ++i)
				if (i <= iGrade)
					listGradeStar[i].gameObject.SetActive(true);
        }
        else if (iGrade == 5) img6Star.gameObject.SetActive(true);
		gameObject.SetActive (true);
    }

	public void OnClick()
	{
		Debug.Log(bSetting);
		if (bSetting)
		{
			// In setting mode a click only clears an existing selection and then refreshes the
			// defence page's materials.
			if (uSelectID == 0)
				return;

			uSelectID = 0;

			if (pageDefence.obj != null)
				pageDefence.obj.RefreshSpecialMonsterModiMaterial();
		}
		else if (itemParent.btn != null && itemParent.btn.enabled)
			itemParent.OnClick();
	}
}
