/*
 * Eight skill types valued 0 (eAction) to 7 (eImmune), in alphabetical order.
 */
namespace CALMENO
{
    public enum SkillType
    {
        eAction,
        eAttack,
        eAura,
        eDamaged,
        eDead,
        eDeal,
        eDungeonVisit,
        eImmune
    }
}
