/*
 * xUnit tests that drive a battle scene through the GameTest helpers: each test sets savDeck1,
 * starts a battle, clicks UI objects or plays cards, then checks the card-view panel and the
 * piles. ViewCount reads the panel's second child as the grid of card entries, and the first child
 * is clicked to close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ViewCardTests : GameTest
{
    /// <summary>
    /// Counts only the active children of the grid, so inactive entries are not included in any
    /// asserted count.
    /// </summary>
    static int ViewCount()
    {
        int cnt = 0;
        Transform trnView = Scene.mngBattle.trnViewCard.GetChild(1);
        for (int i = 0; i < trnView.childCount; i++)
        {
            if (trnView.GetChild(i).gameObject.activeSelf)
                cnt++;
        }
        return cnt;
    }

    static StateCard Find(int numCard)
    {
        return Hand().Find(x => x.numCard == numCard);
    }

    [Fact]
    public void DeckHandAndUsedPilesShowTheirCards()
    {
        List<int> listDeck = Cards(0, 10);
        listDeck.AddRange(Cards(1, 10));
        Singleton.Instance.savDeck1 = listDeck;
        StartBattle(1);
        Click(Scene.neo.imgDeck.gameObject);
        Assert.True(Scene.mngBattle.trnViewCard.gameObject.activeSelf);
        // The deck holds 20 cards. With a five-card opening hand, as the later hand counts
        // suggest, that leaves 15.
        Assert.Equal(15, ViewCount());
        Click(Scene.neo.txtUsedCardCount.gameObject);
        Assert.Equal(0, ViewCount());
        Click(Scene.mngBattle.trnViewCard.GetChild(0).gameObject);
        Assert.False(Scene.mngBattle.trnViewCard.gameObject.activeSelf);

        StateCard card = Find(0) ?? Find(1);
        // Monster-targeting cards need the first monster as their target; every other card targets
        // the player object.
        Play(card, card.typeUse == StateCard.UseTarget.Monster ? (Component)Monsters()[0] : Scene.neo);
        Assert.Equal("1", Scene.neo.txtUsedCardCount.text);
        Click(Scene.neo.txtUsedCardCount.gameObject);
        Assert.Equal(1, ViewCount());
        // The played card appears as the only entry in the used view and has isBurn set.
        Assert.True(Scene.mngBattle.trnViewCard.GetChild(1).GetChild(0).GetComponent<StateCard>().isBurn);
        Scene.mngBattle.ClickDeckView2();
        Assert.Equal(4, ViewCount());
        Scene.mngBattle.ClickDeckView1();
        Assert.Equal(16, ViewCount());
    }

    [Fact]
    public void DrawByChoiceTakesACardFromTheDeckIntoTheHand()
    {
        List<int> listDeck = Cards(33, 10);
        listDeck.AddRange(Cards(0, 10));
        Singleton.Instance.savDeck1 = listDeck;
        StartBattle(1);
        int cntDeck = Scene.neo.currCard.Count;
        Play(Find(33), Scene.neo);
        Host.Run(1f);
        Assert.True(Scene.mngBattle.trnViewCard.gameObject.activeSelf);
        // The choice view shows one more entry than the deck count read before the play.
        Assert.Equal(cntDeck + 1, ViewCount());
        Assert.Equal(4, Hand().Count);

        Click(Scene.mngBattle.trnViewCard.GetChild(1).GetChild(0).gameObject);
        Assert.Equal(5, Hand().Count);
        Assert.Equal(cntDeck - 1, Scene.neo.currCard.Count);
        Assert.False(Scene.mngBattle.trnViewCard.gameObject.activeSelf);
        Assert.False(Scene.neo.trnFrize.gameObject.activeSelf);
    }

    [Fact]
    public void ThrowByChoiceThrowsThatManyFromTheHand()
    {
        List<int> listDeck = Cards(36, 10);
        listDeck.AddRange(Cards(0, 10));
        Singleton.Instance.savDeck1 = listDeck;
        StartBattle(1);
        Play(Find(36), Scene.neo);
        Host.Run(1f);
        Assert.True(Scene.mngBattle.trnViewCard.gameObject.activeSelf);
        Assert.Equal(4, ViewCount());

        Transform trnView = Scene.mngBattle.trnViewCard.GetChild(1);
        int index = 0;
        // Skips the inactive children to reach the first visible entry. The same index is then
        // checked against trnCards.
        while (!trnView.GetChild(index).gameObject.activeSelf)
            index++;
        Click(trnView.GetChild(index).gameObject);
        Assert.Equal(3, Hand().Count);
        Assert.False(Scene.neo.trnCards.GetChild(index).gameObject.activeSelf);
        // Two cards are used: the played card 36 and the card thrown by choice.
        Assert.Equal(2, Scene.neo.usedCard.Count);
        Assert.False(Scene.mngBattle.trnViewCard.gameObject.activeSelf);
    }
}
