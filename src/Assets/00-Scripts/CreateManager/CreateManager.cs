/*
 * Writes saved item counts into each item's first child label on enable, and puts the static _img
 * and _num selection onto the slot.
 */
using UnityEngine;

public class CreateManager : MonoBehaviour
{
    public GameObject objCursor;
    public UI2DSprite imgSlot;
    public Transform trnItems;

    public static int _num;
    public static Sprite _img;

    public void OnEnable()
    {
        for (int i = 0; i < trnItems.childCount; i++)
        {
            // Child i shows savItem[i], so savItem needs at least trnItems.childCount entries.
            trnItems.GetChild(i).GetChild(0).GetComponent<UILabel>().text = Singleton.Instance.savItem[i].ToString();
        }
    }

    public void EquipItem()
    {
        imgSlot.sprite2D = _img;
        imgSlot.name = _num.ToString();
    }
}
