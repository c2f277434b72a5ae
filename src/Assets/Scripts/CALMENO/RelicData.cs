/*
 * Holds one relic's key, two float values, grade, a MawangKey and lock, dictionary and repeat
 * flags. Its name, description and sprite are looked up from the key's enum name each time they
 * are read.
 */
using UnityEngine;

namespace CALMENO
{
    public class RelicData
    {
        public RelicKey eKey;
        public float fValue01;
        public float fValue02;

        public byte byGrade;

        public MawangKey eMawang;

        public bool bLock;
        public bool bShowDic;
        public bool bRepeat;

        public string strName { get { return BData.GetStrings("RELIC_" + eKey.ToString()); } }
        public string strDesc { get { return BData.GetStrings("RLCDSC_" + eKey.ToString()); } }
        public Sprite sprite { get { return ResourceMgr.GetRelicSprite(eKey.ToString()); } }
    }
}
