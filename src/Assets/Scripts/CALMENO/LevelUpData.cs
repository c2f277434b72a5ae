/*
 * Describes one level-up choice with its rate, value and cost; name and description use the LVUP_
 * and LVUPDSC_ string keys.
 */
using UnityEngine;

namespace CALMENO
{
    public class LevelUpData
    {
        public LevelUpKey eID;
        public int nRate;
        public float fValue;
        public int nCost;

        public string strName { get { return BData.GetStrings("LVUP_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("LVUPDSC_" + eID.ToString()); } }
    }
}
