/*
 * Asset holding named sheets of Mawang rows: an Idx, a monster ID, a power string and six unlock
 * strings numbered 2 to 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataMawang : ScriptableObject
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
        public string Idx;
        /// <summary>
        /// Stored as a double here, while MawangData keeps the ID as a short.
        /// </summary>
        public double MonID;
        public string Power;
        public string Unlock2;
        public string Unlock3;
        public string Unlock4;
        public string Unlock5;
        public string Unlock6;
        public string Unlock7;

    }
}
