/*
 * Twenty-two power keys valued 0 to 21: eNone first as 0, the rest in alphabetical order.
 */
namespace CALMENO
{
    public enum PowerKey
    {
        eNone,
        eBatswarm,
        eBite,
        eBloodlord,
        eBurning,
        eCharm,
        eCrushingwave,
        eDarkbolt,
        eDrain,
        eFrostbolt,
        eIgnite,
        eLifedeath,
        eLivingbomb,
        eLove,
        eNature,
        ePurify,
        eRagebomb,
        eScream,
        eShout,
        eSplit,
        eTidalwave,
        eWhip
    }
}
