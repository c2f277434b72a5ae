/*
 * Asset holding named sheets of relic rows, each with a key, grade, two values, a special string
 * and lock, dictionary-display and repeat flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataRelic : ScriptableObject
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
        public int Grade;
        public float Value01;
        public float Value02;
        public string Special;
        public bool Lock;
        public bool ShowDic;
        public bool Repeat;
    }
}
