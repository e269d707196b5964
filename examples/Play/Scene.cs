/*
 * Builds the game's object tree in code, fills component fields with fixed values, and reads the
 * CSV tables from a DB folder next to the app. Build calls the Build steps in a fixed order
 * because later steps read objects that earlier ones made. The singleton comes first, story and
 * language come before the lobby, and the lobby, settings, tokens and epilogue come before the
 * battle. Every window and the battle are built before the menu. Buttons are wired through
 * ButtonClick: callbacks are added in order, and target objects are switched on or off. The public
 * fields and MenuButton give the Program driver the key objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The objects that the game's Unity scene holds, with the values the scene gives them. Art is blank placeholders.
public static class Scene
{
    /// <summary>
    /// Every object Build makes hangs under this root, which is itself created inactive.
    /// </summary>
    static Transform trnRoot;
    /// <summary>
    /// Set first by BuildSingleton and read by most later builders.
    /// </summary>
    static Singleton single;
    public static SoundManager mngSound;
    public static SetLanguage mngLanguage;
    public static TokenManager mngToken;
    public static AdsManager mngAds;
    public static InAppPurchaser iap;
    public static GameObject objTitle;
    public static SinarioManager scnProlog;
    public static SinarioManager scnEpilogue;
    public static LobbyManager mngLobby;
    public static StatusManager mngStatus;
    public static ShopManager mngShop;
    public static QuestManager mngQuest;
    public static ChallengeMode mngChallenge;
    public static SettingManager mngSetting;
    public static LoadingSceneManager mngLoading;
    public static BattleManager mngBattle;
    public static StateCharacter neo;
    public static CardCursor cardCursor;
    public static GameObject objHand;
    /// <summary>
    /// Set in BuildMenu, so MenuButton works only after Build has finished.
    /// </summary>
    static Transform trnMenu;

    public static void Build()
    {
        // Build order matters. For example, BuildLobby needs the prolog and the tutorial window,
        // and BuildCreate needs the item sprites from BuildSingleton.
        trnRoot = Make("Main", null, false).transform;
        BuildSingleton();
        BuildSound();
        BuildLanguage();
        BuildTopBar();
        BuildStory();
        BuildLobby();
        // BuildWindows reads iap from BuildTopBar and the lobby's talk label, so it runs after
        // both.
        BuildWindows();
        BuildDeck();
        BuildAngel();
        BuildCreate();
        // BuildBattle reads mngLobby, mngSetting, mngToken and scnEpilogue, so it runs after the
        // steps that assign them.
        BuildBattle();
        BuildLoading();
        // BuildMenu points its buttons at every window and at the battle, so it runs after all of
        // them.
        BuildMenu();
        O.N(trnRoot);
    }

    /// <summary>
    /// Creates a named object under parent, or at the top level when parent is null, and sets its
    /// active flag. Objects are active unless told otherwise.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool isActive = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.SetActive(isActive);
        return obj;
    }

    /// <summary>
    /// Make followed by AddComponent, returning the new component rather than the object.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool isActive = true) where T : Component
    {
        return Make(name, parent, isActive).AddComponent<T>();
    }

    /// <summary>
    /// Touches child count - 1 and returns the parent, not the child, so the call can wrap a Make
    /// and be assigned. Builders use it where the game later reads children by index up to count -
    /// 1.
    /// </summary>
    static Transform Children(Transform parent, int count)
    {
        parent.GetChild(count - 1);
        return parent;
    }

    /// <summary>
    /// Windows sit under root, start hidden and each carry an OnWindow component.
    /// </summary>
    static GameObject Window(string name)
    {
        GameObject obj = Make(name, trnRoot, false);
        obj.AddComponent<OnWindow>();
        return obj;
    }

    /// <summary>
    /// Makes count blank sprites named with the given name plus their index; Sprites("Item", 7)
    /// yields Item0 through Item6.
    /// </summary>
    static List<Sprite> Sprites(string name, int count)
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < count; i++)
            list.Add(new Sprite { name = name + i });
        return list;
    }

    /// <summary>
    /// Loads DB/&lt;name&gt;.csv from the app's base directory as a TextAsset. File.ReadAllText
    /// throws if the file is missing, which stops Build.
    /// </summary>
    static TextAsset Table(string name)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DB", name + ".csv")));
    }

    /// <summary>
    /// Registers each callback on the new ButtonClick's Component list, in the order given.
    /// </summary>
    static ButtonClick Button(GameObject obj, params EventDelegate.Callback[] calls)
    {
        ButtonClick btn = obj.AddComponent<ButtonClick>();
        foreach (EventDelegate.Callback call in calls)
            btn.Component.Add(new EventDelegate(call));
        return btn;
    }

    /// <summary>
    /// Adds an entry telling the button to set target active or inactive according to state.
    /// </summary>
    static void Switch(ButtonClick btn, GameObject target, bool state)
    {
        btn.GameObject.Add(new ButtonClick.Data { target = target, state = state, onoff = false });
    }

    /// <summary>
    /// Makes a button that runs calls and hides window. Passing the button's own object as window
    /// makes it vanish on click, as the lobby berries do.
    /// </summary>
    static void Close(GameObject obj, GameObject window, params EventDelegate.Callback[] calls)
    {
        Switch(Button(obj, calls), window, false);
    }

    /// <summary>
    /// Hides window and the battle, then shows scene. Because it reads mngBattle, it may only be
    /// called after BuildBattle has assigned that field.
    /// </summary>
    static void Leave(GameObject obj, GameObject window, GameObject scene)
    {
        ButtonClick btn = Button(obj);
        Switch(btn, window, false);
        Switch(btn, mngBattle.gameObject, false);
        Switch(btn, scene, true);
    }

    /// <summary>
    /// Collects the UILabel of each of the first count children, in child order.
    /// </summary>
    static List<UILabel> Labels(Transform parent, int count)
    {
        List<UILabel> list = new List<UILabel>();
        for (int i = 0; i < count; i++)
            list.Add(parent.GetChild(i).GetComponent<UILabel>());
        return list;
    }

    static void BuildSingleton()
    {
        single = Make("Singleton", trnRoot).AddComponent<Singleton>();
        single.rootUI = trnRoot.gameObject.AddComponent<UIRoot>();
        single.winPrice = Window("WinPrice").transform;
        // The price window gets a Timmerfunc whose entry switches that same window off.
        single.winPrice.gameObject.AddComponent<Timmerfunc>().GameObject.Add(new Timmerfunc.Data { target = single.winPrice.gameObject, state = false });
        // Three card colours, in the order red, green, blue.
        single.cardColor = new Color[] { Color.red, Color.green, new Color(0f, 0f, 1f) };
        single.scnTestMode = Make("TestMode", trnRoot, false);
        // Five hidden cheat objects; BuildLobby wires children 0 to 4 to the lobby's cheat
        // callbacks.
        for (int i = 0; i < 5; i++)
            Make("Cheat" + i, single.scnTestMode.transform, false);
        // A new game starts at stage 1 for the current, last and highest stage.
        single.currStage = 1;
        single.lastStage = 1;
        single.maxStage = 1;
        single.cntBaseHP = 100;
        single.cntBaseAtk = 15;
        single.cntBaseDef = 10;
        single.cntBaseCost = 3;
        single.cntSkill = new int[3];
        single.drcFade = Add<TweenAlpha>("Fade", trnRoot);
        single.drcFade2 = Add<TweenAlpha>("Fade2", trnRoot);
        // Each of the two memory image sets gets 35 sprites.
        single.imgMemories_a = Sprites("MemoryA", 35);
        single.imgMemories_b = Sprites("MemoryB", 35);
        single.trnMemory = Window("Memory").transform;
        single.trnMemory.gameObject.AddComponent<ChangeBGM>();
        single.imgMemory_a = Add<UI2DSprite>("ImageA", single.trnMemory);
        BoxCollider2D colMemory = single.imgMemory_a.gameObject.AddComponent<BoxCollider2D>();
        // The memory image's collider is enabled when its alpha tween finishes; the lambda
        // captures colMemory.
        single.imgMemory_a.gameObject.AddComponent<TweenAlpha>().onFinished.Add(new EventDelegate(() => colMemory.enabled = true));
        Button(single.imgMemory_a.gameObject, single.ExitMemory);
        single.imgMemory_b = Add<UI2DSprite>("ImageB", single.trnMemory);
        single.txtMemory = Add<UILabel>("Text", single.trnMemory);
        single.txtMemory.gameObject.AddComponent<NAsoft_HTE.HTE_forInspector>();
        // Eight tables load here. A missing CSV throws during Build.
        single.csvRelics = Table("Relics");
        single.csvCards = Table("Cards");
        single.csvBuff = Table("Buff");
        single.csvStage = Table("Stage");
        single.csvMonster = Table("Monster");
        single.csvMemory = Table("Memory");
        single.csvScript = Table("Script");
        single.csvSinario = Table("Sinario");
        single.imgRelics = Sprites("Relic", 49);
        single.imgCardIcons = Sprites("CardIcon", 51);
        single.imgCardBorders = Sprites("CardBorder", 12);
        single.imgItems = Sprites("Item", 7);
        // Save defaults: one deck slot and one angel, seven item counts at 0, and 14 relic flags
        // at false.
        single.savCountDeckSlot = 1;
        single.savCountAngel = 1;
        single.savItem = new List<int>(new int[7]);
        single.savCountRelic = new List<bool>(new bool[14]);
        single.savEquipRelic = new List<int>();
        // Each of the 14 relic equip entries starts at -1.
        for (int i = 0; i < 14; i++)
            single.savEquipRelic.Add(-1);
        // Card ownership flags and counts, 153 of each, indexed by card id.
        single.savCards = new List<bool>(new bool[153]);
        single.savCountCards = new List<int>(new int[153]);
        single.savDeck1 = new List<int> { 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 7, 7, 8, 27, 46, 46, 50 };
        // The starter deck holds 20 ids with repeats. Repeats set the same flag again, so only ids
        // 0, 1, 2, 7, 8, 27, 46 and 50 end up owned.
        foreach (int num in single.savDeck1)
            single.savCards[num] = true;
        single.numSelectDeck = 1;
        // Five deck names, matching the five deck slots built in BuildDeck.
        single.savDeckName = new List<string> { "기본 덱", "새 덱", "새 덱", "새 덱", "새 덱" };
        // Three shop relic entries, all -1, matching the three RelicsChoice entries built in
        // BuildWindows.
        single.savShopRelic = new List<int> { -1, -1, -1 };
    }

    static void BuildSound()
    {
        mngSound = Make("Sound", trnRoot).AddComponent<SoundManager>();
        // The background music list starts as eight null clips.
        mngSound.sndBGM = mngSound.gameObject.AddComponent<AudioSource>();
        mngSound.listBGM = new List<AudioClip>(new AudioClip[8]);
        mngSound.sndSFX = mngSound.gameObject.AddComponent<UIPlaySound>();
        // Appends one named clip for each SoundManager.sfx name, in the order Enum.GetNames
        // returns them.
        foreach (string name in Enum.GetNames(typeof(SoundManager.sfx)))
            mngSound.listSFX.Add(new AudioClip { name = name });
        // BattleData sits under root with 27 buff sprites; no field keeps a reference to it.
        Make("BattleData", trnRoot).AddComponent<BattleData>().imgBuff = Sprites("Buff", 27);
        EffectManager mngEffect = Make("Effect", trnRoot).AddComponent<EffectManager>();
        mngEffect.listEffect = new List<Transform>();
        // Seven hidden effect objects under the effect manager.
        for (int i = 0; i < 7; i++)
            mngEffect.listEffect.Add(Make("Effect" + i, mngEffect.transform, false).transform);
        mngEffect.eftCost = Make("Cost", mngEffect.transform, false).transform;
        // The throw effect is given four children.
        mngEffect.eftThrow = Children(Make("Throw", mngEffect.transform, false).transform, 4);
    }

    static void BuildLanguage()
    {
        mngLanguage = Make("Language", trnRoot).AddComponent<SetLanguage>();
        mngLanguage.trnTutorial = Window("Tutorial").transform;
        // On each of the three tutorial pages, child 7's child 2 gets 27 children.
        for (int i = 0; i < 3; i++)
            Children(mngLanguage.trnTutorial.GetChild(i).GetChild(7).GetChild(2), 27);
        Button(Make("BuffList", mngLanguage.trnTutorial), mngLanguage.SetBuffList);
        // 152 labels; Program prints texts[2] as its heading.
        mngLanguage.texts = Labels(Make("Texts", trnRoot).transform, 152);
        mngLanguage.imgTitle = Add<UI2DSprite>("TitleImage", trnRoot);
        mngLanguage.arrTitleImage = Sprites("Title", 3).ToArray();
        // Index 0 is the En button wired to SetEn; index 1 is the Kr button wired to SetKr.
        mngLanguage.btnLanguage = new UI2DSprite[] { Add<UI2DSprite>("En", trnRoot), Add<UI2DSprite>("Kr", trnRoot) };
        Button(mngLanguage.btnLanguage[0].gameObject, mngLanguage.SetEn);
        Button(mngLanguage.btnLanguage[1].gameObject, mngLanguage.SetKr);
    }

    static void BuildTopBar()
    {
        Transform trnTop = Make("TopBar", trnRoot).transform;
        single.txtTear = Add<UILabel>("Tear", trnTop);
        single.txtJem = Add<UILabel>("Jem", trnTop);
        mngToken = trnTop.gameObject.AddComponent<TokenManager>();
        mngToken.txtTimer = Add<UILabel>("Timer", trnTop);
        mngToken.txtTimer2 = Add<UILabel>("Timer2", trnTop);
        // Each of the two token rows gets ten pips.
        mngToken.trnToken = Children(Make("Token", trnTop).transform, 10);
        mngToken.trnToken2 = Children(Make("Token2", trnTop).transform, 10);
        mngToken.trnWindow = Children(Window("TokenWindow").transform, 2);
        mngToken.txtTokenPrice = Add<UILabel>("Price", mngToken.trnWindow);
        // Clicking the first token row calls OnWindow and shows the token window.
        Switch(Button(mngToken.trnToken.gameObject, mngToken.OnWindow), mngToken.trnWindow.gameObject, true);
        // The buy button hangs under child 0 of the token window.
        Button(Make("Buy", mngToken.trnWindow.GetChild(0)), mngToken.BuyToken);
        mngToken.timeRecharge = 600;
        mngAds = trnTop.gameObject.AddComponent<AdsManager>();
        mngAds.trnDelay = Children(Make("AdsDelay", trnTop).transform, 2);
        // The free-gem button is child 0 of the ads delay object.
        Button(mngAds.trnDelay.GetChild(0).gameObject, mngAds.GetFreeJem);
        iap = trnTop.gameObject.AddComponent<InAppPurchaser>();
    }

    static void BuildStory()
    {
        objTitle = Make("Title", trnRoot);
        // Clicking the title calls ClickTitle and hides the title.
        ButtonClick btnTitle = Button(objTitle, single.ClickTitle);
        Switch(btnTitle, objTitle, false);

        // The prolog starts hidden; Program plays it only if the title click turned it on.
        scnProlog = Make("Prolog", trnRoot, false).AddComponent<SinarioManager>();
        single.scnProlog = scnProlog.gameObject;
        Children(scnProlog.transform, 2);
        Children(scnProlog.transform.GetChild(1).GetChild(0), 7);
        // The prolog's child 1 fades with a TweenAlpha, and that child's child 0 has seven
        // children.
        scnProlog.transform.GetChild(1).gameObject.AddComponent<TweenAlpha>();
        scnProlog.text = Add<UILabel>("Text", scnProlog.transform);
        scnProlog.text.gameObject.AddComponent<NAsoft_HTE.HTE_forInspector>();

        scnEpilogue = Make("Epilogue", trnRoot, false).AddComponent<SinarioManager>();
        // Only the epilogue sets type; the prolog keeps the field's default.
        scnEpilogue.type = SinarioManager.Sinario.Epilogue;
        single.scnEpilogue = scnEpilogue.gameObject;
        Transform trnStage = Children(Make("Stage", scnEpilogue.transform).transform, 3);
        Children(trnStage.GetChild(0), 2);
        // A hidden Present button under Stage calls ClickPresent.
        Button(Make("Present", trnStage, false), scnEpilogue.ClickPresent);
        Make("Memories", scnEpilogue.transform, false).transform.GetChild(0).gameObject.AddComponent<TweenPosition>();
        Make("TheEnd", Make("End", scnEpilogue.transform, false).transform, false);
        // Both stories show their lines through a Text label carrying an HTE_forInspector, whose
        // originString PlayStory prints.
        scnEpilogue.text = Add<UILabel>("Text", scnEpilogue.transform);
        scnEpilogue.text.gameObject.AddComponent<NAsoft_HTE.HTE_forInspector>();
    }

    static void BuildLobby()
    {
        mngLobby = Make("Lobby", trnRoot, false).AddComponent<LobbyManager>();
        single.scnLobby = mngLobby.gameObject;
        // The lobby's ChangeBGM is given SoundManager.bgm.Lobby.
        mngLobby.gameObject.AddComponent<ChangeBGM>().listBGM = SoundManager.bgm.Lobby;
        // Clicking the prolog hides it and shows the lobby. This button is added here because it
        // needs the lobby object.
        ButtonClick btnProlog = Button(scnProlog.gameObject);
        Switch(btnProlog, scnProlog.gameObject, false);
        Switch(btnProlog, mngLobby.gameObject, true);

        mngLobby.trnTrees = Make("Trees", mngLobby.transform).transform;
        // Eight trees, with tree i holding i + 2 berries: 2 up to 9, 44 in all.
        for (int i = 0; i < 8; i++)
        {
            Transform trnBerry = Make("Berries", Make("Tree" + i, mngLobby.trnTrees).transform).transform;
            for (int j = 0; j < i + 2; j++)
            {
                GameObject objBerry = Make("Berry" + j, trnBerry);
                // Each berry calls AddTear and hides itself on click.
                Close(objBerry, objBerry, mngLobby.AddTear);
            }
        }
        mngLobby.imgNeo = Make("Neo", mngLobby.transform).transform;
        Children(mngLobby.imgNeo.GetChild(0), 4);
        Children(mngLobby.imgNeo.GetChild(1), 1);
        // Neo's image gets three children, with four under child 0 and one under child 1, plus an
        // ImageCharacter.
        Children(mngLobby.imgNeo, 3).gameObject.AddComponent<ImageCharacter>();
        mngLobby.imgNeoSit = Make("NeoSit", mngLobby.transform).transform;
        Button(mngLobby.imgNeo.gameObject, mngLobby.SetNeoTalk);
        Button(mngLobby.imgNeoSit.gameObject, mngLobby.SetNeoTalk);
        // Reuses the tutorial window from BuildLanguage, so that step must run first.
        mngLobby.trnTutorial = mngLanguage.trnTutorial;
        mngLobby.trnTutorial2 = Window("StartGift").transform;
        mngLobby.txtTalk = Add<UILabel>("Talk", mngLobby.transform);
        mngLobby.trnWheather = Children(Make("Weather", mngLobby.transform).transform, 3);
        // Cheat objects 0 to 4 call CheatMaxStage, CheatCurr, CheatReset, GetAll and OnCheat, in
        // that order.
        Button(single.scnTestMode.transform.GetChild(0).gameObject, mngLobby.CheatMaxStage);
        Button(single.scnTestMode.transform.GetChild(1).gameObject, mngLobby.CheatCurr);
        Button(single.scnTestMode.transform.GetChild(2).gameObject, mngLobby.CheatReset);
        Button(single.scnTestMode.transform.GetChild(3).gameObject, mngLobby.GetAll);
        Button(single.scnTestMode.transform.GetChild(4).gameObject, mngLobby.OnCheat);
    }

    static void BuildWindows()
    {
        mngStatus = Window("Status").AddComponent<StatusManager>();
        mngStatus.trnChapterButtons = Make("Chapters", mngStatus.transform).transform;
        for (int i = 0; i < 7; i++)
        {
            // Seven chapter buttons, each with three children. For i = 0, child 0 is renamed
            // "1.Chapter".
            Transform trnChapter = Children(Make((i + 1) + ".챕터", mngStatus.trnChapterButtons).transform, 3);
            trnChapter.GetChild(0).name = (i + 1) + ".Chapter";
            // Chapter colliders start disabled.
            trnChapter.GetComponent<BoxCollider2D>().enabled = false;
            Button(trnChapter.gameObject, mngStatus.ClickChapterButton);
        }
        mngStatus.trnMemories = Make("Memories", mngStatus.transform, false).transform;
        // Five hidden memory buttons, each calling SetNumMemory and then ViewMemory.
        for (int i = 0; i < 5; i++)
            Button(Make(i.ToString(), mngStatus.trnMemories, false), single.SetNumMemory, single.ViewMemory);
        Add<UILabel>("Title", mngStatus.trnMemories);
        mngStatus.trnCrystal = Make("Crystals", mngStatus.transform).transform;
        for (int i = 0; i < 7; i++)
            Make("Crystal", Make(i.ToString(), mngStatus.trnCrystal).transform, false);
        // Three skill count labels, then three skill buttons that call OnWindow.
        mngStatus.txtCountSkill = Labels(Make("SkillCounts", mngStatus.transform).transform, 3).ToArray();
        Transform trnSkills = Make("Skills", mngStatus.transform).transform;
        for (int i = 0; i < 3; i++)
            Button(Make(i.ToString(), trnSkills), mngStatus.OnWindow);
        mngStatus.winSkillBuy = Make("SkillBuy", mngStatus.transform, false);
        Labels(mngStatus.winSkillBuy.transform, 3);
        Button(Make("Buy", mngStatus.winSkillBuy.transform), mngStatus.BuySkill);

        mngShop = Window("Shop").AddComponent<ShopManager>();
        Transform trnSlots = Make("Slots", mngShop.transform).transform;
        // Fifteen slots: seven gem packs, four tear packs, three colour sets and a random one.
        // Each gets a blank sprite named after its slot.
        string[] nameSlots = { "Jem100", "Jem200", "Jem500", "Jem1000", "Jem2000", "Jem4000", "Jem8000", "Tear2000", "Tear4000",
            "Tear12000", "Tear20000", "SetRed", "SetGreen", "SetBlue", "Random" };
        foreach (string name in nameSlots)
            ShopSlot(name, trnSlots);
        mngShop.objWindow = Make("BuyWindow", mngShop.transform, false);
        mngShop.objWindow.transform.GetChild(0).GetComponent<UI2DSprite>();
        mngShop.objWindow.transform.GetChild(1).GetComponent<UILabel>();
        Make("Jem", mngShop.objWindow.transform, false);
        Make("Tear", mngShop.objWindow.transform, false);
        Button(Make("Buy", mngShop.objWindow.transform), mngShop.BuyItem);
        mngShop.objWindow2 = Make("RelicWindow", mngShop.transform, false).transform;
        mngShop.trnRelicsChoice = Make("RelicsChoice", mngShop.transform, false).transform;
        // Three relic choices, each named "-1", with two labels and a Choice button that calls
        // ChioceRelic.
        for (int i = 0; i < 3; i++)
        {
            Transform trnChoice = Make("-1", mngShop.trnRelicsChoice).transform;
            Labels(trnChoice, 2);
            Button(Make("Choice", Children(trnChoice, 3)), mngShop.ChioceRelic);
        }
        mngShop.trnRelicsBuy = Make("RelicsBuy", mngShop.transform, false).transform;
        ShopSlot("Relic", mngShop.trnRelicsBuy);
        Button(Make("RelicTab", mngShop.transform), mngShop.SetRelicsTap);
        // Restore reuses the purchaser made in BuildTopBar.
        Button(Make("Restore", mngShop.transform), iap.RestorePurchase);
        mngShop.iap = iap;
        mngShop.imgJem = new Sprite { name = "Jem" };

        mngQuest = Window("Quest").AddComponent<QuestManager>();
        // Seven normal, six daily and eight unique quests, each group with its own reward
        // callback.
        mngQuest.trnNormal = Quests("Normal", 7, mngQuest.OnRewardWindow);
        mngQuest.trnDay = Quests("Day", 6, mngQuest.OnRewardDayWindow);
        mngQuest.trnUnique = Quests("Unique", 8, mngQuest.OnRewardUniqueWindow);
        mngQuest.trnResetWindow = Make("Reset", mngQuest.transform, false).transform;
        // Confirming a reset hides the reset window and shows the daily quests.
        ButtonClick btnReset = Button(Make("Confirm", mngQuest.trnResetWindow));
        Switch(btnReset, mngQuest.trnResetWindow.gameObject, false);
        Switch(btnReset, mngQuest.trnDay.gameObject, true);

        mngChallenge = Window("Challenge").AddComponent<ChallengeMode>();
        // Info panels in En, Kr, Jp order.
        mngChallenge.trnInfo = new Transform[] { Make("InfoEn", mngChallenge.transform).transform, Make("InfoKr", mngChallenge.transform).transform, Make("InfoJp", mngChallenge.transform).transform };
        mngChallenge.text = Labels(Make("Texts", mngChallenge.transform).transform, 8).ToArray();
        mngChallenge.windows = Make("Windows", mngChallenge.transform).transform;
        GameObject objSaved = Make("Saved", mngChallenge.windows, false);
        // Both choices in the saved-run window close it: PlayNew calls EnterNewStage and Resume
        // calls LoadChallengeStage. In the fee window, Enter also calls EnterNewStage and Cancel
        // only closes.
        Close(Make("PlayNew", objSaved.transform), objSaved, mngChallenge.EnterNewStage);
        Close(Make("Resume", objSaved.transform), objSaved, mngChallenge.LoadChallengeStage);
        GameObject objFee = Make("Fee", mngChallenge.windows, false);
        Close(Make("Enter", objFee.transform), objFee, mngChallenge.EnterNewStage);
        Close(Make("Cancel", objFee.transform), objFee);
        mngChallenge.txtBestStage = Add<UILabel>("BestStage", mngChallenge.transform);
        mngChallenge.txtBestScore = Add<UILabel>("BestScore", mngChallenge.transform);
        mngChallenge.scnMakeDeck = Make("MakeDeck", mngChallenge.transform, false).transform;
        Button(mngChallenge.scnMakeDeck.gameObject, mngChallenge.SetChallengeDeck).Button_Check = false;
        // The deck list has 30 children, like the one in the deck window.
        mngChallenge.trnDeckList = Children(Make("DeckList", mngChallenge.scnMakeDeck).transform, 30);
        mngChallenge.txtDeckCount = Add<UILabel>("DeckCount", mngChallenge.scnMakeDeck);
        mngChallenge.btnStart = Make("Start", mngChallenge.scnMakeDeck, false).transform;
        Button(mngChallenge.btnStart.gameObject, mngChallenge.EntryChallengeStage);
        mngChallenge.trnChioce = Make("Choice", mngChallenge.scnMakeDeck).transform;
        // Three choice cards, each with a rotation tween and a click that calls SelectCard.
        for (int i = 0; i < 3; i++)
        {
            StateCard card = Add<StateCard>(i.ToString(), mngChallenge.trnChioce);
            card.gameObject.AddComponent<TweenRotation>();
            Button(card.gameObject, mngChallenge.SelectCard);
        }
        // rareCard gets ids 102 to 152: 51 ids at the top of the 153 card ids.
        for (int i = 102; i < 153; i++)
            mngChallenge.rareCard.Add(i);

        mngSetting = Window("Setting").AddComponent<SettingManager>();
        mngSetting.txtNeo = mngLobby.txtTalk.transform;
        // Nine setting buttons. Each object is named after its callback's method, for example
        // "OnBackgroundSound".
        EventDelegate.Callback[] calls = { mngSetting.OnBackgroundSound, mngSetting.OffBackgroundSound, mngSetting.OnEffectSound, mngSetting.OffEffectSound,
            mngSetting.OnNeoText, mngSetting.OffNeoText, mngSetting.OnMonsterText, mngSetting.OffMonsterText, single.Exit };
        foreach (EventDelegate.Callback call in calls)
            Button(Make(call.Method.Name, mngSetting.transform), call);
    }

    static void ShopSlot(string name, Transform parent)
    {
        GameObject objSlot = Make(name, parent);
        // The slot's child 1 gets a blank sprite named after the slot.
        objSlot.transform.GetChild(1).GetComponent<UI2DSprite>().sprite2D = new Sprite { name = name };
        Button(objSlot, mngShop.ClickSlot);
    }

    static Transform Quests(string name, int count, EventDelegate.Callback reward)
    {
        Transform trnQuests = Make(name, mngQuest.transform).transform;
        for (int i = 0; i < count; i++)
        {
            Transform trnQuest = Make(i.ToString(), trnQuests).transform;
            trnQuest.GetChild(0).GetComponent<UILabel>();
            trnQuest.GetChild(1).GetComponent<UI2DSprite>();
            // Each quest gets a hidden Reward button that calls the callback passed in.
            Button(Make("Reward", trnQuest, false), reward);
        }
        return trnQuests;
    }

    static void BuildDeck()
    {
        DeckManager mngDeck = Window("Deck").AddComponent<DeckManager>();
        single.mngDeck = mngDeck;
        mngDeck.objCursor = Make("Cursor", mngDeck.transform, false);
        mngDeck.objCardInfo = Make("CardInfo", mngDeck.transform, false);
        mngDeck.trnCradList = Make("Cards", mngDeck.transform).transform;
        // Eight hidden card views, each with five children.
        for (int i = 0; i < 8; i++)
            Children(Add<StateCard>(i.ToString(), mngDeck.trnCradList, false).transform, 5).GetChild(4).GetComponent<UILabel>();
        mngDeck.trnDeckList = Children(Make("DeckList", mngDeck.transform).transform, 30);
        mngDeck.trnDeckSlot = Make("DeckSlots", mngDeck.transform).transform;
        mngDeck.trnDeckSlot.gameObject.AddComponent<UIGrid>();
        // Deck slots are named "1" to "5" and start hidden, each with a hidden Select marker and a
        // TweenScale.
        for (int i = 1; i <= 5; i++)
        {
            GameObject objSlot = Make(i.ToString(), mngDeck.trnDeckSlot, false);
            Make("Select", objSlot.transform, false);
            objSlot.AddComponent<TweenScale>();
            Button(objSlot, mngDeck.ClickDeckSlot);
        }
        // Unlock becomes the sixth child of DeckSlots, after the five slots, and opens the unlock
        // window.
        Button(Make("Unlock", mngDeck.trnDeckSlot), mngDeck.OnUlockWindow);
        // objDeck1 is the slot named "1".
        mngDeck.objDeck1 = mngDeck.trnDeckSlot.GetChild(0).gameObject;
        mngDeck.winUlockDeckSlot = Make("UnlockWindow", mngDeck.transform, false);
        Labels(mngDeck.winUlockDeckSlot.transform, 1);
        Button(Make("Confirm", mngDeck.winUlockDeckSlot.transform), mngDeck.UnlockDeckSlot);
        mngDeck.winOverCount = Make("OverCount", mngDeck.transform, false);
        mngDeck.txtDeckName = Add<UILabel>("DeckName", mngDeck.transform);
        GameObject objNameEdit = Make("NameEdit", mngDeck.transform, false);
        Button(objNameEdit, mngDeck.OnDeckNameEdit);
        // Clicking the deck name shows NameEdit, whose own click calls OnDeckNameEdit.
        Switch(Button(mngDeck.txtDeckName.gameObject), objNameEdit, true);
        mngDeck.txtPage = Add<UILabel>("Page", mngDeck.transform);
        Button(Make("Up", mngDeck.transform), mngDeck.UpPage);
        Button(Make("Down", mngDeck.transform), mngDeck.DownPage);
        mngDeck.txtDeckCount = Add<UILabel>("DeckCount", mngDeck.transform);
    }

    static void BuildAngel()
    {
        AngelManager mngAngel = Window("Angel").AddComponent<AngelManager>();
        single.mngAngel = mngAngel;
        mngAngel.trnAngelSlot = Make("Angels", mngAngel.transform).transform;
        // Seven angel slots. Each has a Lock, a Slots and a Relics object with two children each,
        // and a hidden Sign, and the slot itself is clickable.
        for (int i = 0; i < 7; i++)
        {
            Transform trnAngel = Make(i.ToString(), mngAngel.trnAngelSlot).transform;
            Make("Lock", trnAngel);
            Children(Make("Slots", trnAngel).transform, 2);
            Children(Make("Relics", trnAngel).transform, 2);
            Make("Sign", trnAngel, false);
            Button(trnAngel.gameObject, mngAngel.ClickAngelSlot);
        }
        mngAngel.objAngelInfo = Make("AngelInfo", mngAngel.transform, false);
        Transform trnSlots = Make("Slots", mngAngel.objAngelInfo.transform).transform;
        mngAngel.imgSlot1 = Add<UI2DSprite>("Slot1", trnSlots);
        mngAngel.imgSlot2 = Add<UI2DSprite>("Slot2", trnSlots);
        // Both relic slot images are tagged Character, get a collider and call UnEquipRelics on
        // click.
        foreach (UI2DSprite imgSlot in new UI2DSprite[] { mngAngel.imgSlot1, mngAngel.imgSlot2 })
        {
            imgSlot.tag = "Character";
            imgSlot.gameObject.AddComponent<BoxCollider2D>();
            Button(imgSlot.gameObject, mngAngel.UnEquipRelics);
        }
        Add<ViewArtifact>("1", mngAngel.objAngelInfo.transform).gameObject.AddComponent<UI2DSprite>();
        Add<ViewArtifact>("2", mngAngel.objAngelInfo.transform).gameObject.AddComponent<UI2DSprite>();
        mngAngel.imgBackground = Add<UI2DSprite>("Background", mngAngel.transform);
        mngAngel.imgAngel = Sprites("Angel", 7);
        mngAngel.objCursor = Make("Cursor", mngAngel.transform, false);
        mngAngel.objCursor.AddComponent<UI2DSprite>();
        mngAngel.objCursor.AddComponent<ArtifactCursor>();
        mngAngel.objArtifactInfo = Make("ArtifactInfo", mngAngel.transform, false);
        mngAngel.txtArtifactInfo = Add<UILabel>("Info", mngAngel.objArtifactInfo.transform);
        mngAngel.txtArtifactInfoSub = Add<UILabel>("InfoSub", mngAngel.objArtifactInfo.transform);
        mngAngel.imgArtifact = Add<UI2DSprite>("Image", mngAngel.objArtifactInfo.transform);
        mngAngel.txtArtifactName = Add<UILabel>("Name", mngAngel.objArtifactInfo.transform);
        mngAngel.trnRelicSlot = Make("RelicSlots", mngAngel.transform).transform;
        // 49 relic slots, matching the 49 relic sprites. Each holds a "-1" object with drag and
        // control components and a hidden Equip marker.
        for (int i = 0; i < 49; i++)
        {
            GameObject objRelic = Make("-1", Make(i.ToString(), mngAngel.trnRelicSlot).transform);
            objRelic.AddComponent<UI2DSprite>();
            objRelic.AddComponent<UIDragScrollView>();
            objRelic.AddComponent<ControlArtifact>();
            Make("Equip", objRelic.transform, false);
        }
        mngAngel.winUnlockTear = Make("UnlockTear", mngAngel.transform, false);
        mngAngel.winUnlockJem = Make("UnlockJem", mngAngel.transform, false);
        // Both unlock windows share one layout: two labels and a Confirm button that calls
        // UnlockSlot.
        foreach (GameObject winUnlock in new GameObject[] { mngAngel.winUnlockTear, mngAngel.winUnlockJem })
        {
            Labels(winUnlock.transform, 2);
            Button(Make("Confirm", winUnlock.transform), mngAngel.UnlockSlot);
        }
        Button(Make("RelicsTab", mngAngel.transform), mngAngel.LoadAngels2);
        Button(Make("InfoTab", mngAngel.transform), mngAngel.LoadAngelsInfo);
        mngAngel.imgUnlockTear = new Sprite { name = "UnlockTear" };
        mngAngel.imgUnlockJem = new Sprite { name = "UnlockJem" };
    }

    static void BuildCreate()
    {
        CreateManager mngCreate = Window("Create").AddComponent<CreateManager>();
        single.mngCreate = mngCreate;
        mngCreate.objCursor = Make("Cursor", mngCreate.transform);
        mngCreate.objCursor.AddComponent<UI2DSprite>();
        mngCreate.objCursor.AddComponent<CreateCursor>();
        mngCreate.imgSlot = Add<UI2DSprite>("Slot", mngCreate.transform);
        mngCreate.imgSlot.gameObject.AddComponent<BoxCollider2D>();
        mngCreate.trnItems = Make("Items", mngCreate.transform).transform;
        for (int i = 0; i < 7; i++)
        {
            GameObject objItem = Make(i.ToString(), mngCreate.trnItems);
            // Item i takes single.imgItems[i], so the seven item sprites from BuildSingleton must
            // already exist.
            objItem.AddComponent<UI2DSprite>().sprite2D = single.imgItems[i];
            objItem.AddComponent<ItemCursor>();
            objItem.transform.GetChild(0).GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Builds a hidden monster tagged Monster, with a collider and tweens. Child 0 has one child
    /// for a boss and two otherwise, child 1 has seven, and the monster has seven. MonsterHP reads
    /// the label at child 1, child 0.
    /// </summary>
    static GameObject Monster(Transform parent, bool isBoss)
    {
        GameObject objMonster = Make("Monster", parent, false);
        objMonster.tag = "Monster";
        objMonster.AddComponent<BoxCollider2D>();
        objMonster.AddComponent<TweenAlpha>();
        objMonster.AddComponent<TweenPosition>();
        objMonster.AddComponent<TweenPosition2>();
        Children(objMonster.transform.GetChild(0), isBoss ? 1 : 2);
        Children(objMonster.transform.GetChild(1), 7);
        Children(objMonster.transform, 7);
        objMonster.AddComponent<StateMonster>();
        return objMonster;
    }

    static void BuildBattle()
    {
        mngBattle = Make("Battle", trnRoot, false).AddComponent<BattleManager>();
        single.mngBattle = mngBattle;
        Transform trnBattle = mngBattle.transform;
        mngBattle.trnMonsterLarge = Make("Large", trnBattle, false).transform;
        Monster(mngBattle.trnMonsterLarge, false);
        mngBattle.trnMonsterRegular = Make("Regular", trnBattle, false).transform;
        mngBattle.trnMonsterSmall = Make("Small", trnBattle, false).transform;
        // With i of 0 and 1 a regular monster is added too, giving two regular and three small
        // monsters.
        for (int i = 0; i < 3; i++)
        {
            if (i < 2)
                Monster(mngBattle.trnMonsterRegular, false);
            Monster(mngBattle.trnMonsterSmall, false);
        }
        mngBattle.trnBoss = Make("Boss", trnBattle, false).transform;
        Monster(mngBattle.trnBoss, true);
        // trnMonsters starts as the Large group; Target and MonsterHP in Program read whichever
        // group it points to.
        mngBattle.trnMonsters = mngBattle.trnMonsterLarge;
        mngBattle.imgMonster = Sprites("Monster", 49).ToArray();
        mngBattle.imgMonster2 = Sprites("Monster2_", 49).ToArray();
        mngBattle.imgMonsterGlow = Sprites("Glow", 49).ToArray();
        mngBattle.imgMonsterPattern = Sprites("Pattern", 10).ToArray();
        mngBattle.objBattleUI = Make("BattleUI", trnBattle, false);
        mngBattle.trnBackground = Children(Make("Background", trnBattle).transform, 3);
        mngBattle.imgBacground1 = Sprites("Background1_", 14).ToArray();
        mngBattle.imgBacground2 = Sprites("Background2_", 7).ToArray();
        mngBattle.imgBacground3 = Sprites("Background3_", 7).ToArray();
        mngBattle.imgBacground4 = Sprites("Background4_", 7).ToArray();
        mngBattle.twnCharacterTurn = Add<TweenPosition>("CharacterTurn", trnBattle);
        mngBattle.twnMonsterTurn = Add<TweenPosition>("MonsterTurn", trnBattle);
        mngBattle.twnBattleStart = Add<TweenPosition>("BattleStart", trnBattle);
        // StartTurn runs when the battle-start tween finishes.
        mngBattle.twnBattleStart.onFinished.Add(new EventDelegate(mngBattle.StartTurn));
        mngBattle.twnBattleEnd = Add<TweenPosition>("BattleEnd", trnBattle);
        mngBattle.twnNextBattle = Add<TweenPosition>("NextBattle", trnBattle);
        // The end-turn button sits under BattleUI, so it is active in the hierarchy only while
        // BattleUI is on.
        mngBattle.twnTurnButton = Add<TweenPosition>("EndTurn", mngBattle.objBattleUI.transform);
        Button(mngBattle.twnTurnButton.gameObject, mngBattle.ClickEndTurnButton);
        mngBattle.objSelect = Make("Select", trnBattle, false);
        // Six children; Program reads child 3's label as the stage text.
        Children(mngBattle.objSelect.transform, 6);
        mngBattle.objDeadUI = Make("Dead", trnBattle, false);
        mngBattle.objDeadUI.AddComponent<UIPanel>();
        Transform trnRebirth = Make("Rebirth", mngBattle.objDeadUI.transform).transform;
        // Both rebirth buttons call ClickRebirth.
        Button(Make("jem", trnRebirth), mngBattle.ClickRebirth);
        Button(Make("ad", trnRebirth), mngBattle.ClickRebirth);
        // Lobby on the dead screen hides that screen and the battle, and shows the lobby.
        Leave(Make("Lobby", mngBattle.objDeadUI.transform), mngBattle.objDeadUI, mngLobby.gameObject);
        mngBattle.objEndChallenge = Make("EndChallenge", trnBattle, false);
        Leave(Make("Lobby", Children(mngBattle.objEndChallenge.transform, 2)), mngBattle.objEndChallenge, mngLobby.gameObject);
        mngBattle.objWinUI = Make("Win", trnBattle, false);
        mngBattle.txtMemory = Add<UILabel>("Memory", trnBattle);
        mngBattle.txtMemory2 = Add<UILabel>("Memory2", trnBattle);
        mngBattle.trnReward = Make("Reward", trnBattle).transform;
        mngBattle.txtGetTear = Add<UILabel>("Tear", mngBattle.trnReward);
        mngBattle.txtGetItem = Add<UILabel>("Item", mngBattle.trnReward);
        mngBattle.txtGetRare = Add<UILabel>("Rare", mngBattle.trnReward);
        mngBattle.imgItem = new UI2DSprite[] { Add<UI2DSprite>("ItemImage", mngBattle.trnReward), Add<UI2DSprite>("ItemImage2", mngBattle.objWinUI.transform) };
        mngBattle.txtRewardTear = Labels(Make("RewardTear", mngBattle.objWinUI.transform).transform, 2).ToArray();
        mngBattle.txtRewardItem = Labels(Make("RewardItem", mngBattle.objWinUI.transform).transform, 2).ToArray();
        mngBattle.txtRewardRare = Labels(Make("RewardRare", mngBattle.objWinUI.transform).transform, 2).ToArray();
        mngBattle.trnChallengeReward = Make("ChallengeReward", trnBattle, false).transform;
        for (int i = 0; i < 3; i++)
        {
            StateCard card = Add<StateCard>(i.ToString(), mngBattle.trnChallengeReward.GetChild(0));
            card.gameObject.AddComponent<TweenRotation>();
            card.gameObject.AddComponent<BoxCollider2D>();
            Button(card.gameObject, mngBattle.AddChallengeReward);
        }
        mngBattle.txtMonsterScript = Add<UILabel>("MonsterScript", trnBattle);
        mngSetting.txtMon = mngBattle.txtMonsterScript.transform;
        mngBattle.trnChallenge = Make("Challenge", trnBattle, false).transform;
        mngBattle.btnRebirth1 = Make("Rebirth", trnBattle, false);
        mngBattle.trnViewCard = Make("ViewCard", trnBattle, false).transform;
        mngBattle.trnViewCard.GetChild(0).GetComponent<BoxCollider2D>();
        Close(mngBattle.trnViewCard.GetChild(0).gameObject, mngBattle.trnViewCard.gameObject);
        mngBattle.trnViewCard.GetChild(1).GetComponent<UIPanel>();
        for (int i = 0; i < 40; i++)
            Button(Add<StateCard>(i.ToString(), mngBattle.trnViewCard.GetChild(1), false).gameObject, mngBattle.ClickViewCard);
        mngBattle.objMemoryCore = Make("MemoryCore", trnBattle, false);
        mngBattle.objMemoryGeneral = Make("MemoryGeneral", trnBattle, false);
        Button(mngBattle.objMemoryCore, mngBattle.ClickMemory);
        Button(mngBattle.objMemoryGeneral, mngBattle.ClickMemory);
        mngBattle.btnEpilogue = Make("Epilogue", mngBattle.objWinUI.transform, false).transform;
        // Epilogue on the win screen hides that screen and the battle, and shows the epilogue.
        Leave(mngBattle.btnEpilogue.gameObject, mngBattle.objWinUI, scnEpilogue.gameObject);
        mngBattle.btnNormal = Children(Make("Normal", mngBattle.objWinUI.transform, false).transform, 3);
        Leave(mngBattle.btnNormal.GetChild(0).gameObject, mngBattle.objWinUI, mngLobby.gameObject);
        // Child 2 of Normal calls PlayNextStage and then SetToken.
        Button(mngBattle.btnNormal.GetChild(2).gameObject, mngBattle.PlayNextStage, mngToken.SetToken);
        // Clicking the battle object itself hides the win UI.
        ButtonClick btnBattle = Button(mngBattle.gameObject);
        btnBattle.Button_Check = false;
        Switch(btnBattle, mngBattle.objWinUI, false);
        // The battle's scnLobby is an Upgrade object under root. Its child 7 has six children and
        // leads back to the lobby.
        mngBattle.scnLobby = Make("Upgrade", trnRoot, false).transform;
        Children(mngBattle.scnLobby, 8);
        Children(mngBattle.scnLobby.GetChild(7), 6);
        Leave(mngBattle.scnLobby.GetChild(7).gameObject, mngBattle.scnLobby.gameObject, mngLobby.gameObject);
        mngBattle.eftUpgrade = Make("UpgradeEffect", trnBattle, false).transform;
        Button(mngBattle.eftUpgrade.gameObject);
        mngBattle.winReward = Make("RewardWindow", trnBattle, false);
        mngBattle.objMemory = Make("MemoryButton", trnBattle, false);
        mngBattle.trnInfo = Make("Info", trnBattle, false).transform;
        Children(mngBattle.trnInfo.GetChild(0), 3);
        Children(mngBattle.trnInfo.GetChild(1).GetChild(2), 6);
        // The info panel closes itself on click.
        Close(mngBattle.trnInfo.gameObject, mngBattle.trnInfo.gameObject);

        neo = Make("Neo", trnBattle).AddComponent<StateCharacter>();
        neo.tag = "Character";
        neo.gameObject.AddComponent<BoxCollider2D>();
        neo.gameObject.AddComponent<TweenPosition>();
        neo.gameObject.AddComponent<TweenPosition2>();
        // Neo's child 1 has seven children and Neo has four; NeoHP in Program reads child 1, child
        // 0.
        Children(neo.transform.GetChild(1), 7);
        Children(neo.transform, 4);
        mngBattle.trnCharacter = neo.transform;
        // Neo's base draw is 5.
        neo.cntBaseDraw = 5;
        neo.imgDeck = Make("Deck", trnBattle).transform;
        neo.txtCost = Add<UILabel>("Cost", trnBattle);
        // Ten cost pips.
        neo.trnCost = Children(Make("CostPips", trnBattle).transform, 10);
        neo.eftCostRecover = Make("CostRecover", trnBattle, false).transform;
        neo.txtCurrCardCount = Add<UILabel>("DeckCount", trnBattle);
        neo.txtUsedCardCount = Add<UILabel>("UsedCount", trnBattle);
        Button(neo.imgDeck.gameObject, mngBattle.ClickDeckView);
        Button(neo.txtUsedCardCount.gameObject, mngBattle.ClickDeckView3);
        neo.trnSkill = Make("Skills", mngBattle.objBattleUI.transform).transform;
        // Three skill buttons under BattleUI, each calling UseSkill.
        for (int i = 0; i < 3; i++)
            Button(Make(i.ToString(), neo.trnSkill), neo.UseSkill);
        neo.eftSkill = Make("SkillEffect", trnBattle, false).transform;
        // trnFrize starts hidden; Fight in Program plays no turn while it is active.
        neo.trnFrize = Make("Frize", trnBattle, false).transform;

        cardCursor = Add<CardCursor>("CardCursor", trnBattle, false);
        cardCursor.gameObject.AddComponent<UI2DSprite>();
        // The sprite on the cursor's child 4 starts disabled.
        cardCursor.transform.GetChild(4).GetComponent<UI2DSprite>().enabled = false;
        cardCursor.infoCard = Make("CardInfo", trnBattle, false);
        cardCursor.objCanUse = Make("CanUse", cardCursor.transform, false);
        cardCursor.objArrow1 = Make("Arrow1", trnBattle, false);
        cardCursor.objArrow2 = Make("Arrow2", trnBattle, false);
        cardCursor.trnLockOn = Make("LockOn", trnBattle).transform;
        for (int i = 0; i < 3; i++)
            Add<UI2DSprite>(i.ToString(), cardCursor.trnLockOn, false);
        objHand = Make("Hand", mngBattle.objBattleUI.transform);
        objHand.AddComponent<BoxCollider2D>();
        neo.trnCards = Make("Cards", objHand.transform).transform;
        // Ten hand slots, hidden at start. Each points objCursor at the shared card cursor that
        // PlayHand sends trigger messages to.
        for (int i = 0; i < 10; i++)
        {
            StateCard card = Add<StateCard>(i.ToString(), neo.trnCards, false);
            card.gameObject.AddComponent<TweenPosition>();
            card.objCursor = cardCursor.gameObject;
        }
    }

    static void BuildLoading()
    {
        mngLoading = Make("Loading", trnRoot).AddComponent<LoadingSceneManager>();
        mngLoading.bar = Add<UI2DSprite>("Bar", mngLoading.transform);
        mngLoading.time = Add<UILabel>("Time", mngLoading.transform);
        mngLoading.textScript = Add<UILabel>("Percent", mngLoading.transform);
        // Program clicks LoadingScreen, which calls ClickLoading.
        mngLoading.objLoading = Make("LoadingScreen", mngLoading.transform);
        Button(mngLoading.objLoading, mngLoading.ClickLoading);
    }

    static ButtonClick Menu(string name, GameObject window, params EventDelegate.Callback[] calls)
    {
        // Each menu button sits under the lobby's Menu, shows its window, runs its calls and plays
        // the Menu1 click sound.
        ButtonClick btn = Button(Make(name, trnMenu), calls);
        Switch(btn, window, true);
        btn.gameObject.AddComponent<ButtonSound>().sndClick = SoundManager.sfx.Menu1;
        return btn;
    }

    static void BuildMenu()
    {
        trnMenu = Make("Menu", mngLobby.transform).transform;
        Menu("Status", mngStatus.gameObject);
        Menu("Shop", mngShop.gameObject);
        Menu("Quest", mngQuest.gameObject);
        Menu("Challenge", mngChallenge.gameObject, mngChallenge.CheckChallengeMode);
        Menu("Setting", mngSetting.gameObject);
        Menu("Deck", single.mngDeck.gameObject);
        Menu("Angel", single.mngAngel.gameObject);
        Menu("Create", single.mngCreate.gameObject);
        Menu("Help", mngLanguage.trnTutorial.gameObject, mngLanguage.SetTutorial);
        // Battle also hides the lobby, so opening it swaps the lobby for the battle.
        Switch(Menu("Battle", mngBattle.gameObject), mngLobby.gameObject, false);
    }

    public static GameObject MenuButton(string name)
    {
        // Linear search by child name; the first match wins, and null means no entry has that
        // name.
        for (int i = 0; i < trnMenu.childCount; i++)
        {
            if (trnMenu.GetChild(i).name == name)
                return trnMenu.GetChild(i).gameObject;
        }
        return null;
    }
}
