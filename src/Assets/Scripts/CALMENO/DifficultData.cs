/*
 * Holds one difficulty level's values; its description key is DIFFDSC_ plus the level number.
 */
using UnityEngine;

namespace CALMENO
{
    public class DifficultData
    {
        public int nLevel;
        public float fValue;
        public float fExp;

        public string strDesc { get { return BData.GetStrings("DIFFDSC_"+nLevel.ToString()); } }
    }
}
