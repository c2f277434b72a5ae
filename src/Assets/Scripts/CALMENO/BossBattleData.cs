/*
 * Plain container for one boss battle: a count, a boss ID, and lists of minion IDs, goddess types
 * and two sets of float values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class BossBattleData
    {
        public int nBBCount;
        public short sBossID;
        public List<short> listMinionSID;
        public List<GoddessType> listGoddess;
        public List<float> listValue01;
        public List<float> listValue02;
    }
}
