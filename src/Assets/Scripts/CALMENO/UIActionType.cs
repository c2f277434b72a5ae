/*
 * Twenty-two UI action keys valued 0 to 21, eNone first and the rest alphabetical; eMonsterSet is
 * 12 here but 5 in TutorialKinds, so casting between them by number mismatches.
 */
namespace CALMENO
{
    public enum UIActionType
    {
        eNone,
        eActionCardTree,
        eActionDealer,
        eActionEvent,
        eBattle,
        eBattleResult,
        eBattleReward,
        eCardSelector,
        eCompareAndList,
        eDungeonSet,
        eEndBossBattle,
        eMonsterCompose,
        eMonsterSet,
        eMonsterSpeicalModi,
        eMonsterSpeicalModiList,
        eQuest,
        eRoomSpecialModi,
        eRoomSpecialModiList,
        eStartOption,
        eTopbarViewCard,
        eUnitSkillChange,
        eViewCardList
    }
}
