/*
 * Holds one skill's definition: owner unit type, skill type, targeting, grade, charge, repeat
 * count, damage, heal, two extra values, two sets of buff key and value arrays, and sound and
 * effect names.
 */
using UnityEngine;

namespace CALMENO
{
    public class SkillData
    {
        public SkillKey eID;
        public UnitType eUnit;
        public SkillType eType;
        public TargetFindType eTarget;
        public bool bLearnable;
        public int nGrade;
        public int nCharge;
        public int nRepeat;
        public float fDamage;
        public float fHeal;
        public float fValue01;
        public float fValue02;
        public BuffKey[] arrBuffKey;
        public int[] arrBuffValue;
        public BuffKey[] arrStartBuffKey;
        public int[] arrStartBuffValue;

        public string strSound;
        public string strEffect;

        /// <summary>
        /// Name and description are looked up on each read from the SKILL_ and SKLDSC_ string keys.
        /// </summary>
        public string strName { get { return BData.GetStrings("SKILL_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("SKLDSC_" + eID.ToString()); } }
    }
}
