/*
 * Switches the background music to listBGM each time the object is enabled.
 */
using UnityEngine;

public class ChangeBGM : MonoBehaviour
{
    public SoundManager.bgm listBGM;

    public void OnEnable()
    {
        SoundManager.Instance.ChangePlayBackGroundMusic(listBGM);
    }
}
