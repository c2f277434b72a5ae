/*
 * Shows one player monster as a card with its button disabled, keeping the monster's data in data.
 */
using UnityEngine;
using CALMENO;

public class ScrollItemSuccPlayerMon : MonoBehaviour
{
    public ScrollItemCard itemCard;
    public PlayerMonsterData data;
    public void InitItem(PlayerMonsterData _data)
    {
        data = _data;
        itemCard.InitUnitCard(CardCmd.eMonSucc, data, null, false, 0, 0, 0, 0,-1.0f, 0.8f);
        itemCard.btnCard.enabled = false;
        gameObject.SetActive(true);
    }
}
