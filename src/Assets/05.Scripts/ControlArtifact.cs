/*
 * Handles press and drag on a relic cell. Holding the cell for 0.15 seconds loads its relic info
 * into AngelManager and ArtifactCursor and lets the drag move the cursor through mngAngel.
 * Releasing while isOnSlot is set equips the relic into ArtifactCursor's slot. The cell's name
 * must be its relic number; -1 shows no info.
 */
using System.Collections;
using UnityEngine;

public class ControlArtifact : MonoBehaviour
{
    public static bool isOnSlot;

    private bool isOnCursor;

    private void OnPress(bool isPress)
    {
        if (isPress)
        {
            if (gameObject.name != "-1")
            {
                // The coroutine is started by name so that StopCoroutine with the same string can
                // cancel it.
                StartCoroutine("ShowArtifactInfo");
            }
            return;
        }
        // Releasing cancels any pending info display, so a short tap never sets isOnCursor.
        StopCoroutine("ShowArtifactInfo");
        if (isOnSlot)
        {
            EquipRelics();
        }
        isOnSlot = false;
        isOnCursor = false;
        O.FF(Singleton.Instance.mngAngel.objArtifactInfo);
        O.FF(Singleton.Instance.mngAngel.objCursor);
        GetComponent<UIDragScrollView>().enabled = true;
    }

    private void EquipRelics()
    {
        if (ArtifactCursor._slot.name == "Unlock")
        {
            return;
        }
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.CardSlot2);
        ArtifactCursor._slot.GetComponent<UI2DSprite>().sprite2D = ArtifactCursor._img.sprite2D;
        // Each angel has two consecutive savEquipRelic slots, so angel 3 with slot 1 writes index
        // 7.
        Singleton.Instance.savEquipRelic[AngelManager.Instance.numAngel * 2 + ArtifactCursor._slot.transform.GetSiblingIndex()] = ArtifactCursor._num;
        AngelManager.Instance.LoadAngels();
        AngelManager.Instance.LoadRelics();
    }

    private IEnumerator ShowArtifactInfo()
    {
        yield return new WaitForSeconds(0.15f);
        int num = System.Convert.ToInt32(gameObject.name);
        ArtifactCursor._img = GetComponent<UI2DSprite>();
        ArtifactCursor._num = num;
        isOnCursor = true;
        AngelManager.Instance.imgArtifact.sprite2D = Singleton.Instance.imgRelics[num];
        AngelManager.Instance.txtArtifactInfo.text = (string)Singleton.Instance.dbRelics[num][SetLanguage.infoLanguage];
        AngelManager.Instance.txtArtifactName.text = (string)Singleton.Instance.dbRelics[num][SetLanguage.nameLanguage];
        O.N(Singleton.Instance.mngAngel.objArtifactInfo);
        Singleton.Instance.mngAngel.objCursor.transform.position = transform.position;
        if (!transform.GetChild(0).gameObject.activeInHierarchy)
        {
            O.N(Singleton.Instance.mngAngel.objCursor);
        }
        GetComponent<UIDragScrollView>().enabled = false;
    }

    private void ChangeCell()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            O.FF(gameObject);
            CreateNewCell();
        }
    }

    private void OnDrag(Vector2 delta)
    {
        // A vertical move of more than 10 pixels in one event (delta.y squared above 100) cancels
        // the pending hold before it can pick up the relic.
        if (Mathf.Pow(delta.y, 2f) > 100f)
        {
            StopCoroutine("ShowArtifactInfo");
        }
        if (isOnCursor)
        {
            Singleton.Instance.mngAngel.OnDragDropMove(delta * Singleton.Instance.rootUI.pixelSizeAdjustment);
        }
    }

    private void CreateNewCell()
    {
        transform.localPosition = new Vector2(0f, -480f);
        O.N(gameObject);
    }
}
