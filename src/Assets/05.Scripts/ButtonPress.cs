/*
 * Gives a UI2DSprite press feedback: while pressed it shows imgAfter, or tints gray when imgAfter
 * is unset, and on release it restores the sprite captured in Start, or white.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour
{
    private Sprite imgBefore;

    public Sprite imgAfter;

    public void Start()
    {
        // The sprite is captured only once, so a sprite set later by other code is overwritten on
        // release.
        imgBefore = GetComponent<UI2DSprite>().sprite2D;
    }

    public void OnPress(bool isPress)
    {
        if (isPress)
        {
            if (imgAfter != null)
            {
                GetComponent<UI2DSprite>().sprite2D = imgAfter;
            }
            else
            {
                GetComponent<UI2DSprite>().color = Color.gray;
            }
        }
        else if (imgAfter != null)
        {
            GetComponent<UI2DSprite>().sprite2D = imgBefore;
        }
        else
        {
            GetComponent<UI2DSprite>().color = Color.white;
        }
    }
}
