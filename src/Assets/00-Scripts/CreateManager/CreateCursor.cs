/*
 * Keeps the static ItemCursor.isOnSlot flag true while this trigger overlaps the create manager's
 * slot image, and clears it when they part.
 */
using UnityEngine;

public class CreateCursor : MonoBehaviour
{
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject == Singleton.Instance.mngCreate.imgSlot.gameObject)
            ItemCursor.isOnSlot = false;
    }
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject == Singleton.Instance.mngCreate.imgSlot.gameObject)
            ItemCursor.isOnSlot = true;
    }
}
