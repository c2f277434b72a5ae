/*
 * Ten keys valued 0 to 9; eNone is 0, the default, and the rest run alphabetically.
 */
namespace CALMENO
{
    public enum RandomKey
    {
        eNone,
        eActionStoreBuildPack,
        eActionStoreEgg,
        eBattleReward,
        eBattleRewardBossRelic,
        eBattleRewardRelicOne,
        eGameOverUnlockCard,
        eMonComposeSkill,
        eMonSpecialModiSkill,
        eRebirthStoreUnlock
    }
}
