/*
 * Serializable player state for one rebirth store item: its key, a purchase count and per-detail
 * counts. nNow totals the detail counts.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace CALMENO
{
    [Serializable]
    public class PlayerRebirthStoreData
    {
        public ValueKey eKey;
        public ObscuredInt nBuyCnt = 0;
        public Dictionary<ValueKey, int> dictDetail = new Dictionary<ValueKey, int>();

        public int nNow
        {
            get
            {
                int result = 0;
                // Sums every value in dictDetail on each read. An empty dictionary gives 0; {a:2,
                // b:3} gives 5.
                var listDetailCnt = new List<int>(dictDetail.Values);
                for (int i = 0; i < listDetailCnt.Count; i++)
                {
                    result += listDetailCnt[i];
                }
                return result;
            }
        }
    }
}
