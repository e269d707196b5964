/*
 * Covers challenge mode: the gem fee for a new or resumed run, building its 30-card deck from
 * three offered cards at a time, per-stage scoring and rewards, and the end of a run when Neo
 * dies. Run progress lives in PlayerPrefs keys (ChallengeStage, ChallengeScore, ChallengeHP,
 * BestScore, BestStage). Tests seed those keys before a battle and read them back afterwards.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    /// <summary>
    /// Seeds a saved run at the given stage with a 30-card deck and exactly 5 gems, which is the
    /// resume fee. It then clicks resume and start, and waits up to 20 seconds for the battle UI.
    /// </summary>
    static void EnterChallenge(int stage)
    {
        PlayerPrefs.SetInt("ChallengeStage", stage);
        Singleton.Instance.savDeckC = Cards(0, 30);
        Singleton.Instance.cntJem = 5;
        EnterLobby();
        Click(Scene.MenuButton("Challenge"));
        Click(Scene.mngChallenge.windows.GetChild(0).GetChild(1).gameObject);
        Click(Scene.mngChallenge.btnStart.gameObject);
        RunUntil(() => Scene.mngBattle.objBattleUI.activeSelf, 20f);
    }

    [Fact]
    public void ChallengeCostsGemsToStartAnewOrToResume()
    {
        Singleton single = Singleton.Instance;
        single.cntJem = 15;
        EnterLobby();
        GameObject objChallenge = Scene.MenuButton("Challenge");
        Transform trnSaved = Scene.mngChallenge.windows.GetChild(0);
        Transform trnFee = Scene.mngChallenge.windows.GetChild(1);
        Click(objChallenge);
        Assert.Equal("Best Score : 0", Scene.mngChallenge.txtBestScore.text);
        Assert.True(trnFee.gameObject.activeSelf);
        Assert.False(trnSaved.gameObject.activeSelf);
        // The fee window's second button closes it. Its first button starts a new run only if 20
        // gems can be paid: with 15 gems nothing is charged and no deck screen opens, while 25
        // gems drop to 5.
        Click(trnFee.GetChild(1).gameObject);
        Assert.False(trnFee.gameObject.activeSelf);
        Click(objChallenge);
        Click(trnFee.GetChild(0).gameObject);
        Assert.Equal(15, single.cntJem);
        Assert.False(Scene.mngChallenge.scnMakeDeck.gameObject.activeSelf);
        single.cntJem = 25;
        Click(objChallenge);
        Click(trnFee.GetChild(0).gameObject);
        Assert.Equal(5, single.cntJem);
        // A new run starts at stage 1 and opens deck building. Picking one offered card gives a
        // count of "1/30".
        Assert.Equal(1, PlayerPrefs.GetInt("ChallengeStage"));
        Assert.True(Scene.mngChallenge.scnMakeDeck.gameObject.activeSelf);
        Assert.False(trnFee.gameObject.activeSelf);
        Click(Scene.mngChallenge.trnChioce.GetChild(0).gameObject);
        Assert.Equal("1/30", Scene.mngChallenge.txtDeckCount.text);

        // After a restart the saved run is found, so the resume window shows instead of the fee
        // window. Resuming costs 5 gems: 4 are refused, 5 drop to 0, and the card picked earlier
        // is still in the deck.
        Restart();
        single = Singleton.Instance;
        EnterLobby();
        objChallenge = Scene.MenuButton("Challenge");
        trnSaved = Scene.mngChallenge.windows.GetChild(0);
        Click(objChallenge);
        Assert.True(trnSaved.gameObject.activeSelf);
        Assert.False(Scene.mngChallenge.windows.GetChild(1).gameObject.activeSelf);
        single.cntJem = 4;
        Click(trnSaved.GetChild(1).gameObject);
        Assert.False(Scene.mngChallenge.scnMakeDeck.gameObject.activeSelf);
        single.cntJem = 5;
        Click(objChallenge);
        Click(trnSaved.GetChild(1).gameObject);
        Assert.Equal(0, single.cntJem);
        Assert.True(Scene.mngChallenge.scnMakeDeck.gameObject.activeSelf);
        Assert.Equal("1/30", Scene.mngChallenge.txtDeckCount.text);

        // The saved window's first button discards the run and starts anew for the full 20 gems,
        // with an empty deck.
        Restart();
        Singleton.Instance.cntJem = 20;
        EnterLobby();
        trnSaved = Scene.mngChallenge.windows.GetChild(0);
        Click(Scene.MenuButton("Challenge"));
        Click(trnSaved.GetChild(0).gameObject);
        Assert.Equal(0, Singleton.Instance.cntJem);
        Assert.False(trnSaved.gameObject.activeSelf);
        Assert.Equal("0/30", Scene.mngChallenge.txtDeckCount.text);
    }

    [Fact]
    public void ChallengeDeckIsBuiltOneOfThreeCardsAtATimeUpToThirty()
    {
        Singleton single = Singleton.Instance;
        single.cntJem = 20;
        EnterLobby();
        Click(Scene.MenuButton("Challenge"));
        Click(Scene.mngChallenge.windows.GetChild(1).GetChild(0).gameObject);
        Transform trnChoice = Scene.mngChallenge.trnChioce;
        Assert.True(trnChoice.gameObject.activeSelf);
        Assert.NotEqual(string.Empty, Text(trnChoice.GetChild(0).GetChild(1)));
        // Clicks the three offered cards in turn. The start button stays hidden until the 30th
        // pick. After that pick the choice panel closes and each card is stored under its own
        // DeckC key; index 29 is checked here.
        for (int i = 0; i < 30; i++)
        {
            Assert.False(Scene.mngChallenge.btnStart.gameObject.activeSelf);
            Click(trnChoice.GetChild(i % 3).gameObject);
        }
        Assert.Equal(30, single.savDeckC.Count);
        Assert.Equal("30/30", Scene.mngChallenge.txtDeckCount.text);
        Assert.True(Scene.mngChallenge.btnStart.gameObject.activeSelf);
        Assert.False(trnChoice.gameObject.activeSelf);
        Assert.Equal(single.savDeckC[29], PlayerPrefs.GetInt("DeckC29"));
        Assert.True(Scene.mngChallenge.trnDeckList.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ChallengeStageScoresEachKillAndOffersACardEveryFifthStage()
    {
        Singleton single = Singleton.Instance;
        EnterChallenge(1);
        Assert.Equal(-1, single.currStage);
        Assert.False(Scene.mngChallenge.gameObject.activeSelf);
        Assert.Equal("Stage 1", Text(Scene.mngBattle.trnChallenge.GetChild(0).GetChild(0)));
        Assert.Equal(30, Scene.neo.listDeck.Count);
        RunUntil(() => Hand().Count == 5, 5f);
        Assert.Equal("25", Scene.neo.txtCurrCardCount.text);
        int cntMonster = Monsters().Count;
        // Points per kill depend on the stage's monster count: 40 for one, 15 each for two, 10
        // each otherwise. Two monsters therefore score 30. The total becomes both ChallengeScore
        // and BestScore, and no tears are earned.
        int numScore = cntMonster == 1 ? 40 : cntMonster == 2 ? 15 : 10;
        KillAll();
        Host.Run(1.2f);
        Assert.Equal(numScore * cntMonster, PlayerPrefs.GetInt("ChallengeScore"));
        Assert.Equal(numScore * cntMonster, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(0, single.cntTear);
        // Clearing stage 1 moves ChallengeStage to 2, saves ChallengeHP as 150 and records
        // BestStage as 2.
        RunUntil(() => PlayerPrefs.GetInt("ChallengeStage") == 2, 5f);
        Assert.Equal(150, PlayerPrefs.GetInt("ChallengeHP"));
        Assert.Equal(2, PlayerPrefs.GetInt("BestStage"));

        // Setting the saved stage to 5 makes that the next stage. Clearing it opens the card
        // reward; the picked card becomes owned and its count rises by one, and then the run moves
        // on to stage 6.
        PlayerPrefs.SetInt("ChallengeStage", 5);
        RunUntil(() => Monsters().Count > 0 && Scene.mngBattle.objBattleUI.activeSelf, 20f);
        KillAll();
        RunUntil(() => Scene.mngBattle.trnChallengeReward.gameObject.activeSelf, 5f);
        StateCard card = Scene.mngBattle.trnChallengeReward.GetChild(0).GetChild(1).GetComponent<StateCard>();
        Assert.Equal(single.dbCards[card.numCard]["name_en"], Text(card.transform.GetChild(1)));
        int cntCard = single.savCountCards[card.numCard];
        Click(card.gameObject);
        Assert.True(single.savCards[card.numCard]);
        Assert.Equal(cntCard + 1, single.savCountCards[card.numCard]);
        Host.Run(1.5f);
        Assert.Equal(6, PlayerPrefs.GetInt("ChallengeStage"));
    }

    [Fact]
    public void NeosHPCarriesOverAndHisDeathEndsTheRun()
    {
        // HP 40 and score 55 are seeded, so Neo starts at 40/150 and the end screen reports the
        // seeded score.
        PlayerPrefs.SetInt("ChallengeHP", 40);
        PlayerPrefs.SetInt("ChallengeScore", 55);
        EnterChallenge(3);
        Assert.Equal("40/150", Text(Scene.neo.transform.GetChild(1).GetChild(0)));
        RunUntil(() => Hand().Count == 5, 5f);
        Scene.neo.Damaged(9999);
        Host.Run(0.1f);
        Assert.True(Scene.mngBattle.objEndChallenge.activeSelf);
        Assert.False(Scene.mngBattle.twnTurnButton.gameObject.activeInHierarchy);
        Assert.False(Hand()[0].gameObject.activeInHierarchy);
        Assert.False(Scene.neo.trnSkill.GetChild(0).gameObject.activeInHierarchy);
        Assert.Equal("Stage 3", Text(Scene.mngBattle.objEndChallenge.transform.GetChild(0).GetChild(0)));
        Assert.Equal("Score : 55", Text(Scene.mngBattle.objEndChallenge.transform.GetChild(1).GetChild(0)));
        // Neo's death deletes the run's stage and score keys and shows the challenge end screen
        // instead of the ordinary death UI. The hand, turn button and skill are hidden. The next
        // visit to Challenge offers the fee window again.
        Assert.False(PlayerPrefs.HasKey("ChallengeStage"));
        Assert.False(PlayerPrefs.HasKey("ChallengeScore"));
        Assert.False(Scene.mngBattle.objDeadUI.activeSelf);
        Click(Scene.mngBattle.objEndChallenge.transform.GetChild(2).gameObject);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);
        Assert.True(Singleton.Instance.scnLobby.activeSelf);
        Click(Scene.MenuButton("Challenge"));
        Assert.True(Scene.mngChallenge.windows.GetChild(1).gameObject.activeSelf);
        Assert.False(Scene.mngChallenge.windows.GetChild(0).gameObject.activeSelf);
    }
}
