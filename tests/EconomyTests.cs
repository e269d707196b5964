/*
 * Drives the status, lobby, token, quest, shop, ad and test-mode screens through clicks on their
 * child objects. It checks the tears, gems, berries, keys, skills, quests and relics those clicks
 * change, and what they write to PlayerPrefs. Most tests set Singleton fields or PlayerPrefs
 * first, open a screen, then click by child index, so the assertions depend on the order of
 * children in each screen. Time rules are checked by advancing Host.Run, or by writing past times
 * into PlayerPrefs before a resume or a Restart.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class EconomyTests : GameTest
{
    /// <summary>
    /// Clicks every slot named nameSlot among the shop's first child and the relic-buy slots. It
    /// then clicks child 4 of the shop window; every Buy call in these tests ends with that click.
    /// </summary>
    static void Buy(string nameSlot)
    {
        foreach (Transform trnSlots in new[] { Scene.mngShop.transform.GetChild(0), Scene.mngShop.trnRelicsBuy })
        {
            for (int i = 0; i < trnSlots.childCount; i++)
            {
                if (trnSlots.GetChild(i).name == nameSlot)
                    Click(trnSlots.GetChild(i).gameObject);
            }
        }
        Click(Scene.mngShop.objWindow.transform.GetChild(4).gameObject);
    }

    [Fact]
    public void ChapterButtonOpensItsMemoriesUpToTheStageReached()
    {
        // With maxStage 12, chapter buttons 0 to 2 must be tappable and button 3 must not. Crystal
        // 1 must be lit and crystal 2 must not.
        Singleton.Instance.maxStage = 12;
        O.N(Scene.mngStatus.gameObject);
        Transform trnChapters = Scene.mngStatus.trnChapterButtons;
        Assert.True(trnChapters.GetChild(2).GetComponent<BoxCollider2D>().enabled);
        Assert.False(trnChapters.GetChild(3).GetComponent<BoxCollider2D>().enabled);
        Assert.True(Scene.mngStatus.trnCrystal.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.False(Scene.mngStatus.trnCrystal.GetChild(2).GetChild(0).gameObject.activeSelf);

        // Chapter child 2 opens the memory list with only its first memory shown, drawn from
        // imgMemories_a[10], and the label reads "3.Chapter".
        Click(trnChapters.GetChild(2).gameObject);
        Transform trnMemories = Scene.mngStatus.trnMemories;
        Assert.True(trnMemories.gameObject.activeSelf);
        Assert.True(trnMemories.GetChild(0).gameObject.activeSelf);
        Assert.False(trnMemories.GetChild(1).gameObject.activeSelf);
        Assert.Same(Singleton.Instance.imgMemories_a[10], trnMemories.GetChild(0).GetChild(0).GetChild(0).GetComponent<UI2DSprite>().sprite2D);
        Assert.Equal("3.Chapter", Text(trnMemories.GetChild(5)));
    }

    [Fact]
    public void SkillCostsTearsAndShortOfTearsOpensThePriceWindow()
    {
        Singleton single = Singleton.Instance;
        // Starting from 500 tears, skill 1 costs 300 and leaves 200. Skill 2 then can't be paid
        // from 200, so the price window opens and neither the tears nor its count change.
        single.cntTear = 500;
        O.N(Scene.mngStatus.gameObject);
        Transform trnSkills = Scene.mngStatus.transform.GetChild(4);
        Click(trnSkills.GetChild(1).gameObject);
        Assert.Equal("300 need to buy skill", Text(Scene.mngStatus.winSkillBuy.transform.GetChild(1)));
        Click(Scene.mngStatus.winSkillBuy.transform.GetChild(3).gameObject);
        Assert.Equal(200, single.cntTear);
        Assert.Equal(1, single.cntSkill[1]);
        Assert.Equal("1", Scene.mngStatus.txtCountSkill[1].text);
        Assert.False(Scene.mngStatus.winSkillBuy.activeSelf);

        Click(trnSkills.GetChild(2).gameObject);
        Click(Scene.mngStatus.winSkillBuy.transform.GetChild(3).gameObject);
        Assert.True(single.winPrice.gameObject.activeSelf);
        Assert.Equal(200, single.cntTear);
        Assert.Equal(0, single.cntSkill[2]);
    }

    [Fact]
    public void SkillInBattleHealsOnce()
    {
        Singleton.Instance.numSelectSkill = 2;
        Singleton.Instance.cntSkill[2] = 1;
        StartBattle(1);
        // HP is set to 20 after the battle starts so the heal shows. One use brings it to 120,
        // spends the only charge and closes the skill panel.
        StateCharacter.currHP = 20;
        Click(Scene.neo.trnSkill.GetChild(2).gameObject);
        Assert.Equal(120, StateCharacter.currHP);
        Assert.Equal(0, Singleton.Instance.cntSkill[2]);
        Assert.False(Scene.neo.trnSkill.gameObject.activeSelf);
    }

    [Fact]
    public void CleanseSkillRemovesEveryHarmfulEffect()
    {
        Singleton.Instance.numSelectSkill = 1;
        Singleton.Instance.cntSkill[1] = 1;
        StartBattle(1);
        // AddBuff is a coroutine, so it is started directly. After the cleanse, listBuff must hold
        // only 100, cntBuffAtk must be back at 1, and the icon at child 3 then 1 must be hidden.
        Scene.neo.StartCoroutine(Scene.neo.AddBuff(104, 2));
        Scene.neo.StartCoroutine(Scene.neo.AddBuff(105, 2));
        Scene.neo.StartCoroutine(Scene.neo.AddBuff(100, 1));
        Click(Scene.neo.trnSkill.GetChild(1).gameObject);
        Assert.Equal(new List<int> { 100 }, Scene.neo.listBuff);
        Assert.Equal(1f, Singleton.Instance.cntBuffAtk);
        Assert.False(Scene.neo.transform.GetChild(3).GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void LobbyFirstVisitShowsTheTutorialTheTreeAndItsBerries()
    {
        Singleton single = Singleton.Instance;
        // With maxStage 12 the asserts expect tree 2 shown, tree 0 hidden and the 10 berries cut
        // to 4. The first visit also writes the Tutorial key.
        single.maxStage = 12;
        single.cntBerry = 10;
        O.N(single.scnLobby);
        Assert.Equal("BGM/" + (int)SoundManager.bgm.Lobby, Scene.mngSound.sndBGM.clip.name);
        Assert.True(PlayerPrefs.HasKey("Tutorial"));
        Assert.True(Scene.mngLobby.trnTutorial.gameObject.activeSelf);
        Assert.True(Scene.mngLobby.trnTutorial2.gameObject.activeSelf);
        Assert.True(Scene.mngLobby.trnTrees.GetChild(2).gameObject.activeSelf);
        Assert.False(Scene.mngLobby.trnTrees.GetChild(0).gameObject.activeSelf);
        Assert.Equal(4, single.cntBerry);
        Assert.True(LobbyManager.trnBerry.GetChild(3).gameObject.activeSelf);
        Assert.True(Scene.mngLobby.imgNeo.GetChild(0).gameObject.activeSelf);
        Assert.False(Scene.mngLobby.imgNeo.GetChild(0).GetChild(1).gameObject.activeSelf);

        // Tapping berry 3 turns it into 10 tears, drops the count from 4 to 3 and hides that
        // berry.
        Click(LobbyManager.trnBerry.GetChild(3).gameObject);
        Assert.Equal(10, single.cntTear);
        Assert.Equal(3, single.cntBerry);
        Assert.False(LobbyManager.trnBerry.GetChild(3).gameObject.activeSelf);

        // Neo may be standing or sitting, so the test taps whichever image is active. The talk
        // line must be one of the English lines in the first 41 script rows.
        Click((Scene.mngLobby.imgNeo.gameObject.activeSelf ? Scene.mngLobby.imgNeo : Scene.mngLobby.imgNeoSit).gameObject);
        Assert.Contains(Scene.mngLobby.txtTalk.text, single.dbScript.GetRange(0, 41).ConvertAll(x => (string)x["script_en"]));
    }

    [Fact]
    public void BerryTimerAddsOneEveryFiveMinutesUpToTheTreesBerries()
    {
        O.N(Singleton.Instance.scnLobby);
        // 299 seconds is just under five minutes, so no berry appears yet; 3 more seconds pass 300
        // and add one. A further 900 seconds would be three more five-minute steps, yet the count
        // stops at 2.
        Host.Run(299f);
        Assert.Equal(0, Singleton.Instance.cntBerry);
        Host.Run(3f);
        Assert.Equal(1, Singleton.Instance.cntBerry);
        Host.Run(900f);
        Assert.Equal(2, Singleton.Instance.cntBerry);
    }

    [Fact]
    public void TestModeCheatsChangeStageAngelsItemsTearsAndGems()
    {
        Singleton single = Singleton.Instance;
        Transform trnCheat = single.scnTestMode.transform;
        O.N(single.scnTestMode);
        // The title is clicked first to leave it. The cheat buttons then act by child index: 0
        // sets stage 6 and 2 angels; 1 gives 80 of item 6, 50,000 tears and 5000 gems; 3 unlocks
        // every card, 49 relics, stage 36 and 7 angels; 2 resets to stage 1 with nothing held.
        Click(Scene.objTitle);
        Click(trnCheat.GetChild(0).gameObject);
        Assert.Equal(6, single.maxStage);
        Assert.Equal(2, single.savCountAngel);
        Click(trnCheat.GetChild(1).gameObject);
        Assert.Equal(80, single.savItem[6]);
        Assert.Equal("50,000", single.txtTear.text);
        Assert.Equal(5000, single.cntJem);
        Click(trnCheat.GetChild(3).gameObject);
        Assert.True(single.savCards.TrueForAll(x => x));
        Assert.Equal(49, single.savRelics.Count);
        Assert.Equal(36, single.maxStage);
        Assert.Equal(7, single.savCountAngel);
        Click(trnCheat.GetChild(2).gameObject);
        Assert.Equal(0, single.savItem[6]);
        Assert.Equal(0, single.cntTear);
        Assert.Equal(1, single.maxStage);
        Assert.Equal(1, single.savCountAngel);

        // After child 4 is clicked, SetState with 999 tears still leaves Tear at 0 in PlayerPrefs,
        // so nothing is saved from then on.
        Click(trnCheat.GetChild(4).gameObject);
        single.cntTear = 999;
        single.SetState();
        Assert.Equal(0, PlayerPrefs.GetInt("Tear"));
    }

    [Fact]
    public void StagePlayedSpendsAKeyAndNoKeyMeansNoStage()
    {
        // A fresh game starts with the full 10 keys, key icon 9 shown, and the timer reading
        // "MAX".
        Assert.Equal(10, TokenManager.cntToken);
        Assert.True(Scene.mngToken.trnToken.GetChild(9).gameObject.activeSelf);
        Assert.Equal("MAX", Scene.mngToken.txtTimer.text);
        Singleton.Instance.maxStage = 7;
        // With maxStage 7, stage 5 is below the top, so the next button exists but stays hidden
        // until the stage is won.
        StartBattle(5);
        GameObject objNext = Scene.mngBattle.btnNormal.GetChild(2).gameObject;
        Assert.False(objNext.activeInHierarchy);
        WinStage();
        // Going on spends one key (10 to 9, also saved under Token), hides key icon 9 and moves
        // currStage from 5 to 6. The next button is hidden again once the new battle starts.
        Click(objNext);
        Assert.False(Scene.mngBattle.objWinUI.activeSelf);
        Assert.Equal(9, TokenManager.cntToken);
        Assert.Equal(9, PlayerPrefs.GetInt("Token"));
        Assert.False(Scene.mngToken.trnToken.GetChild(9).gameObject.activeSelf);
        Assert.Equal(6, Singleton.Instance.currStage);
        Assert.True(Scene.mngBattle.gameObject.activeSelf);
        RunUntil(() => Scene.mngBattle.objBattleUI.activeSelf, 20f);
        Assert.False(objNext.activeInHierarchy);

        // With no keys the next button does nothing: the stage stays 6 and the button stays up.
        // Button child 0 is then used to go back to the lobby.
        TokenManager.cntToken = 0;
        WinStage();
        Click(objNext);
        Assert.Equal(0, TokenManager.cntToken);
        Assert.Equal(6, Singleton.Instance.currStage);
        Assert.True(objNext.activeInHierarchy);
        Click(Scene.mngBattle.btnNormal.GetChild(0).gameObject);
        Assert.True(Scene.mngLobby.gameObject.activeSelf);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);
    }

    [Fact]
    public void KeysComeBackOverTimeAndForTimeAway()
    {
        TokenManager mngToken = Scene.mngToken;
        // With timeRecharge 5 and 8 keys, 5.5 seconds add one key, making 9.
        mngToken.timeRecharge = 5;
        TokenManager.cntToken = 8;
        mngToken.SetToken();
        Host.Run(5.5f);
        Assert.Equal(9, TokenManager.cntToken);
        Assert.True(mngToken.trnToken.GetChild(8).gameObject.activeSelf);

        TokenManager.cntToken = 5;
        mngToken.SetToken();
        // Pausing, then writing a LastTime 10 seconds back with TimeWait 0, yields two 5-second
        // recharges on resume, taking the count from 5 to 7.
        mngToken.gameObject.SendMessage("OnApplicationPause", true);
        PlayerPrefs.SetString("LastTime", DateTime.Now.AddSeconds(-10).ToString());
        PlayerPrefs.SetInt("TimeWait", 0);
        mngToken.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(7, TokenManager.cntToken);

        // After a restart with LastTime 1300 seconds back, the count is expected at 9, not the
        // full 10, and the timer stays shown.
        PlayerPrefs.SetString("LastTime", DateTime.Now.AddSeconds(-1300).ToString());
        Restart();
        Assert.Equal(9, TokenManager.cntToken);
        Assert.True(Scene.mngToken.txtTimer.gameObject.activeSelf);

        mngToken = Scene.mngToken;
        mngToken.timeRecharge = 6;
        // With a 6-second recharge, about 3.3 real seconds away add nothing, so the count stays 9.
        // Thread.Sleep is used because the time away comes from DateTime.Now rather than Host.Run.
        mngToken.gameObject.SendMessage("OnApplicationPause", true);
        PlayerPrefs.SetString("LastTime", DateTime.Now.ToString());
        PlayerPrefs.SetInt("TimeWait", 0);
        Thread.Sleep(3300);
        mngToken.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(9, TokenManager.cntToken);
    }

    [Fact]
    public void MissingKeysCostFiveGemsEachAndNotWhenShort()
    {
        // Buying the 3 keys missing from 10 costs 3 × 5 = 15 gems. With 10 gems the buy is
        // refused; with 20 it fills to 10 keys and leaves 5 gems.
        TokenManager.cntToken = 7;
        Singleton.Instance.cntJem = 10;
        Click(Scene.mngToken.trnToken.gameObject);
        Assert.True(Scene.mngToken.trnWindow.gameObject.activeSelf);
        Assert.Equal("15", Scene.mngToken.txtTokenPrice.text);
        GameObject objBuy = Scene.mngToken.trnWindow.GetChild(0).GetChild(0).gameObject;
        Click(objBuy);
        Assert.Equal(7, TokenManager.cntToken);
        Singleton.Instance.cntJem = 20;
        Click(objBuy);
        Assert.Equal(10, TokenManager.cntToken);
        Assert.Equal(5, Singleton.Instance.cntJem);
    }

    [Fact]
    public void NewDayResetsDailyQuestsAndCountsDaysInARow()
    {
        // Writing yesterday as Today makes this a new day in a row. Qunique5 goes from 2 to 3 and
        // the daily Qday1 is cleared to 0.
        PlayerPrefs.SetString("Today", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("Qunique5", 2);
        PlayerPrefs.SetInt("Qday1", 3);
        O.N(Scene.mngQuest.gameObject);
        Assert.Equal(3, PlayerPrefs.GetInt("Qunique5"));
        Assert.Equal(0, PlayerPrefs.GetInt("Qday1"));
        // The reset window comes first; the daily list, already reading "1/ 1" with its claim
        // shown, stays hidden until window child 0 is clicked.
        Assert.True(Scene.mngQuest.trnResetWindow.gameObject.activeSelf);
        Assert.False(Scene.mngQuest.trnDay.gameObject.activeSelf);
        Assert.Equal("1/ 1", Text(Scene.mngQuest.trnDay.GetChild(0).GetChild(0)));
        Assert.True(Scene.mngQuest.trnDay.GetChild(0).GetChild(2).gameObject.activeSelf);
        Click(Scene.mngQuest.trnResetWindow.GetChild(0).gameObject);
        Assert.False(Scene.mngQuest.trnResetWindow.gameObject.activeSelf);
        Assert.True(Scene.mngQuest.trnDay.gameObject.activeSelf);

        // The screen is switched off and on again so that it reads the new Today. Three days back
        // breaks the run, so Qunique5 restarts at 1.
        O.FF(Scene.mngQuest.gameObject);
        PlayerPrefs.SetString("Today", DateTime.Now.AddDays(-3).ToString());
        O.N(Scene.mngQuest.gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("Qunique5"));
    }

    [Fact]
    public void QuestRewardsGiveWhatTheySayAndTakeTheirCountBack()
    {
        Singleton single = Singleton.Instance;
        // Qnormal0 at 12 with a claim that takes 10 leaves 2, and the claim gives 2 of item 1.
        PlayerPrefs.SetInt("Qnormal0", 12);
        PlayerPrefs.SetInt("Qunique3", 1);
        for (int i = 0; i < 12; i++)
            single.savRelics.Add(i);
        O.N(Scene.mngQuest.gameObject);
        Assert.True(Scene.mngQuest.trnNormal.GetChild(0).GetChild(2).gameObject.activeSelf);
        Click(Scene.mngQuest.trnNormal.GetChild(0).GetChild(2).gameObject);
        Assert.Equal(2, single.savItem[1]);
        Assert.Equal(2, PlayerPrefs.GetInt("Qnormal0"));
        Assert.False(Scene.mngQuest.trnNormal.GetChild(0).GetChild(2).gameObject.activeSelf);

        // The first daily reward gives 100 tears, shown on txtTear, and hides its claim button.
        Click(Scene.mngQuest.trnDay.GetChild(0).GetChild(2).gameObject);
        Assert.Equal("100", single.txtTear.text);
        Assert.False(Scene.mngQuest.trnDay.GetChild(0).GetChild(2).gameObject.activeSelf);

        // Unique quest 3 gives 30 gems and sets its count back to 0.
        Click(Scene.mngQuest.trnUnique.GetChild(3).GetChild(2).gameObject);
        Assert.Equal(30, single.cntJem);
        Assert.Equal(0, PlayerPrefs.GetInt("Qunique3"));

        // Twelve owned relics meet the goal of 10. Claiming adds 50 gems (30 to 80) and raises the
        // goal to 20, which hides the claim button because 12 is below it.
        Assert.Equal("12 / 10", Text(Scene.mngQuest.trnUnique.GetChild(4).GetChild(0)));
        Click(Scene.mngQuest.trnUnique.GetChild(4).GetChild(2).gameObject);
        Assert.Equal(80, single.cntJem);
        Assert.Equal("12 / 20", Text(Scene.mngQuest.trnUnique.GetChild(4).GetChild(0)));
        Assert.False(Scene.mngQuest.trnUnique.GetChild(4).GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void ShopItemsGiveWhatTheySayAndShortOpensThePriceWindow()
    {
        Singleton single = Singleton.Instance;
        single.cntJem = 400;
        single.cntTear = 300;
        O.N(Scene.mngShop.gameObject);
        // Tear2000 costs 50 gems, taking them from 400 to 350, and lifts tears from 300 to 2,300.
        // The window shows the price "50".
        Buy("Tear2000");
        Assert.Equal("50", Text(Scene.mngShop.objWindow.transform.GetChild(1)));
        Assert.True(Scene.mngShop.objWindow.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(350, single.cntJem);
        Assert.Equal("2,300", single.txtTear.text);
        // After SetRed and Random, 5 of item 4, 1 of item 0 and 1 of item 3 are held, tears are
        // 2000, and no price window is open.
        Buy("SetRed");
        Assert.Equal(5, single.savItem[4]);
        Assert.Equal(1, single.savItem[0]);
        Buy("Random");
        Assert.Equal(2000, single.cntTear);
        Assert.Equal(1, single.savItem[3]);
        Assert.False(single.winPrice.gameObject.activeSelf);

        // Tear12000 opens the price window and leaves gems at 250 and tears at 2000. The window
        // closes on its own within 1.1 seconds.
        Buy("Tear12000");
        Assert.True(single.winPrice.gameObject.activeSelf);
        Assert.Equal(250, single.cntJem);
        Assert.Equal(2000, single.cntTear);
        Host.Run(1.1f);
        Assert.False(single.winPrice.gameObject.activeSelf);
    }

    [Fact]
    public void RelicBoxDrawsThreeRelicsNotOwnedAndRefundsWhenNoneIsLeft()
    {
        Singleton single = Singleton.Instance;
        // Relics 0 to 9 are owned, so all three drawn must be 10 or more, and one box takes 100 of
        // the 200 gems.
        single.cntJem = 200;
        for (int i = 0; i < 10; i++)
            single.savRelics.Add(i);
        PlayerPrefs.SetInt("Tutorial", 1);
        O.N(Scene.mngShop.gameObject);
        Click(Scene.mngShop.transform.GetChild(5).gameObject);
        Buy("Relic");
        Assert.Equal(100, single.cntJem);
        Assert.Equal(3, single.savShopRelic.FindAll(x => x >= 10).Count);
        Assert.NotEqual(single.savShopRelic[0], single.savShopRelic[1]);
        Assert.False(Scene.mngShop.trnRelicsBuy.GetChild(0).gameObject.activeInHierarchy);
        int[] arrShopRelic = single.savShopRelic.ToArray();

        // The draw survives a restart: savShopRelic keeps the same three numbers, and the choice
        // panel opens instead of the buy panel.
        Restart();
        single = Singleton.Instance;
        O.N(Scene.mngShop.gameObject);
        Assert.False(Scene.mngShop.trnRelicsBuy.gameObject.activeSelf);
        Click(Scene.mngShop.transform.GetChild(5).gameObject);
        Assert.Equal(arrShopRelic, single.savShopRelic.ToArray());
        Assert.True(Scene.mngShop.trnRelicsChoice.gameObject.activeSelf);
        Transform trnChoice = Scene.mngShop.trnRelicsChoice.GetChild(1);
        Assert.Equal(single.dbRelics[single.savShopRelic[1]]["name_en"], Text(trnChoice.GetChild(0)));
        int numRelic = single.savShopRelic[1];
        // Picking choice 1 adds that relic to savRelics and brings back the buy panel.
        Click(trnChoice.GetChild(3).gameObject);
        Assert.Contains(numRelic, single.savRelics);
        Assert.True(Scene.mngShop.objWindow2.gameObject.activeSelf);
        Assert.True(Scene.mngShop.trnRelicsBuy.gameObject.activeSelf);

        // Relics 0 to 47 are all made owned, and 48 is removed in case it was the one just picked,
        // so 48 is the only relic left. The draw is then 48 followed by -10 for each empty choice.
        for (int i = 0; i < 48; i++)
        {
            if (!single.savRelics.Contains(i))
                single.savRelics.Add(i);
        }
        single.savRelics.Remove(48);
        Buy("Relic");
        Assert.Equal(new[] { 48, -10, -10 }, single.savShopRelic.ToArray());
        Assert.Equal("Refund gem", Text(trnChoice.GetChild(0)));
        // Choice 1 holds -10 and reads "Refund gem". Taking it returns the 100 gems paid, bringing
        // gems from 0 back to 100.
        Click(trnChoice.GetChild(3).gameObject);
        Assert.Equal(100, single.cntJem);
    }

    [Fact]
    public void RelicBoxFavoursTheHigherGrades()
    {
        Singleton single = Singleton.Instance;
        PlayerPrefs.SetInt("Tutorial", 1);
        O.N(Scene.mngShop.gameObject);
        Click(Scene.mngShop.transform.GetChild(5).gameObject);
        int cntHigh = 0;
        int cntLow = 0;
        // Thirty boxes give 90 relics. savRelics is cleared after each box so that every draw has
        // the full pool, and the draws follow the seed set in the constructor. Grades 4 and 5 must
        // outnumber grades 1 and 2 by more than two to one.
        for (int i = 0; i < 30; i++)
        {
            single.cntJem = 100;
            Buy("Relic");
            foreach (int numRelic in single.savShopRelic)
            {
                int grade = (int)single.dbRelics[numRelic]["Grade"];
                cntHigh += grade >= 4 ? 1 : 0;
                cntLow += grade <= 2 ? 1 : 0;
            }
            Click(Scene.mngShop.trnRelicsChoice.GetChild(0).GetChild(3).gameObject);
            single.savRelics.Clear();
        }
        Assert.True(cntHigh > 2 * cntLow, cntHigh + " of grade 4 or 5, " + cntLow + " of grade 1 or 2");
    }

    [Fact]
    public void PurchaseIsDeclinedAndAnApprovedOneAddsItsGems()
    {
        Singleton single = Singleton.Instance;
        O.N(Scene.mngShop.gameObject);
        // Jem500 followed by shop child 6 is a declined purchase, leaving gems at 0.
        Buy("Jem500");
        Click(Scene.mngShop.transform.GetChild(6).gameObject);
        Assert.Equal(0, single.cntJem);

        // Approving all seven products adds their gem counts: 100 + 250 + 700 + 1800 + 4000 +
        // 10000 + 22000 = 38,850.
        foreach (string id in new[] { "atgems_100", "atgems_250", "atgems_700", "atgems_1800", "atgems_4000", "atgems_10000", "atgems_22000" })
            UnityPurchasing.ApprovePurchase(id);
        Assert.Equal("38,850", single.txtJem.text);
    }

    [Fact]
    public void WatchedAdGivesGemsAndStartsTheCoolDown()
    {
        // A watched ad gives 5 gems, counts once toward Qday4 and swaps the button for the
        // cooldown label.
        Click(Scene.mngAds.trnDelay.GetChild(0).gameObject);
        Host.Run(0.1f);
        Assert.Equal(5, Singleton.Instance.cntJem);
        Assert.Equal(1, PlayerPrefs.GetInt("Qday4"));
        Assert.True(Scene.mngAds.trnDelay.GetChild(1).gameObject.activeSelf);
        Assert.False(Scene.mngAds.trnDelay.GetChild(0).gameObject.activeSelf);
        // After 10 seconds the cooldown reads 4:50, which fits a five-minute wait (300 − 10 = 290
        // seconds).
        Host.Run(10f);
        Assert.Equal("4:50", Text(Scene.mngAds.trnDelay.GetChild(1)));

        // After a restart the ad button is clicked again, yet Qday4 stays at 1.
        Restart();
        Click(Scene.mngAds.trnDelay.GetChild(0).gameObject);
        Host.Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Qday4"));
    }
}
