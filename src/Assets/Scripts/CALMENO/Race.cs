/*
 * Five race keys valued 0 (eHuman) to 4 (eDragon), with no eNone.
 */
namespace CALMENO
{
    public enum Race
    {
        eHuman,
        eDemon,
        eBeast,
        eUndead,
        eDragon
    }
}
