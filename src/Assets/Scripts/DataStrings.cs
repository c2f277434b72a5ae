/*
 * Asset holding named sheets of text rows, each an ID with its Korean, English, Simplified
 * Chinese, Traditional Chinese and Japanese text.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataStrings : ScriptableObject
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
        /// <summary>
        /// Each of these fields is one language column of the same row.
        /// </summary>
        public string Kor;
        public string Eng;
        public string zhCN;
        public string zhTW;
        public string Jpn;

    }
}
