/*
 * Holds two values for one goddess type; the description uses the GODDESS_ string key of that
 * type.
 */
using UnityEngine;

namespace CALMENO
{
    public class GoddessData
    {
        public GoddessType eType;
        public float fValue01;
        public float fValue02;

        public string strDesc { get { return BData.GetStrings("GODDESS_" + eType.ToString()); } }
    }
}
