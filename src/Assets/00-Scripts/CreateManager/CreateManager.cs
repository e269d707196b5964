using UnityEngine;

public class CreateManager : MonoBehaviour
{
    public GameObject objCursor;
    public UI2DSprite imgSlot;

    public static int _num;
    public static Sprite _img;

    public void EquipItem()
    {
        imgSlot.sprite2D = _img;
        imgSlot.name = _num.ToString();
    }
}
