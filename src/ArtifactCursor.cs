/*
 * Reacts to 2D trigger contact. On enable it copies the static _img sprite and clears
 * ControlArtifact.isOnSlot. While it overlaps a "Character" collider it stores that object in
 * _slot and sets isOnSlot, and it clears the flag on exit. A "Monster" overlap passes
 * objArtifactInfo to O.N, and leaving it passes objArtifactInfo to O.FF.
 */
using UnityEngine;

public class ArtifactCursor : MonoBehaviour
{
    public static int _num;
    public static UI2DSprite _img;
    public static GameObject _slot;
    void OnEnable()
    {
        GetComponent<UI2DSprite>().sprite2D = _img.sprite2D;
        ControlArtifact.isOnSlot = false;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Character")
            ControlArtifact.isOnSlot = false;
        if (collision.tag == "Monster")
        {
            O.FF(Singleton.Instance.mngAngel.objArtifactInfo);
        }
    }
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Character")
        {
            _slot = collision.gameObject;
            ControlArtifact.isOnSlot = true;
        }
        if (collision.tag == "Monster")
        {
            O.N(Singleton.Instance.mngAngel.objArtifactInfo);
        }
    }
}
