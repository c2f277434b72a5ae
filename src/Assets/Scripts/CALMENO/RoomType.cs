/*
 * Five room types valued 0 to 4; eNone, 0, is the default.
 */
namespace CALMENO
{
    public enum RoomType
    {
        eNone,
        eFight,
        eTrap,
        eFunction,
        eShrine
    }
}
