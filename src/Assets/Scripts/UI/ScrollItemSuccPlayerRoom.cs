/*
 * Shows one player room as a room card with its button disabled, keeping the room's data in data.
 */
using UnityEngine;
using CALMENO;

public class ScrollItemSuccPlayerRoom : MonoBehaviour
{
    public ScrollItemCard itemCard;
    public PlayerAreaData data;

    public void InitItem(PlayerAreaData _data)
    {
        data = _data;
        itemCard.InitRoomCard(CardCmd.eRoomSucc, data, false, 0, 0.0f, 0.8f);
        itemCard.btnCard.enabled = false;
        gameObject.SetActive(true);
    }
}
