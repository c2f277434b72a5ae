/*
 * Record of a kill: short ID, level and room type.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    public class KillData
    {
        public short sID;
        public int nLv;
        public RoomKey eRoomType;
    }
}
