/*
 * Serializable per-player culture record holding an ID, culture points, a unit ID and a base
 * level.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    [Serializable]
    public class CulturePlayerData
    {
        public long uID;
        public int nCulturePoint;
        public short sUnitsId;
        public int nUnitBaseLevel;
    }
}
