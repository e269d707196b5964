/*
 * Builds a card's look and description from its fields, and turns a press and drag on a hand card
 * into moving a cursor copy that plays the card on release. SetCard runs on every enable. It
 * scales each skill's figure rate by the character's attack or defence stat, fills the
 * description's placeholder tokens, and sets the border, icon, name, cost and text on children 0
 * to 3. OnPress copies that look onto objCursor and records the card in CardCursor's static
 * fields. OnDrag moves the cursor, and release hands the card to CardCursor.UseCard.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class StateCard : MonoBehaviour
{
    public enum UseTarget { Character, Monster }

    /// <summary>
    /// One skill line: figure is a decimal rate multiplied by a character stat, figureSub is a
    /// whole number, and type decides which stat is used.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public string type;
        public string typeSub;
        public string figure;
        public string figureSub;
    }

    public int numCard;
    public string nameCard;
    public string infoCard;
    public int costCard;
    public UseTarget typeUse;
    public int numCardImg;
    public List<Data> listSkill;
    public List<string> infoFigure;
    public bool isBurn;

    /// <summary>
    /// Set by SetCard: the last attack and defence amounts computed, and the first non-zero
    /// figureSub.
    /// </summary>
    public int _atk;
    public int _def;
    public int _fix;

    public GameObject objCursor;

    public void OnEnable()
    {
        SetCard();
    }

    public void SetCard()
    {
        // Holds the computed figures of skills 0 and 1 for the # and & tokens, so only the first
        // two skills may carry a figure.
        int[] cntFigure = new int[2];
        _atk = 0;
        _def = 0;
        _fix = 0;
        for (int i = 0; i < listSkill.Count; i++)
        {
            if (listSkill[i].figure != string.Empty)
            {
                // The rate is read with invariant culture, so its decimal point is a dot, and the
                // product is truncated: rate 1.25 with cntCharAtk 10 gives 12.
                float rate = float.Parse(listSkill[i].figure, CultureInfo.InvariantCulture);
                // Types starting with Def scale defence and all others scale attack; if two skills
                // share a kind, the later one's amount is what stays in _atk or _def.
                if (listSkill[i].type.StartsWith("Def"))
                    cntFigure[i] = _def = (int)(rate * Singleton.Instance.cntCharDef);
                else
                    cntFigure[i] = _atk = (int)(rate * Singleton.Instance.cntCharAtk);
            }
            // _fix takes the first non-empty figureSub, and a later one replaces it only while it
            // is still 0.
            if (listSkill[i].figureSub != string.Empty && _fix == 0)
                _fix = int.Parse(listSkill[i].figureSub);
        }

        // Each token listed in infoFigure is replaced everywhere in the text: with infoCard "Deal
        // # damage" and cntFigure[0] = 12, info becomes "Deal 12 damage". Any token other than #,
        // & or $ becomes _fix.
        string info = infoCard;
        for (int i = 0; i < infoFigure.Count; i++)
        {
            switch (infoFigure[i])
            {
                case "#":
                    info = info.Replace("#", cntFigure[0].ToString());
                    break;
                case "&":
                    info = info.Replace("&", cntFigure[1].ToString());
                    break;
                case "$":
                    info = info.Replace("$", StateCharacter.currCost.ToString());
                    break;
                default:
                    info = info.Replace(infoFigure[i], _fix.ToString());
                    break;
            }
        }

        // The attribute must be stored as a boxed int for this cast to work. Integer division
        // groups attributes in threes, so attributes 0 to 2 use colour 0 and attribute 4 uses
        // colour 1.
        Color clrCard = Singleton.Instance.cardColor[(int)Singleton.Instance.dbCards[numCard]["attribute"] / 3];
        GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgCardBorders[numCardImg];
        // Icons repeat every 51 cards, so card 53 shows icon 2.
        transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = Singleton.Instance.imgCardIcons[numCard % 51];
        transform.GetChild(1).GetComponent<UILabel>().text = nameCard;
        transform.GetChild(1).GetComponent<UILabel>().effectColor = clrCard;
        // A cost of -1 shows a question mark, and -2 leaves the cost blank.
        if (costCard == -1)
            transform.GetChild(2).GetComponent<UILabel>().text = "?";
        else if (costCard == -2)
            transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;
        else
            transform.GetChild(2).GetComponent<UILabel>().text = costCard.ToString();
        transform.GetChild(2).GetComponent<UILabel>().effectColor = clrCard;
        transform.GetChild(3).GetComponent<UILabel>().text = info;
    }

    void OnPress(bool isPress)
    {
        // Only cards in the current character's hand react to presses; any other StateCard ignores
        // them.
        if (StateCharacter.character == null || transform.parent != StateCharacter.character.trnCards)
            return;

        if (isPress)
        {
            if (!Singleton.Instance.mngBattle.isCharacterTurn)
                return;
            // The press path runs only on the character's turn. It records the card for
            // CardCursor, then copies the border, icon, name, cost and text labels onto the cursor
            // at the card's position.
            CardCursor.currCard = this;
            CardCursor.trnCurrCard = transform;
            objCursor.GetComponent<UI2DSprite>().sprite2D = GetComponent<UI2DSprite>().sprite2D;
            objCursor.transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D;
            for (int i = 1; i < 4; i++)
            {
                objCursor.transform.GetChild(i).GetComponent<UILabel>().text = transform.GetChild(i).GetComponent<UILabel>().text;
            }
            // Cursor child 4 is shown only for cards with isBurn set.
            objCursor.transform.GetChild(4).GetComponent<UI2DSprite>().enabled = isBurn;
            objCursor.transform.position = transform.position;
            O.N(objCursor);
        }
        else if (objCursor.activeSelf)
        {
            // Release acts only while objCursor is active, and CardCursor.UseCard runs before O.FF
            // is applied to the cursor.
            objCursor.GetComponent<CardCursor>().UseCard();
            O.FF(objCursor);
        }
    }

    void OnDrag(Vector2 delta)
    {
        // The drag delta is scaled by the root's pixelSizeAdjustment and mapped into the cursor's
        // local space. With no rotation, delta (3, 4) at adjustment 2 moves the cursor by (6, 8).
        if (objCursor.activeSelf)
            objCursor.transform.localPosition += objCursor.transform.InverseTransformDirection(delta * Singleton.Instance.rootUI.pixelSizeAdjustment);
    }
}
