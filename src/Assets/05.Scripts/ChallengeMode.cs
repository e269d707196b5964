/*
 * Runs the challenge mode menu and its deck-building phase. A new run costs 20 jems and resets the
 * stage, score, saved relics and deck in PlayerPrefs, while resuming costs 5 jems and restores the
 * relics saved for the run. Both paths rebuild savDeckC from the DeckC keys and open the deck
 * screen. SetChallengeDeck draws the deck summary and deals three random choices through
 * SetChoiceCard until the deck holds 30 cards, and SelectCard adds and saves each pick.
 * EntryChallenge then switches to the battle manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeMode : MonoBehaviour
{
    public Transform[] trnInfo;

    public UILabel[] text;

    public Transform windows;

    public UILabel txtBestStage;

    public UILabel txtBestScore;

    public Transform scnMakeDeck;

    public Transform trnDeckList;

    public UILabel txtDeckCount;

    public Transform btnStart;

    private List<int> listDeckC;

    public Transform trnChioce;

    public List<int> rareCard;

    public List<int> haveCard;

    public void OnEnable()
    {
        SetText();
    }

    /// <summary>
    /// Fills the labels for the current language and selects the matching trnInfo panel; text needs
    /// at least 8 entries. The Japanese branch sets only the record labels and the panel, so text[]
    /// keeps its previous contents.
    /// </summary>
    private void SetText()
    {
        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                // Both records default to 0 when they have never been saved.
                txtBestStage.text = "Best Record : " + PlayerPrefs.GetInt("BestStage", 0) + " Stage";
                txtBestScore.text = "Best Score : " + PlayerPrefs.GetInt("BestScore", 0);
                text[0].text = "There is saved data. Do you want to resume?";
                text[1].text = "If you want to start challenge mode, you need entrance fee.";
                text[2].text = "Play New";
                text[3].text = "Resume";
                text[4].text = "Enter";
                text[5].text = "Cancel";
                text[6].text = "Challenge Mode";
                text[7].text = "Challenge Mode";
                // Each branch passes its own trnInfo index to O.N and the other two to O.FF.
                O.N(trnInfo[0]);
                O.FF(trnInfo[1]);
                O.FF(trnInfo[2]);
                break;
            case Singleton.Language.Korean:
                txtBestStage.text = "최고 기록 : " + PlayerPrefs.GetInt("BestStage", 0) + " 스테이지";
                txtBestScore.text = "최고 점수 : " + PlayerPrefs.GetInt("BestScore", 0);
                text[0].text = "저장된 데이터가 있습니다.이어서 하시겠습니까?";
                text[1].text = "도전모드를 시작 하시려면 입장료가 필요합니다.";
                text[2].text = "새로하기";
                text[3].text = "이어하기";
                text[4].text = "입장";
                text[5].text = "취소";
                text[6].text = "도전 모드";
                text[7].text = "도전 모드";
                O.N(trnInfo[1]);
                O.FF(trnInfo[0]);
                O.FF(trnInfo[2]);
                break;
            case Singleton.Language.Japanese:
                txtBestStage.text = "최고 기록 : " + PlayerPrefs.GetInt("BestStage", 0) + " 스테이지";
                txtBestScore.text = "최고 점수 : " + PlayerPrefs.GetInt("BestScore", 0);
                O.N(trnInfo[2]);
                O.FF(trnInfo[1]);
                O.FF(trnInfo[0]);
                break;
        }
    }

    public void CheckChallengeMode()
    {
        // A saved run is detected only by the presence of the ChallengeStage key: window 0 is used
        // when it exists, and window 1 otherwise.
        if (PlayerPrefs.HasKey("ChallengeStage"))
        {
            O.N(windows.GetChild(0));
        }
        else
        {
            O.N(windows.GetChild(1));
        }
    }

    public void EntryChallengeStage()
    {
        StartCoroutine(EntryChallenge());
    }

    public void EnterNewStage()
    {
        // A new run needs at least 20 jems; with fewer, nothing changes. For example, 25 jems
        // leaves 5.
        if (Singleton.Instance.cntJem < 20)
        {
            return;
        }
        Singleton.Instance.cntJem -= 20;
        Singleton.Instance.SetState();
        // The equipped relics are copied into RelicC keys by index, which LoadChallengeStage reads
        // back on resume.
        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {
            PlayerPrefs.SetInt("RelicC" + i, Singleton.Instance.savEquipRelic[i]);
        }
        PlayerPrefs.DeleteKey("ChallengeHP");
        PlayerPrefs.SetInt("ChallengeStage", 1);
        PlayerPrefs.SetInt("ChallengeScore", 0);
        // All 30 DeckC slots are deleted, so EntryMakeDeck starts from an empty deck.
        for (int j = 0; j < 30; j++)
        {
            PlayerPrefs.DeleteKey("DeckC" + j);
        }
        EntryMakeDeck();
    }

    public void EntryMakeDeck()
    {
        // A new list replaces savDeckC. Slots are read in order and missing keys are skipped, so
        // any gaps close up.
        Singleton.Instance.savDeckC = new List<int>();
        for (int i = 0; i < 30; i++)
        {
            if (PlayerPrefs.HasKey("DeckC" + i))
            {
                Singleton.Instance.savDeckC.Add(PlayerPrefs.GetInt("DeckC" + i));
            }
        }
        // haveCard is refreshed before the deck screen opens, because SetChoiceCard draws from it.
        SetCardList();
        O.N(scnMakeDeck);
    }

    public void LoadChallengeStage()
    {
        // Resuming costs 5 jems; with fewer, the method returns with no change.
        if (Singleton.Instance.cntJem < 5)
        {
            return;
        }
        Singleton.Instance.cntJem -= 5;
        Singleton.Instance.SetState();
        for (int i = 0; i < Singleton.Instance.savEquipRelic.Count; i++)
        {
            // Missing RelicC keys become -1, and only as many slots as savEquipRelic already holds
            // are restored.
            Singleton.Instance.savEquipRelic[i] = PlayerPrefs.GetInt("RelicC" + i, -1);
        }
        EntryMakeDeck();
    }

    public void SetChallengeDeck()
    {
        // trnChioce goes to O.N and btnStart to O.FF up front; the calls are swapped at the end
        // once the deck holds 30 or more cards.
        O.N(trnChioce);
        O.FF(btnStart);
        // listDeckC refers to the same list as savDeckC; it is not a copy.
        listDeckC = Singleton.Instance.savDeckC;
        // list holds each card number once, so deck [9, 4, 4] gives rows 4 and 9 with counts x2
        // and x1.
        List<int> list = listDeckC.Distinct().ToList();
        txtDeckCount.text = listDeckC.Count + "/" + 30;
        // Every row's content goes to O.FF, and then the first list.Count rows go to O.N, so rows
        // beyond the distinct count get only the first call.
        for (int i = 0; i < trnDeckList.childCount; i++)
        {
            O.FF(trnDeckList.GetChild(i).GetChild(0));
        }
        for (int j = 0; j < list.Count; j++)
        {
            O.N(trnDeckList.GetChild(j).GetChild(0));
        }
        // Sorting happens after the loop above, which depends only on the count, so the rows show
        // card numbers in ascending order.
        list.Sort();
        for (int k = 0; k < list.Count; k++)
        {
            int num = 0;
            for (int l = 0; l < listDeckC.Count; l++)
            {
                if (listDeckC[l] == list[k])
                {
                    num++;
                }
            }
            int numCard = list[k];
            trnDeckList.GetChild(k).name = numCard.ToString();
            // The border index is 9 + attribute / 3, so attribute 7 picks imgCardBorders[11]; the
            // same attribute / 3 indexes cardColor below.
            trnDeckList.GetChild(k).GetChild(0).GetChild(0).GetComponent<UI2DSprite>()
                .sprite2D = Singleton.Instance.imgCardBorders[9 + (int)Singleton.Instance.dbCards[numCard]["attribute"] / 3];
            trnDeckList.GetChild(k).GetChild(0).GetChild(1)
                .GetComponent<UILabel>().text = (string)Singleton.Instance.dbCards[numCard][SetLanguage.nameLanguage];
            // Cost -1 shows ?, cost -2 shows no text, and any other cost shows its number.
            if ((int)Singleton.Instance.dbCards[numCard]["cost"] == -1)
            {
                trnDeckList.GetChild(k).GetChild(0).GetChild(2)
                    .GetComponent<UILabel>().text = "?";
            }
            else if ((int)Singleton.Instance.dbCards[numCard]["cost"] == -2)
            {
                trnDeckList.GetChild(k).GetChild(0).GetChild(2)
                    .GetComponent<UILabel>().text = string.Empty;
            }
            else
            {
                trnDeckList.GetChild(k).GetChild(0).GetChild(2)
                    .GetComponent<UILabel>().text = ((int)Singleton.Instance.dbCards[numCard]["cost"]).ToString();
            }
            trnDeckList.GetChild(k).GetChild(0).GetChild(3)
                .GetComponent<UILabel>().text = "x" + num;
            // Card numbers fall into blocks of 51: numCard % 51 picks the icon and numCard / 51
            // picks the badge. Card 53 therefore uses icon 2 and badge 0 of child 5, while block 0
            // gets no badge.
            trnDeckList.GetChild(k).GetChild(0).GetChild(4).GetComponent<UI2DSprite>()
                .sprite2D = Singleton.Instance.imgCardIcons[numCard % 51];
            trnDeckList.GetChild(k).GetChild(0).GetChild(2)
                .GetComponent<UILabel>().effectColor = Singleton.Instance.cardColor[(int)Singleton.Instance.dbCards[numCard]["attribute"] / 3];
            trnDeckList.GetChild(k).GetChild(0).GetChild(1)
                .GetComponent<UILabel>().effectColor = Singleton.Instance.cardColor[(int)Singleton.Instance.dbCards[numCard]["attribute"] / 3];
            O.FF(trnDeckList.GetChild(k).GetChild(0).GetChild(5).GetChild(0));
            O.FF(trnDeckList.GetChild(k).GetChild(0).GetChild(5).GetChild(1));
            if (numCard / 51 == 1)
            {
                O.N(trnDeckList.GetChild(k).GetChild(0).GetChild(5).GetChild(0));
            }
            if (numCard / 51 == 2)
            {
                O.N(trnDeckList.GetChild(k).GetChild(0).GetChild(5).GetChild(1));
            }
        }
        // Below 30 cards a new set of choices is dealt; at 30 or more, btnStart and trnChioce swap
        // calls.
        if (listDeckC.Count < 30)
        {
            SetChoiceCard();
        }
        else
        {
            O.N(btnStart);
            O.FF(trnChioce);
        }
    }

    public void SetCardList()
    {
        // Collects the index of each true entry in savCards, so haveCard holds card numbers rather
        // than flags.
        haveCard = new List<int>();
        for (int i = 0; i < Singleton.Instance.savCards.Count; i++)
        {
            if (Singleton.Instance.savCards[i])
            {
                haveCard.Add(i);
            }
        }
    }

    public void SetChoiceCard()
    {
        // listCard refers to haveCard, or to rareCard on a roll below 50 out of 1000, which is a
        // 5% chance.
        List<int> listCard = haveCard;
        SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.CardShurffle1);
        if (Random.Range(0, 1000) < 50)
        {
            listCard = rareCard;
        }
        // Each of the first three choice children gets an independent draw, so the three can
        // repeat a card. The chosen pool must not be empty.
        for (int i = 0; i < 3; i++)
        {
            StateCard card = trnChioce.GetChild(i).GetComponent<StateCard>();
            card.infoFigure = new List<string>();
            card.numCard = listCard[Random.Range(0, listCard.Count)];
            card.nameCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.nameLanguage];
            card.infoCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.infoLanguage];
            card.typeUse = (StateCard.UseTarget)(int)Singleton.Instance.dbCards[card.numCard]["target"];
            // numCardImg is the attribute plus numCard / 51, so attribute 6 with card 60 gives 7.
            card.numCardImg = (int)Singleton.Instance.dbCards[card.numCard]["attribute"] + card.numCard / 51;
            card.listSkill = new List<StateCard.Data>();
            StateCard.Data data = new StateCard.Data();
            data.type = (string)Singleton.Instance.dbCards[card.numCard]["type1"];
            data.typeSub = (string)Singleton.Instance.dbCards[card.numCard]["type_sub1"];
            data.figure = (string)Singleton.Instance.dbCards[card.numCard]["figure1"];
            // infoFigure markers are appended in a fixed order, one for each field the card has:
            // figure1, a type1 of AtkSec, SecPierc or SecHp, figure_sub1, a second skill, and cost
            // -1.
            if ((string)Singleton.Instance.dbCards[card.numCard]["figure1"] != string.Empty)
            {
                card.infoFigure.Add("#");
            }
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
            {
                card.infoFigure.Add("@");
            }
            card.listSkill.Add(data);
            // A second skill is built only when type2 has text; otherwise listSkill holds one
            // entry.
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
            card.costCard = (int)Singleton.Instance.dbCards[card.numCard]["cost"];
            if ((int)Singleton.Instance.dbCards[card.numCard]["cost"] == -1)
            {
                card.infoFigure.Add("$");
            }
            card.SetCard();
        }
        // The rotation tween restarts on every choice child, not only the three that were filled.
        for (int j = 0; j < trnChioce.childCount; j++)
        {
            Tween.Rotation_ResetnPlay(trnChioce.GetChild(j).gameObject);
        }
    }

    public void SelectCard()
    {
        // The pick is read from ButtonClick.currentObj, so this must run from a click on a choice
        // card. ButtonClick sets currentObj before it runs its delegates.
        Singleton.Instance.savDeckC.Add(ButtonClick.currentObj.GetComponent<StateCard>().numCard);
        // All 30 slots are rewritten so the saved keys match the list exactly, and slots past the
        // deck size are deleted.
        for (int i = 0; i < 30; i++)
        {
            if (i < Singleton.Instance.savDeckC.Count)
            {
                PlayerPrefs.SetInt("DeckC" + i, Singleton.Instance.savDeckC[i]);
            }
            else
            {
                PlayerPrefs.DeleteKey("DeckC" + i);
            }
        }
        SetChallengeDeck();
    }

    public IEnumerator EntryChallenge()
    {
        // These are set before the 0.2 second wait, so anything reading them during the delay
        // already sees -1.
        Singleton.Instance.currStage = -1;
        Singleton.Instance.numSelectDeck = -1;
        yield return new WaitForSeconds(0.2f);
        O.FF(Singleton.Instance.mngBattle.objDeadUI);
        O.FF(Singleton.Instance.mngBattle.objWinUI);
        O.FF(Singleton.Instance.mngBattle.objEndChallenge);
        O.N(Singleton.Instance.mngBattle.gameObject);
        O.FF(scnMakeDeck);
        O.FF(gameObject);
    }
}
