using UnityEngine;
using Xunit;

public class CreateTests : GameTest
{
    static void Drop(Transform trnItem, bool isOverSlot)
    {
        CreateManager mngCreate = Singleton.Instance.mngCreate;
        trnItem.gameObject.SendMessage("OnPress", true);
        trnItem.gameObject.SendMessage("OnDrag", new Vector2(40f, 0f));
        mngCreate.objCursor.SendMessage(isOverSlot ? "OnTriggerStay2D" : "OnTriggerExit2D", mngCreate.imgSlot.GetComponent<Collider2D>());
        trnItem.gameObject.SendMessage("OnPress", false);
    }

    [Fact]
    public void ItemDroppedOnTheSlotGoesIntoIt()
    {
        O.N(Singleton.Instance.mngCreate.gameObject);
        Scene.trnItems.GetChild(3).GetChild(0).GetComponent<UILabel>().text = "2";
        Drop(Scene.trnItems.GetChild(3), true);
        Assert.Same(Singleton.Instance.imgItems[3], Singleton.Instance.mngCreate.imgSlot.sprite2D);
        Assert.Equal("3", Singleton.Instance.mngCreate.imgSlot.name);
        Assert.Equal(1300f, Singleton.Instance.mngCreate.objCursor.transform.position.x);
    }

    [Fact]
    public void ItemCountedZeroOrDroppedAwayLeavesTheSlotEmpty()
    {
        O.N(Singleton.Instance.mngCreate.gameObject);
        Scene.trnItems.GetChild(2).GetChild(0).GetComponent<UILabel>().text = "0";
        Drop(Scene.trnItems.GetChild(2), true);
        Assert.Null(Singleton.Instance.mngCreate.imgSlot.sprite2D);

        Scene.trnItems.GetChild(4).GetChild(0).GetComponent<UILabel>().text = "1";
        Drop(Scene.trnItems.GetChild(4), false);
        Assert.Null(Singleton.Instance.mngCreate.imgSlot.sprite2D);
    }
}
