/*
 * Plays the configured SoundManager effects on click, when a press begins (release plays nothing),
 * and each time the object is enabled.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
    public SoundManager.sfx sndClick;

    public SoundManager.sfx sndEnable;

    public SoundManager.sfx sndPress;

    public void OnClick()
    {
        SoundManager.Instance.PlaySoundEffect(sndClick);
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            SoundManager.Instance.PlaySoundEffect(sndPress);
        }
    }

    public void OnEnable()
    {
        SoundManager.Instance.PlaySoundEffect(sndEnable);
    }
}
