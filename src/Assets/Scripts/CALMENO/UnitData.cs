/*
 * Holds one unit definition: ID, lock and dictionary flags, controller name, type, element and
 * race, sprite names, price and grade, base and growth values for HP, attack and defense, start
 * skills and a recipe of short IDs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class UnitData
    {
        public short sID;

        public bool bLock;
        public bool bShowDic;
        public string strController;

        public UnitType eUnitType;
        public Element eElement;
        public Race eRace;

        public string strSprite;
        public string strSpriteDead;
        public string strIcon;

        public int nPrice;
        public byte byGrade;

        public float fHPBase;
        public float fHPGrow;
        public float fATKBase;
        public float fATKGrow;
        public float fDEFBase;
        public float fDEFGrow;

        public List<SkillKey> listStartSkill;
        public List<short> listRecipe;

        /// <summary>
        /// Only IDs above 10000 count as heroes; 10000 itself does not.
        /// </summary>
        public bool isHero { get { return sID > 10000; } }

        public string strName { get { return BData.GetStrings("UNIT_" + sID.ToString()); } }
        public Sprite imgIcon { get { return ResourceMgr.GetSprite(strIcon); } }
        public Sprite imgIdle { get { return ResourceMgr.GetSprite(strSprite); } }
        /// <summary>
        /// The symbol sprite name is "mi" followed by the ID, e.g. ID 12 reads "mi12".
        /// </summary>
        public Sprite imgSymbol { get { return ResourceMgr.GetEtcSprite("mi" + sID.ToString()); } }
    }
}
