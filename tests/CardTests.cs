/*
 * Plays cards from an opening hand onto monsters, onto Neo or back onto the hand, then checks
 * damage, armour, remaining cost, hand size and deck count. Each test sets savDeck1 before
 * StartBattle so the hand is drawn from known cards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CardTests : GameTest
{
    [Fact]
    public void CardPlayedOnASinLowersItsHPAndNeosCost()
    {
        Singleton.Instance.savDeck1 = Cards(0, 20);
        StartBattle(1);
        Assert.Equal(5, Hand().Count);
        StateCard card = Hand()[0];
        Assert.Equal("Strike", Text(card.transform.GetChild(1)));
        Assert.Equal("1", Text(card.transform.GetChild(2)));
        Assert.Equal("Deal 10 damage.", Text(card.transform.GetChild(3)));

        StateMonster monster = Monsters()[0];
        int hp = monster.currHP;
        // Strike is labelled cost 1 and 10 damage. Playing it takes exactly 10 HP off the monster,
        // leaves currCost at 2, and hides both the card and the drag cursor.
        Play(card, monster);
        Assert.Equal(hp - 10, monster.currHP);
        Assert.Equal(2, StateCharacter.currCost);
        Assert.False(card.gameObject.activeSelf);
        Assert.False(Scene.cardCursor.gameObject.activeSelf);
    }

    [Fact]
    public void CardStaysWhenReleasedOverTheHandOrShortOfCost()
    {
        Singleton.Instance.savDeck1 = Cards(0, 20);
        StartBattle(1);
        StateMonster monster = Monsters()[0];
        int hp = monster.currHP;
        // Neither a release over the hand nor a play with currCost at 0 uses the card: all five
        // cards stay in hand and the monster's HP is unchanged.
        Play(Hand()[0], Scene.objHand.transform);
        Assert.Equal(5, Hand().Count);

        StateCharacter.currCost = 0;
        Play(Hand()[0], monster);
        Assert.Equal(5, Hand().Count);
        Assert.Equal(hp, monster.currHP);
    }

    [Fact]
    public void CardDrawnIntoAFullHandStaysInTheDeck()
    {
        // These three relics raise the opening hand to eight. Three plays of card 27 then bring
        // the hand to ten. The cards that don't fit stay in the deck, whose count and label both
        // read 7.
        EquipRelics(12, 42, 20);
        Singleton.Instance.savDeck1 = Cards(27, 20);
        StartBattle(1);
        Assert.Equal(8, Hand().Count);
        for (int i = 0; i < 3; i++)
        {
            Play(Hand()[0], Scene.neo);
            Host.Run(1f);
        }
        Assert.Equal(10, Hand().Count);
        Assert.Equal(7, Scene.neo.currCard.Count);
        Assert.Equal("7", Scene.neo.txtCurrCardCount.text);
    }

    [Fact]
    public void NoCardIsDrawnAfterMeditationThisTurn()
    {
        List<int> listDeck = Cards(39, 10);
        listDeck.AddRange(Cards(27, 10));
        Singleton.Instance.savDeck1 = listDeck;
        StartBattle(1);
        // Card 39 is played first. Card 27, played later in the same turn, then draws nothing, so
        // the hand only shrinks by the card played.
        Play(Hand().Find(x => x.numCard == 39), Scene.neo);
        Host.Run(1f);
        int cntHand = Hand().Count;
        Play(Hand().Find(x => x.numCard == 27), Scene.neo);
        Host.Run(1f);
        Assert.Equal(cntHand - 1, Hand().Count);
    }

    [Fact]
    public void NeoCardLandsOnNeo()
    {
        Singleton.Instance.savDeck1 = Cards(1, 20);
        StartBattle(1);
        StateCard card = Hand()[0];
        Assert.Equal("Gain 10 armour.", Text(card.transform.GetChild(3)));
        // An armour card released on a monster is not played: armour stays 0 until the same card
        // is dropped on Neo.
        Play(card, Monsters()[0]);
        Assert.Equal(0, Scene.neo.currArmor);

        Play(card, Scene.neo);
        Assert.Equal(10, Scene.neo.currArmor);
        Assert.Equal(2, StateCharacter.currCost);
    }
}
