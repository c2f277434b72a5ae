/*
 * Serializable player equipment entry: its short ID and a list of skill keys.
 */
using System;
using System.Collections.Generic;

namespace CALMENO
{
    [Serializable]
    public class PlayerEquipmentData
    {
        public short sID;
        public List<SkillKey> listSkill = new List<SkillKey>();
    }
}
