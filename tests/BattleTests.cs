using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    [Fact]
    public void StageSetsItsBackgroundSinsStrengthAndRewardItemThenDealsTheFirstHandOnce()
    {
        Singleton single = Singleton.Instance;
        StartBattle(11);
        Host.Run(3f);
        Assert.Equal(5, Hand().Count);
        Assert.Equal("15", Scene.neo.txtCurrCardCount.text);
        Dictionary<string, object> monster = single.dbMonster[BattleManager.numMonster];
        Assert.Contains(BattleManager.numMonster, new[] { 15, 16 });
        Assert.Equal((int)monster["counter"], Monsters().Count);
        Assert.Equal((int)((int)monster["hp"] * 21f / 10f), Monsters()[0].maxHP);
        Assert.Equal((int)((int)monster["atk"] * 31f / 20f), Monsters()[0].baseAtk);
        Assert.Equal(Monsters()[0].maxHP + "/" + Monsters()[0].maxHP, Text(Monsters()[0].transform.GetChild(1).GetChild(0)));
        Assert.Same(Scene.mngBattle.imgBacground1[2], Scene.mngBattle.trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D);
        Assert.Same(single.imgItems[3], Scene.mngBattle.imgItem[0].sprite2D);
        Assert.Equal("150/150", Text(Scene.neo.transform.GetChild(1).GetChild(0)));
    }

    [Fact]
    public void BossStageShowsTheBossAloneAndOffersNoRebirth()
    {
        StartBattle(5);
        Assert.Equal(7, BattleManager.numMonster);
        Assert.Same(Scene.mngBattle.trnBoss, Scene.mngBattle.trnMonsters);
        Assert.Single(Monsters());
        Assert.True(Monsters()[0].transform.GetChild(3).GetChild(0).gameObject.activeSelf);
        Assert.Equal("3", Text(Monsters()[0].transform.GetChild(3).GetChild(0).GetChild(0)));
        Assert.Same(Scene.mngBattle.imgBacground1[7], Scene.mngBattle.trnBackground.GetChild(0).GetComponent<UI2DSprite>().sprite2D);
        Scene.neo.Damaged(9999);
        Host.Run(2.5f);
        Assert.True(Scene.mngBattle.objDeadUI.activeSelf);
        Assert.False(Scene.mngBattle.objDeadUI.transform.GetChild(0).GetChild(1).gameObject.activeInHierarchy);
    }

    [Fact]
    public void SinsActOnTheirPatternsAndTheTurnComesBackWithANewHand()
    {
        Singleton.Instance.savDeck1 = Cards(0, 20);
        StartBattle(1);
        List<StateMonster> listMonster = Monsters();
        listMonster[0].nowPattern = 0;
        listMonster[1].nowPattern = 1;
        int atk = listMonster[0].baseAtk;
        Click(Scene.mngBattle.twnTurnButton.gameObject);
        Assert.False(Scene.mngBattle.isCharacterTurn);
        Host.Run(0.5f);
        Assert.Empty(Hand());
        Host.Run(2f);
        Assert.Equal(150 - atk, StateCharacter.currHP);
        Host.Run(1f);
        Assert.Equal(listMonster[1].baseDef, listMonster[1].currArmor);
        RunUntil(() => Hand().Count == 5 && !Scene.neo.trnFrize.gameObject.activeSelf, 5f);
        Assert.True(Scene.mngBattle.isCharacterTurn);
        Assert.Equal(3, StateCharacter.currCost);
        Assert.Equal("5", Scene.neo.txtUsedCardCount.text);
    }

    [Fact]
    public void ArmourTakesDamageFirstPiercingSkipsItAndPoisonHurtsAtTheSinsTurn()
    {
        StartBattle(1);
        StateMonster monster = Monsters()[0];
        int hp = monster.currHP;
        monster.currArmor = 5;
        monster.Damaged(8);
        Assert.Equal(0, monster.currArmor);
        Assert.Equal(hp - 3, monster.currHP);

        monster.currArmor = 5;
        monster.isPiercDamage = true;
        monster.Damaged(8);
        Assert.Equal(5, monster.currArmor);
        Assert.Equal(hp - 11, monster.currHP);

        monster.StartCoroutine(monster.AddBuff(126, 4));
        monster.nowPattern = 5;
        monster.StartTurn();
        Assert.Equal(hp - 15, monster.currHP);
        Assert.Equal(0, monster.currArmor);

        Scene.neo.currArmor = 6;
        Scene.neo.Damaged(10);
        Assert.Equal(146, StateCharacter.currHP);
        Assert.Equal(0, Scene.neo.currArmor);

        monster.nowPattern = 2;
        monster.StartTurn();
        Assert.Equal(146 - monster.baseAtk, StateCharacter.currHP);
    }

    [Fact]
    public void ClearingAStageKeepsItsRewardsRaisesTheStageAndWinsAMemory()
    {
        Singleton single = Singleton.Instance;
        EquipRelics(35);
        StartBattle(1);
        int cntMonster = Monsters().Count;
        KillAll();
        Host.Run(1.2f);
        Assert.Equal(25 / cntMonster * cntMonster, BattleManager.cntGetTear);
        Assert.False(PlayerPrefs.HasKey("ChallengeScore"));
        Assert.Equal(BattleManager.cntGetTear.ToString(), Scene.mngBattle.txtGetTear.text);
        RunUntil(() => Monsters().Count > 0 && Scene.mngBattle.objBattleUI.activeSelf, 10f);
        KillAll();
        Host.Run(4f);
        Assert.Equal(BattleManager.cntGetTear, single.cntTear);
        Assert.Equal(BattleManager.cntGetItem, single.savItem[1]);
        Assert.Equal(BattleManager.cntGetRare, single.savItem[0]);
        Assert.Equal(2, single.maxStage);
        Assert.Equal(2, PlayerPrefs.GetInt("MaxStage"));
        Assert.True(Scene.mngBattle.objMemoryGeneral.activeSelf);
        Assert.Equal("Get Memory Fragment 1", Scene.mngBattle.txtMemory.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Qday1"));

        Click(Scene.mngBattle.objMemoryGeneral);
        Host.Run(3f);
        Assert.Equal(0, single.numMemory);
        Click(single.imgMemory_a.gameObject);
        Host.Run(1f);
        Assert.True(Scene.mngBattle.objWinUI.activeSelf);
        Click(Scene.mngBattle.btnNormal.GetChild(2).gameObject);
        Assert.Equal(2, single.currStage);
        Assert.Equal(9, TokenManager.cntToken);
    }

    [Fact]
    public void BossFirstClearGivesAnAngelAndAnUpgradeAndAReplayOnlyTheWinWindow()
    {
        Singleton single = Singleton.Instance;
        single.maxStage = 5;
        StartBattle(5);
        KillAll();
        Host.Run(4f);
        Assert.Equal(2, single.savCountAngel);
        Assert.Equal(6, single.maxStage);
        Assert.True(Scene.mngBattle.objMemoryCore.activeSelf);
        Assert.Equal("Get kindness of angel", Scene.mngBattle.txtMemory2.text);

        Click(Scene.mngBattle.objMemoryCore);
        Host.Run(3f);
        Assert.Equal(4, single.numMemory);
        Click(single.imgMemory_a.gameObject);
        Host.Run(1f);
        Assert.True(Scene.mngBattle.eftUpgrade.gameObject.activeSelf);
        Host.Run(10f);
        Assert.True(Scene.mngBattle.scnLobby.GetChild(7).GetChild(0).gameObject.activeSelf);
        Assert.True(single.scnLobby.activeSelf);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);

        Click(Scene.MenuButton("Status"));
        Click(Scene.mngStatus.trnChapterButtons.GetChild(0).gameObject);
        Click(Scene.mngStatus.trnMemories.GetChild(4).gameObject);
        Host.Run(3f);
        Click(single.imgMemory_a.gameObject);
        Host.Run(1f);
        Assert.False(single.trnMemory.gameObject.activeSelf);

        StartBattle(5);
        WinStage();
        Assert.Equal(6, single.maxStage);
        Assert.True(Scene.mngBattle.objWinUI.activeSelf);
        Assert.False(Scene.mngBattle.objMemoryCore.activeSelf);
        Click(Scene.mngBattle.btnNormal.GetChild(0).gameObject);
        Assert.False(Scene.mngBattle.objWinUI.activeSelf);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);
        Assert.True(single.scnLobby.activeSelf);
    }

    [Fact]
    public void LastStageClearedLeadsToTheEpilogue()
    {
        Singleton single = Singleton.Instance;
        single.maxStage = 35;
        StartBattle(35);
        KillAll();
        Host.Run(4f);
        Assert.Equal(36, single.maxStage);
        Assert.True(Scene.mngBattle.btnEpilogue.gameObject.activeSelf);
        Assert.False(Scene.mngBattle.btnNormal.gameObject.activeSelf);
        Assert.True(Scene.mngBattle.objWinUI.activeSelf);
        Click(Scene.mngBattle.btnEpilogue.gameObject);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);
        Assert.True(Scene.scnEpilogue.gameObject.activeSelf);
        Assert.Equal(27, SinarioManager.indexScript);
    }

    [Fact]
    public void NeosDeathOpensTheDeadWindowFromWhichGemsOrAnAdBringHimBackOnce()
    {
        Singleton single = Singleton.Instance;
        GameObject objDead = Scene.mngBattle.objDeadUI;
        Transform trnRebirth = objDead.transform.GetChild(0);
        StartBattle(1);
        Scene.neo.Damaged(9999);
        Host.Run(2.5f);
        Assert.True(objDead.activeSelf);
        Assert.Equal(1f, objDead.GetComponent<UIPanel>().alpha, 3);
        Click(trnRebirth.GetChild(0).gameObject);
        Assert.True(single.winPrice.gameObject.activeSelf);
        Assert.Equal(0, StateCharacter.currHP);

        single.cntJem = 5;
        Click(trnRebirth.GetChild(0).gameObject);
        Assert.Equal(150, StateCharacter.currHP);
        Assert.Equal(0, single.cntJem);
        Assert.False(objDead.activeSelf);

        Scene.neo.Damaged(9999);
        Host.Run(2.5f);
        Assert.True(objDead.activeSelf);
        Assert.False(trnRebirth.GetChild(1).gameObject.activeInHierarchy);
        Click(objDead.transform.GetChild(1).gameObject);
        Assert.True(single.scnLobby.activeSelf);
        Assert.False(Scene.mngBattle.gameObject.activeSelf);

        StartBattle(1);
        Assert.False(objDead.activeSelf);
        Scene.neo.Damaged(9999);
        Host.Run(2.5f);
        Click(trnRebirth.GetChild(1).gameObject);
        Host.Run(0.1f);
        Assert.Equal(150, StateCharacter.currHP);
        Assert.False(objDead.activeSelf);
    }

    [Fact]
    public void RelicsApplyTheirStartTurnAndUseCardEffects()
    {
        Singleton single = Singleton.Instance;
        EquipRelics(0, 17, 27);
        single.savDeck1 = Cards(0, 20);
        StartBattle(1);
        Assert.Equal(new List<int> { 100 }, Scene.neo.listBuff);
        Assert.Equal(2f, single.cntBuffAtk);
        Assert.Equal("Deal 11 damage.", Text(Hand()[0].transform.GetChild(3)));

        StateMonster monster = Monsters()[0];
        int hp = monster.currHP;
        monster.currArmor = 100;
        for (int i = 0; i < 4; i++)
            monster.Damaged(5);
        Assert.Equal(hp, monster.currHP);
        monster.Damaged(5);
        Assert.Equal(hp - 5, monster.currHP);

        StateCharacter.currHP = 70;
        Click(Scene.mngBattle.twnTurnButton.gameObject);
        RunUntil(() => Scene.mngBattle.isCharacterTurn && Hand().Count == 5, 10f);
        Assert.Equal(4, StateCharacter.currCost);
    }

    [Fact]
    public void UnbeatableSelfHitLeavesArmourGuardingAndEveryFifthCardGivesOneWill()
    {
        EquipRelics(39, 28, 12);
        Singleton.Instance.savDeck1 = Cards(18, 20);
        StartBattle(1);
        Assert.Equal(6, Hand().Count);
        Play(Hand()[0], Scene.neo);
        Assert.Equal(150, StateCharacter.currHP);
        Scene.neo.Damaged(Scene.neo.currArmor);
        Assert.Equal(150, StateCharacter.currHP);

        for (int i = 0; i < 4; i++)
            Play(Hand()[0], Scene.neo);
        Assert.Equal(4, StateCharacter.currCost);
        Play(Hand()[0], Scene.neo);
        Assert.Equal(4, StateCharacter.currCost);
    }

    [Fact]
    public void InfoWindowShowsASinsOrNeosState()
    {
        StartBattle(1);
        StateMonster monster = Monsters()[0];
        monster.currArmor = 3;
        monster.nowPattern = 1;
        Click(monster.gameObject);
        Transform trnInfo = Scene.mngBattle.trnInfo;
        Assert.True(trnInfo.gameObject.activeSelf);
        Assert.Equal(monster.currHP + "/" + monster.maxHP, Text(trnInfo.GetChild(1).GetChild(0)));
        Assert.Equal("3", Text(trnInfo.GetChild(1).GetChild(1)));
        Assert.Equal("It will defend in turn of sin.", Text(trnInfo.GetChild(1).GetChild(3).GetChild(0)));
        Click(trnInfo.gameObject);
        Assert.False(trnInfo.gameObject.activeSelf);

        Click(Scene.neo.gameObject);
        Assert.True(trnInfo.gameObject.activeSelf);
        Assert.Equal("150/150", Text(trnInfo.GetChild(1).GetChild(0)));
        Assert.False(trnInfo.GetChild(1).GetChild(3).gameObject.activeSelf);
    }
}
