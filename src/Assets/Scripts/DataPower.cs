/*
 * ScriptableObject asset holding named sheets of power rows: ID and replacement strings, minimum
 * level, type string, cost, damage, attack, three float values, and buff, sound and effect
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataPower : ScriptableObject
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
        public string ID;
        public string Replace;
        public int MinLv;
        public string Type;
        public int Cost;
        public float Dmg;
        public float ATK;
        public float V1;
        public float V2;
        public float V3;
        public string Buff;
        public string Sound;
        public string Effect;
    }
}
