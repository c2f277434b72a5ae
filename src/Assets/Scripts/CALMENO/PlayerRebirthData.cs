/*
 * Serializable rebirth progress: level and experience, both held as ObscuredInt and starting at
 * zero.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    [Serializable]
    public class PlayerRebirthData
    {
        public ObscuredInt nRebirthLv = 0;
        public ObscuredInt nRebirthExp = 0;
    }
}
