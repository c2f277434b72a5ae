/*
 * Describes one power: its key, targeting, minimum level and cost, damage, attack and three extra
 * values, buff keys with values, and sound and effect names.
 */
using UnityEngine;

namespace CALMENO
{
    public class PowerData
    {
        public PowerKey eID;
        public string strReplace;
        public TargetFindType eTarget;
        public int nMinLevel;
        public int nCost;
        public float fDmg;
        public float fAtk;
        public float fValue01;
        public float fValue02;
        public float fValue03;
        public BuffKey[] arrBuffKey;
        public int[] arrBuffValue;
        public string strSound;
        public string strEffect;

        /// <summary>
        /// Name, description and sprite are built from the key's enum name on each read, e.g. a key
        /// named X reads the string entry "POWER_X"; the properties store nothing themselves.
        /// </summary>
        public string strName { get { return BData.GetStrings("POWER_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("PWRDSC_" + eID.ToString()); } }
        public Sprite sprite { get { return ResourceMgr.GetPowerSprite(eID.ToString()); } }
    }
}
