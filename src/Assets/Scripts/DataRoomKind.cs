/*
 * ScriptableObject asset holding named sheets of room kind rows. Each row keeps Key, Type,
 * Special, buff, Recipe, Sound and Effect fields as strings. Beside them sit Lock and ShowDic
 * flags, integer level cap, experience, grade, price, PriceRand, BatchH and BatchM, and float
 * damage, value and growth fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataRoomKind : ScriptableObject
{
    /// <summary>
    /// Unity serializes this list and its rows into the asset because Sheet and Param are both
    /// marked Serializable.
    /// </summary>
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
        public string Type;
        public string Special;
        public bool Lock;
        public bool ShowDic;
        public int MaxLevel;
        public int Exp;
        public int Grade;
        public int Price;
        public int PriceRand;
        public int BatchH;
        public int BatchM;
        public float Damage;
        public float DmgUp;
        public float BonusFac;
        public float Value1;
        public float Grow1;
        public float Value2;
        public float Grow2;
        public string BuffTarget;
        public string BuffBase;
        public string BuffUpg;
        public string Sound;
        public string Effect;
        public string Recipe;

    }
}
