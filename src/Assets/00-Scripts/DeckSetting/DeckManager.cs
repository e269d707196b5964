/*
 * Runs the deck-editing screen. OnEnable zeroes the card buffs, builds the list of owned card
 * numbers and shows the first page of eight owned cards. It also shows the unlocked deck slots and
 * then clicks deck 1. ClickDeckSlot stores the chosen slot in numDeck, points currDeck at the
 * matching saved list in Singleton and redraws the deck panel from it. Card pages and deck rows
 * read card data from Singleton.Instance.dbCards by card number, and use number / 51 and number %
 * 51 to choose badges, images and icons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeckManager : MonoBehaviour 
{
	public GameObject objCursor;
    public GameObject objCardInfo;
	public Transform trnCradList;

    public Transform trnDeckList;
    /// <summary>
    /// The deck slot object that is selected now, or null when none is; ResetDeck and ClickDeckSlot
    /// rely on this.
    /// </summary>
    private GameObject objDeckSlot;
    public Transform trnDeckSlot;
    
    public GameObject objDeck1;

    //Current DeckNum
    public static int numDeck;

    //Deck Card count
    public UILabel txtDeckCount;

    //page
    public UILabel txtPage;
    /// <summary>
    /// Page number counted from 1, with eight cards per page.
    /// </summary>
    public static int numPage;
    /// <summary>
    /// Indices whose savCards flag is true, in ascending order; SetPage rebuilds it, and LoadCards
    /// and the page buttons read it.
    /// </summary>
    public static List<int> _page;
    public GameObject winUlockDeckSlot;
    public GameObject winOverCount;

    public UILabel txtDeckName;

    private List<int> _distinctDeck;
    /// <summary>
    /// Holds the same List as one of savDeck1 to savDeck5, not a copy, so changes made through it
    /// change the saved deck.
    /// </summary>
    public static List<int> currDeck;
	

    public void OnEnable()
    {
        Base.FF(objCursor);
        Base.FF(objCardInfo);
        Base.FF(winOverCount);
        Base.FF(winUlockDeckSlot);

		// Every time the screen opens, all four buff counts are set to zero and the stats are
		// recalculated.
		Singleton.Instance.cntBuffAtk = 0;
		Singleton.Instance.cntBuffCost = 0;
		Singleton.Instance.cntBuffDef = 0;
		Singleton.Instance.cntBuffHP = 0;
		Singleton.Instance.SetStat();
        
		// Reset before SetPage, so the label shows "1 - N" every time the screen opens.
		numPage = 1;

        // SetPage has to run before LoadCards, because LoadCards reads _page.
        SetPage();
        ResetDeck();
        LoadCards();
        SetDeckSlot();

        objDeck1.GetComponent<ButtonClick>().OnClick();

    }

	public void OnDragDropMove (Vector2 delta)
	{
		objCursor.transform.localPosition += objCursor.transform.InverseTransformDirection (delta);
	}

    public void ResetDeck()
    {
        if (objDeckSlot == null) return;

        // Plays the slot's scale tween in reverse, undoing the Tween.Scale_PlayF in ClickDeckSlot.
        Tween.Scale_PlayR(objDeckSlot);
        Base.FF(objDeckSlot.transform.GetChild(0).gameObject);

        objDeckSlot = null;
    }

    //덱슬롯 갯수 세이빙
    private void SetDeckSlot()
    {
        // Calls Base.N on the first savCountDeckSlot children, one for each unlocked slot.
        for (int i = 0; i < Singleton.Instance.savCountDeckSlot; ++i)
        {
            Base.N(trnDeckSlot.GetChild(i));
        }

        // With exactly five slots unlocked, Base.FF is called on child 5; at any other count that
        // child is left unchanged.
        if(Singleton.Instance.savCountDeckSlot == 5)
        Base.FF(trnDeckSlot.GetChild(5));

        trnDeckSlot.GetComponent<UIGrid>().enabled = true;

        // Saves decks and cards both on every screen open and after every unlock.
        Singleton.Instance.SaveDecksNCards();
    }

    public void ClickDeckSlot()
    {
        // Clicking the slot that is already selected does nothing.
        if (objDeckSlot == ButtonClick.currentObj) return;

        ResetDeck();

        objDeckSlot = ButtonClick.currentObj;
        // ButtonClick.current must be an integer string; SetDeck recognizes only 1 to 5.
        numDeck = System.Convert.ToInt32(ButtonClick.current);

        Tween.Scale_PlayF(objDeckSlot);

        Base.N(objDeckSlot.transform.GetChild(0).gameObject);

        // SetDeck has to run first, because LoadDecks reads the currDeck it sets.
        SetDeck();
        LoadDecks();
    }


    //WinUlockDeckSlot
    public void OnUlockWindow()
    {
        switch (Singleton.Instance.currLanguage)
        {
            case Singleton.Language.English:
                // The price is the number of unlocked slots times 50, e.g. 3 slots cost 150. For
                // any language other than these two, the label keeps its old text.
                winUlockDeckSlot.transform.GetChild(0).GetComponent<UILabel>().text = Singleton.Instance.savCountDeckSlot*50 + " need to ";
                break;
            case Singleton.Language.Korean:
                winUlockDeckSlot.transform.GetChild(0).GetComponent<UILabel>().text = Singleton.Instance.savCountDeckSlot * 50 + " 을 소모하여 ";
                break;
        }
		
        Base.N(winUlockDeckSlot);
    }

    //Unlock
    public void UnlockDeckSlot()
    {
        // Uses the same price as the window shows; with too few gems the method returns and the
        // window stays open.
        if (Singleton.Instance.savCountDeckSlot * 50 > Singleton.Instance.cntJem) return;

        Singleton.Instance.cntJem -= Singleton.Instance.savCountDeckSlot * 50;
        Singleton.Instance.SetState();

        // The count goes up only after paying, so the price was based on the old count.
        Singleton.Instance.savCountDeckSlot++;

        SetDeckSlot();
        Base.FF( winUlockDeckSlot );
    }
    
    //set page
    public void SetPage()
    {
        _page = new List<int>();

        for (int i = 0; i < Singleton.Instance.savCards.Count; i++)
        {
            if (Singleton.Instance.savCards[i])
            {
                _page.Add(i);
            }
        }

        // The page count is owned cards divided by 8, rounded up: 17 owned cards give 2 + 1 = 3,
        // so the label reads "1 - 3".
        txtPage.text = numPage + " - " + (_page.Count / 8 + (_page.Count % 8 > 0 ? 1 : 0));
    }

    public void UpPage()
    {
        if (numPage == (_page.Count / 8 + (_page.Count % 8 > 0 ? 1 : 0))) return;

        numPage += 1;
        txtPage.text = numPage + " - " + (_page.Count / 8 + (_page.Count % 8 > 0 ? 1 : 0));
        LoadCards();
    }

    public void DownPage()
    {
        if (numPage == 1) return;

        numPage -= 1;
        txtPage.text = numPage + " - " + (_page.Count / 8 + (_page.Count % 8 > 0 ? 1 : 0));
        LoadCards();
    }


    //cards
    public void LoadCards()
    {
        int val = 0;

        for (int i = 0; i < 8; i++)
        {        
            // Slot i on page p shows _page[(p - 1) * 8 + i], e.g. page 2, slot 3 is index 11. A
            // slot past the end of the list gets Base.FF instead.
            if ((numPage -1) * 8 + i >= _page.Count)
            {
                Base.FF(trnCradList.GetChild(i));
            }
            else
            {
                val = _page[(numPage -1) * 8 + i];
                
                StateCard card = trnCradList.GetChild(i).GetComponent<StateCard>();
                // A new list is made on every load, so markers from the card shown earlier do not
                // carry over.
                card.infoFigure = new List<string>();

                card.numCard = val;
                card.nameCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.nameLanguage];
                card.infoCard = (string)Singleton.Instance.dbCards[card.numCard][SetLanguage.infoLanguage];

                card.typeUse = (StateCard.UseTarget)(int)Singleton.Instance.dbCards[card.numCard]["target"];

                // The image index is the attribute plus number / 51, e.g. attribute 3 on card 60
                // gives 3 + 1 = 4.
                card.numCardImg = (int)Singleton.Instance.dbCards[card.numCard]["attribute"] + card.numCard/51;

                card.listSkill = new List<StateCard.Data>();
                StateCard.Data data = new StateCard.Data();
                data.type = (string)Singleton.Instance.dbCards[card.numCard]["type1"];
                data.typeSub = (string)Singleton.Instance.dbCards[card.numCard]["type_sub1"];
                data.figure = (string)Singleton.Instance.dbCards[card.numCard]["figure1"];
                // Marker strings are added in a fixed order ("#", "!", "@", "&", "$") depending on
                // which fields the card has, and all of them are added before SetCard runs.
                if ((string)Singleton.Instance.dbCards[card.numCard]["figure1"] != string.Empty) card.infoFigure.Add("#");

                data.figureSub = (string)Singleton.Instance.dbCards[card.numCard]["figure_sub1"];

                switch (data.type)
                {
                    case "AtkSec":
                    case "SecPierc":
                    case "SecHp":
                        card.infoFigure.Add("!");
                        break;
                }

                if ((string)Singleton.Instance.dbCards[card.numCard]["figure_sub1"] != string.Empty) card.infoFigure.Add("@");

                card.listSkill.Add(data);

                // A second skill is added only when type2 is not empty.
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
                if ((int)Singleton.Instance.dbCards[card.numCard]["cost"] == -1) card.infoFigure.Add("$");

                trnCradList.GetChild(i).GetComponent<StateCard>().SetCard();

                Base.N(trnCradList.GetChild(i));

                // Child 4 of the slot shows how many copies of the card are owned.
                trnCradList.GetChild(i).GetChild(4).GetComponent<UILabel>().text = "x" + Singleton.Instance.savCountCards[val];
            }
        }
    }

    //deck setting 
    public void SetDeck()
    {
        // Deck n uses savDeckName[n - 1] and savDeck n. Any other numDeck leaves the name and
        // currDeck as they were.
        switch (numDeck)
        {
            case 1:
                txtDeckName.text = Singleton.Instance.savDeckName[0];
                currDeck = Singleton.Instance.savDeck1;
                break;            
            case 2:
                txtDeckName.text = Singleton.Instance.savDeckName[1];
                currDeck = Singleton.Instance.savDeck2;
                break;            
            case 3:
                txtDeckName.text = Singleton.Instance.savDeckName[2];
                currDeck = Singleton.Instance.savDeck3;
                break;            
            case 4:
                txtDeckName.text = Singleton.Instance.savDeckName[3];
                currDeck = Singleton.Instance.savDeck4;
                break;            
            case 5:
                txtDeckName.text = Singleton.Instance.savDeckName[4];
                currDeck = Singleton.Instance.savDeck5;
                break;
        }
    }

    public void OnDeckNameEdit()
    {
        switch (numDeck)
        {
            case 1:
                Singleton.Instance.savDeckName[0] = txtDeckName.text;
                break;
            case 2:
                Singleton.Instance.savDeckName[1] = txtDeckName.text;
                break;
            case 3:
                Singleton.Instance.savDeckName[2] = txtDeckName.text;
                break;
            case 4:
                Singleton.Instance.savDeckName[3] = txtDeckName.text;
                break;
            case 5:
                Singleton.Instance.savDeckName[4] = txtDeckName.text;
                break;
        }

        // The typed name is saved before Base.FF is called on the clicked object and the label is
        // cleared.
        Base.FF(ButtonClick.currentObj);

        txtDeckName.text = string.Empty;
    }

    public void LoadDecks()
    {
        // The number of distinct cards sets how many rows are shown; the list is sorted before the
        // rows are filled.
        _distinctDeck = currDeck.Distinct().ToList();

        // Shows how many cards the deck holds out of 30.
        txtDeckCount.text = currDeck.Count + "/" + 30;

        // Base.FF is called on every row first, and then Base.N on one row per distinct card.
        // trnDeckList therefore needs at least as many children as there are distinct cards.
        for (int i = 0; i < trnDeckList.childCount; ++i)
        {
            Base.FF( trnDeckList.GetChild(i).GetChild(0) );
        }

        for (int i = 0; i < _distinctDeck.Count; ++i)
        {
            Base.N(trnDeckList.GetChild(i).GetChild(0));
        }

        _distinctDeck.Sort();
        

        // Each row counts its card's copies in the deck. For example, a deck of [12, 5, 5] fills
        // row 0 with card 5 "x2" and row 1 with card 12 "x1".
        for(int j = 0; j < _distinctDeck.Count; j++)
        {

            int num = 0;
            for(int i = 0; i < currDeck.Count; ++i)
            {
                if (currDeck[i] == _distinctDeck[j]) num++;
            }

            int val = _distinctDeck[j];

            // The row is renamed to its card number.
            trnDeckList.GetChild(j).name = val.ToString();
            // The border is imgCardBorders[9 + attribute / 3], e.g. attribute 4 gives index 10;
            // the two label colors below use the same attribute / 3.
            trnDeckList.GetChild(j).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgCardBorders[9 + (int)Singleton.Instance.dbCards[val]["attribute"] / 3];
            trnDeckList.GetChild(j).GetChild(0).GetChild(1).GetComponent<UILabel>().text = (string)Singleton.Instance.dbCards[val][SetLanguage.nameLanguage];
            
            // A cost of -1 shows "?", -2 shows nothing, and any other value shows the number
            // itself.
            if ((int)Singleton.Instance.dbCards[val]["cost"] == -1) trnDeckList.GetChild(j).GetChild(0).GetChild(2).GetComponent<UILabel>().text = "?";
            else
                if ((int)Singleton.Instance.dbCards[val]["cost"] == -2) trnDeckList.GetChild(j).GetChild(0).GetChild(2).GetComponent<UILabel>().text = string.Empty;
            else
            trnDeckList.GetChild(j).GetChild(0).GetChild(2).GetComponent<UILabel>().text = ((int)Singleton.Instance.dbCards[val]["cost"]).ToString();

            trnDeckList.GetChild(j).GetChild(0).GetChild(3).GetComponent<UILabel>().text = "x" + num;

            trnDeckList.GetChild(j).GetChild(0).GetChild(4).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgCardIcons[val % 51];
            trnDeckList.GetChild(j).GetChild(0).GetChild(2).GetComponent<UILabel>().effectColor = Singleton.Instance.cardColor[(int)Singleton.Instance.dbCards[val]["attribute"]/3];
            trnDeckList.GetChild(j).GetChild(0).GetChild(1).GetComponent<UILabel>().effectColor = Singleton.Instance.cardColor[(int)Singleton.Instance.dbCards[val]["attribute"]/3];

            Base.FF(trnDeckList.GetChild(j).GetChild(0).GetChild(5).GetChild(0));
            Base.FF(trnDeckList.GetChild(j).GetChild(0).GetChild(5).GetChild(1));
            
            // Base.FF is called on both badges first, then Base.N on badge 0 when number / 51 is
            // 1, or on badge 1 when it is 2.
            if (val / 51 == 1) Base.N(trnDeckList.GetChild(j).GetChild(0).GetChild(5).GetChild(0));
            if (val / 51 == 2) Base.N(trnDeckList.GetChild(j).GetChild(0).GetChild(5).GetChild(1));
        }
    }
}
