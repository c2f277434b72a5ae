/*
 * One map waypoint: ID, position index string, area string, local position, position type, nearby
 * position names and an input position.
 */
using UnityEngine;

namespace CALMENO
{
    public class WayPointData
    {
        public short sID;
        public string strWayPosIdx;
        public string strSbiArea;
        public Vector2 vLocalPosition;

        public PositionType ePosType;
        public string[] aryNearPos;
        public string strInputPos;
    }
}
