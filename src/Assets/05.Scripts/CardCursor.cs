/*
 * Drives the cursor shown while a card is dragged in battle. OnEnable positions lock-on markers
 * over the character or over each active monster, depending on the card's first skill target. The
 * trigger callbacks then recolor the markers and track the monster under the cursor as it meets
 * the hand area, the character or a monster. UseCard checks the play rules, spends cost, applies
 * burn damage and passes the card to StateCharacter. currCard is static and must be set before the
 * cursor is enabled, because OnEnable reads it at once.
 */
using UnityEngine;

public class CardCursor : MonoBehaviour
{
    public GameObject infoCard;

    public static Transform trnCurrCard;

    public static StateCard currCard;

    public GameObject objCanUse;

    public static StateMonster target;

    public GameObject objArrow1;

    public GameObject objArrow2;

    public Transform trnLockOn;

    /// <summary>
    /// Multiplier for burn damage in UseCard: the damage is dmgBurn * cntburn truncated to an int,
    /// so dmgBurn 3 and cntburn 1.5 give 4.
    /// </summary>
    public static float cntburn;

    public void OnDisable()
    {
        O.FF(objCanUse);
        O.FF(infoCard);
        O.FF(objArrow1);
        O.FF(objArrow2);
        ResetLockOnColor();
        // Every lock-on child gets this call, not only the ones OnEnable positioned.
        for (int i = 0; i < trnLockOn.childCount; i++)
        {
            O.FF(trnLockOn.GetChild(i));
        }
    }

    private void ResetLockOnColor()
    {
        for (int i = 0; i < trnLockOn.childCount; i++)
        {
            trnLockOn.GetChild(i).GetComponent<UI2DSprite>().color = Color.white;
        }
    }

    public void OnEnable()
    {
        // Only the first skill's typeSub chooses the markers; any other value matches no case and
        // leaves both the arrows and the markers alone.
        switch (currCard.listSkill[0].typeSub)
        {
            case "character":
                O.N(objArrow2);
                O.N(trnLockOn.GetChild(0));
                // Marker 0 is reused for the character and placed on the first child of the
                // character's transform.
                trnLockOn.GetChild(0).position = StateCharacter.character.transform.GetChild(0).position;
                break;
            case "all":
            case "single":
            case "random":
                // Marker i is paired with monster i, so trnLockOn needs at least as many children
                // as trnMonsters. Inactive monsters are skipped.
                for (int i = 0; i < Singleton.Instance.mngBattle.trnMonsters.childCount; i++)
                {
                    if (Singleton.Instance.mngBattle.trnMonsters.GetChild(i).gameObject.activeInHierarchy)
                    {
                        O.N(trnLockOn.GetChild(i));
                        trnLockOn.GetChild(i).position = Singleton.Instance.mngBattle.trnMonsters.GetChild(i).GetChild(0).position;
                    }
                }
                O.N(objArrow1);
                break;
        }
        // This is the same child 4 sprite test that UseCard uses to apply burn damage; here it
        // only plays a sound.
        if (transform.GetChild(4).GetComponent<UI2DSprite>().enabled)
        {
            SoundManager.Instance.PlaySoundEffect(SoundManager.sfx.Fire1);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.name == "Hand")
        {
            if (currCard.typeUse == StateCard.UseTarget.Character)
            {
                O.FF(objCanUse);
            }
            O.N(infoCard);
            ResetLockOnColor();
        }
        // This runs on every stay frame after the hand check. A collider whose tag matches the
        // card's typeUse colors its marker green for the character or red for a monster.
        switch (currCard.typeUse)
        {
            case StateCard.UseTarget.Character:
                if (collision.tag == "Character")
                {
                    O.N(objCanUse);
                    trnLockOn.GetChild(0).GetComponent<UI2DSprite>().color = Color.green;
                }
                break;
            case StateCard.UseTarget.Monster:
                if (collision.tag == "Monster")
                {
                    // target is static and stays set after the trigger exits; nothing in this
                    // class clears it.
                    target = collision.GetComponent<StateMonster>();
                    // The monster's sibling index selects the marker, which relies on the index
                    // pairing set up in OnEnable.
                    trnLockOn.GetChild(target.transform.GetSiblingIndex()).GetComponent<UI2DSprite>().color = Color.red;
                    O.N(objCanUse);
                }
                break;
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "Hand")
        {
            // objCanUse is what UseCard later tests through activeInHierarchy. Leaving the hand
            // with a character-target card calls O.N on it and turns every marker red.
            if (currCard.typeUse == StateCard.UseTarget.Character)
            {
                O.N(objCanUse);
                for (int i = 0; i < trnLockOn.childCount; i++)
                {
                    trnLockOn.GetChild(i).GetComponent<UI2DSprite>().color = Color.red;
                }
            }
            O.FF(infoCard);
        }
        switch (currCard.typeUse)
        {
            case StateCard.UseTarget.Character:
                if (collision.tag == "Character")
                {
                    O.FF(objCanUse);
                    ResetLockOnColor();
                }
                break;
            case StateCard.UseTarget.Monster:
                if (collision.tag == "Monster")
                {
                    O.FF(objCanUse);
                    ResetLockOnColor();
                }
                break;
        }
    }

