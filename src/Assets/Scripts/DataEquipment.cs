/*
 * ScriptableObject asset holding named sheets of equipment rows: a double-typed ID, grade, integer
 * HP, attack, defence and attack speed, skill and icon strings, and Lock and ShowDic flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataEquipment : ScriptableObject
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
        public double Id;
        public int Grade;
        public int HP;
        public int Attack;
        public int Defence;
        public int AttackSpd;
        public string Skill;
        public string Icon;
        public bool Lock;
        public bool ShowDic;
    }
}
