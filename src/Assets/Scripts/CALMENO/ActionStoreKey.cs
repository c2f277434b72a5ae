/*
 * Six keys, valued 0 (eBuildPack) to 5 (eRoomModi) in declared order.
 */
namespace CALMENO
{
    public enum ActionStoreKey
    {
        eBuildPack,
        eEgg,
        eMWCompose,
        eMonCompose,
        eMonModi,
        eRoomModi
    }
}
