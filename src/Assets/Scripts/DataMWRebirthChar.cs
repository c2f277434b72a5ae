/*
 * ScriptableObject asset holding named sheets of rows with a string index, an integer level, a
 * Mawang string and a float value.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataMWRebirthChar : ScriptableObject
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
        public int Lv;
        public string Mawang;
        public float Value;
    }
}
