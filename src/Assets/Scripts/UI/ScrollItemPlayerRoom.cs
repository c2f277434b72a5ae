/*
 * Shows a room slot: ItemActive shows it empty with icon and frame hidden, and InitItem stores the
 * room and shows its icon and frame.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPlayerRoom : MonoBehaviour
{
    public Image imgRoomIcon;
    public Image imgFrame;
    public PlayerAreaData data;

    public void ItemActive(){

	gameObject.SetActive (true);
	imgRoomIcon.gameObject.SetActive (false);
	imgFrame.gameObject.SetActive (false);
    }

    public void InitItem(PlayerAreaData _data)
       
    {
        data = _data;

        imgRoomIcon.gameObject.SetActive (true);
	imgFrame.gameObject.SetActive (true);
        imgRoomIcon.sprite = BData.GetRoom(data.eRoomID).imgRoom;
        gameObject.SetActive(true);
    }
}
