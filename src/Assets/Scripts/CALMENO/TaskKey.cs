namespace CALMENO
{
    public enum TaskKey
    {
        // 0: GC.SetActionTree가 채우지 않은 칸 (eNone 칸만 채우고, ActionTreeCanvas가 eUnDeploy로 비교)
        eUnDeploy,
        eNone,
        eAstrologer,
        eBossBattle,
        eDealer,
        eDungeon,
        eEvent,
        eGeneralBattle,
        eMonUpgrade,
        eRest,
        eRoomUpgrade,
        eSpecialBattle,
        eTreasure
    }
}
