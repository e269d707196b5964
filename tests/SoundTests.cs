/*
 * Checks that the setting switches mute the music and effects and turn the script labels, and that
 * music and effect calls load and play the right clips.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void SettingSwitchesSetVolumesAndScriptLabels()
    {
        EnterLobby();
        Click(Scene.MenuButton("Setting"));
        // Clicking odd children 1, 3, 5 and 7 sets both volumes to 0 and turns both script labels
        // 90 degrees on y. Even children 0 to 6 bring them back to 1, 0.7 and 0.
        for (int i = 1; i < 8; i += 2)
            Click(Scene.mngSetting.transform.GetChild(i).gameObject);
        Assert.Equal(0f, Scene.mngSound.sndBGM.volume);
        Assert.Equal(0f, Scene.mngSound.sndSFX.volume);
        Assert.Equal(90f, Scene.mngLobby.txtTalk.transform.localEulerAngles.y);
        Assert.Equal(90f, Scene.mngBattle.txtMonsterScript.transform.localEulerAngles.y);

        for (int i = 0; i < 8; i += 2)
            Click(Scene.mngSetting.transform.GetChild(i).gameObject);
        Assert.Equal(1f, Scene.mngSound.sndBGM.volume);
        Assert.Equal(0.7f, Scene.mngSound.sndSFX.volume);
        Assert.Equal(0f, Scene.mngLobby.txtTalk.transform.localEulerAngles.y);
        Assert.Equal(0f, Scene.mngBattle.txtMonsterScript.transform.localEulerAngles.y);
    }

    [Fact]
    public void MusicLoadsMissingClipAndEffectsPlayTheirClip()
    {
        // With ChangeBGM on the memory object set to Story2, O.N on that object leaves a music
        // clip named "BGM/" plus the enum's number.
        Singleton.Instance.trnMemory.GetComponent<ChangeBGM>().listBGM = SoundManager.bgm.Story2;
        O.N(Singleton.Instance.trnMemory);
        Assert.Equal("BGM/" + (int)SoundManager.bgm.Story2, Scene.mngSound.sndBGM.clip.name);

        Scene.mngSound.ChangePlayBackGroundMusic(SoundManager.bgm.Boss);
        Assert.Same(Scene.mngSound.listBGM[(int)SoundManager.bgm.Boss], Scene.mngSound.sndBGM.clip);
        Assert.True(Scene.mngSound.sndBGM.enabled);

        EnterLobby();
        Click(Scene.MenuButton("Shop"));
        Assert.Equal("Menu1", Scene.mngSound.sndSFX.audioClip.name);

        // With SoundManager.sfx.None, the effect clip stays Menu1, the one set by the shop button.
        Scene.mngSound.PlaySoundEffect(SoundManager.sfx.None);
        Assert.Equal("Menu1", Scene.mngSound.sndSFX.audioClip.name);
    }
}
