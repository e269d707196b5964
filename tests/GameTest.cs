/*
 * Base for every test class. Its constructor clears Host and PlayerPrefs, seeds UnityEngine.Random
 * with 7, builds the scene and runs half a second, so each test starts from an empty save. Its
 * helpers act on objects through SendMessage with OnClick, OnPress and OnDrag. RunUntil and
 * WinStage step time in 0.1-second ticks until a condition holds or a limit passes, and fail the
 * test if it never holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public abstract class GameTest
{
    protected GameTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Scene.Build();
        Host.Run(0.5f);
    }

    /// <summary>
    /// Unlike the constructor, this does not delete PlayerPrefs, so saved values carry over into
    /// the rebuilt scene.
    /// </summary>
    protected static void Restart()
    {
        Host.Clear();
        Scene.Build();
        Host.Run(0.5f);
    }

    protected static void Click(GameObject obj)
    {
        // Fails the test rather than clicking an object that is hidden or whose 2D collider is
        // disabled.
        Assert.True(obj.activeInHierarchy, obj.name + " is hidden");
        Collider2D col;
        Assert.False(obj.TryGetComponent(out col) && !col.enabled, obj.name + " can't be tapped");
        obj.SendMessage("OnClick");
    }

    protected static void EnterLobby()
    {
        // Tutorial is set to 1 before the title is clicked.
        PlayerPrefs.SetInt("Tutorial", 1);
        Click(Scene.objTitle);
    }

    protected static void EquipRelics(params int[] arrRelic)
    {
        EnterLobby();
        for (int i = 0; i < arrRelic.Length; i++)
            Singleton.Instance.savEquipRelic[i] = arrRelic[i];
    }

    protected static string Text(Transform trn)
    {
        return trn.GetComponent<UILabel>().text;
    }

    protected static void RunUntil(Func<bool> isDone, float seconds)
    {
        // Checks the condition before each 0.1-second tick; the time counter only bounds the loop.
        // The final assert fails the test if the condition never held.
        for (float time = 0f; time < seconds && !isDone(); time += 0.1f)
            Host.Run(0.1f);
        Assert.True(isDone());
    }

    protected static void StartBattle(int stage)
    {
        Singleton.Instance.currStage = stage;
        if (!Singleton.Instance.scnLobby.activeSelf)
            EnterLobby();
        Click(Scene.MenuButton("Battle"));
        RunUntil(() => Scene.mngBattle.objBattleUI.activeSelf, 20f);
        // The battle counts as ready only when trnFrize is hidden and at least one card is in
        // hand.
        RunUntil(() => !Scene.neo.trnFrize.gameObject.activeSelf && Hand().Count > 0, 5f);
    }

    protected static List<StateCard> Hand()
    {
        List<StateCard> listCard = new List<StateCard>();
        for (int i = 0; i < Scene.neo.trnCards.childCount; i++)
        {
            if (Scene.neo.trnCards.GetChild(i).gameObject.activeSelf)
                listCard.Add(Scene.neo.trnCards.GetChild(i).GetComponent<StateCard>());
        }
        return listCard;
    }

    protected static List<StateMonster> Monsters()
    {
        List<StateMonster> listMonster = new List<StateMonster>();
        for (int i = 0; i < Scene.mngBattle.trnMonsters.childCount; i++)
        {
            if (Scene.mngBattle.trnMonsters.GetChild(i).gameObject.activeInHierarchy)
                listMonster.Add(Scene.mngBattle.trnMonsters.GetChild(i).GetComponent<StateMonster>());
        }
        return listMonster;
    }

    protected static void Play(StateCard card, Component target)
    {
        Assert.True(card.gameObject.activeInHierarchy, card.name + " is hidden");
        card.gameObject.SendMessage("OnPress", true);
        // Drags 200 units upward, then has the card cursor touch the target's collider before the
        // release.
        card.gameObject.SendMessage("OnDrag", new Vector2(0f, 200f));
        Scene.cardCursor.gameObject.SendMessage("OnTriggerStay2D", target.GetComponent<Collider2D>());
        card.gameObject.SendMessage("OnPress", false);
    }

    protected static List<int> Cards(int numCard, int count)
    {
        List<int> listCard = new List<int>();
        for (int i = 0; i < count; i++)
            listCard.Add(numCard);
        return listCard;
    }

    protected static void WinStage()
    {
        // For up to 20 seconds, every tick deals 9999 damage to each living monster while the
        // battle UI is up. The test fails if the win screen never shows.
        for (float time = 0f; time < 20f && !Scene.mngBattle.objWinUI.activeSelf; time += 0.1f)
        {
            if (Scene.mngBattle.objBattleUI.activeSelf)
                Monsters().FindAll(x => x.currHP > 0).ForEach(x => x.Damaged(9999));
            Host.Run(0.1f);
        }
        Assert.True(Scene.mngBattle.objWinUI.activeSelf);
    }

    protected static void KillAll()
    {
        foreach (StateMonster monster in Monsters())
            monster.Damaged(9999);
    }
}
