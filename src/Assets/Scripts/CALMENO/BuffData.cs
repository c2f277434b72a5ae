/*
 * Pairs a buff key with a replacement string; name and description come from the BUFF_ and BUFDSC_
 * string keys.
 */
using UnityEngine;

namespace CALMENO
{
    public class BuffData
    {
        public BuffKey eID;
        public string strReplace;

        public string strName { get { return BData.GetStrings("BUFF_" + eID.ToString()); } }
        public string strDesc { get { return BData.GetStrings("BUFDSC_" + eID.ToString()); } }
    }
}
