/*
 * Checks the crafting window. It must show how many of each item the player holds, and a
 * drag-and-drop must fill the slot only with an item that is held; dropping away from the slot
 * leaves it empty.
 */
using UnityEngine;
using Xunit;

public class CreateTests : GameTest
{
    /// <summary>
    /// Simulates a drag of item child numItem: press, drag 40 units, let the cursor stay in or
    /// leave the slot's collider, then release. The cursor's last trigger message decides whether
    /// the drop lands in the slot.
    /// </summary>
    static void Drop(int numItem, bool isOverSlot)
    {
        CreateManager mngCreate = Singleton.Instance.mngCreate;
        Transform trnItem = mngCreate.trnItems.GetChild(numItem);
        trnItem.gameObject.SendMessage("OnPress", true);
        trnItem.gameObject.SendMessage("OnDrag", new Vector2(40f, 0f));
        mngCreate.objCursor.SendMessage(isOverSlot ? "OnTriggerStay2D" : "OnTriggerExit2D", mngCreate.imgSlot.GetComponent<Collider2D>());
        trnItem.gameObject.SendMessage("OnPress", false);
    }

    [Fact]
    public void WindowShowsTheItemsHeldAndOnlyAHeldOneGoesIntoTheSlot()
    {
        CreateManager mngCreate = Singleton.Instance.mngCreate;
        Singleton.Instance.savItem[3] = 2;
        O.N(mngCreate.gameObject);
        Assert.Equal("2", Text(mngCreate.trnItems.GetChild(3).GetChild(0)));
        Assert.Equal("0", Text(mngCreate.trnItems.GetChild(2).GetChild(0)));

        // Item 2 is held 0 times, so its drop is refused and the slot keeps no sprite. Item 3 is
        // held twice, so it fills the slot, names it "3" and leaves the cursor at x 1300.
        Drop(2, true);
        Assert.Null(mngCreate.imgSlot.sprite2D);
        Drop(3, true);
        Assert.Same(Singleton.Instance.imgItems[3], mngCreate.imgSlot.sprite2D);
        Assert.Equal("3", mngCreate.imgSlot.name);
        Assert.Equal(1300f, mngCreate.objCursor.transform.position.x);
    }

    [Fact]
    public void ItemDroppedAwayFromTheSlotLeavesItEmpty()
    {
        Singleton.Instance.savItem[4] = 1;
        O.N(Singleton.Instance.mngCreate.gameObject);
        Drop(4, false);
        Assert.Null(Singleton.Instance.mngCreate.imgSlot.sprite2D);
    }
}
