/*
 * Ten tutorial keys valued 0 to 9 in alphabetical order; eActionCard, 0, is the default.
 */
namespace CALMENO
{
    public enum TutorialKinds
    {
        eActionCard,
        eBattle,
        eBattleReward,
        eDungeon,
        eDungeonSet,
        eMonsterSet,
        eMonsterSpeicalModi,
        eMonsterSpeicalModiList,
        eRoomSpecialModi,
        eRoomSpecialModiList
    }
}
