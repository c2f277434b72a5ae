/*
 * ScriptableObject asset holding named sheets of event rows: a key, a start event, a repeat flag
 * and three groups of Dist, Cmd and SubDist strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataEvent : ScriptableObject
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
        public string StartEvent;
        public bool Repeat;
        public string Dist01;
        public string Cmd01;
        /// <summary>
        /// Unity matches serialized data to fields by name, so this field's exact spelling must
        /// stay as it is.
        /// </summary>
        public string SubDIst01;
        public string Dist02;
        public string Cmd02;
        public string SubDist02;
        public string Dist03;
        public string Cmd03;
        public string SubDist03;
    }
}
