/*
 * Holds an egg's ID and sprite name; every egg shares the fixed name and description strings
 * UI0204 and UI0205.
 */
using UnityEngine;

namespace CALMENO
{
    public class EggData
    {
        public short sID;
        public string strSprite;

        public string strName { get { return BData.GetStrings("UI0204"); } }
        public string strDesc { get { return BData.GetStrings("UI0205"); } }
    }
}
