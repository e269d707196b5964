/*
 * Plays background music and sound effects, with clips picked by enum value as indexes into
 * inspector lists. A missing music clip is loaded from Resources on first request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance = null;
    public enum bgm { None, Lobby, Map, Story1, Story2,
    Combat1, Combat2, Boss }
    public AudioSource sndBGM;
    [Header("BGM")]
    public List<AudioClip> listBGM;
    public enum sfx { None, Menu1, Menu2, Menu3, Transition1, Transition2, Transition3,
    Purify1, Purify2, Purify3, Pickup1, PopUp1, CardSlot1, CardSlot2, CardShurffle1,
    Lock1, Angel1, Text1, Text2, Relic1, Attack1, Attack2, Attack3, Defence1, Defence2, Defence3,
    Fire1, Buff1, DeBuff1, Recover1, CardPick, NeoAttack1, NeoAttack2, NeoAttack3, Purify4, Purify5 };
    public UIPlaySound sndSFX;
    [Header("SFX")]
    public List<AudioClip> listSFX;

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (_instance == null)
                {
                    Debug.LogError("There's no active StatusClass Object");
                }
            }
            return _instance;
        }
    }

    public void LoadBGM(int num)
    {
        // Loads the clip whose Resources path is "BGM/" followed by the enum's integer value.
        listBGM[num] = Resources.Load<AudioClip>("BGM/"+num);
    }

    /// <summary>
    /// Fills listBGM from index 1 onward with clip i - 1 of the BGM folder, so slot 0 stays for
    /// bgm.None. It waits one frame and one physics step per clip.
    /// </summary>
    IEnumerator Load()
    {
        object[] temp = Resources.LoadAll("BGM");
        for (int i = 1; i < listBGM.Count; i++)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            listBGM[i] = temp[i - 1] as AudioClip;
        }
    }

    public void ChangePlayBackGroundMusic(bgm snd)
    {
        if(listBGM[(int)snd]==null)
        {
            LoadBGM((int)snd);
        }
        // Asking for the track that is already set returns early, so it does not restart.
        if(sndBGM.clip == listBGM[(int)snd])
        {
            return;
        }
		sndBGM.clip = listBGM[(int)snd];
        // The source is toggled off and on so that it picks up the new clip.
        sndBGM.enabled = false;
        sndBGM.enabled = true;
    }

    public void PlaySoundEffect(sfx snd)
    {
        // Index 0 is None and is never played. Every other value indexes listSFX directly, so the
        // list order must follow the enum.
        if(snd==sfx.None)
        {
            return;
        }
        sndSFX.audioClip = listSFX[(int)snd];
        sndSFX.Play();
    }
}
