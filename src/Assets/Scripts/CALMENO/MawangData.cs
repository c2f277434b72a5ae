/*
 * Holds a Mawang's powers and unlock string lists; its name is read from the unit with ID sMonID,
 * while its description uses the MWDSC_ key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class MawangData
    {
        public MawangKey eID;
        public short sMonID;
        public List<PowerKey> listPower;
        public List<string[]> listUnlock;

        public string strName { get { return BData.GetUnit(sMonID).strName; } }
        public string strDesc { get { return BData.GetStrings("MWDSC_" + eID.ToString()); } }
    }
}
