/*
 * Handles dragging an item icon onto a slot. A press copies this icon's position, number and
 * sprite into the shared cursor and CreateManager's static fields, and dragging moves the cursor.
 * On release it equips the item through mngCreate.EquipItem if isOnSlot is set, then moves the
 * cursor off screen.
 */
using UnityEngine;

public class ItemCursor : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by every item icon; this class only reads it.
    /// </summary>
    public static bool isOnSlot;

    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            // A press is ignored when the first child's label reads "0", so nothing is copied into
            // CreateManager.
            if (this.transform.GetChild(0).GetComponent<UILabel>().text != "0")
            {
                Singleton.Instance.mngCreate.objCursor.transform.position = this.transform.position;
                // The GameObject's name must be an integer string, or Convert.ToInt32 throws.
                CreateManager._num = System.Convert.ToInt32(this.gameObject.name);

                CreateManager._img = this.GetComponent<UI2DSprite>().sprite2D;
            }
        }
        else
        {
            // Equipping relies on CreateManager._num and _img, which the press set earlier.
            if (isOnSlot) Singleton.Instance.mngCreate.EquipItem();

            // Every release moves the cursor to x = 1300 and clears _img, even when the press was
            // ignored.
            Singleton.Instance.mngCreate.objCursor.transform.position = new Vector3(1300f, 0);
            CreateManager._img = null;
        }
    }

    void OnDrag(Vector2 delta)
    {
        // The drag delta is scaled by the root's pixelSizeAdjustment before being passed on.
        OnDragDropMove(delta * Singleton.Instance.rootUI.pixelSizeAdjustment);
    }

    public void OnDragDropMove(Vector2 delta)
    {
        // The delta is turned into the cursor's local space, so the cursor follows the pointer
        // whatever its parent's rotation.
        Singleton.Instance.mngCreate.objCursor.transform.localPosition += Singleton.Instance.mngCreate.objCursor.transform.InverseTransformDirection(delta);
    }
}
