/*
 * Its only named value is eNone, which is 0 and the default.
 */
namespace CALMENO
{
    public enum PositionType
    {
        eNone
    }
}
