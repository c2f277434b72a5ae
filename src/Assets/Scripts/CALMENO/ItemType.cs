/*
 * Sixteen item kinds valued 0 to 15; eNone is 0, so an unset field reads as eNone.
 */
namespace CALMENO
{
    public enum ItemType
    {
        eNone,
        eBattleReward,
        eEgg,
        eEquipment,
        eGold,
        eHero,
        eLevelUp,
        eMW,
        ePlayerMonster,
        eRareRelics,
        eRelic,
        eRelicOne,
        eRoom,
        eStoreItem,
        eUID,
        eUnit
    }
}
