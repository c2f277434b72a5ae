/*
 * Eleven keys valued 0 to 10 in alphabetical order; eAbility, 0, is the default.
 */
namespace CALMENO
{
    public enum RebirthStoreCategory
    {
        eAbility,
        eForbidden,
        eFunction,
        eMaseog,
        ePack,
        eStatusDeo,
        eUnlock,
        eUnlockMW,
        eUnlockRelic,
        eUnlockRoom,
        eUnlockUnit
    }
}
