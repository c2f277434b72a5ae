/*
 * Links a rebirth entry to a Mawang key and level with one value; name and description come from
 * the MWRC_ and MWRCDSC_ string keys.
 */
using UnityEngine;

namespace CALMENO
{
    public class MWRebirthCharData
    {
        public MWRebirthKey eID;
        public MawangKey eMawang;
        public int nLv;
        public float fValue01;

        public string strName { get { return BData.GetStrings("MWRC_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("MWRCDSC_" + eID.ToString()); } }
    }
}
