/*
 * Describes a quest type with its category, step and lists of maximum values and rewards;
 * description text uses the QUEST_ key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    public class QuestData
    {
        public QuestType eType;
        public QuestCategory eCategory;
        public int nStep;
        public List<int> listMax;
        public List<int> listReward;

        public string strDesc { get { return BData.GetStrings("QUEST_" + eType.ToString()); } }
    }
}
