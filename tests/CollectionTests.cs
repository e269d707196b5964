/*
 * Covers saving and loading of the collection, the language switch, the prolog, epilogue and
 * memory scenes, and the deck and angel screens. Saving is tested by setting fields on
 * Singleton.Instance, calling SaveData, restarting and reading the new instance. Scenes are tested
 * by passing seconds to Host.Run and reading the script index SinarioManager.indexScript.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CollectionTests : GameTest
{
    [Fact]
    public void SavedGameIsLoadedOnTheNextStart()
    {
        Singleton single = Singleton.Instance;
        PlayerPrefs.SetInt("Tutorial", 1);
        single.savCards[3] = true;
        single.savCountCards[3] = 2;
        single.savCards[9] = true;
        single.savDeck2 = new List<int> { 3, 3, 8 };
        single.savDeckName[1] = "Poison";
        single.numSelectDeck = 2;
        single.savCountDeckSlot = 2;
        single.savRelics.Add(5);
        single.savCountRelic[0] = true;
        single.savEquipRelic[0] = 5;
        single.savCountAngel = 2;
        single.savItem[2] = 4;
        single.cntSkill[1] = 2;
        single.cntTear = 700;
        single.cntJem = 30;
        single.maxStage = 9;
        // All the values above are written by this one call. After Restart, the new instance has
        // to read them back from PlayerPrefs.
        single.SaveData();

        Restart();
        single = Singleton.Instance;
        Assert.Equal(new List<int> { 3, 3, 8 }, single.savDeck2);
        // savDeck1 was never set, yet it loads with 20 cards. Card 9 was owned but given no count,
        // and it loads with a count of 1; unowned card 0 loads with 0.
        Assert.Equal(20, single.savDeck1.Count);
        Assert.Equal("Poison", single.savDeckName[1]);
        Assert.Equal(2, single.numSelectDeck);
        Assert.Equal(2, single.savCountDeckSlot);
        Assert.Equal(2, single.savCountCards[3]);
        Assert.Equal(1, single.savCountCards[9]);
        Assert.Equal(0, single.savCountCards[0]);
        Assert.Equal(new List<int> { 5 }, single.savRelics);
        Assert.True(single.savCountRelic[0]);
        Assert.Equal(5, single.savEquipRelic[0]);
        Assert.Equal(2, single.savCountAngel);
        Assert.Equal(4, single.savItem[2]);
        Assert.Equal(2, single.cntSkill[1]);
        Assert.Equal("700", single.txtTear.text);
        Assert.Equal(30, single.cntJem);
        Assert.Equal(9, single.maxStage);
        Assert.Equal(200f, single.cntCharHP);
    }

    [Fact]
    public void NothingIsSavedInTestMode()
    {
        Singleton single = Singleton.Instance;
        // With isCheat set, SaveData writes nothing: Tear stays at 0, and the Deck10 key is still
        // present even though savDeck1 was cleared.
        single.isCheat = true;
        single.cntTear = 700;
        single.savDeck1.Clear();
        single.SaveData();
        Assert.Equal(0, PlayerPrefs.GetInt("Tear"));
        Assert.True(PlayerPrefs.HasKey("Deck10"));
    }

    [Fact]
    public void SavedLanguageWinsOverTheSystems()
    {
        // Language 1 is Korean. After a restart the labels are in Korean, names are read from the
        // "name" column, and the Korean tutorial page (child 1) is the one shown.
        PlayerPrefs.SetInt("Language", 1);
        Restart();
        Assert.Equal(Singleton.Language.Korean, Singleton.Instance.currLanguage);
        Assert.Equal("네오", Scene.mngLanguage.texts[0].text);
        Assert.Equal("name", SetLanguage.nameLanguage);
        Assert.True(Scene.mngLanguage.trnTutorial.GetChild(1).gameObject.activeSelf);
        Assert.False(Scene.mngLanguage.trnTutorial.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void LanguageButtonsSwitchLabelsColumnsTutorialAndEffectList()
    {
        Transform trnTutorial = Scene.mngLanguage.trnTutorial;
        EnterLobby();
        Click(Scene.MenuButton("Help"));
        // Button 1 picks Korean and saves it to PlayerPrefs; button 0 picks English. Each switch
        // changes the label texts, the column names used for lookups (info, script_en) and which
        // tutorial page is active.
        Click(Scene.mngLanguage.btnLanguage[1].gameObject);
        Assert.Equal("상점", Scene.mngLanguage.texts[16].text);
        Assert.Equal("info", SetLanguage.infoLanguage);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.True(trnTutorial.GetChild(1).gameObject.activeSelf);
        // Clicking tutorial child 3 fills the effect list at child 7 of the active page with a
        // title and effect names in the current language.
        Click(trnTutorial.GetChild(3).gameObject);
        Assert.Equal("「효과 종류」", Text(trnTutorial.GetChild(1).GetChild(7).GetChild(3)));
        Assert.Equal("공격력 증가", Text(trnTutorial.GetChild(1).GetChild(7).GetChild(2).GetChild(0).GetChild(1)));

        Click(Scene.mngLanguage.btnLanguage[0].gameObject);
        Assert.Equal("Shop", Scene.mngLanguage.texts[16].text);
        Assert.Equal("script_en", SetLanguage.scriptLanguage);
        Assert.True(trnTutorial.GetChild(0).gameObject.activeSelf);
        Assert.False(trnTutorial.GetChild(1).gameObject.activeSelf);
        Click(trnTutorial.GetChild(3).gameObject);
        Assert.Equal("「List of Effects」", Text(trnTutorial.GetChild(0).GetChild(7).GetChild(3)));
        // In the English list, entry 26 pairs the name Poison (child 1) with its description
        // (child 0).
        Assert.Equal("Poison", Text(trnTutorial.GetChild(0).GetChild(7).GetChild(2).GetChild(26).GetChild(1)));
        Assert.Equal("Takes damage each turn.", Text(trnTutorial.GetChild(0).GetChild(7).GetChild(2).GetChild(26).GetChild(0)));
        // Even after O.FF is called on the English page, opening Help again shows the tutorial
        // with that page active.
        O.FF(trnTutorial.GetChild(0));
        Click(Scene.MenuButton("Help"));
        Assert.True(trnTutorial.gameObject.activeSelf);
        Assert.True(trnTutorial.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void PrologTypesItsLinesInOrderAndLeadsOnToTheLobby()
    {
        O.N(Scene.scnProlog.gameObject);
        // Three seconds in, the first prolog line is on screen and indexScript is 1. After 120
        // more seconds the index has reached 26 and the prolog has given way to the lobby.
        Host.Run(3f);
        Assert.Equal(1, SinarioManager.indexScript);
        Assert.Equal("Prolog 1: Neo faces the seven sins.", Scene.scnProlog.text.text);
        Host.Run(120f);
        Assert.Equal(26, SinarioManager.indexScript);
        Assert.False(Scene.scnProlog.gameObject.activeSelf);
        Assert.True(Singleton.Instance.scnLobby.activeSelf);
    }

    [Fact]
    public void EpilogueWaitsForThePresentShowsTheLastMemoryAndEnds()
    {
        O.N(Scene.scnEpilogue.gameObject);
        // The epilogue starts its script at 27. After 120 seconds it stops at 37 and waits with
        // the present shown instead of running on.
        Assert.Equal(27, SinarioManager.indexScript);
        Host.Run(120f);
        Transform trnPresent = Scene.scnEpilogue.transform.GetChild(0).GetChild(3);
        Assert.True(trnPresent.gameObject.activeSelf);
        Assert.Equal(37, SinarioManager.indexScript);

        // Clicking the present hides child 0 of the epilogue's third child and then shows memory
        // 34, the last of the 35 memory rows. After 150 seconds the memory closes, the script has
        // reached 63 and that child is shown again.
        Click(trnPresent.gameObject);
        Assert.False(Scene.scnEpilogue.transform.GetChild(2).GetChild(0).gameObject.activeSelf);
        Host.Run(5f);
        Assert.True(Singleton.Instance.trnMemory.gameObject.activeSelf);
        Assert.Equal(Singleton.Instance.dbMemory[34]["text_en"], Singleton.Instance.txtMemory.text);
        Host.Run(150f);
        Assert.False(Singleton.Instance.trnMemory.gameObject.activeSelf);
        Assert.Equal(63, SinarioManager.indexScript);
        Assert.True(Scene.scnEpilogue.transform.GetChild(2).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void MemoryShowsItsPicturesAndTextWithoutMovingTheStory()
    {
        Singleton single = Singleton.Instance;
        // maxStage is raised to 12 before chapter button 1 and memory button 2 are clicked.
        // Together these open memory 7, whose sprites and text_en row are checked.
        single.maxStage = 12;
        O.N(Scene.mngStatus.gameObject);
        Click(Scene.mngStatus.trnChapterButtons.GetChild(1).gameObject);
        // The index is set beforehand so the test can show that viewing a memory leaves the story
        // position at 5.
        SinarioManager.indexScript = 5;
        Click(Scene.mngStatus.trnMemories.GetChild(2).gameObject);
        Host.Run(4f);
        Assert.True(single.trnMemory.gameObject.activeSelf);
        Assert.Same(single.imgMemories_a[7], single.imgMemory_a.sprite2D);
        Assert.Equal(single.dbMemory[7]["text_en"], single.txtMemory.text);
        Assert.Equal(5, SinarioManager.indexScript);
        // A memory plays the Story2 music, and its second picture appears two seconds after the
        // first. Clicking the picture closes the memory and switches the music back to Map.
        Assert.Equal("BGM/" + (int)SoundManager.bgm.Story2, Scene.mngSound.sndBGM.clip.name);
        Host.Run(2f);
        Assert.Same(single.imgMemories_b[7], single.imgMemory_b.sprite2D);

        Click(single.imgMemory_a.gameObject);
        Host.Run(1f);
        Assert.False(single.trnMemory.gameObject.activeSelf);
        Assert.Equal("BGM/" + (int)SoundManager.bgm.Map, Scene.mngSound.sndBGM.clip.name);
    }

    [Fact]
    public void DeckScreenPagesByEightAndShowsTheSelectedDeck()
    {
        Singleton single = Singleton.Instance;
        // Twenty owned cards at eight per page make three pages, so the label reads "1 - 3". Card
        // 8, Poison Dart, leads page 2, and its count of 3 is shown as "x3".
        for (int i = 0; i < 20; i++)
            single.savCards[i] = true;
        single.savCountCards[8] = 3;
        DeckManager mngDeck = single.mngDeck;
        O.N(mngDeck.gameObject);
        Assert.Equal("1 - 3", mngDeck.txtPage.text);
        Assert.Equal("Strike", Text(mngDeck.trnCradList.GetChild(0).GetChild(1)));
        Click(mngDeck.transform.GetChild(10).gameObject);
        Assert.Equal("2 - 3", mngDeck.txtPage.text);
        Assert.Equal("Poison Dart", Text(mngDeck.trnCradList.GetChild(0).GetChild(1)));
        Assert.Equal("x3", Text(mngDeck.trnCradList.GetChild(0).GetChild(4)));
        // From page 2, two clicks on next (child 10) stop at page 3 of 3. That page holds only
        // cards 16 to 19, so its last slot is hidden. Child 11 goes back a page.
        Click(mngDeck.transform.GetChild(10).gameObject);
        Click(mngDeck.transform.GetChild(10).gameObject);
        Assert.Equal("3 - 3", mngDeck.txtPage.text);
        Assert.False(mngDeck.trnCradList.GetChild(7).gameObject.activeSelf);
        Click(mngDeck.transform.GetChild(11).gameObject);
        Assert.Equal("2 - 3", mngDeck.txtPage.text);

        // The selected Basic Deck holds 20 of 30 cards. Its list groups copies, so card 0 has one
        // row labelled "x6", and unused rows are hidden.
        Assert.Equal("20/30", mngDeck.txtDeckCount.text);
        Assert.Equal("Basic Deck", mngDeck.txtDeckName.text);
        Assert.Equal("0", mngDeck.trnDeckList.GetChild(0).name);
        Assert.Equal("x6", Text(mngDeck.trnDeckList.GetChild(0).GetChild(0).GetChild(3)));
        Assert.Equal("Sweep", Text(mngDeck.trnDeckList.GetChild(2).GetChild(0).GetChild(1)));
        Assert.False(mngDeck.trnDeckList.GetChild(8).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void DeckSlotUnlocksForGemsAndItsNameCanBeEdited()
    {
        Singleton single = Singleton.Instance;
        DeckManager mngDeck = single.mngDeck;
        single.cntJem = 40;
        O.N(mngDeck.gameObject);
        // A deck slot costs 50 gems: with 40 the slot count stays 1, while 60 leave 10 and make
        // slot 1 available.
        Click(mngDeck.trnDeckSlot.GetChild(5).gameObject);
        Assert.Equal("50 need to ", Text(mngDeck.winUlockDeckSlot.transform.GetChild(0)));
        Click(mngDeck.winUlockDeckSlot.transform.GetChild(1).gameObject);
        Assert.Equal(1, single.savCountDeckSlot);
        Assert.False(mngDeck.trnDeckSlot.GetChild(1).gameObject.activeSelf);
        single.cntJem = 60;
        Click(mngDeck.winUlockDeckSlot.transform.GetChild(1).gameObject);
        Assert.Equal(2, single.savCountDeckSlot);
        Assert.Equal(10, single.cntJem);
        Assert.True(mngDeck.trnDeckSlot.GetChild(1).gameObject.activeSelf);

        // The new slot starts empty at 0/30. Clicking the deck name, typing and then clicking
        // child 8 stores the text in savDeckName[1] and hides child 8. A second edit overwrites
        // the first.
        Click(mngDeck.trnDeckSlot.GetChild(1).gameObject);
        Assert.Equal("0/30", mngDeck.txtDeckCount.text);
        GameObject objNameEdit = mngDeck.transform.GetChild(8).gameObject;
        Assert.False(objNameEdit.activeSelf);
        Click(mngDeck.txtDeckName.gameObject);
        mngDeck.txtDeckName.text = "Fire";
        Click(objNameEdit);
        Assert.Equal("Fire", single.savDeckName[1]);
        Assert.False(objNameEdit.activeSelf);
        Click(mngDeck.txtDeckName.gameObject);
        mngDeck.txtDeckName.text = "Ice";
        Click(objNameEdit);
        Assert.Equal("Ice", single.savDeckName[1]);
    }

    [Fact]
    public void RelicDraggedOntoAnAngelsOpenSlotIsEquippedAndCounted()
    {
        Singleton single = Singleton.Instance;
        AngelManager mngAngel = single.mngAngel;
        // Relic 22 is owned and relic slot 0 is unlocked. So angel 0's first slot is an empty "-1"
        // slot, and its second still reads "Unlock".
        single.savRelics.Add(22);
        single.savCountRelic[0] = true;
        O.N(mngAngel.gameObject);
        Assert.True(mngAngel.trnAngelSlot.GetChild(0).gameObject.activeInHierarchy);
        Assert.False(mngAngel.trnAngelSlot.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(mngAngel.trnAngelSlot.GetChild(1).GetChild(0).gameObject.activeSelf);
        Transform trnRelic = mngAngel.trnRelicSlot.GetChild(0).GetChild(0);
        Assert.Equal("22", trnRelic.name);
        Assert.False(trnRelic.GetChild(0).gameObject.activeSelf);
        Click(mngAngel.trnAngelSlot.GetChild(0).gameObject);
        Assert.True(mngAngel.objAngelInfo.activeSelf);
        Assert.Equal("-1", mngAngel.imgSlot1.name);
        Assert.Equal("Unlock", mngAngel.imgSlot2.name);

        // Equipping is a drag. After 0.3 seconds of press, the cursor shows the relic's name. The
        // cursor must overlap the slot's collider, and releasing then stores 22 in
        // savEquipRelic[0] and marks the relic in the list.
        trnRelic.gameObject.SendMessage("OnPress", true);
        Host.Run(0.3f);
        Assert.True(mngAngel.objCursor.activeSelf);
        Assert.Equal("Ring of Courage", mngAngel.txtArtifactName.text);
        trnRelic.gameObject.SendMessage("OnDrag", new Vector2(5f, 5f));
        mngAngel.objCursor.SendMessage("OnTriggerStay2D", mngAngel.imgSlot1.GetComponent<Collider2D>());
        trnRelic.gameObject.SendMessage("OnPress", false);
        Assert.Equal(22, single.savEquipRelic[0]);
        Assert.False(mngAngel.objCursor.activeSelf);
        Assert.True(trnRelic.GetChild(0).gameObject.activeSelf);
        Assert.Same(single.imgRelics[22], mngAngel.trnAngelSlot.GetChild(0).GetChild(2).GetChild(0).GetComponent<UI2DSprite>().sprite2D);
        // SetStat turns the equipped Ring of Courage into an attack bonus of 10. Child 9 shows it
        // as "Attack +10%", and child 8 shows the relic sprite without its overlay.
        single.SetStat();
        Assert.Equal(10f, single.cntRelcAtk);
        Click(mngAngel.transform.GetChild(9).gameObject);
        Assert.Equal("Attack +10%", Text(mngAngel.trnAngelSlot.GetChild(0).GetChild(2).GetChild(0)));
        Click(mngAngel.transform.GetChild(8).gameObject);
        Assert.Same(single.imgRelics[22], mngAngel.trnAngelSlot.GetChild(0).GetChild(1).GetChild(0).GetComponent<UI2DSprite>().sprite2D);
        Assert.False(mngAngel.trnAngelSlot.GetChild(0).GetChild(1).GetChild(1).gameObject.activeSelf);
        // Within 0.1 seconds, the info panel picks up numEquip1 and shows that relic's sprite.
        single.numEquip1 = 22;
        Host.Run(0.1f);
        Assert.Equal("22", mngAngel.objAngelInfo.transform.GetChild(1).GetComponent<UI2DSprite>().sprite2D.name);

        // Clicking a filled slot unequips it: the entry goes back to -1, the list mark is removed
        // and the attack bonus drops to 0.
        Click(mngAngel.imgSlot1.gameObject);
        Assert.Equal(-1, single.savEquipRelic[0]);
        Assert.False(trnRelic.GetChild(0).gameObject.activeSelf);
        Assert.Equal(0f, single.cntRelcAtk);
    }

    [Fact]
    public void LockedRelicSlotUnlocksForTearsOrGemsAndNotWhenShort()
    {
        Singleton single = Singleton.Instance;
        AngelManager mngAngel = single.mngAngel;
        single.cntTear = 500;
        single.cntJem = 50;
        O.N(mngAngel.gameObject);
        Click(mngAngel.trnAngelSlot.GetChild(0).gameObject);
        Click(mngAngel.imgSlot1.gameObject);
        Assert.True(mngAngel.winUnlockTear.activeSelf);
        // The first relic slot costs 1000 tears: 500 are refused, while 1200 leave 200 and the
        // slot becomes an empty "-1" slot.
        Assert.Equal("1000 need to", Text(mngAngel.winUnlockTear.transform.GetChild(0)));
        Click(mngAngel.winUnlockTear.transform.GetChild(2).gameObject);
        Assert.False(single.savCountRelic[0]);
        single.cntTear = 1200;
        Click(mngAngel.winUnlockTear.transform.GetChild(2).gameObject);
        Assert.True(single.savCountRelic[0]);
        Assert.Equal(200, single.cntTear);
        Assert.False(mngAngel.winUnlockTear.activeSelf);
        Assert.Equal("-1", mngAngel.imgSlot1.name);

        // The second slot is paid with gems, and all 50 held are spent.
        Click(mngAngel.imgSlot2.gameObject);
        Assert.True(mngAngel.winUnlockJem.activeSelf);
        Click(mngAngel.winUnlockJem.transform.GetChild(2).gameObject);
        Assert.True(single.savCountRelic[1]);
        Assert.Equal(0, single.cntJem);
        Assert.Equal("1", mngAngel.trnAngelSlot.GetChild(0).GetChild(2).GetChild(0).name);
        Assert.Equal("2", mngAngel.trnAngelSlot.GetChild(0).GetChild(2).GetChild(1).name);
    }
}
