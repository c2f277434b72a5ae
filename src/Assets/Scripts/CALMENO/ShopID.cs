/*
 * Fourteen shop keys valued 0 (eOriMawangPack) to 13 (eOriInheritMonster) in declared order, not
 * alphabetical; reordering changes their numbers.
 */
namespace CALMENO
{
    public enum ShopID
    {
        eOriMawangPack,
        eOriAutoPack,
        eOriMawangFullPack,
        eOriBoostPack,
        eOriMonsterPack,
        eOriMonsterFullPack,
        eOriRoomPack,
        eOriDungeonPack,
        eOriRebecca,
        eOriEmma,
        eOriTania,
        eOriFloria,
        eOriMeriel,
        eOriInheritMonster
    }
}
