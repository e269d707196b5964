/*
 * Shows Unity rewarded video ads and keeps a cooldown in seconds between them. Start initializes
 * Advertisement with the iOS or Android game id, restores the remaining cooldown from the
 * PlayerPrefs key "Cool" and starts a coroutine that counts it down once a second, saves it and
 * writes it as minutes:seconds into trnDelay's second child. GetFreeJem and Rebirth set the static
 * isFreeJem flag before calling ShowRewardedAd. HandleShowResult reads that flag to decide whether
 * a finished ad grants 5 gems or calls RebirthNeo, and then restarts the cooldown at 300 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    string android_game_id = "YOUR_ANDROID_GAME_ID";
    string ios_game_id = "YOUR_IOS_GAME_ID";
    string rewarded_video_id = "rewardedVideo";
    public int timeDelay;
    public static AdsManager adsmanager;

    public Transform trnDelay;

    public static bool isFreeJem = false;

    void Start()
    {
        Initialize();
        adsmanager = GetComponent<AdsManager>();
        // PlayerPrefs.GetInt returns 0 when the key is absent, so the first launch starts with no
        // cooldown.
        timeDelay = PlayerPrefs.GetInt("Cool");
        StartCoroutine(AdsCoolTime());
    }
    void Initialize()
    {        
        Advertisement.Initialize(Application.platform == RuntimePlatform.IPhonePlayer ? ios_game_id : android_game_id);
    }
    public void ShowRewardedAd()
    {
        // The cooldown only blocks the free-gem path; a Rebirth call reaches the ad check whatever
        // timeDelay is.
        if (isFreeJem && timeDelay > 0)
            return;

        if (Advertisement.IsReady(rewarded_video_id))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(rewarded_video_id, options);
        }
        // Applies after every call, even when the ad was not ready, so a cooldown of 0 becomes 3
        // and further free-gem taps are refused for about three seconds.
        if (timeDelay < 3)
            timeDelay = 3;
    }

    public void GetFreeJem()
    {
        isFreeJem = true;
        ShowRewardedAd();
    }
    public void Rebirth()
    {
        isFreeJem = false;
        ShowRewardedAd();
    }

    private IEnumerator AdsCoolTime()
    {
        while (true)
        {
            timeDelay--;
            PlayerPrefs.SetInt("Cool", timeDelay);
            // Example: 125 seconds displays as "2:05".
            trnDelay.GetChild(1).GetComponent<UILabel>().text = (timeDelay / 60) + ":" + (timeDelay % 60).ToString("00");
            yield return new WaitForSeconds(1);
            if (timeDelay <= 0)
                CheckDelay();
        }
    }

    public void CheckDelay()
    {
        if (timeDelay > 0)
        {
            O.FF(trnDelay.GetChild(0));
            O.N(trnDelay.GetChild(1));
        }
        else
        {
            O.N(trnDelay.GetChild(0));
            O.FF(trnDelay.GetChild(1));
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The concatenations build the keys "Qday4" and "Qunique0", and each finished ad
                // adds one to both counters.
                PlayerPrefs.SetInt("Qday" + 4, PlayerPrefs.GetInt("Qday" + 4) + 1);
                PlayerPrefs.SetInt("Qunique" + 0, PlayerPrefs.GetInt("Qunique" + 0) + 1);
                if (isFreeJem)
                {
                    Singleton.Instance.cntJem += 5;
                    Singleton.Instance.SetState();
                }
                else
                {
                    Singleton.Instance.mngBattle.RebirthNeo();
                }
                // 300 seconds shows as "5:00" on the next tick.
                timeDelay = 300;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        // Runs for every result, so the two delay children match the current timeDelay even after
        // a skip or a failure.
        CheckDelay();
    }
}
