/*
 * ScriptableObject asset holding named sheets of unit rows. Each row has an integer index,
 * controller and sprite names, and UnitType, Type and Race as strings. It also holds Lock and
 * ShowDic flags, grade, price, a double PriceRand, base and growth figures for HP, attack and
 * defence, AvgBase, and start skill and recipe strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUnit : ScriptableObject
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
        public int Idx;
        public string Controller;
        public string Sprite;
        public string UnitType;
        public string Type;
        public string Race;
        public bool Lock;
        public bool ShowDic;
        public int Grade;
        public int Price;
        public double PriceRand;
        public float HPBase;
        public float HPGrow;
        public float AtkBase;
        public float AtkGrow;
        public float DefBase;
        public float DefGrow;
        public float AvgBase;
        public string StartSkill;
        public string Recipe;

    }
}
