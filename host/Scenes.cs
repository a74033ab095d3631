// The game's scenes, built in code: for each scene the code loads by name, only the objects, tags,
// components and inspector values its scripts look up. Fields a scene would wire and that are left
// unset here are filled by Wire.
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    static bool installed;

    // Root objects of the scene being built, by name: two fields of one name share one object.
    static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();

    /// <summary>
    /// Subscribes once to SceneManager.sceneLoaded; each load then builds the scene of that name.
    /// </summary>
    public static void Install()
    {
        if (installed)
        {
            return;
        }
        installed = true;
        SceneManager.sceneLoaded += Build;
    }

    // Runs while the stand-in builds the scene: Awake and OnEnable come after it returns.
    static void Build(Scene scene, LoadSceneMode mode)
    {
        roots.Clear();
        switch (scene.name)
        {
            case "2.0_Menu-c#": Menu(); break;
            case "2.0_Config-c#": Config(); break;
            case "2.0_Game-c#": Game(false); break;
            case "2.0_Penalty-c#": Game(true); break;
            case "2.0_WorldCup-c#": WorldCup(); break;
            case "2.0_Rewards-c#": Rewards(); break;
            case "2.0_Shop-c#": Shop(); break;
            case "2.0_Tournament-c#":
            case "2.0_Season-c#":
            case "BuyCoinPack-c#":
                Console.WriteLine("Scene " + scene.name + " holds none of the game's code.");
                break;
            default:
                Console.WriteLine("No scene is called " + scene.name + ".");
                break;
        }
    }

    // ---------------------------------------------------------------- scenes

    static void Menu()
    {
        // The wallet listens before the menu raises the starter coins.
        Wire(Add<CoinsManager>("CoinsManager"));
        Settings(Add<ObjectsInGame>("ObjectsInGame"));

        Off(Place("messagesLocker", typeof(Button)));
        Wire(Add<MessageManager>("MessageManager"));

        // Help stories; the welcome chains into the coach roulette that gives the first team.
        StoryManager sm = Add<StoryManager>("StoryManager");
        sm.storiesParent = Off(Place("storiesParent"));
        sm.stories = new List<StoryManager.Story>
        {
            Story(sm, "Welcome", 240, true),
            Story(sm, "Coach", 241, false),
            Story(sm, "Tournaments", 242, false),
            Story(sm, "Season", 243, false)
        };
        TeamsRoulette roulette = sm.stories[1].panel.AddComponent<TeamsRoulette>();
        Wire(roulette, sm.stories[1].panel.transform);
        roulette.rewardIcon.gameObject.AddComponent<DOTweenAnimation>().id = "IconFadeIn";

        // The ticket roulette.
        GameObject locker = Off(Place("rouletteLocker", typeof(Button)));
        Button spin = Child(locker.transform, "btnSpin", typeof(Button)).GetComponent<Button>();
        Place("btnRoulette", typeof(Button), typeof(DOTweenAnimation)).GetComponent<DOTweenAnimation>().id = "Active";
        RouletteSounds sounds = Add<RouletteSounds>("RouletteSounds");
        sounds.audioSource = sounds.gameObject.AddComponent<AudioSource>();
        RouletteTriesManager tries = Add<RouletteTriesManager>("RouletteTriesManager");
        tries.rouletteWheel = Child(locker.transform, "rouletteWheel").transform;
        ClockManager clock = Add<ClockManager>("ticketClock");
        clock.clockKey = "FreeTicketClock";
        clock.waitSeconds = 86400;

        Place("mainGroup", typeof(CanvasGroup));
        GameObject options = Off(Place("tournamentOptions", typeof(CanvasGroup)));
        GameObject selector = Off(Place("seasonSelector", typeof(CanvasGroup)));

        GameObject menu = Place("MainMenu", typeof(MainMenuManager), typeof(FreeRouletteTickets), typeof(RoulettePurchasesManager),
            typeof(TournamentSelector), typeof(SeasonSelector), typeof(PrivacyPolicyButton));
        menu.GetComponent<MainMenuManager>().rouletteSoundsObject = sounds;
        menu.GetComponent<MainMenuManager>().btnSpin = spin;
        menu.GetComponent<FreeRouletteTickets>().clock = clock;
        menu.GetComponent<PrivacyPolicyButton>().privacyUrl = "https://example.com/privacy";
        Wire(menu.GetComponent<TournamentSelector>(), options.transform);
        Wire(menu.GetComponent<SeasonSelector>(), selector.transform);
        foreach (Component c in menu.GetComponents<MonoBehaviour>())
        {
            Wire(c);
        }

        Wire(Add<DataSupervision>("DataSupervision"));
    }

    static void Config()
    {
        SelectionMainController smc = Add<SelectionMainController>("SelectionMainController");
        smc.strMainBarP1 = StatBar("strMainBarP1");
        smc.timeMainBarP1 = StatBar("timeMainBarP1");
        smc.accMainBarP1 = StatBar("accMainBarP1");
        smc.strMainBarP2 = StatBar("strMainBarP2");
        smc.timeMainBarP2 = StatBar("timeMainBarP2");
        smc.accMainBarP2 = StatBar("accMainBarP2");
        Wire(smc);
        Settings(Add<ObjectsInGame>("ObjectsInGame"));
    }

    static void Game(bool penalties)
    {
        Place("MainCamera", typeof(Camera)).tag = "MainCamera";
        Settings(Add<ObjectsInGame>("ObjectsInGame"));

        // The pitch runs along x: the player defends x < 0 and attacks +x.
        GameObject basket = Tagged("PlayerBasketCenter", "PlayerBasketCenter", new Vector3(-6.5f, -0.81f, -0.7f));
        Tagged("playerGoalTrigger", "playerGoalTrigger", new Vector3(-6.5f, -0.81f, -0.7f), typeof(BoxCollider));
        Tagged("opponentGoalTrigger", "opponentGoalTrigger", new Vector3(6.5f, -0.81f, -0.7f), typeof(BoxCollider));
        Tagged("Ball", "ball", new Vector3(0, -0.81f, -0.7f), typeof(BallManager), typeof(Rigidbody), typeof(TrailRenderer), typeof(Collider));
        for (int i = 1; i <= 5; i++)
        {
            Tagged("PlayerCap" + i, "Player", new Vector3(-i, -0.81f, -0.7f), typeof(playerController), typeof(Rigidbody), typeof(BoxCollider));
            Tagged("Player2Cap" + i, "Player_2", new Vector3(i, -0.81f, -0.7f), typeof(playerController), typeof(Rigidbody), typeof(BoxCollider));
            Tagged("OpponentCap" + i, "Opponent", new Vector3(i, -0.81f, -0.7f), typeof(playerController), typeof(Rigidbody), typeof(BoxCollider));
        }
        Tagged("PlayerAI", "playerAI", Vector3.zero, typeof(PlayerAI), typeof(AudioSource));
        Tagged("OpponentAI", "opponentAI", Vector3.zero, typeof(OpponentAI));

        // The referee waits beside the pitch and walks two-point paths to the centre and back.
        Referee referee = Tagged("Referee", "Untagged", new Vector3(0, 2.47f, -6f), typeof(Referee), typeof(AudioSource)).GetComponent<Referee>();
        referee.toCenterPath = new Transform[] { Point("toCenterPath0", new Vector3(0, 2.47f, -3f)), Point("toCenterPath1", new Vector3(0, 2.47f, -0.7f)) };
        referee.returnPath = new Transform[] { Point("returnPath0", new Vector3(0, 2.47f, -3f)), Point("returnPath1", new Vector3(0, 2.47f, -6f)) };
        Wire(referee);
        Wire(Add<RefereeCards>("RefereeCards"));
        Wire(Add<MatchIntro>("MatchIntro"));

        GameObject info = Place("InfoMessages", typeof(InfoMessages), typeof(DOTweenAnimation), typeof(DOTweenAnimation));
        info.GetComponents<DOTweenAnimation>()[0].id = "InfoIn";
        info.GetComponents<DOTweenAnimation>()[1].id = "InfoOut";
        Wire(info.GetComponent<InfoMessages>());

        Place("stadObject", typeof(MeshRenderer), typeof(BoxCollider));
        Wire(Add<StadiumConfig>("StadiumConfig"));

        GameObject surprise = Place("SurpriseParent", typeof(BoxCollider), typeof(DOTweenAnimation), typeof(SurpriseParent));
        Off(Child(surprise.transform, "SurpriseChild"));
        Place("WeatherManager", typeof(WeatherManager));

        // The score board: goal labels blink, name labels beat on the side whose turn it is.
        Place("playerGoalsLabel", typeof(Text), typeof(DOTweenAnimation));
        Place("opponentGoalsLabel", typeof(Text), typeof(DOTweenAnimation));
        Place("playerNameLabel", typeof(Text), typeof(HeartBeatAnimationEffect));
        Place("opponentNameLabel", typeof(Text), typeof(HeartBeatAnimationEffect));
        Off(Place("displayGroup", typeof(DOTweenAnimation)));
        Off(Place("penaltiesDisplayGroup", typeof(DOTweenAnimation)));
        GlobalGameManager ggm = Add<GlobalGameManager>("GlobalGameManager");
        ggm.gameObject.AddComponent<AudioSource>();
        ggm.referee = referee;
        ggm.playerBasket = basket;
        // The result, pause and leave panels hold the widgets the code shows with them.
        ggm.gameResultLocker = Off(Place("gameResultLocker"));
        Inside(ggm, ggm.gameResultLocker.transform, "winnerImage", "statusLabel", "btnMultiFunction");
        Inside(ggm, ggm.btnMultiFunction.transform, "btnMultiFunctionLabel");
        ggm.pauseGroup = Off(Place("pauseGroup"));
        Inside(ggm, ggm.pauseGroup.transform, "btnMenu", "btnContinue");
        ggm.loseAlertGroup = Off(Place("loseAlertGroup"));
        Inside(ggm, ggm.loseAlertGroup.transform, "btnConfirmMenu");
        Wire(ggm);
        if (penalties)
        {
            Wire(Add<PenaltyController>("PenaltyController"));
        }
    }

    static void WorldCup()
    {
        Wire(Add<CoinsManager>("CoinsManager"));
        Off(Place("messagesLocker", typeof(Button)));
        Wire(Add<MessagesManager>("MessagesManager"));
        WorldCupManager wcm = Add<WorldCupManager>("WorldCupManager");
        // Each panel holds the widgets the code uses while it shows; btnMenu and winnerFx, which
        // the code shows and hides on its own, stay at the root.
        wcm.worldCupInit = Add<CanvasGroup>("worldCupInit");
        Inside(wcm, wcm.worldCupInit.transform, "btnReal", "btnRandom");
        // The panels holding cards start hidden, so the cards read the round when a panel shows.
        wcm.worldCupGroups = Cards("worldCupGroups");
        Inside(wcm, wcm.worldCupGroups.transform, "btnGo");
        wcm.worldCupRound = Cards("worldCupRound");
        Inside(wcm, wcm.worldCupRound.transform, "btnPlay");
        wcm.worldCupWinner = Add<CanvasGroup>("worldCupWinner");
        Inside(wcm, wcm.worldCupWinner.transform, "winnerTeamIcon", "winnerMessageLabel", "winnerHcScIcon", "btnClaim", "btnDouble");
        Child(wcm.btnClaim.transform, "btnClaimLabel", typeof(Text));
        Wire(wcm);
        Settings(Add<ObjectsInGame>("ObjectsInGame"));
    }

    static void Rewards()
    {
        RewardsManager rm = Add<RewardsManager>("RewardsManager");
        rm.gameObject.AddComponent<AudioSource>();
        rm.touToggles = new List<GameObject>();
        foreach (GameRules rule in Enum.GetValues(typeof(GameRules)))
        {
            rm.touToggles.Add(Place("tglTournament" + rule, typeof(Toggle)));
        }
        Wire(rm);
        Settings(Add<ObjectsInGame>("ObjectsInGame"));
    }

    static void Shop()
    {
        Wire(Add<CoinsManager>("CoinsManager"));
        Off(Place("messagesLocker", typeof(Button)));
        Wire(Add<MessagesManager>("MessagesManager"));

        // One league element a teams group, named by its index, its button on its first child.
        LeaguesGroupManager lgm = Add<LeaguesGroupManager>("LeaguesGroupManager");
        lgm.elementsContainer = Place("elementsContainer", typeof(RectTransform)).GetComponent<RectTransform>();
        for (int i = 0; i < TeamsGroupsManager.TotalTeamsGroups(); i++)
        {
            GameObject element = Child(lgm.elementsContainer, i.ToString());
            Child(element.transform, "btnLeague" + i, typeof(Button));
            element.AddComponent<LeagueElement>().btn = element.transform.GetChild(0).GetComponent<Button>();
        }
        Wire(lgm);
        // The teams panel on the teams groups' object, its text a child of it.
        Wire(lgm.teamsGroups.AddComponent<TeamsPanel>(), lgm.teamsGroups.transform);

        // One formation element a formation; its widgets are its children ("Formation2/btnHcPurchase").
        for (int i = 0; i < FormationsManager.forms.Count; i++)
        {
            FormationElement fe = Add<FormationElement>("Formation" + i);
            fe.formIntId = i;
            fe.formStrId = "formation_" + i;
            Wire(fe, fe.transform);
        }
        Place("FormationsPurchaseManager", typeof(FormationsPurchaseManager));
        Place("DailyOffer", typeof(DailyOffer));

        ClockManager clock = Add<ClockManager>("goldClock");
        clock.clockKey = "FreeGoldClock";
        clock.waitSeconds = 3600;
        FreeGoldManager fgm = Add<FreeGoldManager>("FreeGoldManager");
        fgm.clock = clock;
        Wire(fgm);
        Settings(Add<ObjectsInGame>("ObjectsInGame"));
    }

    // ---------------------------------------------------------------- pieces

    // ObjectsInGame's inspector figures: rewards and prices (the rest keep their defaults).
    static void Settings(ObjectsInGame oig)
    {
        oig.noAdsReward = 500;
        oig.videoScRewardAmount = 250;
        oig.videoHcRewardAmount = 1;
        oig.freeScRewardAmount = 100;
        oig.surpriseHardCoinsReward = 1;
        oig.quickMatchReward = 100;
        oig.tournamentReward = 500;
        oig.penaltiesReward = 50;
        oig.formationVideoPrice = 1500;
        oig.formationHcPrice = 5;
        Wire(oig);
    }

    // A help story: its panel under the stories' parent, with its text and a close button.
    static StoryManager.Story Story(StoryManager sm, string id, int sentence, bool advanceToNext)
    {
        StoryManager.Story story = new StoryManager.Story();
        story.id = id;
        story.storyMessageIndex = sentence;
        story.advanceToNext = advanceToNext;
        story.panel = Off(Child(sm.storiesParent.transform, id + "Story"));
        story.messageLabel = Child(story.panel.transform, id + "Message", typeof(Text)).GetComponent<Text>();
        Child(story.panel.transform, "btnClose" + id, typeof(Button)).GetComponent<Button>().onClick.AddListener(sm.HideStory);
        return story;
    }

    // Fills the named fields of c with new objects under parent, as Wire would.
    static void Inside(Component c, Transform parent, params string[] fields)
    {
        foreach (string name in fields)
        {
            FieldInfo f = c.GetType().GetField(name);
            f.SetValue(c, Make(f.FieldType, name, parent));
        }
    }

    // A stat bar of ten toggles; each toggle's graphic is its own Image.
    static RectTransform StatBar(string name)
    {
        RectTransform bar = Place(name, typeof(RectTransform)).GetComponent<RectTransform>();
        for (int i = 0; i < 10; i++)
        {
            GameObject segment = Child(bar, name + "_" + i, typeof(Image), typeof(Toggle));
            segment.GetComponent<Toggle>().graphic = segment.GetComponent<Image>();
        }
        return bar;
    }

    // A hidden panel with a card pair a match of the round: "Match3" holds "Match3L" and "Match3R".
    static CanvasGroup Cards(string name)
    {
        GameObject panel = Off(Place(name, typeof(CanvasGroup)));
        for (int i = 0; i < 16; i++)
        {
            GameObject pair = Child(panel.transform, "Match" + i);
            foreach (bool right in new[] { false, true })
            {
                GameObject card = Child(pair.transform, "Match" + i + (right ? "R" : "L"), typeof(Image), typeof(DOTweenAnimation));
                Child(card.transform, card.name + "Name", typeof(Text));
                WorldCupRound round = card.AddComponent<WorldCupRound>();
                round.matchIndex = i;
                round.isRight = right;
            }
        }
        return panel.GetComponent<CanvasGroup>();
    }

    static GameObject Tagged(string name, string tag, Vector3 position, params Type[] components)
    {
        GameObject go = Place(name, components);
        go.tag = tag;
        go.transform.position = position;
        return go;
    }

    static Transform Point(string name, Vector3 position)
    {
        return Tagged(name, "Untagged", position).transform;
    }

    static T Add<T>(string name) where T : Component
    {
        return Place(name, typeof(T)).GetComponent<T>();
    }

    static GameObject Place(string name, params Type[] components)
    {
        GameObject go = New(name, components);
        roots[name] = go;
        return go;
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = New(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject New(string name, Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // ---------------------------------------------------------------- wiring

    /// <summary>
    /// Fills each unset field that a scene would wire (public or [SerializeField], of an engine
    /// object type) with a new object named after the field, holding the component the field's type
    /// asks for; a plain GameObject starts inactive. An empty array of assets (clips, materials)
    /// gets one; arrays of scene objects are placed by hand or found by the code. New objects go
    /// under parent when given, else at the root, where one of that name is reused.
    /// </summary>
    public static void Wire(Component c, Transform parent = null)
    {
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Inspected(f) || f.IsDefined(typeof(HideInInspector)))
                {
                    continue;
                }
                Type type = f.FieldType;
                if (typeof(Object).IsAssignableFrom(type) && (Object)f.GetValue(c) == null)
                {
                    f.SetValue(c, Make(type, f.Name, parent));
                }
                else if (type.IsArray && IsAsset(type.GetElementType()) && (f.GetValue(c) == null || ((Array)f.GetValue(c)).Length == 0))
                {
                    Array one = Array.CreateInstance(type.GetElementType(), 1);
                    one.SetValue(Make(type.GetElementType(), f.Name, parent), 0);
                    f.SetValue(c, one);
                }
            }
        }
    }

    /// <summary>
    /// A field the inspector shows: public or [SerializeField], not static, not [NonSerialized].
    /// </summary>
    public static bool Inspected(FieldInfo f)
    {
        return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    static bool IsAsset(Type type)
    {
        return typeof(Object).IsAssignableFrom(type) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type);
    }

    static Object Make(Type type, string name, Transform parent)
    {
        if (IsAsset(type))
        {
            // Assets: sprites, clips, materials.
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        GameObject go;
        if (parent != null || !roots.TryGetValue(name, out go))
        {
            go = parent == null ? Place(name) : Child(parent, name);
            if (type == typeof(GameObject))
            {
                go.SetActive(false);
            }
        }
        if (type == typeof(GameObject))
        {
            return go;
        }

        Component c = go.GetComponent(type);
        if (c == null)
        {
            c = go.AddComponent(Concrete(type));
            if (c.GetType().Assembly == typeof(GlobalGameManager).Assembly)
            {
                Wire(c, parent);
            }
        }
        return c;
    }

    static Type Concrete(Type type)
    {
        if (type == typeof(Graphic))
        {
            return typeof(Image);
        }
        if (type == typeof(Renderer))
        {
            return typeof(MeshRenderer);
        }
        return type;
    }
}
