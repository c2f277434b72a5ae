/*
 * Level-up keys by stat, each group contiguous: HP 0 to 2, ATK 3 to 9, DEF 10 to 20, SKILL 21 to
 * 24. Inserting a key inside a group shifts every later value.
 */
namespace CALMENO
{
    public enum LevelUpKey
    {
        // 종류마다 연속 (GC.CalcBaseStat의 ++ 반복, eLVSKILL1..4 범위 비교)
        eLVHP1,
        eLVHP2,
        eLVHP3,
        eLVATK1,
        eLVATK2,
        eLVATK3,
        eLVATK4,
        eLVATK5,
        eLVATK6,
        eLVATK7,
        eLVDEF1,
        eLVDEF2,
        eLVDEF3,
        eLVDEF4,
        eLVDEF5,
        eLVDEF6,
        eLVDEF7,
        eLVDEF8,
        eLVDEF9,
        eLVDEF10,
        eLVDEF11,
        eLVSKILL1,
        eLVSKILL2,
        eLVSKILL3,
        eLVSKILL4
    }
}
