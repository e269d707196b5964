/*
 * Drives the built game scene from one entry point by sending the OnClick, OnPress and trigger
 * messages that input would send, then printing labels and active flags to the console. Main runs
 * its steps in a fixed order, with Host.Run pauses between them. PlayStory and Fight are polling
 * loops that step the host by 0.1 and react when the state they watch changes. Fight decides when
 * a turn can be played and PlayHand plays it card by card. Target, HandCount, NeoHP and MonsterHP
 * only read the battle objects that Scene.Build wired.
 */
using System;
using UnityEngine;

// The host's part: starts the scene, taps the loading screen, clicks the title, plays the story, then opens the battle
// from the lobby and fights the first stage not yet cleared.
public static class Program
{
    public static void Main()
    {
        // Build must run first, because every Scene field read below is assigned inside it.
        Scene.Build();
        Host.Run(0.5f);
        // Scene wired the loading screen's click to ClickLoading.
        Scene.mngLoading.objLoading.SendMessage("OnClick");
        Host.Run(0.5f);
        Console.WriteLine("== " + Scene.mngLanguage.texts[2].text + " ==");
        Scene.objTitle.SendMessage("OnClick");
        // The prolog is played only if clicking the title turned it on; otherwise control goes
        // straight to the lobby pause.
        if (Scene.scnProlog.gameObject.activeSelf)
            PlayStory(Scene.scnProlog);
        Host.Run(1f);

        Singleton single = Singleton.Instance;
        Console.WriteLine("Lobby - tears " + single.txtTear.text + ", gems " + single.txtJem.text + ", stage " + single.maxStage);
        // Picks the highest stage reached. Scene.BuildSingleton starts both values at 1.
        single.currStage = single.maxStage;
        Scene.MenuButton("Battle").SendMessage("OnClick");
        // Scene gives objSelect six children; child 3 holds the label printed after the stage
        // number.
        Console.WriteLine("Stage " + single.currStage + ": " + Scene.mngBattle.objSelect.transform.GetChild(3).GetComponent<UILabel>().text);
        Fight();

        single.SetState();
        Console.WriteLine("Tears " + single.txtTear.text + ", gems " + single.txtJem.text + ", stage reached " + single.maxStage);
        // PlayerPrefs.Save writes the stored preferences out at the end of the run.
        PlayerPrefs.Save();
    }

    static void PlayStory(SinarioManager scnStory)
    {
        // Starts at -1, so any script index of 0 or above is printed on the first poll.
        int numLine = -1;
        // The story counts as over once its object is deactivated.
        while (scnStory.gameObject.activeSelf)
        {
            Host.Run(0.1f);
            // Prints only when the script index moves, so a line that stays up across several
            // polls is printed once.
            if (numLine != SinarioManager.indexScript)
            {
                numLine = SinarioManager.indexScript;
                Console.WriteLine("  " + scnStory.text.GetComponent<NAsoft_HTE.HTE_forInspector>().originString);
            }
        }
    }

    static void Fight()
    {
        BattleManager mngBattle = Scene.mngBattle;
        bool wasBattleUI = false;
        // Each pass steps the host by 0.1 first. The loop ends only when the dead UI, the win UI
        // or a memory panel is active.
        while (true)
        {
            Host.Run(0.1f);
            bool isBattleUI = mngBattle.objBattleUI.activeSelf;
            // Prints monster HP only when the battle UI turns on: off on one pass and on at the
            // next prints once.
            if (isBattleUI && !wasBattleUI)
                Console.WriteLine("Battle: " + MonsterHP());
            wasBattleUI = isBattleUI;
            if (mngBattle.objDeadUI.activeSelf)
            {
                Console.WriteLine("Neo has fallen.");
                return;
            }
            // A memory panel ends the fight like the win UI does. The rewards are printed, and
            // then the memory text if a memory panel is up.
            if (mngBattle.objWinUI.activeSelf || mngBattle.objMemoryGeneral.activeSelf || mngBattle.objMemoryCore.activeSelf)
            {
                Console.WriteLine("Reward - tears " + mngBattle.txtGetTear.text + ", items " + mngBattle.txtGetItem.text + ", rare " + mngBattle.txtGetRare.text);
                if (mngBattle.objMemoryGeneral.activeSelf || mngBattle.objMemoryCore.activeSelf)
                    Console.WriteLine(mngBattle.txtMemory.text);
                return;
            }
            // A turn is played only when the battle UI is up, it is the character's turn, the
            // trnFrize object is inactive, a card is in hand and a live monster remains. Otherwise
            // the loop keeps waiting.
            if (isBattleUI && mngBattle.isCharacterTurn && !Scene.neo.trnFrize.gameObject.activeSelf && HandCount() > 0 && Target() != null)
            {
                PlayHand();
                Console.WriteLine("Neo " + NeoHP() + " ends the turn.");
                // Scene wired this button to ClickEndTurnButton. A later poll picks up the next
                // character turn.
                mngBattle.twnTurnButton.gameObject.SendMessage("OnClick");
            }
        }
    }

