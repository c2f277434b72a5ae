/*
 * Five element keys, valued 0 (eFire) to 4 (eLight) in declared order.
 */
namespace CALMENO
{
    public enum Element
    {
        eFire,
        eWater,
        eEarth,
        eDark,
        eLight
    }
}
