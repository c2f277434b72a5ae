/*
 * Describes one equipment item: stat bonuses, grade, flags and a skill list, with name text from
 * BData and the icon sprite from ResourceMgr. The skill property rolls a new pick on every read,
 * so two reads may return different skills.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class EquipmentData
    {
        public short sID = 0;
        public string strIcon;
        public int nHP;
        public int nAttack;
        public int nDefence;
        public int nAttackSpd;
        public bool bRandomSkill;

        public byte byGrade;

        public bool bLock;
        public bool bShowDic;

        public List<SkillKey> listSkill = new List<SkillKey>();

        public string strName { get { return BData.GetStrings("EQUIP_" + sID.ToString()); } }

        public SkillKey skill
        {
            get
            {
                if(bRandomSkill)
                {
                    // The random case draws from BData.GetSkillByUnitType given an empty list, not
                    // from listSkill.
                    List<SkillKey> listRandomSkill = BData.GetSkillByUnitType(new List<SkillKey>());
                    return listRandomSkill[GC.GetRandom(0, listRandomSkill.Count)];
                }
                else
                {
                    // An empty listSkill gives SkillKey.eNone instead of indexing into it.
                    if (listSkill.Count > 0)
                        return listSkill[GC.GetRandom(0, listSkill.Count)];
                    else
                        return SkillKey.eNone;
                }
            }
        }
        public Sprite sprite { get { return ResourceMgr.GetEquipment(strIcon); } }
    }
}
