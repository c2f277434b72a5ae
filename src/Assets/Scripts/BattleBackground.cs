/*
 * Forwards a click or tap released on this collider to pageDefence.obj.OnClickBackground, unless
 * bDrag is set or the pointer is over UI; OnMouseDown clears bDrag on each press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleBackground : MonoBehaviour
{
    public BoxCollider2D boxCollider;
    public bool bDrag = false;

    public void OnMouseDown()
    {
        bDrag = false;
    }

    public void OnMouseUpAsButton()
    {
        if (bDrag) { return; }

        // Pointer id 0, mouse id -1 and the first touch's finger id are each checked, so a release
        // over UI is dropped for any of them.
        if (EventSystem.current.IsPointerOverGameObject(0)) { return; }
   
        if(EventSystem.current.IsPointerOverGameObject(-1))
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        pageDefence.obj.OnClickBackground();
    }

}
