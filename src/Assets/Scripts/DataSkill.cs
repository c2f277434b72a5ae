/*
 * Asset holding named sheets of skill rows whose columns match the fields of SkillData.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataSkill : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }
    [System.Serializable]
    public class Param
    {
        public string Index;
        public int Grade;
        public bool Learn;
        /// <summary>
        /// User, Type and Target are strings here, while SkillData keeps them as UnitType,
        /// SkillType and TargetFindType enums.
        /// </summary>
        public string User;
        public string Type;
        public string Target;
        public float Damage;
        public float Heal;
        public float Value01;
        public float Value02;
        public int Repeat;
        public int Charge;
        /// <summary>
        /// Buff IDs are single strings here, while SkillData holds arrays of buff keys and values.
        /// </summary>
        public string BuffID;
        public string StartBuffID;
        public string Sound;
        public string Effect;

    }
}
