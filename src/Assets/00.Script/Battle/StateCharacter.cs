/*
 * Runs the player's side of a card battle: hit points, armor, action cost, the draw pile, hand and
 * discard pile, buffs and debuffs, and the effects of equipped relics and played cards. OnEnable
 * loads stats and starts First, which waits for Reset to rebuild buffs from relics whose condition
 * is "start", reload the chosen deck and shuffle it. StartTurn then refills cost, applies "turn"
 * relics and draws cards from currCard into the hand slots under trnCards. Played or discarded
 * cards go to usedCard, and RefillCard shuffles them back when the draw pile runs out. SetBuff
 * recomputes every buff-derived value from the parallel lists listBuff and listBuffcnt, so each
 * change to those lists is followed by a SetBuff call. Relic, buff and card definitions are read
 * from tables on Singleton.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StateCharacter : MonoBehaviour
{
    // Script Controll List Character
    public List<int> listBuff;
    public List<int> listBuffcnt;
    public List<int> listRelicBuff;

    // object
    public Transform trnCards;
    Transform trnBuff;
    UI2DSprite imgHP;
    UILabel txtHP;
    /// <summary>
    /// Five floating labels taken from the HP bar's children. Index 0 shows HP damage, 2 shows
    /// armor absorbed, 3 shows the name of a gained buff and 4 the name of a gained debuff.
    /// </summary>
    Transform[] trnTextEffect = new Transform[5];

    // Character Stat
    public static int currHP;
    public static int maxHp;
    /// <summary>
    /// Number of cards drawn at the next StartTurn. It starts from cntBaseDraw, is raised by
    /// "DrawCount" relics, and is set to 5 after each turn's draw, with "turn" relics adding to it
    /// again before the next draw.
    /// </summary>
    int cntNextDraw;
    public int cntBaseDraw;
    UILabel txtArmor;
    public int currArmor;

    // Card Stat
    public List<int> listDeck;
    public List<int> currCard;
    public List<int> usedCard;
    public Transform imgDeck;

    // Cost Stat
    public static int currCost;
    public int maxCost;
    public UILabel txtCost;
    public Transform trnCost;
    public Transform eftCostRecover;

    //Count Stat
    public UILabel txtCurrCardCount;
    public UILabel txtUsedCardCount;

    // State
    public static StateCharacter character;

    //Skill
    public bool isPiercDamage;
    public Transform trnSkill;
    public Transform eftSkill;
    public int dmgBurn;

    /// <summary>
    /// cntSkillUse is the number of skill activations left in this battle: 1 from OnEnable plus one
    /// per "Skill" start relic. usingSkill blocks a second click until SetSkill clears it.
    /// </summary>
    int cntSkillUse;
    bool usingSkill;

    //Relic Stat
    public static bool isBlind;
    public static bool isNoBlind;
    bool isImmuneDef;
    bool isImmuneAtk;
    bool isImmuneHp;
    public static bool isPos;
    public static bool isDespel;
    public static bool isDrawHP;
    /// <summary>
    /// Multipliers for poison-style and defence amounts. They are 1 by default and 1.2 when the
    /// "PerPos" or "PerDef" relic is equipped.
    /// </summary>
    float perPos;
    float perDef;
    public static int cntAtk;
    /// <summary>
    /// Counters for the "usecard" relics in CheckUseCard. They are zeroed in AddRelicsBuff and wrap
    /// back to 0 after their fifth counted card.
    /// </summary>
    public static int cntUseCard;
    public static int cntUseRCard;
    public static int cntUseGCard;
    public static int cntUseBCard;
    public static bool isViewSort;

    /// <summary>
    /// Set by the "Draw" card case for one card number, so that later DrawCard calls do nothing;
    /// StartTurn clears it before the turn's draw.
    /// </summary>
    bool cantDraw;
    /// <summary>
    /// Percentages recomputed by SortCard from the cards in hand. Each starts at 100: AddPos and
    /// AddDef cards add to their value, while AddImm keeps the lowest value seen.
    /// </summary>
    public static int cntUpDef;
    public static int cntUpPos;
    public static int cntUpImm;

    // Character Stat
    public static bool isburnDmg;
    /// <summary>
    /// cntCardLimit stays at 99999 unless buff 111 is present, in which case SetBuff sets it to
    /// that buff's count. StartTurn zeroes cntUseCardCurrTurn.
    /// </summary>
    public static int cntCardLimit;
    public static int cntUseCardCurrTurn;
    /// <summary>
    /// Derived in SetBuff from buff ids 108 and 109 and read by DrawCard to randomize costs or card
    /// numbers; cantUseBlue comes from id 110.
    /// </summary>
    bool isDizzy;
    bool isConfusion;
    public static bool cantUseBlue;

    //Relic
    int cntHard;
    int cntLinkHP;
    int cntLinkArmor;

    /// <summary>
    /// numRandomMonster is the output of ChoiceRandomTarget. trnMonsters is assigned only in
    /// UseCard, so the link reflections and random targeting rely on a card having been played
    /// first.
    /// </summary>
    int numRandomMonster;
    Transform trnMonsters;
    public Transform trnFrize;
    /// <summary>
    /// The child layout is fixed: child 1 is the HP fill sprite, with its label at grandchild 0 and
    /// the five text effects at grandchildren 2 to 6. Child 2 is the armor label and child 3 holds
    /// the buff icon slots.
    /// </summary>
    private void Awake()
    {
        character = GetComponent<StateCharacter>();

        imgHP = transform.GetChild(1).GetComponent<UI2DSprite>();
        txtHP = transform.GetChild(1).GetChild(0).GetComponent<UILabel>();
        txtArmor = transform.GetChild(2).GetComponent<UILabel>();
        trnBuff = transform.GetChild(3);
        for (int i = 0; i < trnTextEffect.Length; i++)
        {
            trnTextEffect[i] = transform.GetChild(1).GetChild(i + 2);
        }
    }

    /// <summary>
    /// Called when the character is clicked; it passes child 0 to the battle manager's info view.
    /// </summary>
    private void OnClick()
    {
        Singleton.Instance.mngBattle.OnInfo(transform.GetChild(0), false);
    }

    /// <summary>
    /// Clears the floating texts and resets per-battle draw and skill counters. LoadStat runs
    /// before currHP is set so that maxHp is current when HP is filled.
    /// </summary>
    public void OnEnable()
    {
        for (int i = 0; i < trnTextEffect.Length; i++)
        {
            trnTextEffect[i].GetComponent<UILabel>().text = null;
        }
        isPiercDamage = false;
        cntNextDraw = cntBaseDraw;
        cntSkillUse = 1;
        SetSkill();
        LoadStat();
        // A saved "ChallengeHP" is used only in challenge mode (currStage == -1); otherwise the
        // player starts at full HP.
        if (PlayerPrefs.HasKey("ChallengeHP") && Singleton.Instance.currStage == -1)
        {
            currHP = PlayerPrefs.GetInt("ChallengeHP");
        }
        else
        {
            currHP = maxHp;
        }
        // First runs on the battle manager rather than on this component because Reset calls
        // StopAllCoroutines here, which would otherwise stop First while it waits.
        Singleton.Instance.mngBattle.StartCoroutine(First());
    }
    IEnumerator First()
    {
        yield return StartCoroutine("Reset");
        // HP is applied again after Reset because Reset calls LoadStat after relic buffs, which
        // can change maxHp. For example, if relic buffs raise maxHp from 100 to 115, a
        // non-challenge run starts at 115/115.
        if (PlayerPrefs.HasKey("ChallengeHP") && Singleton.Instance.currStage == -1)
        {
            currHP = PlayerPrefs.GetInt("ChallengeHP");
        }
        else
        {
            currHP = maxHp;
        }
        SetHP();
    }
    /// <summary>
    /// The skill button is shown only when uses remain and a skill is selected (numSelectSkill is
    /// not -1). Only the child matching numSelectSkill gets N, and usingSkill is released for the
    /// next click.
    /// </summary>
    void SetSkill()
    {
        if(cntSkillUse <1 || Singleton.Instance.numSelectSkill == -1)
        {
            trnSkill.FF();
            return;
        }
        trnSkill.N();
        for(int i=0;i<trnSkill.childCount; i++)
        {
            trnSkill.GetChild(i).FF();
        }
        trnSkill.GetChild(Singleton.Instance.numSelectSkill).N();
        usingSkill =false;
    }
    /// <summary>
    /// The skill is chosen from ButtonClick.current. Each use spends one from the saved inventory
    /// Singleton.Instance.cntSkill and one from this battle's cntSkillUse.
    /// </summary>
    public void UseSkill()
    {
        if (usingSkill) return;
        usingSkill = true;
        eftSkill.N();
        switch (ButtonClick.current)
        {
            // Skill "0" adds one cost, skill "1" removes every debuff, and skill "2" heals 100,
            // capped at maxHp by Heal.
            case "0":
                currCost++;
                SetCost();
                Singleton.Instance.cntSkill[0]--;
                break;
            case "1":
                // The list is walked backwards so that RemoveAt does not shift unvisited entries.
                // Both parallel lists are trimmed at the same index.
                for (int i = listBuff.Count - 1; i >= 0; i--)
                {
                    if ((string)Singleton.Instance.dbBuff[listBuff[i] - 100]["type"] == "debuff")
                    {
                        listBuff.RemoveAt(i);
                        listBuffcnt.RemoveAt(i);
                    }
                }
                SetBuff();
                Singleton.Instance.cntSkill[1]--;
                break;
            case "2":
                Heal(100);
                Singleton.Instance.cntSkill[2]--;
                break;
        }
        // The whole skill inventory is written to PlayerPrefs under "Skill0", "Skill1" and so on
        // after every use.
        for (int i = 0; i < Singleton.Instance.cntSkill.Length; i++)
        {
            PlayerPrefs.SetInt("Skill" + i, Singleton.Instance.cntSkill[i]);
        }
        cntSkillUse--;
        SetSkill();
    }
    /// <summary>
    /// Rebuilds the battle state in order: stop running effects, clear buffs and armor, apply
    /// "start" relics (waiting for them), recompute stats and buff values, then reload and shuffle
    /// the deck and refresh the counters.
    /// </summary>
    public IEnumerator Reset()
    {
        // Stops only coroutines on this component, such as pending text clears, AddBuff displays
        // or UseCard sequences, so none of them acts on the state being rebuilt.
        StopAllCoroutines();
        dmgBurn = 1;
        listBuff = new List<int>();
        listBuffcnt = new List<int>();

        // ThrowCards is started but not awaited, so discarding the hand runs alongside the rest of
        // Reset.
        StartCoroutine(ThrowCards());
        currArmor = 0;
        SetArmor();
        ResetBuff();
        SetHP();
        // Each applied relic waits 0.5 s, so with four "start" relics this takes about 2 s before
        // SetBuff sums the new buffs.
        yield return StartCoroutine(AddRelicsBuff());
        SetBuff();
        LoadStat();
        SetHP();

        for (int i = 0; i < trnCards.childCount; i++)
        {
            trnCards.GetChild(i).FF();
        }
        // Replaces listDeck, currCard and usedCard, so cards ThrowCards put into usedCard up to
        // this point are dropped from the new piles.
        ResetCard();
        for (int i = 0; i < trnCards.childCount; i++)
        {
            trnCards.GetChild(i).FF();
        }
        SetCardCount();

        yield return null;
    }
    public void ResetCharacter()
    {
        StartCoroutine("Reset");
    }
    /// <summary>
    /// Singleton.Instance.SetStat recomputes the character stats first; maxHp is truncated to int
    /// from cntCharHP.
    /// </summary>
    void LoadStat()
    {
        Singleton.Instance.SetStat();

        maxHp = (int)Singleton.Instance.cntCharHP;
        maxCost = Singleton.Instance.cntCharCost;
    }
    void ResetBuff()
    {
        listBuff = new List<int>();
        listBuffcnt = new List<int>();
    }
    /// <summary>
    /// Applies the relics whose condition is "start". It first returns every relic-controlled flag
    /// and counter to its default, so relics are not applied twice across Resets.
    /// </summary>
    IEnumerator AddRelicsBuff()
    {
        isBlind = false;
        isImmuneDef = false;
        isImmuneAtk = false;
        isImmuneHp = false;
        isNoBlind = false;
        isPos = false;
        isDespel = false;
        isDrawHP = false;
        // The burn multiplier starts at 1 and each "FireCard" relic multiplies it; two relics with
        // figure 1.5 give 2.25.
        CardCursor.cntburn = 1;
        cntNextDraw = cntBaseDraw;
        perPos = 1;
        perDef = 1;
        cntAtk = 0;
        cntUseBCard = 0;
        cntUseCard = 0;
        cntUseGCard = 0;
        cntUseRCard = 0;
        isViewSort = false;
        // Each entry of savEquipRelic is a relic index into dbRelics; -1 marks an empty slot and
        // is skipped.
        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {
            if (Singleton.Instance.savEquipRelic[i] != -1)
            {
                if ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term1"] == "start")
                {
                    switch ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option1"])
                    {
                        case "Buff":
                            // The buff id comes from figure_sub1 and the stack count from figure1.
                            // AddBuff is started without waiting; the 0.5 s pause only spaces out
                            // the effects.
                            StartCoroutine(AddBuff((int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure_sub1"],
                                (int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure1"]));
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "BuffAll":
                            // Gives buff ids 100, 101 and 102 with counts 3, 3 and 15; SetBuff
                            // adds these to the attack, defence and HP buff totals.
                            StartCoroutine(AddBuff(100, 3));
                            yield return new WaitForSeconds(0.5f);
                            StartCoroutine(AddBuff(101, 3));
                            yield return new WaitForSeconds(0.5f);
                            StartCoroutine(AddBuff(102, 15));
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "Blind":
                            isBlind = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "NoBlind":
                            isNoBlind = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "ImmuneDef":
                            isImmuneDef = true;
                            // Removes any existing id 105, which SetBuff subtracts from the
                            // defence total, and the flag makes AddBuff refuse new 105 stacks.
                            // ImmuneAtk and ImmuneHP do the same for ids 104 and 106.
                            for (int j = 0; j < listBuff.Count; j++)
                            {
                                if (listBuff[j] == 105)
                                {
                                    listBuff.RemoveAt(j);
                                    listBuffcnt.RemoveAt(j);
                                }
                            }
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "ImmuneAtk":
                            isImmuneAtk = true;
                            for (int j = 0; j < listBuff.Count; j++)
                            {
                                if (listBuff[j] == 104)
                                {
                                    listBuff.RemoveAt(j);
                                    listBuffcnt.RemoveAt(j);
                                }
                            }
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "ImmuneHP":
                            isImmuneHp = true;
                            for (int j = 0; j < listBuff.Count; j++)
                            {
                                if (listBuff[j] == 106)
                                {
                                    listBuff.RemoveAt(j);
                                    listBuffcnt.RemoveAt(j);
                                }
                            }
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "CheckDeck":
                            isViewSort = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "FireCard":
                            // figure1 is cast to float here, while the "Buff" and "DrawCount"
                            // cases cast their figures to int.
                            CardCursor.cntburn *= (float)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure1"];
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "Pos":
                            isPos = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "Despel":
                            isDespel = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "DrawCount":
                            // Adds to the draw count of the first turn only, since StartTurn sets
                            // cntNextDraw to 5 after drawing.
                            cntNextDraw += (int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure1"];
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "DrawHP":
                            isDrawHP = true;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "PerPos":
                            perPos = 1.2f;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "PerDef":
                            perDef = 1.2f;
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "Skill":
                            // Adds one skill use on top of the 1 set in OnEnable.
                            cntSkillUse++;
                            yield return new WaitForSeconds(0.5f);
                            break;
                    }
                }
                // The second condition of a relic supports only Buff, FireCard and DrawCount;
                // other option2 values are skipped.
                if ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term2"] == "start")
                {
                    switch ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option2"])
                    {
                        case "Buff":
                            StartCoroutine(AddBuff((int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure_sub2"],
                                (int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure2"]));
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "FireCard":
                            CardCursor.cntburn *= (float)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure2"];
                            yield return new WaitForSeconds(0.5f);
                            break;
                        case "DrawCount":
                            cntNextDraw += (int)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["figure2"];
                            yield return new WaitForSeconds(0.5f);
                            break;
                    }
                }
            }
        }

    }
    /// <summary>
    /// numSelectDeck -1 uses savDeckC and 1 to 5 use the saved decks. For any other value listDeck
    /// keeps its previous contents. The saved list is copied, so shuffling and drawing never change
    /// the saved deck.
    /// </summary>
    void ResetCard()
    {
        switch (Singleton.Instance.numSelectDeck)
        {
            case -1:
                listDeck = new List<int>(Singleton.Instance.savDeckC);
                break;
            case 1:
                listDeck = new List<int>(Singleton.Instance.savDeck1);
                break;
            case 2:
                listDeck = new List<int>(Singleton.Instance.savDeck2);
                break;
            case 3:
                listDeck = new List<int>(Singleton.Instance.savDeck3);
                break;
            case 4:
                listDeck = new List<int>(Singleton.Instance.savDeck4);
                break;
            case 5:
                listDeck = new List<int>(Singleton.Instance.savDeck5);
                break;
        }
        // Shuffles by repeatedly moving a random element of a temporary copy to the end of
        // currCard, which gives every order the same chance. The discard pile starts empty.
        List<int> tempCard = new List<int>(listDeck);
        currCard = new List<int>();
        while (tempCard.Count > 0)
        {
            int randomNum = Random.Range(0, tempCard.Count);
            currCard.Add(tempCard[randomNum]);
            tempCard.RemoveAt(randomNum);
        }
        usedCard = new List<int>();
    }
    public void SetHP()
    {
        // The fill is a ratio, for example 30 of 120 HP gives 0.25.
        txtHP.text = currHP + "/" + maxHp;
        imgHP.fillAmount = (float)currHP / maxHp;
    }
    /// <summary>
    /// Updates the cost number and pips, then calls SetCard on every card in hand so each card is
    /// refreshed against the new cost.
    /// </summary>
    public void SetCost()
    {
        txtCost.text = currCost.ToString();

        txtCost.GetComponent<TweenScale>().PlayForward();

        // All pips get FF, then the first currCost pips get N. Cost above the number of pips shows
        // in the label but adds no pips.
        for (int i = 0; i < trnCost.childCount; i++)
            trnCost.GetChild(i).FF();
        for (int i = 0; i < currCost; i++)
            if (i < trnCost.childCount)
                trnCost.GetChild(i).N();

        for (int i = 0; i < trnCards.childCount; i++)
        {
            if (trnCards.GetChild(i).gameObject.activeInHierarchy)
                trnCards.GetChild(i).GetComponent<StateCard>().SetCard();
        }
    }
    /// <summary>
    /// Called every frame from Update, so the armor label follows currArmor even when another class
    /// changes it directly.
    /// </summary>
    public void SetArmor()
    {
        if (currArmor > 0)
        {
            txtArmor.gameObject.N();
            txtArmor.text = currArmor.ToString();
        }
        else
        {
            txtArmor.gameObject.FF();
        }
    }
    public void SetCardCount()
    {
        // The deck image slides down as the pile empties: 10 of 20 cards left gives y = -140 * 0.5
        // = -70, and an empty pile gives -140.
        imgDeck.localPosition = new Vector3(0, -140 * (1 - (float)currCard.Count / listDeck.Count));
        txtCurrCardCount.text = currCard.Count.ToString();
        txtUsedCardCount.text = usedCard.Count.ToString();
    }

    /// <summary>
    /// Turn start order: cost refill, armor decay, turn relics, stat recompute, then the draw.
    /// Relics run before the draw so that a "DrawCount" turn relic affects this turn's draw.
    /// </summary>
    public IEnumerator StartTurn()
    {
        currCost = maxCost;
        eftCostRecover.N();
        SetCost();

        // Armor kept between turns is cntHard percent of the current armor. Without buff 112,
        // cntHard is 0 and armor resets to 0; with a count of 50, armor 30 becomes 15.
        currArmor = (int)(currArmor * cntHard / 100f);
        cntUseCardCurrTurn = 0;
        CheckTurnRelic();
        Singleton.Instance.SetStat();
        cantDraw = false;
        yield return StartCoroutine(DrawCard(cntNextDraw));
        Singleton.Instance.mngBattle.twnTurnButton.ResetToBeginning();
        // The next turn's base draw is 5 whatever cntBaseDraw is; only relics change it afterward.
        cntNextDraw = 5;
    }

    /// <summary>
    /// Applies relics whose first condition is "turn". cntRelcAtk2 is reset first so the HpHalfAtk
    /// bonus lasts only while its condition holds.
    /// </summary>
    private void CheckTurnRelic()
    {
        Singleton.Instance.cntRelcAtk2 = 0;
        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {
            if (Singleton.Instance.savEquipRelic[i] != -1)
            {
                if ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term1"] == "turn")
                {
                    switch ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option1"])
                    {
                        case "HpHalfCost":
                            // The half-HP check uses integer division: with maxHp 75, it triggers
                            // at 37 HP or less.
                            if (currHP <= maxHp / 2)
                            {
                                currCost++;
                                SetCost();
                            }
                            break;
                        case "HpHalfAtk":
                            if (currHP <= maxHp / 2)
                            {
                                Singleton.Instance.cntRelcAtk2 = 20;
                            }
                            break;
                        case "HpHalfHeal":
                            if (currHP <= maxHp / 2)
                            {
                                // Heals 5% of maxHp, truncated: maxHp 75 gives 3.75, so 3 HP.
                                Heal((int)(maxHp * 5 / 100f));
                            }
                            break;
                        case "DrawCount":
                            cntNextDraw++;
                            break;

                    }
                }
            }
        }

    }
    /// <summary>
    /// Moves every discarded card back into the draw pile in random order after any cards already
    /// there. Burn-marked numbers keep their +200.
    /// </summary>
    void RefillCard()
    {
        while (usedCard.Count > 0)
        {
            int randomNum = Random.Range(0, usedCard.Count);
            currCard.Add(usedCard[randomNum]);
            usedCard.RemoveAt(randomNum);
        }
    }
    /// <summary>
    /// Draws up to cnt cards into free hand slots. It returns at once when cantDraw is set. The
    /// waits give earlier tweens and physics a frame to settle before cards appear.
    /// </summary>
    IEnumerator DrawCard(int cnt)
    {
        if (cantDraw) yield break;
        trnFrize.N();

        yield return new WaitForSeconds(0.3f);
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < cnt; i++)
        {
            // The discard pile is reshuffled only when the draw pile is empty. If both piles are
            // empty the draw stops early, although DrawHP still heals by the requested cnt.
            if (currCard.Count == 0)
                RefillCard();
            if (currCard.Count == 0)
                break;

            for (int j = 0; j < trnCards.childCount; j++)
            {
                // Uses the first slot whose GameObject is not active in the hierarchy. If every
                // slot is active, nothing is taken from currCard on this pass.
                if (!trnCards.GetChild(j).gameObject.activeInHierarchy)
                {
                    StateCard card = trnCards.GetChild(j).GetComponent<StateCard>();
                    trnCards.GetChild(j).localPosition = Vector3.zero;
                    card.infoFigure = new List<string>();

                    // A number of 200 or more is a burning copy: 203 is drawn as card 3 with
                    // isBurn set.
                    if (currCard[0] >= 200)
                    {
                        card.numCard = currCard[0] - 200;
                        card.isBurn = true;
                    }
                    else
                    {
                        card.numCard = currCard[0];
                        card.isBurn = false;
                    }


                    // Confusion replaces the card with a random card from the same band of 51
                    // numbers (0-50, 51-101, 102-152); Random.Range with ints excludes its upper
                    // bound.
                    if (isConfusion)
                    {
                        if (card.numCard < 51)
                            card.numCard = Random.Range(0, 51);
                        else if (card.numCard < 102)
                            card.numCard = Random.Range(51, 102);
                        else
                            card.numCard = Random.Range(102, 153);
                    }


                    card.nameCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.nameLanguage];
                    card.costCard = (int)Singleton.Instance.dbCards[card.numCard]["cost"];

                    // Dizziness gives non-negative costs a random value from 0 to 3; a cost of -1
                    // is left as it is.
                    if (isDizzy)
                    {
                        if (card.costCard >= 0)
                            card.costCard = Random.Range(0, 4);
                    }

                    card.infoCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.infoLanguage];
                    card.typeUse = (StateCard.UseTarget)(int)Singleton.Instance.dbCards[card.numCard]["target"];
                    // The image index is the card's attribute plus its band of 51: card 60 with
                    // attribute 2 gives 2 + 1 = 3.
                    card.numCardImg = (int)Singleton.Instance.dbCards[card.numCard]["attribute"] + card.numCard / 51;
                    card.listSkill = new List<StateCard.Data>();

                    StateCard.Data data = new StateCard.Data();
                    data.type = (string)Singleton.Instance.dbCards[card.numCard]["type1"];
                    data.typeSub = (string)Singleton.Instance.dbCards[card.numCard]["type_sub1"];
                    data.figure = (string)Singleton.Instance.dbCards[card.numCard]["figure1"];
                    // infoFigure collects marker characters for the card text, each added when its
                    // condition holds: "#" for figure1, "!" for AtkSec, SecPierc and SecHp types,
                    // "@" for figure_sub1, "&" for a second skill and "$" for cost -1.
                    if ((string)Singleton.Instance.dbCards[card.numCard]["figure1"] != string.Empty)
                        card.infoFigure.Add("#");

                    data.figureSub = (string)Singleton.Instance.dbCards[card.numCard]["figure_sub1"];

                    switch (data.type)
                    {
                        case "AtkSec":
                        case "SecPierc":
                        case "SecHp":
                            card.infoFigure.Add("!");
                            break;
                    }

                    if ((string)Singleton.Instance.dbCards[card.numCard]["figure_sub1"] != string.Empty)
                        card.infoFigure.Add("@");

                    card.listSkill.Add(data);
                    // A second skill is read only when type2 is not empty; it is appended after
                    // the first, and UseCard runs skills in list order.
                    if ((string)Singleton.Instance.dbCards[card.numCard]["type2"] != string.Empty)
                    {
                        card.infoFigure.Add("&");
                        data = new StateCard.Data();
                        data.type = (string)Singleton.Instance.dbCards[card.numCard]["type2"];
                        data.typeSub = (string)Singleton.Instance.dbCards[card.numCard]["type_sub2"];
                        data.figure = (string)Singleton.Instance.dbCards[card.numCard]["figure2"];
                        data.figureSub = (string)Singleton.Instance.dbCards[card.numCard]["figure_sub2"];
                        card.listSkill.Add(data);
                    }

                    if ((int)Singleton.Instance.dbCards[card.numCard]["cost"] == -1)
                        card.infoFigure.Add("$");

                    trnCards.GetChild(j).N();
                    // The card leaves the draw pile only after a slot has been filled.
                    currCard.RemoveAt(0);
                    break;
                }
            }
            // The counters and tween update after each card, and the 0.1 s wait spaces the cards
            // out.
            SetCardCount();
            txtCurrCardCount.GetComponent<TweenScale>().ResetToBeginning();
            txtCurrCardCount.GetComponent<TweenScale>().PlayForward();
            yield return new WaitForSeconds(0.1f);
        }
        // SortCard lays out the new hand and recomputes the hand-based modifiers. DrawHP heals one
        // HP per requested card.
        SortCard();
        if (isDrawHP)
            Heal(cnt);

        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.CardShurffle1);
    }
    /// <summary>
    /// Lays the active hand cards out in a fan and recomputes cntUpDef, cntUpPos and cntUpImm from
    /// them. The reset to 100 comes first so that the values reflect only the current hand.
    /// </summary>
    public void SortCard()
    {
        // Setting Up Down Immune
        cntUpDef = 100;
        cntUpPos = 100;
        cntUpImm = 100;

        int cnt = 0;
        for (int i = 0; i < trnCards.childCount; i++)
        {
            if (trnCards.GetChild(i).gameObject.activeInHierarchy)
            {
                cnt++;
            }
        }
        // Cards are placed from index cnt down to 1. With 3 cards, posX is 180 and the cards go to
        // x = -90, 0 and 90 with angles 3, 0 and -3 degrees and y = -2.5, 0 and -2.5, giving a
        // shallow arc.
        int posX = (cnt + 1) * 45;
        int index = cnt;
        for (int i = 0; i < trnCards.childCount; i++)
        {
            if (trnCards.GetChild(i).gameObject.activeInHierarchy)
            {
                trnCards.GetChild(i).localEulerAngles = new Vector3(0, 0, (index - (cnt + 1) / 2f) * 3);
                Tween.Position_to(trnCards.GetChild(i).gameObject, index * -90 + posX,
                    Mathf.Pow(index - (cnt + 1) / 2f, 2) * -2.5f);
                Tween.Position_ResetnPlay(trnCards.GetChild(i).gameObject);

                // Only the first skill of each card is checked. For example, two AddDef cards with
                // _fix 20 and 30 give cntUpDef = 150, while AddImm cards with 70 and 50 give
                // cntUpImm = 50.
                switch (trnCards.GetChild(i).GetComponent<StateCard>().listSkill[0].type)
                {
                    case "AddPos":
                        cntUpPos += trnCards.GetChild(i).GetComponent<StateCard>()._fix;
                        break;
                    case "AddDef":
                        cntUpDef += trnCards.GetChild(i).GetComponent<StateCard>()._fix;
                        break;
                    case "AddImm":
                        if (cntUpImm > trnCards.GetChild(i).GetComponent<StateCard>()._fix)
                            cntUpImm = trnCards.GetChild(i).GetComponent<StateCard>()._fix;
                        break;
                }
                index--;
            }
        }
        trnFrize.FF();
    }
    /// <summary>
    /// Discards every active hand card into usedCard, 0.05 s apart, updating the discard counter
    /// each time. The plain card number is stored, without the +200 burn mark.
    /// </summary>
    public IEnumerator ThrowCards()
    {
        for (int i = 0; i < trnCards.childCount; i++)
        {
            if (trnCards.GetChild(i).gameObject.activeInHierarchy)
            {
                usedCard.Add(trnCards.GetChild(i).GetComponent<StateCard>().numCard);
                SetCardCount();
                txtUsedCardCount.GetComponent<TweenScale>().ResetToBeginning();
                txtUsedCardCount.GetComponent<TweenScale>().PlayForward();
                yield return new WaitForSeconds(0.05f);
                trnCards.GetChild(i).FF();
            }
        }
    }

    /// <summary>
    /// Adds to HP and caps it at maxHp; the amount is not checked, so a negative cnt lowers HP.
    /// </summary>
    public void Heal(int cnt)
    {
        currHP += cnt;
        if (currHP > maxHp)
            currHP = maxHp;

        SetHP();
    }

    /// <summary>
    /// Applies damage to the player. A 116 stack cancels the hit completely; otherwise armor
    /// absorbs damage first unless isPiercDamage is set. HP is clamped at 0, and Dead starts once
    /// when HP reaches 0.
    /// </summary>
    public void Damaged(int dmg)
    {
        for (int i = 0; i < listBuff.Count; i++)
        {
            // The first 116 entry loses one stack and the hit is dropped, with no animation or
            // text. Both one-shot flags are still cleared, so the next hit starts clean.
            if (listBuff[i] == 116)
            {
                listBuffcnt[i]--;
                if (listBuffcnt[i] <= 0)
                {
                    listBuff.RemoveAt(i);
                    listBuffcnt.RemoveAt(i);
                }
                SetBuff();
                isPiercDamage = false;
                isburnDmg = false;
                return;
            }
        }
        // Shakes the battle manager and plays effect 0 on the character. The character's own shake
        // is skipped for burn damage.
        Tween.Position_PlayF(Singleton.Instance.mngBattle.gameObject);

        StartCoroutine(EffectManager.Instance.ExcuteEffect(0, transform));
        if (!isburnDmg)
        {
            GetComponent<TweenPosition>().PlayForward();
        }
        // Pierce damage goes straight to HP, so armor is unchanged.
        if (isPiercDamage)
        {
            currHP -= dmg;
            // With the Despel relic, each hit that reaches HP takes one stack off the first debuff
            // in the list, and removes the debuff when its count reaches 0.
            if (isDespel)
            {
                for (int i = 0; i < listBuff.Count; i++)
                {
                    if ((string)Singleton.Instance.dbBuff[listBuff[i] - 100]["type"] == "debuff")
                    {
                        listBuffcnt[i]--;
                        if (listBuffcnt[i] <= 0)
                        {
                            listBuff.RemoveAt(i);
                            listBuffcnt.RemoveAt(i);
                        }
                        SetBuff();
                        break;
                    }
                }
            }
            StartCoroutine("OnDamageText", dmg);
        }
        else
        {
            // The armor text shows the amount absorbed, which is capped at the current armor:
            // armor 5 against 8 damage shows -5.
            if (currArmor > 0)
            {
                if (currArmor >= dmg)
                {
                    StartCoroutine("OnArmorText", dmg);
                }
                else
                {
                    StartCoroutine("OnArmorText", currArmor);
                }
            }
            // Any damage left over goes to HP. Armor 5 against 8 damage leaves -3, so 3 HP is lost
            // and armor is clamped back to 0 below.
            currArmor -= dmg;

            if (currArmor < 0)
            {
                dmg = -currArmor;
                currHP -= dmg;

                if (dmg > 0)
                {
                    StartCoroutine("OnDamageText", dmg);

                    if (isDespel)
                    {
                        for (int i = 0; i < listBuff.Count; i++)
                        {
                            if ((string)Singleton.Instance.dbBuff[listBuff[i] - 100]["type"] == "debuff")
                            {
                                listBuffcnt[i]--;
                                if (listBuffcnt[i] <= 0)
                                {
                                    listBuff.RemoveAt(i);
                                    listBuffcnt.RemoveAt(i);
                                }
                                SetBuff();
                                break;
                            }
                        }
                    }
                }
            }


        }
        isPiercDamage = false;

        if (currArmor < 0)
            currArmor = 0;
        if (currHP <= 0)
            currHP = 0;

        SetHP();

        // Dead is started only while the death panel is inactive, so repeated hits at 0 HP do not
        // start it again.
        if (currHP <= 0 && !Singleton.Instance.mngBattle.objDeadUI.activeInHierarchy)
        {
            StartCoroutine(Dead());
        }
        isburnDmg = false;
    }

    /// <summary>
    /// Shows absorbed armor damage for 2 s. With cntLinkArmor 50 and 20 absorbed, every active
    /// monster takes 10.
    /// </summary>
    IEnumerator OnArmorText(int dmg)
    {
        if (cntLinkArmor > 0)
        {
            for (int i = 0; i < trnMonsters.childCount; i++)
            {
                if (trnMonsters.GetChild(i).gameObject.activeInHierarchy)
                {
                    trnMonsters.GetChild(i).GetComponent<StateMonster>().Damaged((int)(dmg * cntLinkArmor / 100f));
                }
            }
        }

        trnTextEffect[2].GetComponent<UILabel>().text = "-" + dmg;
        trnTextEffect[2].GetComponent<TweenScale>().ResetToBeginning();
        trnTextEffect[2].GetComponent<TweenPosition>().ResetToBeginning();
        trnTextEffect[2].GetComponent<TweenScale>().PlayForward();
        trnTextEffect[2].GetComponent<TweenPosition>().PlayForward();
        yield return new WaitForSeconds(2);
        trnTextEffect[2].GetComponent<UILabel>().text = null;
    }
    /// <summary>
    /// Shows HP damage for 2 s and passes cntLinkHP percent of it to every active monster,
    /// truncated: 7 damage at 50 % gives 3 each.
    /// </summary>
    IEnumerator OnDamageText(int dmg)
    {

        if (cntLinkHP > 0)
        {
            for (int i = 0; i < trnMonsters.childCount; i++)
            {
                if (trnMonsters.GetChild(i).gameObject.activeInHierarchy)
                {
                    trnMonsters.GetChild(i).GetComponent<StateMonster>().Damaged((int)(dmg * cntLinkHP / 100f));
                }
            }
        }
        // Hits that land while a number is still showing are added as new lines, so several hits
        // inside 2 s stack up. The label is cleared 2 s after the latest coroutine started.
        if (trnTextEffect[0].GetComponent<UILabel>().text != null)
        {
            trnTextEffect[0].GetComponent<UILabel>().text += "\r\n" + "-" + dmg;
        }
        else
        {
            trnTextEffect[0].GetComponent<UILabel>().text = "-" + dmg;
        }
        trnTextEffect[0].GetComponent<TweenScale>().ResetToBeginning();
        trnTextEffect[0].GetComponent<TweenPosition>().ResetToBeginning();
        trnTextEffect[0].GetComponent<TweenScale>().PlayForward();
        trnTextEffect[0].GetComponent<TweenPosition>().PlayForward();
        yield return new WaitForSeconds(2);
        trnTextEffect[0].GetComponent<UILabel>().text = null;
    }
    /// <summary>
    /// In challenge mode (currStage == -1) this hides the battle UI, shows the saved stage and
    /// score on the end panel and deletes both keys. Otherwise the death panel fades in.
    /// </summary>
    public IEnumerator Dead()
    {
        if (Singleton.Instance.currStage == -1)
        {
            Singleton.Instance.mngBattle.objBattleUI.FF();
            int stage = PlayerPrefs.GetInt("ChallengeStage");
            int score = PlayerPrefs.GetInt("ChallengeScore");
            // Only English and Korean fill the labels; Japanese leaves whatever text the panel
            // already has.
            switch (Singleton.Instance.currLanguage)
            {
                case Singleton.Language.English:
                    Singleton.Instance.mngBattle.objEndChallenge.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = "Stage " + stage;
                    Singleton.Instance.mngBattle.objEndChallenge.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "Score : " + score;
                    break;
                case Singleton.Language.Korean:
                    Singleton.Instance.mngBattle.objEndChallenge.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text = "스테이지 " + stage;
                    Singleton.Instance.mngBattle.objEndChallenge.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "점수 : " + score;
                    break;
                case Singleton.Language.Japanese:
                    break;
            }
            Singleton.Instance.mngBattle.objEndChallenge.N();
            PlayerPrefs.DeleteKey("ChallengeStage");
            PlayerPrefs.DeleteKey("ChallengeScore");
            yield break;
        }
        Singleton.Instance.mngBattle.objDeadUI.GetComponent<UIPanel>().alpha = 0;
        Singleton.Instance.mngBattle.objDeadUI.N();
        // Ten steps of 0.1 alpha every 0.2 s bring the panel from 0 to about 1 over 2 s.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.2f);
            Singleton.Instance.mngBattle.objDeadUI.GetComponent<UIPanel>().alpha += 0.1f;
        }
    }
    private void Update()
    {
        SetArmor();
    }

    /// <summary>
    /// Armor gained is scaled by the relic multiplier and the hand's defence percentage: def 10
    /// with perDef 1.2 and cntUpDef 150 gives 10 * 1.2 * 150 / 100 = 18. The arithmetic is in float
    /// and truncated at the end.
    /// </summary>
    void AddDefence(int def)
    {
        currArmor += (int)(def * perDef * cntUpDef / 100);
        txtArmor.transform.GetChild(0).GetComponent<TweenScale>().PlayForward();
        // Random.Range with ints excludes its upper bound, so one of the sound effect values 23,
        // 24 or 25 is played.
        SoundManager.Instance.PlaySoundEffect((SoundManager.sfx)Random.Range(23, 26));
    }

    /// <summary>
    /// Adds cnt stacks of buff id num and shows its name for 2 s. An id already in the list only
    /// gains stacks. A new debuff can be blocked by an immunity relic or by consuming one stack of
    /// id 113.
    /// </summary>
    public IEnumerator AddBuff(int num, int cnt)
    {
        bool isNew = true;
        for (int i = 0; i < listBuff.Count; i++)
        {
            // Stacks are added to an existing entry without any immunity check, so immunity only
            // blocks a debuff that is not already present.
            if (listBuff[i] == num)
            {
                listBuffcnt[i] += cnt;
                isNew = false;
                break;
            }
        }
        if (isNew)
        {
            // A new 104, 105 or 106 is refused while the matching immunity flag is set.
            if ((string)Singleton.Instance.dbBuff[num - 100]["type"] == "debuff")
            {
                bool isCan = false;
                if (isImmuneAtk)
                {
                    if (num == 104)
                    {
                        isCan = true;
                    }
                }
                if (isImmuneDef)
                {
                    if (num == 105)
                    {
                        isCan = true;
                    }
                }
                if (isImmuneHp)
                {
                    if (num == 106)
                    {
                        isCan = true;
                    }
                }
                // Each 113 entry gives up one stack to block the new debuff, and is removed when
                // its stacks reach 0. It is used up even if an immunity already blocked the
                // debuff.
                for (int i = 0; i < listBuff.Count; i++)
                {
                    if (listBuff[i] == 113)
                    {
                        isCan = true;
                        listBuffcnt[i]--;
                        if (listBuffcnt[i] <= 0)
                        {
                            listBuff.RemoveAt(i);
                            listBuffcnt.RemoveAt(i);
                        }
                        SetBuff();
                    }
                }
                if (!isCan)
                {
                    listBuff.Add(num);
                    listBuffcnt.Add(cnt);
                }
            }
            else
            {
                listBuff.Add(num);
                listBuffcnt.Add(cnt);
            }
        }

        SetBuff();
        // The buff or debuff name is shown even when the debuff was blocked. The label is cleared
        // after 2 s unless Reset stops this coroutine first.
        if ((string)Singleton.Instance.dbBuff[num - 100]["type"] == "buff")
        {
            trnTextEffect[3].GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[num - 100][SetLanguage.nameLanguage];
            trnTextEffect[3].GetComponent<TweenScale>().ResetToBeginning();
            trnTextEffect[3].GetComponent<TweenScale>().PlayForward();
            SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Buff1);
            yield return new WaitForSeconds(2);
            trnTextEffect[3].GetComponent<UILabel>().text = null;
        }
        else
        {
            trnTextEffect[4].GetComponent<UILabel>().text = (string)Singleton.Instance.dbBuff[num - 100][SetLanguage.nameLanguage];
            trnTextEffect[4].GetComponent<TweenScale>().ResetToBeginning();
            trnTextEffect[4].GetComponent<TweenScale>().PlayForward();
            SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.DeBuff1);
            yield return new WaitForSeconds(2);
            trnTextEffect[4].GetComponent<UILabel>().text = null;
        }

    }
    /// <summary>
    /// Rebuilds every buff-derived value from scratch: it resets totals and flags, fills one icon
    /// slot per list entry, and sums counts per id. SetStat then runs with the new totals, and the
    /// hand and cost display are refreshed.
    /// </summary>
    public void SetBuff()
    {
        cntCardLimit = 99999;
        Singleton.Instance.cntBuffAtk = 0;
        Singleton.Instance.cntBuffCost = 0;
        Singleton.Instance.cntBuffDef = 0;
        Singleton.Instance.cntBuffHP = 0;
        isDizzy = false;
        isConfusion = false;
        cantUseBlue = false;
        cntHard = 0;
        cntLinkHP = 0;
        cntLinkArmor = 0;

        for (int i = 0; i < trnBuff.childCount; i++)
            trnBuff.GetChild(i).FF();

        for (int i = 0; i < listBuff.Count; i++)
        {
            // One icon slot per entry in order, so the number of buffs must not exceed the number
            // of children of trnBuff.
            trnBuff.GetChild(i).GetComponent<UI2DSprite>().sprite2D = BattleData.Instance.imgBuff[listBuff[i] - 100];
            // The "#####" format prints a count of 0 as an empty string. A count of -1 also shows
            // no number.
            trnBuff.GetChild(i).GetChild(0).GetComponent<UILabel>().text = listBuffcnt[i].ToString("#####");
            if (listBuffcnt[i] == -1)
                trnBuff.GetChild(i).GetChild(0).GetComponent<UILabel>().text = null;
            trnBuff.GetChild(i).N();

            // Ids 100-103 add to the attack, defence, HP and cost totals and 104-107 subtract from
            // them, so 3 stacks of 100 and 1 of 104 give cntBuffAtk 2. Ids 108-115 set flags or
            // values instead.
            switch (listBuff[i])
            {
                case 100:
                    Singleton.Instance.cntBuffAtk += listBuffcnt[i];
                    break;
                case 101:
                    Singleton.Instance.cntBuffDef += listBuffcnt[i];
                    break;
                case 102:
                    Singleton.Instance.cntBuffHP += listBuffcnt[i];
                    break;
                case 103:
                    Singleton.Instance.cntBuffCost += listBuffcnt[i];
                    break;
                case 104:
                    Singleton.Instance.cntBuffAtk -= listBuffcnt[i];
                    break;
                case 105:
                    Singleton.Instance.cntBuffDef -= listBuffcnt[i];
                    break;
                case 106:
                    Singleton.Instance.cntBuffHP -= listBuffcnt[i];
                    break;
                case 107:
                    Singleton.Instance.cntBuffCost -= listBuffcnt[i];
                    break;
                case 108:
                    isDizzy = true;
                    break;
                case 109:
                    isConfusion = true;
                    break;
                case 110:
                    cantUseBlue = true;
                    break;
                case 111:
                    cntCardLimit = listBuffcnt[i];
                    break;
                case 112:
                    cntHard = listBuffcnt[i];
                    break;
                case 114:
                    cntLinkHP = listBuffcnt[i];
                    break;
                case 115:
                    cntLinkArmor = listBuffcnt[i];
                    break;
            }
        }
        Singleton.Instance.SetStat();
        for (int i = 0; i < trnCards.childCount; i++)
        {
            if (trnCards.GetChild(i).gameObject.activeInHierarchy)
            {
                trnCards.GetChild(i).GetComponent<StateCard>().SetCard();
            }
        }
        SetCost();
    }

    /// <summary>
    /// Picks a random index among the active monsters. It expects at least one active monster; with
    /// none, indexing the empty list throws.
    /// </summary>
    void ChoiceRandomTarget()
    {
        List<int> listMon = new List<int>();
        for (int i = 0; i < trnMonsters.childCount; i++)
        {
            if (trnMonsters.GetChild(i).gameObject.activeInHierarchy)
            {
                listMon.Add(i);
            }
        }
        numRandomMonster = listMon[Random.Range(0, listMon.Count)];
    }


    /// <summary>
    /// Applies relics whose first condition is "usecard" after card number num is played.
    /// </summary>
    public void CheckUseCard(int num)
    {
        bool isFive = false;
        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {

            if (Singleton.Instance.savEquipRelic[i] != -1)
            {
                if ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["term1"] == "usecard")
                {
                    switch ((string)Singleton.Instance.dbRelics[Singleton.Instance.savEquipRelic[i]]["option1"])
                    {
                        case "DownCost":
                            // Random.Range(0, 100) <= 25 is true for 26 of the 100 values. When it
                            // is, one random hand card with cost above 0 loses 1 cost.
                            if (Random.Range(0, 100) <= 25)
                            {
                                List<int> listCard = new List<int>();
                                for (int j = 0; j < trnCards.childCount; j++)
                                {
                                    if (trnCards.GetChild(j).gameObject.activeInHierarchy
                                        && trnCards.GetChild(j).GetComponent<StateCard>().costCard > 0)
                                    {
                                        listCard.Add(j);
                                    }
                                }
                                if (listCard.Count > 0)
                                {
                                    int ran = Random.Range(0, listCard.Count);
                                    trnCards.GetChild(listCard[ran]).GetComponent<StateCard>().costCard -= 1;
                                }
                            }
                            break;
                        case "Pierc":
                            if (cntAtk >= 4)
                            {
                            }
                            break;
                        // Every fifth card played gives +1 cost: cntUseCard counts 0 to 4, the
                        // bonus fires when it reads 4, and the reset below sets it back to 0.
                        // isFive makes several "Five" relics count a card only once.
                        case "Five":
                            if (cntUseCard >= 4)
                            {
                                currCost++;
                                SetCost();
                            }
                            if (!isFive)
                            {
                                isFive = true;
                                cntUseCard++;
                            }
                            break;
                        // Here the chance is 25 of 100 values. The current card transform gets N
                        // and the hand is re-laid out.
                        case "Repeat":
                            if (Random.Range(0, 100) < 25)
                            {
                                CardCursor.trnCurrCard.N();
                                SortCard();
                            }
                            break;
                        // attribute / 3 groups attributes 0-2 as Red, 3-5 as Green and 6-8 as
                        // Blue. After four matching cards, the fifth is played a second time
                        // through UseCard2 and its counter resets.
                        case "Red":
                            if ((int)Singleton.Instance.dbCards[num]["attribute"] / 3 == 0)
                            {
                                if (cntUseRCard >= 4)
                                {
                                    UseCard2(CardCursor.currCard);
                                    cntUseRCard = 0;
                                }
                                else
                                {
                                    cntUseRCard++;
                                }
                            }
                            break;
                        case "Green":
                            if ((int)Singleton.Instance.dbCards[num]["attribute"] / 3 == 1)
                            {
                                if (cntUseGCard >= 4)
                                {
                                    UseCard2(CardCursor.currCard);
                                    cntUseGCard = 0;
                                }
                                else
                                {
                                    cntUseGCard++;
                                }
                            }
                            break;
                        case "Blue":
                            if ((int)Singleton.Instance.dbCards[num]["attribute"] / 3 == 2)
                            {
                                if (cntUseBCard >= 4)
                                {
                                    UseCard2(CardCursor.currCard);
                                    cntUseBCard = 0;
                                }
                                else
                                {
                                    cntUseBCard++;
                                }
                            }
                            break;
                    }
                }
            }
        }
        // This reset runs whether or not a "Five" relic is equipped.
        if (cntUseCard >= 5)
            cntUseCard = 0;
    }
    /// <summary>
    /// Starts UseCard by name, so StopAllCoroutines or StopCoroutine("UseCard") can halt it.
    /// </summary>
    public void UseCard2(StateCard card)
    {
        StartCoroutine("UseCard", card);
    }
    /// <summary>
    /// Carries out every skill of a played card in list order. The card's values are copied first
    /// because effects such as AddBuff and SortCard can change the card or the hand while the
    /// sequence waits.
    /// </summary>
    public IEnumerator UseCard(StateCard card)
    {
        int _atk = card._atk;
        int _fix = card._fix;
        int _def = card._def;
        int _num = card.numCard;
        List<StateCard.Data> listSkill = new List<StateCard.Data>(card.listSkill);
        // CardCursor.target is captured once, so all single-target skills of this card hit the
        // same monster.
        trnMonsters = Singleton.Instance.mngBattle.trnMonsters;
        StateMonster target = CardCursor.target;

        // Played cards go to the discard pile as burning copies (+200), which DrawCard will mark
        // as burn when they are drawn again. Cards with property "extinction" do not return.
        if ((string)Singleton.Instance.dbCards[card.numCard]["property"] != "extinction")
        {
            usedCard.Add(card.numCard + 200);
        }

        for (int i = 0; i < listSkill.Count; i++)
        {
            switch (listSkill[i].type)
            {
                case "AtkNormal":
                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < trnMonsters.childCount; j++)
                            {
                                if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                                {
                                    GetComponent<TweenPosition2>().PlayForward();
                                    trnMonsters.GetChild(j).GetComponent<StateMonster>().Damaged(_atk);
                                }
                            }
                            break;
                        case "single":
                            GetComponent<TweenPosition2>().PlayForward();
                            target.Damaged(_atk);
                            break;
                    }
                    break;
                // Damage is _fix percent of current armor: _fix 150 with 20 armor deals 30 to each
                // target.
                case "AtkDef":
                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < trnMonsters.childCount; j++)
                            {
                                if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                                {
                                    GetComponent<TweenPosition2>().PlayForward();
                                    trnMonsters.GetChild(j).GetComponent<StateMonster>().Damaged((int)((_fix / 100f) * currArmor));
                                }
                            }
                            break;
                        case "single":
                            GetComponent<TweenPosition2>().PlayForward();
                            target.Damaged((int)((_fix / 100f) * currArmor));
                            break;
                    }
                    break;
                // The player first takes pierce damage of _fix scaled by cntUpImm, for example 10
                // at cntUpImm 50 gives 5, and then the card attacks.
                case "SecNormal":
                    isPiercDamage = true;
                    Damaged((int)(_fix * (cntUpImm / 100f)));
                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < trnMonsters.childCount; j++)
                            {
                                if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                                {
                                    GetComponent<TweenPosition2>().PlayForward();
                                    trnMonsters.GetChild(j).GetComponent<StateMonster>().Damaged(_atk);
                                }
                            }
                            break;
                        case "single":
                            if (card.numCard % 51 == 15)
                            {
                                target.isPiercDamage = true;
                            }

                            GetComponent<TweenPosition2>().PlayForward();
                            target.Damaged(_atk);
                            break;
                    }
                    break;
                case "AtkSec":
                    GetComponent<TweenPosition2>().PlayForward();
                    target.Damaged(_atk);
                    break;
                case "AtkPierc":
                    target.isPiercDamage = true;
                    GetComponent<TweenPosition2>().PlayForward();
                    target.Damaged(_atk);
                    break;
                // Applies buff 126 to monsters, with stacks of _atk * perPos * cntUpPos / 100: 10
                // * 1.2 * 150 / 100 gives 18.
                case "PosNormal":
                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < trnMonsters.childCount; j++)
                            {
                                if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                                {
                                    StartCoroutine(trnMonsters.GetChild(j).GetComponent<StateMonster>().AddBuff(126, (int)(_atk * perPos * cntUpPos / 100)));
                                }
                            }
                            break;
                        case "single":
                            StartCoroutine(target.AddBuff(126, (int)(_atk * perPos * cntUpPos / 100)));
                            break;
                        case "random":
                            ChoiceRandomTarget();
                            StartCoroutine(trnMonsters.GetChild(numRandomMonster).GetComponent<StateMonster>().AddBuff(126, (int)(_atk * perPos * cntUpPos / 100)));
                            break;
                    }
                    break;
                // Self-damage is _fix percent of maxHp scaled by cntUpImm: 10 with maxHp 80 and
                // cntUpImm 50 gives 8 * 0.5 = 4. Then every active monster is hit.
                case "SecPierc":
                    isPiercDamage = true;
                    Damaged((int)(_fix * maxHp / 100f * (cntUpImm / 100f)));
                    for (int j = 0; j < trnMonsters.childCount; j++)
                    {
                        if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                        {
                            GetComponent<TweenPosition2>().PlayForward();
                            trnMonsters.GetChild(j).GetComponent<StateMonster>().Damaged(_atk);
                        }
                    }
                    break;
                // Makes _fix hits 0.5 s apart. The target is chosen again before each hit, so one
                // monster can be hit more than once.
                case "AtkRpeat":
                    Debug.Log(_fix);
                    for (int j = 0; j < _fix; j++)
                    {
                        ChoiceRandomTarget();
                        GetComponent<TweenPosition2>().PlayForward();
                        trnMonsters.GetChild(numRandomMonster).GetComponent<StateMonster>().Damaged(_atk);
                        yield return new WaitForSeconds(0.5f);
                    }
                    break;
                // Repeats the poison application _fix times 0.5 s apart, either on every active
                // monster or on a new random monster each time.
                case "PosRepeat":

                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < _fix; j++)
                            {
                                for (int k = 0; k < trnMonsters.childCount; k++)
                                {
                                    if (trnMonsters.GetChild(k).gameObject.activeInHierarchy)
                                    {
                                        StartCoroutine(trnMonsters.GetChild(k).GetComponent<StateMonster>().AddBuff(126, (int)(_atk * perPos * cntUpPos / 100)));
                                    }
                                }
                                yield return new WaitForSeconds(0.5f);
                            }
                            break;
                        case "random":
                            for (int j = 0; j < _fix; j++)
                            {
                                ChoiceRandomTarget();
                                StartCoroutine(trnMonsters.GetChild(numRandomMonster).GetComponent<StateMonster>().AddBuff(126, (int)(_atk * perPos * cntUpPos / 100)));
                                yield return new WaitForSeconds(0.5f);
                            }
                            break;
                    }
                    break;
                case "SecHp":
                    GetComponent<TweenPosition2>().PlayForward();
                    target.Damaged(_atk);
                    break;
                // Consumes the target's first 126 entry and deals its stacks times _fix as damage:
                // 6 stacks with _fix 3 deal 18.
                case "PosExplosion":
                    for (int j = 0; j < target.listBuff.Count; j++)
                    {
                        if (target.listBuff[j] == 126)
                        {
                            GetComponent<TweenPosition2>().PlayForward();
                            target.Damaged(target.listBuffcnt[j] * _fix);
                            target.listBuff.RemoveAt(j);
                            target.listBuffcnt.RemoveAt(j);
                            target.SetBuff();
                            break;
                        }
                    }
                    break;
                case "Sec":
                    isPiercDamage = true;
                    Damaged((int)(_fix * (cntUpImm / 100f)));
                    break;
                case "BuffHpReflect":
                    StartCoroutine(AddBuff(114, _fix));
                    break;
                // Grants armor equal to _fix percent of maxHp before scaling by AddDefence: 10
                // with maxHp 80 gives 8, times perDef and cntUpDef.
                case "Sec2":
                    AddDefence((int)(_fix * maxHp / 100f));
                    break;
                case "DefNormal":
                    AddDefence(_def);
                    break;
                // Takes pierce damage based on _atk, then removes only the first debuff in the
                // list.
                case "Pudge":
                    isPiercDamage = true;
                    Damaged((int)(_atk * (cntUpImm / 100f)));
                    for (int i2 = 0; i2 < listBuff.Count; i2++)
                    {
                        if ((string)Singleton.Instance.dbBuff[listBuff[i2] - 100]["type"] == "debuff")
                        {
                            listBuff.RemoveAt(i2);
                            listBuffcnt.RemoveAt(i2);
                            SetBuff();
                            break;
                        }
                    }
                    break;
                case "DefPierc":
                    AddDefence(_fix);
                    break;
                case "DefAsorb":
                    for (int j = 0; j < trnMonsters.childCount; j++)
                    {
                        if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                        {
                            AddDefence(trnMonsters.GetChild(j).GetComponent<StateMonster>().currArmor);
                        }
                    }
                    break;
                // Adds _def armor _fix times, 0.5 s apart, so the scaling in AddDefence applies to
                // each step.
                case "DefRpeat":
                    for (int j = 0; j < _fix; j++)
                    {
                        AddDefence(_def);
                        yield return new WaitForSeconds(0.5f);
                    }
                    break;
                // Multiplies armor directly, with no perDef or cntUpDef scaling; AddDefence(0)
                // adds no armor and only plays its tween and sound.
                case "DefMultiple":
                    currArmor = currArmor * _fix;
                    AddDefence(0);
                    break;
                case "PosDouble":
                    for (int i2 = 0; i2 < target.listBuff.Count; i2++)
                    {
                        if (target.listBuff[i2] == 126)
                        {
                            target.listBuffcnt[i2] = target.listBuffcnt[i2] * _fix;
                            target.SetBuff();
                            break;
                        }
                    }
                    break;
                // Waits for the draw to finish. The card numbered 39 within its band of 51 then
                // sets cantDraw, which blocks further draws until StartTurn.
                case "Draw":
                    yield return StartCoroutine(DrawCard(_fix));
                    if (_num % 51 == 39)
                        cantDraw = true;

                    break;
                case "BuffAtk":
                    StartCoroutine(AddBuff(100, _fix));
                    break;
                case "BuffDef":
                    StartCoroutine(AddBuff(101, _fix));
                    break;
                case "BuffDefReflect":
                    StartCoroutine(AddBuff(115, _fix));
                    break;
                case "PosAtk":
                    for (int i2 = 0; i2 < target.listBuff.Count; i2++)
                    {
                        if (target.listBuff[i2] == 126)
                        {
                            GetComponent<TweenPosition2>().PlayForward();
                            target.Damaged((int)(target.listBuffcnt[i2] * _fix / 100f));
                            break;
                        }
                    }
                    break;
                // Lowers the cost of one random other active hand card with non-negative cost by
                // card._fix, read live from the card rather than from the copy, and clamps the
                // result at 0.
                case "BuffNextcardcost":
                    List<int> _listCards = new List<int>();
                    for (int i2 = 0; i2 < trnCards.childCount; i2++)
                    {
                        if (trnCards.GetChild(i2).gameObject.activeInHierarchy && trnCards.GetChild(i2).GetComponent<StateCard>().costCard >= 0 && i2 != card.transform.GetSiblingIndex())
                        {
                            _listCards.Add(i2);
                        }
                    }
                    if (_listCards.Count > 0)
                    {
                        int ran = Random.Range(0, _listCards.Count);
                        trnCards.GetChild(_listCards[ran]).GetComponent<StateCard>().costCard -= card._fix;
                        if (trnCards.GetChild(_listCards[ran]).GetComponent<StateCard>().costCard < 0)
                        {
                            trnCards.GetChild(_listCards[ran]).GetComponent<StateCard>().costCard = 0;
                        }

                    }
                    break;
                // DrawChoice and ThrowChoice pass _fix to the battle manager through the static
                // BattleManager.cntThrow before opening deck view 1 or 2.
                case "DrawChoice":
                    trnFrize.N();
                    yield return new WaitForSeconds(0.5f);
                    BattleManager.cntThrow = _fix;
                    Singleton.Instance.mngBattle.ClickDeckView1();
                    break;
                case "BuffUnbeatable":
                    StartCoroutine(AddBuff(116, _fix));
                    break;
                case "BuffDefHard":
                    StartCoroutine(AddBuff(112, _fix));
                    break;
                case "ThrowChoice":
                    trnFrize.N();
                    BattleManager.cntThrow = _fix;
                    yield return new WaitForSeconds(0.5f);
                    Singleton.Instance.mngBattle.ClickDeckView2();
                    break;
                // Discards up to _fix random other hand cards; _fix is capped at the number
                // available. Burning cards keep their +200 mark in the discard pile.
                case "ThrowRandom":
                    trnFrize.N();
                    yield return new WaitForSeconds(0.5f);
                    List<int> _listHand = new List<int>();

                    for (int i2 = 0; i2 < trnCards.childCount; i2++)
                    {
                        if (trnCards.GetChild(i2).gameObject.activeInHierarchy
                            && i2 != card.transform.GetSiblingIndex())
                        {
                            _listHand.Add(i2);
                        }
                    }
                    if (_fix > _listHand.Count)
                        _fix = _listHand.Count;

                    for (int i2 = 0; i2 < _fix; i2++)
                    {
                        int _ran = Random.Range(0, _listHand.Count);
                        if (trnCards.GetChild(_listHand[_ran]).GetComponent<StateCard>().isBurn)
                            usedCard.Add(trnCards.GetChild(_listHand[_ran]).GetComponent<StateCard>().numCard + 200);
                        else
                            usedCard.Add(trnCards.GetChild(_listHand[_ran]).GetComponent<StateCard>().numCard);
                        trnCards.GetChild(_listHand[_ran]).FF();
                        _listHand.RemoveAt(_ran);
                    }

                    SortCard();
                    trnFrize.FF();
                    break;
                // Gives id 105, which the player's own SetBuff counts against defence, to one or
                // all active monsters for _fix stacks.
                case "Debuffvulner":
                    switch (listSkill[i].typeSub)
                    {
                        case "all":
                            for (int j = 0; j < trnMonsters.childCount; j++)
                            {
                                if (trnMonsters.GetChild(j).gameObject.activeInHierarchy)
                                {
                                    StartCoroutine(trnMonsters.GetChild(j).GetComponent<StateMonster>().AddBuff(105, _fix));
                                }
                            }
                            break;
                        case "single":
                            StartCoroutine(target.AddBuff(105, _fix));
                            break;
                    }
                    break;
                default:

                    break;
            }
        }
        // After all skills, HP and the discard counter are refreshed once, since self-damage and
        // discards may have changed them during the sequence.
        SetHP();
        txtUsedCardCount.text = usedCard.Count.ToString();
        txtUsedCardCount.GetComponent<TweenScale>().ResetToBeginning();
        txtUsedCardCount.GetComponent<TweenScale>().PlayForward();

        yield return null;
    }

}
