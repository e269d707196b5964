/*
 * Sets up the lobby each time it is enabled: a one-time tutorial on first launch, equipped relics
 * reloaded from PlayerPrefs, the tree for the current stage block with its berries, then a random
 * Neo pose and weather. State lives on Singleton.Instance and in PlayerPrefs. The cheat handlers
 * change that state and call OnEnable again so the scene redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    public Transform trnTrees, imgNeo, imgNeoSit, trnTutorial, trnTutorial2;
    public UILabel txtTalk;
    /// <summary>
    /// Berry holder of the tree picked by the latest OnEnable; it is static, so one value is shared
    /// by all instances.
    /// </summary>
    public static Transform trnBerry;
    public Transform trnWheather;
    /// <summary>
    /// Random.Range(0, 5) yields 0 to 4: 0, 1 and 2 turn on that weather child, while 3 and 4 leave
    /// every child hidden.
    /// </summary>
    void SetWheather()
    {
        for (int i = 0; i < trnWheather.childCount; i++)
        {
            O.FF(trnWheather.GetChild(i));
        }
        switch (Random.Range(0, 5))
        {
            case 0:
                O.N(trnWheather.GetChild(0));
                break;
            case 1:
                O.N(trnWheather.GetChild(1));
                break;
            case 2:
                O.N(trnWheather.GetChild(2));
                break;
            case 3:
                break;
        }
    }
    public void OnEnable()
    {
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            // First launch adds one to unique quest counter 3, which QuestManager shows with a
            // goal of 1.
            PlayerPrefs.SetInt("Qunique" + 3, PlayerPrefs.GetInt("Qunique" + 3) + 1);
            O.N(trnTutorial);
            O.N(trnTutorial2);
        }

        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {
            // A slot with no saved RelicEquip key reads -1.
            Singleton.Instance.savEquipRelic[i] = PlayerPrefs.GetInt("RelicEquip" + i, -1);
        }

        Singleton.Instance.SaveData();

        for (int i = 0; i < trnTrees.childCount; i++)
        {
            O.FF(trnTrees.GetChild(i));
        }
        // Integer division picks one tree per five stages: stage 12 gives 11 / 5 = 2, the third
        // tree, and stages 1 to 5 give tree 0.
        O.N(trnTrees.GetChild((Singleton.Instance.maxStage - 1) / 5));
        trnBerry = trnTrees.GetChild((Singleton.Instance.maxStage - 1) / 5).GetChild(0);
        
        for (int i = 0; i < trnBerry.childCount; i++)
        {
            O.FF(trnBerry.GetChild(i));
        }
        // Caps the berry count at this tree's slot count and saves it, e.g. 8 stored with 5 slots
        // becomes 5.
        if(Singleton.Instance.cntBerry > trnBerry.childCount)
        {
            Singleton.Instance.cntBerry = trnBerry.childCount;
            PlayerPrefs.SetInt("BerryCount", Singleton.Instance.cntBerry);
        }
        for (int i = 0; i < Singleton.Instance.cntBerry; i++)
        {
            O.N(trnBerry.GetChild(i));
        }

        if(Singleton.Instance.maxStage >= 36) { Singleton.Instance.maxStage = 36; }
        if(Singleton.Instance.savCountAngel >= 7) { Singleton.Instance.savCountAngel = 7; }
        StateNeo();
        SetWheather();
    }
    
    public void StateNeo()
    {
        // Two of the three outcomes (0 and 1) show Neo standing with the label above; 2 shows the
        // sitting image with the label moved aside.
        switch (Random.Range(0,3))
        {
            case 0:
            case 1:
                imgNeo.localPosition = Vector3.zero; O.N(imgNeo); O.FF(imgNeoSit);
                txtTalk.transform.localPosition = new Vector3(0, 60);
                break;
            case 2:
                O.FF(imgNeo); O.N(imgNeoSit);
                txtTalk.transform.localPosition = new Vector3(360, 20);
                break;
        }
    }
    public void CheatMaxStage()
    {
        // Adding five stages moves maxStage into the next tree block, and OnEnable then redraws
        // the lobby for it.
        Singleton.Instance.maxStage += 5;
        Singleton.Instance.savCountAngel++;
        if (Singleton.Instance.maxStage >= 36) { Singleton.Instance.maxStage = 36; }
        if (Singleton.Instance.savCountAngel >= 7) { Singleton.Instance.savCountAngel = 7; }
        OnEnable();
    }
    public void CheatCurr()
    {
        for (int i = 0; i < Singleton.Instance.savItem.Count; i++)
        {
            Singleton.Instance.savItem[i] += 80;
        }
        Singleton.Instance.cntTear += 50000;
        Singleton.Instance.cntJem += 5000;
        Singleton.Instance.SetState();
    }
    public void CheatReset()
    {
        for (int i = 0; i < Singleton.Instance.savItem.Count; i++)
        {
            Singleton.Instance.savItem[i] = 0;
        }
        Singleton.Instance.cntTear = 0;
        Singleton.Instance.cntJem = 0;
        Singleton.Instance.SetState();
        Singleton.Instance.maxStage = 1;
        Singleton.Instance.savCountAngel = 1;
        OnEnable();
    }
    public void AddTear()
    {
        Singleton.Instance.cntTear += 10;
        // Each berry trades for 10 tears, and the lowered count is saved under BerryCount.
        Singleton.Instance.cntBerry--;
        PlayerPrefs.SetInt("BerryCount", Singleton.Instance.cntBerry);
        Singleton.Instance.SetState();
    }
    public void OnCheat()
    {
        Singleton.Instance.isCheat = true;
    }

    public void SetNeoTalk()
    {
        Debug.Log(SetLanguage.scriptLanguage);
        // Random.Range(0, 41) picks row 0 to 40 of dbScript, and the column is the current script
        // language.
        txtTalk.text = (string)Singleton.Instance.dbScript[Random.Range(0, 41)][SetLanguage.scriptLanguage];
    }

    public void GetAll()
    {
        for (int i = 0; i < Singleton.Instance.savCards.Count; i++)
        {
            Singleton.Instance.savCards[i] = true;
        }
        // The two loops each add 10, so every card count rises by 20.
        for (int i = 0; i < Singleton.Instance.savCountCards.Count; i++)
        {
            Singleton.Instance.savCountCards[i] += 10;
        }
        for (int i = 0; i < Singleton.Instance.savCountCards.Count; i++)
        {
            Singleton.Instance.savCountCards[i] += 10;
        }
        Singleton.Instance.savRelics = new List<int>();
        for (int i = 0; i < 49; i++)
        {
            Singleton.Instance.savRelics.Add(i);
        }

        Singleton.Instance.maxStage = 36;
        Singleton.Instance.savCountAngel = 7;
    }
}
