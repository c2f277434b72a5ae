/*
 * Serializable build record for one area: its char ID, three short area indices, and a room type
 * for each short key.
 */
using System;
using System.Collections.Generic;
namespace CALMENO
{
    [Serializable]
    public class AreaBuildData
    {
        public char cAreaID;
        public short sAreaIdxBefore;
        public short sAreaIdxAfter;
        public short sAreaIdxBuild;
        public Dictionary<short, RoomKey> dictRoomType = new Dictionary<short, RoomKey>();
    }
}