    public void UseCard()
    {
        // Any of these aborts before anything changes: cost -2, cost above currCost, an attribute
        // / 3 equal to 2 while cantUseBlue is set, or having reached cntCardLimit this turn. For
        // example, attribute 7 gives 7 / 3 = 2 and is blocked.
        if (currCard.costCard == -2 || currCard.costCard > StateCharacter.currCost || (StateCharacter.cantUseBlue && (int)Singleton.Instance.dbCards[currCard.numCard]["attribute"] / 3 == 2) || StateCharacter.cntUseCardCurrTurn >= StateCharacter.cntCardLimit)
        {
            return;
        }
        if (objCanUse.activeInHierarchy)
        {
            if (transform.GetChild(4).GetComponent<UI2DSprite>().enabled)
            {
                // With burn active, the character takes piercing burn damage before the card
                // resolves, and dmgBurn then rises by one, so each later burning play costs more.
                StateCharacter.character.isPiercDamage = true;
                StateCharacter.isburnDmg = true;
                StateCharacter.character.Damaged((int)(StateCharacter.character.dmgBurn * cntburn));
                StateCharacter.character.dmgBurn++;
            }
            StateCharacter.character.UseCard2(currCard);
        }
        else
        {
            return;
        }
        // Cost -1 takes all remaining cost. Any other cost is subtracted, so 5 - 2 leaves 3.
        if (currCard.costCard == -1)
        {
            StateCharacter.currCost = 0;
        }
        else
        {
            StateCharacter.currCost -= currCard.costCard;
        }
        O.N(EffectManager.Instance.eftCost);
        // Copies the card's sprite and the visuals of children 0 to 3 onto the throw effect so it
        // matches the played card.
        EffectManager.Instance.eftThrow.GetComponent<UI2DSprite>().sprite2D = GetComponent<UI2DSprite>().sprite2D;
        EffectManager.Instance.eftThrow.GetChild(0).GetComponent<UI2DSprite>().sprite2D = transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D;
        EffectManager.Instance.eftThrow.GetChild(1).GetComponent<UILabel>().text = transform.GetChild(1).GetComponent<UILabel>().text;
        EffectManager.Instance.eftThrow.GetChild(2).GetComponent<UILabel>().text = transform.GetChild(2).GetComponent<UILabel>().text;
        EffectManager.Instance.eftThrow.GetChild(3).GetComponent<UILabel>().text = transform.GetChild(3).GetComponent<UILabel>().text;
        O.FF(trnCurrCard);
        // Cards whose property is extinction skip the throw animation.
        if ((string)Singleton.Instance.dbCards[currCard.numCard]["property"] != "extinction")
        {
            EffectManager.Instance.ThrowCard();
        }
        StateCharacter.character.SetCost();
        StateCharacter.character.CheckUseCard(currCard.numCard);
        StateCharacter.character.SortCard();
    }
}
