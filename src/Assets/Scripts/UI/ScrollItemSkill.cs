using CALMENO;
using UnityEngine;
using UnityEngine.UI;

// 점성술사 스킬 변경: 몬스터가 가진 스킬 한 줄
public class ScrollItemSkill : MonoBehaviour {
  [HideInInspector]
  public SkillKey eKey;
  public Text textName;
  public Text textDesc;
  public Image imgLock;    // 기본 스킬은 바꿀 수 없음
  public Image imgSelect;  // 바꿀 스킬로 선택됨

  bool bStart;
  bool bSelect;
  string strChange;

  public void InitItem(SkillKey _eKey, bool _bStart) {
    eKey = _eKey;
    bStart = _bStart;
    bSelect = false;

    textName.text = BData.GetSkill(eKey).strName;
    textDesc.text = GC.GetSkillDesc(eKey);
    imgLock.gameObject.SetActive(bStart);
    imgSelect.gameObject.SetActive(false);

    gameObject.SetActive(true);
  }

  public void OnClick() {
    // Starting skills and a finished change cannot be toggled.
    if (bStart || pageDefence.obj.bUnitSkillChangeEnd)
      return;

    bSelect = !bSelect;
    imgSelect.gameObject.SetActive(bSelect);
    // The second argument is true when this click deselected the row.
    pageDefence.obj.SelectChangeSkill(this, !bSelect);
  }

  // 새로 배운 스킬 이름 (Changing에서 보여줌)
  public void SetChange(string strName) {
    strChange = strName;
  }

  /// <summary>
  /// Shows the name stored by SetChange and clears the description.
  /// </summary>
  public void Changing() {
    textName.text = strChange;
    textDesc.text = string.Empty;
    imgSelect.gameObject.SetActive(false);
  }
}