    static void PlayHand()
    {
        // Tries every hand slot by index, including slots after a card that was already played.
        for (int i = 0; i < Scene.neo.trnCards.childCount; i++)
        {
            StateCard card = Scene.neo.trnCards.GetChild(i).GetComponent<StateCard>();
            // The target is read again for each card, because the previous card may have dropped
            // that monster to 0 HP.
            StateMonster target = Target();
            if (target == null || !Scene.mngBattle.objBattleUI.activeSelf)
                return;
            // Skips inactive slots, cards whose cost is -2 and cards that cost more than
            // StateCharacter.currCost. For example, with 3 cost left a 4-cost card is passed over.
            if (!card.gameObject.activeSelf || card.costCard == -2 || card.costCard > StateCharacter.currCost)
                continue;
            // Cards whose use type is Monster aim at the first live monster; every other use type
            // aims at Neo's own collider.
            Collider2D colTarget = card.typeUse == StateCard.UseTarget.Monster ? target.GetComponent<Collider2D>() : Scene.neo.GetComponent<Collider2D>();
            // Mimics a drag: press the card, report the chosen collider to the card cursor as a
            // trigger contact, then release.
            card.gameObject.SendMessage("OnPress", true);
            Scene.cardCursor.gameObject.SendMessage("OnTriggerStay2D", colTarget);
            card.gameObject.SendMessage("OnPress", false);
            Console.WriteLine("  Neo plays " + card.nameCard + " - " + card.transform.GetChild(3).GetComponent<UILabel>().text);
            // Gives the card's effects 1 of host time before HP is printed.
            Host.Run(1f);
            Console.WriteLine("  Neo " + NeoHP() + " | " + MonsterHP());
        }
    }

    /// <summary>
    /// Counts only the active slots under trnCards.
    /// </summary>
    static int HandCount()
    {
        int cnt = 0;
        for (int i = 0; i < Scene.neo.trnCards.childCount; i++)
        {
            if (Scene.neo.trnCards.GetChild(i).gameObject.activeSelf)
                cnt++;
        }
        return cnt;
    }

    /// <summary>
    /// Returns the first monster in child order that is active in the hierarchy with HP above 0, or
    /// null. activeInHierarchy also excludes monsters whose group object is off.
    /// </summary>
    static StateMonster Target()
    {
        Transform trnMonsters = Scene.mngBattle.trnMonsters;
        for (int i = 0; i < trnMonsters.childCount; i++)
        {
            StateMonster monster = trnMonsters.GetChild(i).GetComponent<StateMonster>();
            if (monster.gameObject.activeInHierarchy && monster.currHP > 0)
                return monster;
        }
        return null;
    }

    static string NeoHP()
    {
        // Reads the label at child 1, then child 0, of Neo; Scene gives Neo's child 1 seven
        // children.
        return "HP " + Scene.neo.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().text;
    }

    static string MonsterHP()
    {
        // Appends " HP <label>" for each active monster. With two active monsters showing 30 and
        // 12, the result is "sins HP 30 HP 12".
        string text = "sins";
        Transform trnMonsters = Scene.mngBattle.trnMonsters;
        for (int i = 0; i < trnMonsters.childCount; i++)
        {
            if (trnMonsters.GetChild(i).gameObject.activeInHierarchy)
                text += " HP " + trnMonsters.GetChild(i).GetChild(1).GetChild(0).GetComponent<UILabel>().text;
        }
        return text;
    }
}
