/*
 * ScriptableObject asset holding named sheets of boss battle rows: a count, an integer boss ID and
 * the goddess keys as one string.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataBossBattle : ScriptableObject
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
        public int Cnt;
        public int Boss;
        public string GoddessKeys;
    }
}
