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
        Play(Hand()[0], Scene.objHand.transform);
        Assert.Equal(5, Hand().Count);

        StateCharacter.currCost = 0;
        Play(Hand()[0], monster);
        Assert.Equal(5, Hand().Count);
        Assert.Equal(hp, monster.currHP);
    }

    [Fact]
    public void NeoCardLandsOnNeo()
    {
        Singleton.Instance.savDeck1 = Cards(1, 20);
        StartBattle(1);
        StateCard card = Hand()[0];
        Assert.Equal("Gain 10 armour.", Text(card.transform.GetChild(3)));
        Play(card, Monsters()[0]);
        Assert.Equal(0, Scene.neo.currArmor);

        Play(card, Scene.neo);
        Assert.Equal(10, Scene.neo.currArmor);
        Assert.Equal(2, StateCharacter.currCost);
    }
}
