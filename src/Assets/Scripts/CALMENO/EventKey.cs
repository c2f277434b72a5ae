namespace CALMENO
{
    public enum EventKey
    {
        /// <summary>
        /// First member, so it is the default of an unset EventKey.
        /// </summary>
        eNone,
        eTreasureChest,
        eChestTrap,
        eWanderingMonster,
        eOptionGold,
        eOptionRelic,
        eOptionHealth,
        // 출발 선택지의 끝: 선택 뒤에 보여 주고 무작위 선택에서는 빠짐 (BData.dataRandomStartOption)
        eStartOptionEnd
    }
}
