/*
 * ScriptableObject asset holding named sheets of rebirth store pack rows, each with a key, a
 * category, a cost with its growth and a detail string.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataRebirthStorePack : ScriptableObject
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
        public string Key;
        public string Category;
        public int Cost;
        public int CostGrow;
        public string Detail;
    }
}
