/*
 * Keeps the game's shared state in one scene object: card, relic, stage, currency and deck data,
 * plus the CSV tables parsed in Awake. On enable it restores saved progress from PlayerPrefs,
 * returns stray cards to the pool, refreshes the currency labels (which also saves), and
 * recomputes character stats from equipped relics and buffs. The save methods write under the same
 * keys LoadData reads. Each save path does nothing while isCheat is set. Coroutines drive a
 * one-per-interval berry refill and the memory-viewing sequence, which hands control back to the
 * battle or the map when it closes.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class Singleton : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by Instance on first access.
	/// </summary>
	private static Singleton _instance = null;

	public UIRoot rootUI;
	public Transform winPrice;
	[Header("Language")]
	public Language currLanguage;
	public enum Language {English, Korean, Japanese};
	[Header("CardColor")]
	public Color[] cardColor;
	[Header("Battle")]
	public GameObject scnTestMode;
	public GameObject scnProlog;
	public GameObject scnEpilogue;
	public GameObject scnLobby;
	[Header("Battle")]
	public BattleManager mngBattle;
	[Header("Stage")]
	public int currStage;
	public int lastStage;
	public int maxStage;
	[Header("Character")]
	public float cntCharHP;
	public float cntCharAtk;
	public float cntCharDef;
	public int cntCharCost;
	public float cntRelcHP;
	public float cntRelcAtk;
	public float cntRelcAtk2;
	public float cntRelcDef;
	public int cntRelcCost;
	public float cntBuffHP;
	public float cntBuffAtk;
	public float cntBuffDef;
	public int cntBuffCost;
	public int cntBaseHP;
	public int cntBaseAtk;
	public int cntBaseDef;
	public int cntBaseCost;
	public int[] cntSkill;
	[Header("StateUI")]
	public int cntTear;
	public int cntJem;
	public UILabel txtTear;
	public UILabel txtJem;
	[Header("Deck")]
	public DeckManager mngDeck;
	public int cntDeck;
	[Header("Angel")]
	public AngelManager mngAngel;
	public int numAngel;
	public int numEquip1;
	public int numEquip2;
	[Header("Create")]
	public CreateManager mngCreate;
	[Header("Direction")]
	public TweenAlpha drcFade;
	public TweenAlpha drcFade2;
	[Header("Memory")]
	public List<Sprite> imgMemories_a;
	public List<Sprite> imgMemories_b;
	public Transform trnMemory;
	public UI2DSprite imgMemory_a;
	public UI2DSprite imgMemory_b;
	public UILabel txtMemory;
	public int numMemory;
	[Header("DB")]
	public TextAsset csvRelics;
	public List<Sprite> imgRelics;
	public TextAsset csvCards;
	public List<Sprite> imgCardIcons;
	public List<Sprite> imgCardBorders;
	public List<Sprite> imgItems;
	public TextAsset csvBuff;
	public TextAsset csvStage;
	public TextAsset csvMonster;
	public TextAsset csvMemory;
	public TextAsset csvScript;
	public TextAsset csvSinario;
	public List<Dictionary<string, object>> dbRelics;
	public List<Dictionary<string, object>> dbCards;
	public List<Dictionary<string, object>> dbBuff;
	public List<Dictionary<string, object>> dbStage;
	public List<Dictionary<string, object>> dbMonster;
	public List<Dictionary<string, object>> dbMemory;
	public List<Dictionary<string, object>> dbScript;
	public List<Dictionary<string, object>> dbSinario;
	[Header("Data")]
	public int savCountDeckSlot;
	public int savCountAngel;
	public List<int> savItem;
	public List<bool> savCountRelic;
	public List<int> savEquipRelic;
	public List<int> savRelics;
	public List<bool> savCards;
	public List<int> savCountCards;
	public int numSelectDeck;
	public int numSelectSkill;
	public List<string> savDeckName;
	public List<int> savDeck1;
	public List<int> savDeck2;
	public List<int> savDeck3;
	public List<int> savDeck4;
	public List<int> savDeck5;
	public List<int> savDeckC;
	/// <summary>
	/// Holds five slots, but this array is not filled here; savDeck1 to savDeck5 are separate
	/// lists.
	/// </summary>
	public List<int>[] listDeck = new List<int>[5];
	public List<int> savShopRelic;

 	/// <summary>
 	/// While true, SaveData, SaveState, SaveDecksNCards and SaveAngelNRelics all return without
 	/// writing anything.
 	/// </summary>
 	public bool isCheat;
	/// <summary>
	/// Seconds left until the next berry; it is persisted as "BerryDelay" on every tick.
	/// </summary>
	int timeDelay;
	public int cntBerry;


	/// <summary>
	/// Looks up the scene's Singleton on first use and caches it. If none is active, it logs an
	/// error and returns null, so callers get null rather than an exception.
	/// </summary>
	public static Singleton Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(Singleton)) as Singleton;
                if (_instance == null) {
                    Debug.LogError("There's no active StatusClass Object");
                } 
            } 
            return _instance;
        }
    }

   /// <summary>
   /// Order matters here. RecoveryCard needs the loaded card counts and decks, SetState writes the
   /// save right after loading, and SetStat reads the loaded savEquipRelic and savCountAngel.
   /// </summary>
   public void OnEnable()
    {
        LoadData();
        RecoveryCard();
        SetState();
        SetStat();
    }

    /// <summary>
    /// A card that is owned, has a spare count of 0, and appears in none of savDeck1 to savDeck5
    /// gets one copy added back. Owned cards with a non-zero count are always left alone. For
    /// example, if card 7 is owned, its count is 0, and no deck holds 7, then savCountCards[7]
    /// becomes 1.
    /// </summary>
    void RecoveryCard()
     {
        List<int> listHaveCard = new List<int>();
        for(int i=0;i<savCards.Count;i++)
        {
            if (savCards[i])
            {
                listHaveCard.Add(i);
            }
        }
        for (int i=0; i < listHaveCard.Count;i++)
        {
            // This starts true, so only cards whose count is zero are searched for in the decks.
            bool isInDeck = true;
           if (savCountCards[listHaveCard[i]] == 0)
            {
                isInDeck = false;
                for (int j = 0; j < savDeck1.Count; j++)
                {
                    if (savDeck1[j] == listHaveCard[i])
                    {
                        isInDeck = true;
                    }
                }
                for (int j = 0; j < savDeck2.Count; j++)
                {
                    if (savDeck2[j] == listHaveCard[i])
                    {
                        isInDeck = true;
                    }
                }
                for (int j = 0; j < savDeck3.Count; j++)
                {
                    if (savDeck3[j] == listHaveCard[i])
                    {
                        isInDeck = true;
                    }
                }
                for (int j = 0; j < savDeck4.Count; j++)
                {
                    if (savDeck4[j] == listHaveCard[i])
                    {
                        isInDeck = true;
                    }
                }
                for (int j = 0; j < savDeck5.Count; j++)
                {
                    if (savDeck5[j] == listHaveCard[i])
                    {
                        isInDeck = true;
                    }
                }
            }
            if (!isInDeck)
            {
                savCountCards[listHaveCard[i]]+=1;
            } 
        }
    }

    /// <summary>
    /// Unity calls Awake before OnEnable on the same object, so the db tables are ready before any
    /// enable-time logic runs.
    /// </summary>
    public void Awake()
    {
        dbRelics = CSVReader.Read(csvRelics);
        dbCards = CSVReader.Read(csvCards);
        dbBuff = CSVReader.Read(csvBuff);
        dbStage = CSVReader.Read(csvStage);
        dbMonster = CSVReader.Read(csvMonster);
        dbMemory = CSVReader.Read(csvMemory);
        dbScript = CSVReader.Read(csvScript);
        dbSinario = CSVReader.Read(csvSinario);
        cntBerry = PlayerPrefs.GetInt("BerryCount", 0);
        // Without a saved value, the first berry waits 300 seconds.
        timeDelay = PlayerPrefs.GetInt("BerryDelay", 300);
        StartCoroutine("BerryTimer");
    }

    /// <summary>
    /// The delay drops by one each second and is saved every time, so the countdown carries over
    /// between sessions. Starting from 300, it reaches -1 after 301 ticks, which is when one berry
    /// is added and the delay resets to 300.
    /// </summary>
    private IEnumerator BerryTimer()
    {
        while (true)
        {
            timeDelay--;
            PlayerPrefs.SetInt("BerryDelay", timeDelay);
            yield return new WaitForSeconds(1);
            if (timeDelay < 0)
            {
                // The berry is granted only while the lobby's berry container exists. Its child
                // count caps cntBerry, so with 3 children the count never goes above 3.
                if (LobbyManager.trnBerry != null)
                {
                    cntBerry += 1;
                    if (LobbyManager.trnBerry.childCount < cntBerry)
                    {
                        cntBerry = LobbyManager.trnBerry.childCount;
                    }
                }
                // This is saved even when no berry was added, so the stored count always matches
                // cntBerry at each refill point.
                PlayerPrefs.SetInt("BerryCount", cntBerry);
                timeDelay = 300;
            }
        }
    }

    public void ClickTitle()
    {
        // While the test-mode scene is active, each of its children is passed to O.N and the
        // normal prolog or lobby routing is skipped.
        if (scnTestMode.activeInHierarchy)
        {
            for (int i = 0; i < scnTestMode.transform.childCount; i++)
            {
                O.N(scnTestMode.transform.GetChild(i));
            }
            return;
        }

        // The "Tutorial" key decides between the prolog and the lobby. LoadData uses the same key
        // to decide whether any save exists at all.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            O.N(scnProlog);
        }
        else
        {
            O.N(scnLobby);
        }
    }

    public void ViewMemory()
    {
        StartCoroutine("RecallMemory");
    }

    public void SetNumMemory()
    {
        // Each chapter holds five memories. For example, the button at sibling index 2 in chapter
        // 1 gives 2 + 5 = 7.
        numMemory = ButtonClick.currentObj.transform.GetSiblingIndex() + (StatusManager.numChapter * 5);
    }

    public void ExitMemory()
    {
        StartCoroutine("EndRecallMemory");
    }

    /// <summary>
    /// Sets the text and first image before fading in. It waits 1.5 s, then shows the memory panel
    /// and starts typing. Image a fades in 0.3 s after the fade reverses, and the second image
    /// appears 4 s later. numMemory must already be set by SetNumMemory.
    /// </summary>
    IEnumerator RecallMemory()
    {
        drcFade2.PlayForward();
        txtMemory.GetComponent<NAsoft_HTE.HTE_forInspector>().originString = (string)dbMemory[numMemory][SetLanguage.textLanguage];
        imgMemory_a.sprite2D = imgMemories_a[numMemory];
        imgMemory_a.GetComponent<TweenAlpha>().ResetToBeginning();
        imgMemory_b.sprite2D = null;

        yield return new WaitForSeconds(1.5f);

        trnMemory.GetComponent<ChangeBGM>().listBGM = SoundManager.bgm.Story2;
        // The fifth memory of each chapter (numMemory 4, 9, 14, and so on) plays Story1 instead of
        // Story2.
        if ((numMemory + 1) % 5 == 0)
        {
            trnMemory.GetComponent<ChangeBGM>().listBGM = SoundManager.bgm.Story1;
        }
        O.N(trnMemory);
        NAsoft_HTE.HTE._target = txtMemory;
        txtMemory.GetComponent<NAsoft_HTE.HTE_forInspector>().Begin_Typing();
        SinarioManager.indexScript--;

        drcFade2.PlayReverse();
        yield return new WaitForSeconds(0.3f);
        imgMemory_a.GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(4f);

        imgMemory_b.sprite2D = imgMemories_b[numMemory];
    }

    /// <summary>
    /// Stopping by name works because RecallMemory is started by its string name. This means
    /// closing mid-sequence stops the delayed second image from appearing.
    /// </summary>
    IEnumerator EndRecallMemory()
    {
        StopCoroutine("RecallMemory");
        drcFade2.PlayForward();
        yield return new WaitForSeconds(0.3f);
        O.FF(trnMemory);
        drcFade2.PlayReverse();

        // If a battle is open, either the upgrade coroutine starts (after the first boss clear) or
        // the win UI is shown. Otherwise the map music resumes.
        if (mngBattle.gameObject.activeInHierarchy)
        {
            if (mngBattle.isFirstBossClear)
            {
                mngBattle.StartCoroutine("Upgrade");
            }
            else
            {
                O.N(mngBattle.objWinUI);
            }
        }
        else
        {
            SoundManager.Instance.ChangePlayBackGroundMusic(SoundManager.bgm.Map);
        }
    }

    public void SetState()
    {
        // The format groups thousands and always shows at least one digit, so 0 prints as "0" and
        // 1234567 as "1,234,567".
        txtTear.text = cntTear.ToString("###,###,###,##0");
        txtJem.text = cntJem.ToString("###,###,###,##0");

        // Every currency label refresh also writes the full save.
        SaveData();
    }

    /// <summary>
    /// Each equipped relic 22, 23 or 24 adds 10% to attack, defence or HP respectively, and the
    /// totals are reset first so repeated calls do not stack. For example, with HP base 100, 2
    /// angels, one relic 24 and cntBuffHP 5: (100 + 100) * 110 / 100 + 5 = 225.
    /// </summary>
    public void SetStat()
    {
        cntRelcAtk = 0f;
        cntRelcDef = 0f;
        cntRelcHP = 0f;
        for (int i=0;i < savEquipRelic.Count;i++)
        {
            switch(savEquipRelic[i])
            {
                case 22:
                    cntRelcAtk += 10f;
                    break;
                case 23:
                    cntRelcDef += 10f;
                    break;
                case 24:
                    cntRelcHP += 10f;
                    break;
            }
        }
        cntCharHP = (cntBaseHP + (savCountAngel * 50)) * (100 + cntRelcHP) / 100 + cntBuffHP;
        // Each buff point adds 4% through (2b + 50) / 50, and the result is then scaled by 0.7.
        // For example, base 20 with relic attack 10: 20 * 1.1 * 1.0 * 1.0 * 0.7 = 15.4.
        cntCharAtk = cntBaseAtk * (100 + cntRelcAtk) / 100 * (100+cntRelcAtk2) / 100 * (cntBuffAtk * 2 + 50) / 50 * 0.7f;
        cntCharDef = cntBaseDef * (100 + cntRelcDef) / 100 * (cntBuffDef * 2 + 50) / 50;
        // Cost is a plain sum, with no percentage scaling.
        cntCharCost = cntBaseCost + cntRelcCost + cntBuffCost;
    }

    public void SaveData()
    {
        if (isCheat)
            return;
        PlayerPrefs.SetInt("MaxStage", maxStage);
        PlayerPrefs.SetInt("LastStage", lastStage);
        SaveAngelNRelics();
        SaveDecksNCards();
        SaveState();
    }

    /// <summary>
    /// With no "Tutorial" key, nothing is loaded, so inspector defaults stand on a fresh install.
    /// List sizes such as savCards and savItem come from the inspector. Only the decks and
    /// savRelics are rebuilt from whatever keys exist.
    /// </summary>
    public void LoadData()
    {
        if (!PlayerPrefs.HasKey("Tutorial"))
            return;
        
        for(int i=0;i<savItem.Count;i++)
        {
            savItem[i]= PlayerPrefs.GetInt("Item" + i);
        }

        maxStage = PlayerPrefs.GetInt("MaxStage",maxStage);
        // A missing LastStage falls back to the just-loaded maxStage.
        lastStage = PlayerPrefs.GetInt("LastStage", maxStage);

        for (int i = 0; i < savShopRelic.Count; i++)
        {
            PlayerPrefs.SetInt("Shop" + i, savShopRelic[i]);
        }

        for (int i = 0; i < savShopRelic.Count; i++)
        {
            // Shop entries with no saved value become -1.
            savShopRelic[i] = PlayerPrefs.GetInt("ShopRelic" + i, -1);
        }

        cntTear = PlayerPrefs.GetInt("Tear");
        cntJem = PlayerPrefs.GetInt("Jem");

        for (int i = 0; i < cntSkill.Length; i++)
        {
            cntSkill[i] = PlayerPrefs.GetInt("Skill" + i);
        }

        savCountDeckSlot = PlayerPrefs.GetInt("DeckCountSlot");
        numSelectDeck = PlayerPrefs.GetInt("SelectDeck");
        for (int i=0;i<savCards.Count;i++)
        {
            if(PlayerPrefs.HasKey("Card"+i))
            {
                // Card ownership is stored as the string form of a bool ("True" or "False"), which
                // Convert.ToBoolean parses back.
                savCards[i] = Convert.ToBoolean(PlayerPrefs.GetString("Card" + i));
            }
        }
        for (int i = 0; i < savCountCards.Count; i++)
        {
            if (PlayerPrefs.HasKey("CardCount" + i))
            {
                savCountCards[i] = PlayerPrefs.GetInt("CardCount" + i);
            }
        }
        for (int i=0;i<savDeckName.Count;i++)
        {
            if (PlayerPrefs.HasKey("DeckName" + i))
            {
                savDeckName[i] = PlayerPrefs.GetString("DeckName" + i);
            }
        }
        // Decks are rebuilt by probing slots 0 to 29. SaveDecksNCards deletes every slot past a
        // deck's length, so the saved slots run unbroken from 0.
        savDeck1 = new List<int>();
        for (int i=0; i<30;i++)
        {
            if(PlayerPrefs.HasKey("Deck1"+i))
            {
                savDeck1.Add(PlayerPrefs.GetInt("Deck1" + i));
            }
        }
        savDeck2 = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("Deck2" + i))
            {
                savDeck2.Add(PlayerPrefs.GetInt("Deck2" + i));
            }
        }
        savDeck3 = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("Deck3" + i))
            {
                savDeck3.Add(PlayerPrefs.GetInt("Deck3" + i));
            }
        }
        savDeck4 = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("Deck4" + i))
            {
                savDeck4.Add(PlayerPrefs.GetInt("Deck4" + i));
            }
        }
        savDeck5 = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("Deck5" + i))
            {
                savDeck5.Add(PlayerPrefs.GetInt("Deck5" + i));
            }
        }

        savDeckC = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("DeckC" + i))
            {
                savDeckC.Add(PlayerPrefs.GetInt("DeckC" + i));
            }
        }

        savCountAngel = PlayerPrefs.GetInt("AngelCount");
        savRelics = new List<int>();
        // Relic keys are probed from 0 to 48, and any missing index is simply skipped.
        for(int i=0;i<49;i++)
        {
            if(PlayerPrefs.HasKey("Relic"+i))
            {
                savRelics.Add(PlayerPrefs.GetInt("Relic" + i));
            }
        }
        for (int i = 0; i < savCountRelic.Count; i++)
        {
            if (PlayerPrefs.HasKey("RelicCount" + i))
            {
                savCountRelic[i] = Convert.ToBoolean(PlayerPrefs.GetString("RelicCount" + i));
            }
        }
        for (int i = 0; i < savEquipRelic.Count; i++)
        {
            if (PlayerPrefs.HasKey("RelicEquip" + i))
            {
                savEquipRelic[i] = PlayerPrefs.GetInt("RelicEquip" + i);
            }
        }
    }

    public void SaveState()
    {
        if (isCheat)
            return;
        PlayerPrefs.SetInt("Tear",cntTear);
        PlayerPrefs.SetInt("Jem", cntJem);
        for (int i = 0; i < cntSkill.Length; i++)
        {
            PlayerPrefs.SetInt("Skill"+i, cntSkill[i]);
        }
        for (int i = 0; i < savItem.Count; i++)
        {
            PlayerPrefs.SetInt("Item" + i, savItem[i]);
        }
        for (int i = 0; i < savShopRelic.Count; i++)
        {
            PlayerPrefs.SetInt("ShopRelic" + i, savShopRelic[i]);
        }
    }
    public void SaveDecksNCards()
    {
        if (isCheat)
            return;
        PlayerPrefs.SetInt("DeckCountSlot", savCountDeckSlot);
        PlayerPrefs.SetInt("SelectDeck", numSelectDeck);
        for (int i = 0; i < savCards.Count; i++)
        {
            PlayerPrefs.SetString("Card" + i, savCards[i].ToString());
        }
        for (int i = 0; i < savCountCards.Count; i++)
        {
            PlayerPrefs.SetInt("CardCount" + i, savCountCards[i]);
        }
        for (int i = 0; i < savDeckName.Count; i++)
        {
            PlayerPrefs.SetString("DeckName" + i, savDeckName[i]);
        }
        // Slots beyond the deck's current length are deleted so that a shortened deck does not
        // reload stale cards. Decks are limited to 30 slots on both save and load.
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeck1.Count)
            {
                PlayerPrefs.SetInt("Deck1" + i, savDeck1[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("Deck1" + i);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeck2.Count)
            {
                PlayerPrefs.SetInt("Deck2" + i, savDeck2[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("Deck2" + i);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeck3.Count)
            {
                PlayerPrefs.SetInt("Deck3" + i, savDeck3[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("Deck3" + i);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeck4.Count)
            {
                PlayerPrefs.SetInt("Deck4" + i, savDeck4[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("Deck4" + i);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeck5.Count)
            {
                PlayerPrefs.SetInt("Deck5" + i, savDeck5[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("Deck5" + i);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (i < savDeckC.Count)
            {
                PlayerPrefs.SetInt("DeckC" + i, savDeckC[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("DeckC" + i);
            }
        }
    }
    public void SaveAngelNRelics()
    {
        if (isCheat)
            return;
        PlayerPrefs.SetInt("AngelCount", savCountAngel);
        for (int i = 0; i < savRelics.Count; i++)
        {
            PlayerPrefs.SetInt("Relic" + i, savRelics[i]);
        }
        for (int i = 0; i < savCountRelic.Count; i++)
        {
            PlayerPrefs.SetString("RelicCount" + i, savCountRelic[i].ToString());
        }
        for (int i = 0; i < savEquipRelic.Count; i++)
        {
            PlayerPrefs.SetInt("RelicEquip" + i, savEquipRelic[i]);
        }
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a memory, the prolog or the epilogue is on screen, so those
            // sequences cannot be closed as a window.
            if(trnMemory.gameObject.activeInHierarchy || scnProlog.gameObject.activeInHierarchy || scnEpilogue.gameObject.activeInHierarchy)
            {
                return;
            }
            OnWindow.OffWindow();
        }
    }

    public void Exit()
    {
        Application.Quit();
    }
}
