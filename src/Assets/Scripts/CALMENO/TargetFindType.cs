/*
 * Twelve target-finding keys valued 0 to 11; eNone is 0 and the rest run alphabetically.
 */
namespace CALMENO
{
    public enum TargetFindType
    {
        eNone,
        eAllAllies,
        eAllEnemies,
        eAllHero,
        eAllMonster,
        eAlly,
        eAttacker,
        eBattleHero,
        eEnemy,
        eLastDeal,
        eSelf,
        eVisitor
    }
}
