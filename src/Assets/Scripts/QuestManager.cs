/*
 * Drives a quest panel with normal, daily and unique lists, whose progress is kept mostly in
 * PlayerPrefs keys made of a prefix plus the row's sibling index. OnEnable, and every reward
 * handler after granting, runs CheckDay then SetQuest. CheckDay detects a new calendar day, clears
 * daily progress and updates two login-streak counters. SetQuest then redraws each row's label,
 * fill bar and claim marker from the keys. Handlers find the clicked row from the parent of
 * ButtonClick.currentObj, spend the progress or set a claimed flag, and add currency or items on
 * Singleton.Instance.
 */
using System;
using UnityEngine;
using static Singleton;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Each child of these lists is a quest row laid out as label, fill sprite and claim marker, in
    /// children 0, 1 and 2.
    /// </summary>
    public Transform trnNormal;
    public Transform trnDay;
    public Transform trnUnique, trnResetWindow;

    /// <summary>
    /// Last day seen by CheckDay; it stays at the default year-1 value until a Today key exists, so
    /// a first run always takes the new-day branch.
    /// </summary>
    DateTime date;

    public void OnEnable()
    {
        CheckDay();
        SetQuest();
    }

    void CheckDay()
    {        
        if (PlayerPrefs.HasKey("Today"))
        {
            date = Convert.ToDateTime(PlayerPrefs.GetString("Today"));
        }
        // Only the calendar date is compared, so a later time on the same day takes the else
        // branch.
        if (date.Day != DateTime.Now.Day || date.Month != DateTime.Now.Month || date.Year != DateTime.Now.Year)
        {
            Debug.Log(date.Day);
            Debug.Log(DateTime.Now.Day);
            // Unique counters 5 and 6 count consecutive login days: if the last save was
            // yesterday, a value of 2 becomes 3, while any gap, or a first run, restarts them at
            // 1.
            if (date.Date.AddDays(1) == DateTime.Now.Date)
            {
                PlayerPrefs.SetInt("Qunique" + 5, PlayerPrefs.GetInt("Qunique" + 5) + 1);
                PlayerPrefs.SetInt("Qunique" + 6, PlayerPrefs.GetInt("Qunique" + 6) + 1);
            }
            else
            {
                PlayerPrefs.SetInt("Qunique" + 5, 1);
                PlayerPrefs.SetInt("Qunique" + 6, 1);
            }

            PlayerPrefs.SetString("Today", DateTime.Now.ToString());
            date = Convert.ToDateTime(PlayerPrefs.GetString("Today"));
            // Clears progress and claimed flags for every daily row.
            for (int i = 0; i < trnDay.childCount; i++)
            {
                PlayerPrefs.SetInt("Qday" + i, 0);
                PlayerPrefs.SetInt("Qday2" + i, 0);
            }
            // On a new day the reset window is shown in place of the daily list.
            O.N(trnResetWindow);
            O.FF(trnDay);

            // Daily quest 0 starts each day already at its goal of 1, ready to claim.
            PlayerPrefs.SetInt("Qday" + 0, 1);
        }
        else
        {
            O.FF(trnResetWindow);
            O.N(trnDay);
        }
        
        Singleton.Instance.SetState();
    }
    /// <summary>
    /// Recomputes every row from scratch, hiding each claim marker before deciding whether to show
    /// it, so it can be called again after any change.
    /// </summary>
    void SetQuest()
    {
        for (int i = 0; i < trnNormal.childCount; i++)
        {            
            // Example: a Qnormal2 of 7 shows "7/ 10", fills 0.7 and keeps the marker hidden; a
            // value of 10 or more shows it.
            trnNormal.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qnormal" + i) + "/ 10";
            trnNormal.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qnormal" + i) / 10f;
            O.FF(trnNormal.GetChild(i).GetChild(2));
            if (PlayerPrefs.GetInt("Qnormal" + i) >= 10)
            {
                O.N(trnNormal.GetChild(i).GetChild(2));
            }
        }

        // A daily marker needs both the goal reached and the Qday2 claimed flag still at 0, so a
        // claimed quest stays done but is no longer claimable.
        for (int i = 0; i < trnDay.childCount; i++)
        {
            switch (i)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                    trnDay.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qday" + i) + "/ 1";
                    trnDay.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qday" + i) / 1f;
                    O.FF(trnDay.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qday" + i) >= 1 && PlayerPrefs.GetInt("Qday2" + i) == 0)
                    {
                        O.N(trnDay.GetChild(i).GetChild(2));
                    }
                    break;
                case 1:
                    trnDay.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qday" + i) + "/ 3";
                    trnDay.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qday" + i) / 3f;
                    O.FF(trnDay.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qday" + i) >= 3 && PlayerPrefs.GetInt("Qday2" + i) == 0)
                    {
                        O.N(trnDay.GetChild(i).GetChild(2));
                    }
                    break;
                // Row 5 has no stored progress of its own: it is recounted from how many of the
                // other rows are claimed, with a goal of 5.
                case 5:
                    PlayerPrefs.SetInt("Qday" + 5, 0);
                    // This loop reuses i, checks rows 0 to childCount - 2 and leaves i at
                    // childCount - 1, so the lines below draw the last row and the outer loop then
                    // ends. Example: rows 0, 1 and 3 claimed gives "3/ 5" and a fill of 0.6.
                    for (i = 0; i < trnDay.childCount - 1; i++)
                    {
                        if (PlayerPrefs.GetInt("Qday2" + i) != 0)
                        {
                            PlayerPrefs.SetInt("Qday" + 5, PlayerPrefs.GetInt("Qday" + 5) + 1);
                        }
                    }
                    trnDay.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qday" + i) + "/ 5";
                    trnDay.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qday" + i) / 5f;
                    O.FF(trnDay.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qday" + i) >= 5 && PlayerPrefs.GetInt("Qday2" + i) == 0)
                    {
                        O.N(trnDay.GetChild(i).GetChild(2));
                    }
                    break;

            }

            
        }
        int cntCards = 0;
        for (int i = 0; i < Singleton.Instance.savCards.Count; i++)
        {
            if (Singleton.Instance.savCards[i]) cntCards++;
        }
        for (int i = 0; i < trnUnique.childCount; i++)
        {
            switch (i)
            {
                case 0:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qunique" + i) + "/ 10";
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qunique" + i) / 10f;
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qunique" + i) >= 10)
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;
                // Rows 4 and 7 measure live totals, relics held and cards owned, against a target
                // in Qunique2 that starts at 10 and grows by 10 per claim. Example: 23 relics with
                // a target of 20 shows "23 / 20" and the marker, and claiming lifts the target to
                // 30.
                case 4:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = Singleton.Instance.savRelics.Count + " / " + PlayerPrefs.GetInt("Qunique2" + i, 10);
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = (float)Singleton.Instance.savRelics.Count / PlayerPrefs.GetInt("Qunique2" + i, 10);
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (Singleton.Instance.savRelics.Count >= PlayerPrefs.GetInt("Qunique2" + i, 10))
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;
                case 7:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = cntCards + " / " + PlayerPrefs.GetInt("Qunique2" + i, 10);
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = (float)cntCards / PlayerPrefs.GetInt("Qunique2" + i, 10);
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (cntCards >= PlayerPrefs.GetInt("Qunique2" + i, 10))
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;
                // Rows 1 to 3 are one-off goals of 1; row 3 is the counter LobbyManager raises on
                // first launch.
                case 1:
                case 2:
                case 3:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qunique" + i) + "/ 1";
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qunique" + i) / 1f;
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qunique" + i) >= 1)
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;
                // Rows 5 and 6 read the login-streak counters kept by CheckDay, with goals of 3
                // and 7.
                case 5:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qunique" + i) + "/ 3";
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qunique" + i) / 3f;
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qunique" + i) >= 3)
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;
                case 6:
                    trnUnique.GetChild(i).GetChild(0).GetComponent<UILabel>().text = PlayerPrefs.GetInt("Qunique" + i) + "/ 7";
                    trnUnique.GetChild(i).GetChild(1).GetComponent<UI2DSprite>().fillAmount = PlayerPrefs.GetInt("Qunique" + i) / 7f;
                    O.FF(trnUnique.GetChild(i).GetChild(2));
                    if (PlayerPrefs.GetInt("Qunique" + i) >= 7)
                    {
                        O.N(trnUnique.GetChild(i).GetChild(2));
                    }
                    break;

            }
        }
    }
    public void OnRewardWindow()
    {
        int i = ButtonClick.currentObj.transform.parent.GetSiblingIndex();
        // Spends 10 from the clicked row's counter rather than zeroing it, so extra progress
        // carries over: 13 becomes 3, which then shows as not ready.
        PlayerPrefs.SetInt("Qnormal" + i, PlayerPrefs.GetInt("Qnormal" + i) - 10);
        // Rows 0 to 6 each grant a fixed amount of one savItem entry; a row index outside 0 to 6
        // still loses 10 progress but gains nothing.
        switch (i)
        {
            case 0:
                Singleton.Instance.savItem[1] += 2;
                break;
            case 1:
                Singleton.Instance.savItem[2] += 3;
                break;
            case 2:
                Singleton.Instance.savItem[3] += 4;
                break;
            case 3:
                Singleton.Instance.savItem[4] += 2;
                break;
            case 4:
                Singleton.Instance.savItem[5] += 3;
                break;
            case 5:
                Singleton.Instance.savItem[6] += 4;
                break;
            case 6:
                Singleton.Instance.savItem[0] += 3;
                break;

        }
        Singleton.Instance.SaveState();
        // CheckDay runs before SetQuest, so a claim made after midnight also rolls the day over
        // before the panel redraws.
        CheckDay();
        SetQuest();
    }

    public void OnRewardDayWindow()
    {
        int i = ButtonClick.currentObj.transform.parent.GetSiblingIndex();
        // Marks the daily row claimed: SetQuest hides its marker from now on, and claimed rows
        // feed the count shown on row 5.
        PlayerPrefs.SetInt("Qday2" + i, 1);
        switch (i)
        {
            case 0:
                Singleton.Instance.cntTear += 100;
                break;
            case 1:
                // Integer Random.Range excludes its upper bound, so (1, 4) picks savItem 1 to 3
                // and (4, 7) picks 4 to 6.
                Singleton.Instance.savItem[UnityEngine.Random.Range(1, 4)]++;
                break;
            case 2:
                Singleton.Instance.savItem[UnityEngine.Random.Range(4, 7)]++;
                break;
            case 3:
                Singleton.Instance.savItem[0]++;
                break;
            case 4:
                Singleton.Instance.cntTear += 50;
                break;
            case 5:
                Singleton.Instance.cntJem += 10;
                break;
           
        }
        Singleton.Instance.SaveState();
        CheckDay(); SetQuest();
    }   
    
    public void OnRewardUniqueWindow()
    {
        int i = ButtonClick.currentObj.transform.parent.GetSiblingIndex();
        // Counter rows subtract their own goal (10, 1, 3 or 7), so extra progress carries over;
        // rows 4 and 7 instead raise their Qunique2 target by 10.
        switch (i)
        {
            case 0:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 10);
                Singleton.Instance.cntJem += 5;
                break;
            case 1:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 1);
                Singleton.Instance.cntJem += 10;
                break;
            case 2:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 1);
                Singleton.Instance.cntJem += 10;
                break;
            case 3:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 1);
                Singleton.Instance.cntJem += 30;
                break;
            case 4:
                PlayerPrefs.SetInt("Qunique2" + i, PlayerPrefs.GetInt("Qunique2" + i, 10) + 10);
                Singleton.Instance.cntJem += 50;
                break;
            case 5:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 3);
                Singleton.Instance.cntJem += 5;
                break;
            case 6:
                PlayerPrefs.SetInt("Qunique" + i, PlayerPrefs.GetInt("Qunique" + i) - 7);
                Singleton.Instance.cntJem += 5;
                break;
            case 7:
                PlayerPrefs.SetInt("Qunique2" + i, PlayerPrefs.GetInt("Qunique2" + i, 10) + 10);
                Singleton.Instance.cntJem += 50;
                break;
        }
        CheckDay(); SetQuest();
    }
}
