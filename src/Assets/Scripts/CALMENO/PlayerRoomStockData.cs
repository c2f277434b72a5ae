using System;

namespace CALMENO
{
    /// <summary>
    /// Serializable so it can be stored with the player's save data.
    /// </summary>
    [Serializable]
    public class PlayerRoomStockData
    {
        public bool bUnlock;
        public int nStockMax;
        public int nStockNow;
        public int nRoomTypeLevel;
    }
}
