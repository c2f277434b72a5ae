/*
 * One battle-result slot showing a monster or room gaining experience. InitUnit and InitRoom
 * record the level and experience before the gain, then apply the gain and any level-ups through
 * GC. They then size two bars: rtDefExp for the old progress and rtCalcExp for the new progress
 * within the current level. Both write the result into the passed data object, so calling either
 * twice on the same data applies the gain twice.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemBattleResultItem : MonoBehaviour
{
    public CanvasGroup cg;
    public Image imgThumb;
    public Image imgCrown;
    public Image imgFrame;
    public Image imgBG;
    public RectTransform rtCalcExp;
    public RectTransform rtDefExp;
    public Text textCalcLv;

    private int nDefLevel;
    private int nDefExp;

    private int nCalcLevel;
    private int nCalcExp;
    
    private float fCalcPer;
    private float fDefPer;

    private string strName;

    private float fParentSizeX;

    [HideInInspector]
    public bool bAniEnd;

    public void InitUnit(PlayerMonsterData data, int nExp)
    {
        imgFrame.sprite = ResourceMgr.GetEtcSprite("frame_gold");
        this.imgBG.gameObject.SetActive(false);

        this.nDefLevel = data.nLevel;
        this.nDefExp = data.nExp;

		GC.AddExpPlayerMonster ( data, nExp );
		// Levels up repeatedly while the stored exp meets the requirement for the current level,
		// so one large gain can cross several levels.
		while ( GC.CalcNeedExpMonster ( (int)data.nLevel, data.byGrade ) <= (int)data.nExp ) {
			GC.LevelUpPlayerMonster ( data, true );
        }

        // Runs only for the exact object that is GC.current.dataMW. It raises the logged maximum
        // level if exceeded, completes the eMWLv quest and refreshes the battle unit's stats.
        if (data == GC.current.dataMW)
        {
            if (GC.GetLog(LogKey.eMWLvMax) < data.nLevel)
            {
                GC.SetLog(LogKey.eMWLvMax, data.nLevel);
            }

            GC.CompleteQuest(QuestType.eMWLv);
            pageDefence.obj.MWUnit.RefreshStat();   // 오른 레벨의 능력치를 전투 유닛에도
        }

        this.nCalcLevel = data.nLevel;
        this.nCalcExp = data.nExp;
        // After any level-up the old bar is 0, since the old progress belonged to an earlier
        // level. Otherwise it is old exp over that level's requirement. For example, level 3 with
        // 40 of 100 exp gaining 30 stays at level 3, giving an old bar of 0.4 and a new bar of
        // 0.7.
        this.fDefPer = (this.nCalcLevel - this.nDefLevel) > 0 ? 0.0f : (float)this.nDefExp / (float)GC.CalcNeedExpMonster (this.nDefLevel, data.byGrade);
        this.fCalcPer = (float)this.nCalcExp / (float)GC.CalcNeedExpMonster (this.nCalcLevel, data.byGrade);

        // Displays the stored level plus one.
        this.textCalcLv.text = (this.nCalcLevel + 1).ToString ("N0");
        // The bars fill by anchorMax.x as a 0 to 1 fraction. Zeroing the offsets makes each rect
        // match its anchors exactly.
        this.rtCalcExp.anchorMax = new Vector2 (this.fCalcPer, 1);
        this.rtDefExp.anchorMax = new Vector2 (this.fDefPer, 1);

        this.rtCalcExp.offsetMax = Vector2.zero;
        this.rtCalcExp.offsetMin = Vector2.zero;
        this.rtDefExp.offsetMax = Vector2.zero;
        this.rtDefExp.offsetMin = Vector2.zero;

        this.strName = BData.GetUnit(data.sID).strName;

        this.imgThumb.sprite = BData.GetUnit(data.sID).imgIcon;
        this.imgThumb.rectTransform.offsetMax = new Vector2(-10, -10);
        this.imgThumb.rectTransform.offsetMin = new Vector2(10, 10);
        // Crown shown only when uID is 0.
        this.imgCrown.gameObject.SetActive(data.uID == 0);

        cg.alpha = 1;
    }

    public void InitRoom(PlayerAreaData data, int nExp)
    {
        // Unlike InitUnit, the room version activates its own GameObject.
        this.gameObject.SetActive(true);

        imgFrame.sprite = ResourceMgr.GetEtcSprite("frame_purple");
        this.imgBG.gameObject.SetActive(true);
        this.imgBG.color = new Color(1, 237 / 255.0f, 198 / 255.0f);
        this.nDefLevel = data.nLevel;
        this.nDefExp = data.nExp;

        GC.AddExpPlayerRoom(data, nExp);

        // Levels up only rooms whose BData entry has a positive nExp. For other rooms the loop
        // body never runs.
        while (BData.GetRoom(data.eRoomID).nExp > 0 && GC.CalcNeedExpRoom(data.eRoomID, data.nLevel) <= data.nExp)
        {
            GC.LevelUpPlayerRoom(data);
        }
        
        this.nCalcExp = data.nExp;
        this.nCalcLevel = data.nLevel;
        // Same old-bar rule as for units: 0 after any level-up, otherwise old exp over the old
        // level's requirement.
        this.fDefPer = (this.nCalcLevel - this.nDefLevel) > 0 ? 0.0f : this.nDefExp / (float)GC.CalcNeedExpRoom(data.eRoomID, this.nDefLevel);
        this.fCalcPer = (float)this.nCalcExp / (float)GC.CalcNeedExpRoom(data.eRoomID, this.nCalcLevel);
        
        this.textCalcLv.text = (nCalcLevel + 1).ToString("N0");
        this.rtCalcExp.anchorMax = new Vector2(fCalcPer, 1);
        this.rtDefExp.anchorMax = new Vector2(fDefPer, 1);

        this.rtCalcExp.offsetMax = Vector2.zero;
        this.rtCalcExp.offsetMin = Vector2.zero;
        this.rtDefExp.offsetMax = Vector2.zero;
        this.rtDefExp.offsetMin = Vector2.zero;

        this.strName = BData.GetRoom(data.eRoomID).strName;

        this.imgThumb.sprite = BData.GetRoom(data.eRoomID).imgRoom;
        this.imgThumb.rectTransform.offsetMax = new Vector2(-20, -20);
        this.imgThumb.rectTransform.offsetMin = new Vector2(20, 20);

        cg.alpha = 1;
        this.imgCrown.gameObject.SetActive(false);
    }
}
