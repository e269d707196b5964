/*
 * Settings button handlers. The sound toggles set the background music volume to 1 or 0 and the
 * effects volume to 0.7 or 0. The text toggles rotate the Neo or monster text transform to 90
 * degrees about Y for off and back to 0 for on.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour
{
    public Transform txtNeo, txtMon;
    public void OnBackgroundSound()
    {
        SoundManager.Instance.sndBGM.volume = 1;
    }
    public void OffBackgroundSound()
    {
        SoundManager.Instance.sndBGM.volume = 0;
    }
    public void OnEffectSound()
    {
        SoundManager.Instance.sndSFX.volume = 0.7f;
    }
    public void OffEffectSound()
    {
        SoundManager.Instance.sndSFX.volume = 0f;
    }
    public void OnNeoText()
    {
        txtNeo.localEulerAngles = new Vector3(0,0);
    }
    public void OffNeoText()
    {
        txtNeo.localEulerAngles = new Vector3(0, 90);
    }
    public void OnMonsterText()
    {
        txtMon.localEulerAngles = new Vector3(0, 0);
    }
    public void OffMonsterText()
    {
        txtMon.localEulerAngles = new Vector3(0, 90);
    }
}
