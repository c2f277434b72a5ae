/*
 * Holds one rebirth store entry: a value key, category, rate, maximum and a string and float
 * value, with name, description and icon looked up from the key's name on every read.
 */
using UnityEngine;

namespace CALMENO
{
    public class RebirthStoreData
    {
        public ValueKey eKey;
        public RebirthStoreCategory eCategory;
        public int nRate;
        public string strValue;
        public float fValue;
        public int nMax;

        public string strName { get { return BData.GetStrings("REBSTORE_" + eKey); } }
        public string strDesc { get { return BData.GetStrings("REBSTOREDSC_" + eKey); } }
        public Sprite icon { get { return ResourceMgr.GetRebirthStoreIcon(eKey.ToString()); } }
    }
}
