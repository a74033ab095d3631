/*
 * Runs the main menu scene. On enable it loads saved player and coach data and grants starter
 * rewards on the first run. It then wires the menu buttons and two EventManager events and saves a
 * fresh NextMatchData. Each game-mode button fills fields of that shared matchData, saves it and
 * loads a scene; the tournament, season and World Cup buttons first branch on their saved
 * progress. A roulette spin takes a ticket from the saved player data, and the handler for the
 * spin-end event re-reads that data, so the spin button follows the stored ticket count.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Its handlers fetch FreeRouletteTickets, TournamentSelector, SeasonSelector,
/// RoulettePurchasesManager and PrivacyPolicyButton from this same GameObject with GetComponent and
/// use the result without a null check.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    [Header("Roulette")]
    public GameObject rouletteLocker;
    public Button btnSpin, btnRoulette;

    [Header("Roulette Sounds")]
    public RouletteSounds rouletteSoundsObject;
    public AudioClip stopperSound, endSound;

    [Header("Game Modes Selection")]
    public Button btnSeason;
    /// <summary>
    /// Optional badges that Start shows for a mode with saved progress; each is null-checked before
    /// use.
    /// </summary>
    public GameObject alertSeason;
    public Button btnTournament;
    public GameObject alertTournament;
    public Button btnWorldCup;
    public GameObject alertWorldCup;
    public Button btnQuickMatch;
    public Button btnTwoPlayers;
    public Button btnPenalties;
    
    [Header("Other Scenes")]
    public Button btnShop;
    public Text versionInfoLabel;

    [Header("Option Buttons")]
    public Button btnOptions;
    public GameObject optionsPanel;
    public Button btnVideoReward_1, btnVideoReward_2, btnTicketVideoReward, btnMoreGames, btnRemoveAds, btnPrivacy;

    [Header("GameCenter Buttons")]
    public Button btnLoginLogout;
    public Button btnLeader, btnAchiev;

    [Header("Canvas Groups")]
    public GameObject mainGroup;
    public GameObject seasonSelector;
    public GameObject noAdsPanel, rateMePanel, capsRewardPanel, tournamentOptions, loadingPanel, versionNotes;


    /// <summary>
    /// Cached player data; the roulette handlers re-read it from disk before each use rather than
    /// relying on this copy.
    /// </summary>
    private SavedPlayerData spd;
    /// <summary>
    /// Shared by the mode handlers: OnEnable creates it, then each handler sets its own fields and
    /// saves it before loading the next scene.
    /// </summary>
    private NextMatchData matchData;
    private TournamentData td;
    /// <summary>
    /// Holds one-time help flags; each flag is cleared, saved and read back, so its help is shown
    /// once.
    /// </summary>
    private CoachData coachData;
    private GameTypes gt;

    private bool lastVideoReward;
    private int rewardType;

    /// <summary>
    /// Resets the time scale to 1 and sets the fixed step to 0.02 times it, which is 0.02 s here,
    /// and clears GlobalGameManager.isReady.
    /// </summary>
    void Awake()
    {
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F * Time.timeScale;
        GlobalGameManager.isReady = false;
    }

    void OnEnable()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        // A true flag stored under this key, which PurchaseNoAds writes, hides the remove-ads
        // button.
        if (SerializationManager.ReadFileBool("topsecret", false)) btnRemoveAds.gameObject.SetActive(false);
        
        coachData = FilesOperations.ReadSavedCoachData();
        // First run only: shows the welcome help and clears the flag, then grants a random team
        // from group 0, starting tickets, coins and two formations.
        if (coachData.firstTimeRunning)
        {
            EventManager.CallShowHelp("Welcome");

            coachData.firstTimeRunning = false;
            FilesOperations.SaveCoachData(coachData);
            coachData = FilesOperations.ReadSavedCoachData();

            spd = FilesOperations.ReadSavedPlayerData();
            // If either of two other save files exists in persistentDataPath, the player gets 5
            // tickets and a message built from sentence 222. Otherwise, when the scene has no
            // StoryManager, the player gets 1 ticket and sentence 223. With a StoryManager
            // present, this block grants no team and no tickets.
            if (File.Exists(Application.persistentDataPath + "/ScslPlayerData.dat"))
            {
                spd.playerTickets = 5;

                // Random.Range with ints excludes the upper bound, so idx lies in 0..Count-1; for
                // example, 16 teams gives 0 to 15.
                int idx = UnityEngine.Random.Range(0, TeamsGroupsManager.GetTeamsGroupByIndex(0).teams.Count);
                string tName = TeamsManager.GetTeamByIndex(0, idx).teamName;
                FilesOperations.SetTeamPurchased(0, idx);
                // The translated sentence has its #VAR# token replaced by the name of the granted
                // team.
                EventManager.CallShowMessage("Soccer Caps League", SentencesReader.instance.Translation(222, -1).Replace("#VAR#", tName));
            }
            else if (File.Exists(Application.persistentDataPath + "/ScslAmericaPlayerData.dat"))
            {
                spd.playerTickets = 5;

                int idx = UnityEngine.Random.Range(0, TeamsGroupsManager.GetTeamsGroupByIndex(0).teams.Count);
                string tName = TeamsManager.GetTeamByIndex(0, idx).teamName;
                FilesOperations.SetTeamPurchased(0, idx);
                EventManager.CallShowMessage("Soccer Caps America", SentencesReader.instance.Translation(222, -1).Replace("#VAR#", tName));
            }
            else if (FindObjectOfType(typeof(StoryManager)) == null)
            {
                int idx = UnityEngine.Random.Range(0, TeamsGroupsManager.GetTeamsGroupByIndex(0).teams.Count);
				string tName = TeamsManager.GetTeamByIndex(0, idx).teamName;
                FilesOperations.SetTeamPurchased(0, idx);
                EventManager.CallShowMessage("Soccer Caps", SentencesReader.instance.Translation(223, -1).Replace("#VAR#", tName));
                spd.playerTickets = 1;
            }
            // Runs after all three branches and also when none of them applies; in that case it
            // saves the data exactly as just re-read.
            FilesOperations.SavePlayerData(spd);

            // The coins and formations 0 and 4 are granted on every first run, whichever branch
            // ran above.
            EventManager.CallAddSoftCoins(2500);
            EventManager.CallAddHardCoins(5);

            FilesOperations.UnlockFormation(0);
            FilesOperations.UnlockFormation(4);
        }

        // The roulette button plays its "Active" tween only when at least one ticket remains.
        if (spd.playerTickets > 0)
            btnRoulette.gameObject.GetComponent<DOTweenAnimation>().DOPlayById("Active");
        GetComponent<FreeRouletteTickets>().UpdateState();

        // Removing before adding leaves exactly one subscription per handler, even if OnEnable
        // runs again after a disable.
        EventManager.OnRouletteTicketsPurchased -= RouletteTicketsPurchased;
        EventManager.OnRouletteTicketsPurchased += RouletteTicketsPurchased;
        
        EventManager.OnRouletteEnds -= OnRouletteSpinEnds;
        EventManager.OnRouletteEnds += OnRouletteSpinEnds;

        // Each listener added here is removed one-for-one in OnDisable. A button added here
        // without a matching removal there would stack a duplicate handler on every re-enable.
        btnRoulette.onClick.AddListener(RoulettePanel);
        btnSpin.onClick.AddListener(RouletteSpinStart);
        btnSeason.onClick.AddListener(Season);
        btnTournament.onClick.AddListener(Tournament);
        btnWorldCup.onClick.AddListener(WorldCup);
        btnQuickMatch.onClick.AddListener(QuickGame);
        btnTwoPlayers.onClick.AddListener(TwoPlayersGame);
        btnPenalties.onClick.AddListener(PenaltyKickGame);
        btnShop.onClick.AddListener(GoToShop);
        btnOptions.onClick.AddListener(OptionsPanel);
        btnMoreGames.onClick.AddListener(MoreGames);
        btnRemoveAds.onClick.AddListener(NoAds);
        btnPrivacy.onClick.AddListener(PrivacyPolicy);
        btnLoginLogout.onClick.AddListener(LoginLogout);
        btnLeader.onClick.AddListener(ShowLeader);
        btnAchiev.onClick.AddListener(ShowAchiev);

        // Replaces any saved NextMatchData with a fresh one that carries only the player name, so
        // every mode handler starts from default fields.
        CreateMatchData();
    }

    /// <summary>
    /// Each mode with saved progress gets a looping 10-unit vertical ping-pong move and its alert
    /// badge. The three buttons use periods of 0.7, 0.8 and 0.6 s.
    /// </summary>
    void Start()
    {
        versionInfoLabel.text = "Version " + Application.version;
        if (FilesOperations.IsTournamentStarted())
        {
            iTween.MoveAdd(this.btnTournament.gameObject, iTween.Hash("time", 0.7f, "y", 10f, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
            if (alertTournament) alertTournament.SetActive(true);
        }
        if (FilesOperations.IsSeasonStarted())
        {
            iTween.MoveAdd(this.btnSeason.gameObject, iTween.Hash("time", 0.8f, "y", 10f, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
            if (alertSeason) alertSeason.SetActive(true);
        }
        if (FilesOperations.IsWorldCupStarted())
        {
            iTween.MoveAdd(this.btnWorldCup.gameObject, iTween.Hash("time", 0.6f, "y", 10f, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
            if (alertWorldCup) alertWorldCup.SetActive(true);
        }
    }

    void OnDisable()
    {
        EventManager.OnRouletteTicketsPurchased -= RouletteTicketsPurchased;
        EventManager.OnRouletteEnds -= OnRouletteSpinEnds;

        btnRoulette.onClick.RemoveListener(RoulettePanel);
        btnSpin.onClick.RemoveListener(RouletteSpinStart);
        btnSeason.onClick.RemoveListener(Season);
        btnTournament.onClick.RemoveListener(Tournament);
        btnWorldCup.onClick.RemoveListener(WorldCup);
        btnQuickMatch.onClick.RemoveListener(QuickGame);
        btnTwoPlayers.onClick.RemoveListener(TwoPlayersGame);
        btnPenalties.onClick.RemoveListener(PenaltyKickGame);
        btnShop.onClick.RemoveListener(GoToShop);
        btnOptions.onClick.RemoveListener(OptionsPanel);
        btnMoreGames.onClick.RemoveListener(MoreGames);
        btnRemoveAds.onClick.RemoveListener(NoAds);
        btnPrivacy.onClick.RemoveListener(PrivacyPolicy);
        btnLoginLogout.onClick.RemoveListener(LoginLogout);
        btnLeader.onClick.RemoveListener(ShowLeader);
        btnAchiev.onClick.RemoveListener(ShowAchiev);
    }

    /// <summary>
    /// Refreshes spd and shows the overlay, adding RoulettePanelClosed to the overlay's click. The
    /// purchase and close handlers also call it to refresh spd.
    /// </summary>
    void RoulettePanel()
    {
        spd = FilesOperations.ReadSavedPlayerData();

        rouletteLocker.SetActive(true);
        rouletteLocker.GetComponent<Button>().onClick.AddListener(RoulettePanelClosed);
    }

    /// <summary>
    /// The ticket is spent and saved before CallRouletteStarts, so anything that reads the file
    /// after the event sees one ticket fewer. The count is not checked here; OnRouletteSpinEnds is
    /// what disables btnSpin once the count reaches 0.
    /// </summary>
    void RouletteSpinStart()
    {
        spd = FilesOperations.ReadSavedPlayerData();

        btnSpin.interactable = false;
        spd.playerTickets -= 1;

        rouletteSoundsObject.BeginOfTry(stopperSound);

        FilesOperations.SavePlayerData(spd);
        rouletteLocker.GetComponent<Button>().interactable = false;
        EventManager.CallRouletteStarts();
        GetComponent<FreeRouletteTickets>().ReloadTicketsData();
    }

    /// <summary>
    /// Unlocks the overlay, and enables spinning only if the stored count is above 0. For example,
    /// 1 ticket before a spin leaves 0, so the button stays off.
    /// </summary>
    void OnRouletteSpinEnds()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        rouletteSoundsObject.EndOfTry(endSound);
        rouletteLocker.GetComponent<Button>().interactable = true;
        btnSpin.interactable = spd.playerTickets > 0;
    }

    void RouletteTicketsPurchased()
    {
        RoulettePanel();
        GetComponent<FreeRouletteTickets>().UpdateState();
    }

    /// <summary>
    /// Refreshes data and ticket state, then removes the listener before hiding the overlay, so the
    /// next RoulettePanel call adds it again.
    /// </summary>
    void RoulettePanelClosed()
    {
        RoulettePanel();
        GetComponent<FreeRouletteTickets>().UpdateState();
        rouletteLocker.GetComponent<Button>().onClick.RemoveListener(RoulettePanelClosed);
        rouletteLocker.SetActive(false);
    }

    void ShowRewardedAd(int videoType)
    {
        rewardType = videoType;
        lastVideoReward = true;
    }

    
    void OptionsPanel()
    {
        optionsPanel.SetActive(!optionsPanel.activeSelf);
    }

    void PlayAnimation(Button btn)
    {
        if (btn.gameObject.GetComponent<DOTweenAnimation>() != null) btn.gameObject.GetComponent<DOTweenAnimation>().DOPlayById("TouchFX");
    }
    
    /// <summary>
    /// Takes the player name straight from the saved file rather than from spd.
    /// </summary>
    void CreateMatchData()
    {
        matchData = new NextMatchData();
        matchData.p1Name = FilesOperations.ReadSavedPlayerData().playerName;
        FilesOperations.SaveNextMatchData(matchData);
    }

    void ReadMatchData()
    {
        if (SerializationManager.ReadFileObject("SNextMatchData", null) != null)
            matchData = (NextMatchData)SerializationManager.ReadFileObject("SNextMatchData", null);
        else
            CreateMatchData();
    }

    /// <summary>
    /// Sets the mode, then branches on the saved tournament data. An ended tournament is reset and
    /// the options panel fades in. An unpurchased one shows the one-time help, is reset, fills the
    /// selector and fades the panel in. A purchased one with a level other than -1 copies the
    /// player's team into matchData and saves it before loading the tournament scene.
    /// </summary>
    void Tournament()
    {
        matchData.gameMode = (int)GameTypes.Tournament;
        
        td = FilesOperations.ReadTournamentData();
        

        if (td.touEnded)
        {
            td = new TournamentData();
            FilesOperations.SaveTournamentData(td);
            StartCoroutine(FadeIn(tournamentOptions));
        }
        else if (!td.touPurchased)
        {
            if (coachData.firstTimeTournament)
            {
                EventManager.CallShowHelp("Tournaments");
                coachData.firstTimeTournament = false;
                FilesOperations.SaveCoachData(coachData);
                coachData = FilesOperations.ReadSavedCoachData();
            }

            td = new TournamentData();
            FilesOperations.SaveTournamentData(td);
            
            GetComponent<TournamentSelector>().SetMenuElements();
            StartCoroutine(FadeIn(tournamentOptions));
        }
        else if (td.touLevel != -1)
        {
            // A team index of -1 sends the player to the config scene; the return skips the
            // closing save below.
            if(td.touPlayerTeam == -1)
            {
                SceneManager.LoadScene("2.0_Config-c#");
                return;
            }

            matchData.p1TeamGroup = td.touPlayerTg;
            matchData.p1Team = td.touPlayerTeam;
            matchData.p1TeamName = TeamsManager.GetTeamByIndex(td.touPlayerTg, td.touPlayerTeam).teamName;
            FilesOperations.SaveNextMatchData(matchData);

            EventManager.CallShowLoading();
            SceneManager.LoadScene("2.0_Tournament-c#");
        }
        else if (td.touPurchased)
        {
            if (td.touPlayerTeam == -1)
            {
                SceneManager.LoadScene("2.0_Config-c#");
                return;
            }

            EventManager.CallShowLoading();
            SceneManager.LoadScene("2.0_Tournament-c#");
        }
        
        // Reached by the panel branches and after LoadScene, which finishes the load on a later
        // frame, so the tournament mode set above is still saved.
        FilesOperations.SaveNextMatchData(matchData);
    }

    void WorldCup()
    {
        WorldCupData wcd = FilesOperations.ReadWorldCupData();
        // A cup ended and claimed is replaced by a new one, which the config scene starts.
        if (wcd.worldCupEnded && wcd.worldCupRewardClaimed)
        {
            wcd = new WorldCupData();
            FilesOperations.SaveWorldCupData(wcd);
        }
        // In this mode both team groups are fixed to 0.
        matchData.gameMode = (int)GameTypes.WorldCup;
        matchData.p1TeamGroup = 0;
        matchData.p2TeamGroup = 0;
        FilesOperations.SaveNextMatchData(matchData);

        EventManager.CallShowLoading();
        // isNotFilled sends the player to the config scene; any other state goes to the World Cup
        // scene.
        if (wcd.isNotFilled)
            SceneManager.LoadScene("2.0_Config-c#");
        else
            SceneManager.LoadScene("2.0_WorldCup-c#");
    }

    void QuickGame()
    {
        // Quick match forces GameRules.Normal; the two-player and penalty handlers leave gr as
        // CreateMatchData built it.
        matchData.gameMode = (int)GameTypes.QuickMatch;
        matchData.gr = GameRules.Normal;
        FilesOperations.SaveNextMatchData(matchData);

        loadingPanel.SetActive(true);
        SceneManager.LoadScene("2.0_Config-c#");
    }

    void TwoPlayersGame()
    {
        matchData.gameMode = (int)GameTypes.Ranking;
        FilesOperations.SaveNextMatchData(matchData);

        loadingPanel.SetActive(true);
        SceneManager.LoadScene("2.0_Config-c#");
    }

    /// <summary>
    /// A season that has not ended resumes in the season scene with its team group. An ended season
    /// with an unclaimed reward loads the rewards scene with team group and team copied. The
    /// selector path below fades in the selector and shows the one-time league help.
    /// </summary>
    void Season()
    {
        SavedSeasonData ssd = FilesOperations.ReadSavedSeasonData();
        // A null value means no season was saved, so control goes straight to the selector.
        if (ssd != null)
        {
            if(ssd.seasonEnded == false)
            {
                matchData.p1TeamGroup = ssd.seasonTeamGroup;
                FilesOperations.SaveNextMatchData(matchData);
                loadingPanel.SetActive(true);
                SceneManager.LoadScene("2.0_Season-c#");
                return;
            }
            else
            {
                if (ssd.seasonRewardClaimed == false)
                {
                    matchData.p1TeamGroup = ssd.seasonTeamGroup;
                    matchData.p1Team = ssd.seasonTeamPlayer;
                    FilesOperations.SaveNextMatchData(matchData);
                    loadingPanel.SetActive(true);
                    SceneManager.LoadScene("2.0_Rewards-c#");
                }
            }
        }

        // LoadData runs before FadeIn makes the selector visible.
        GetComponent<SeasonSelector>().LoadData();
        StartCoroutine(FadeIn(seasonSelector));

        if (coachData.firstTimeLeague)
        {
            EventManager.CallShowHelp("Season");

            coachData.firstTimeLeague = false;
            FilesOperations.SaveCoachData(coachData);
            coachData = FilesOperations.ReadSavedCoachData();
        }

    }

    void PenaltyKickGame()
    {
        matchData.gameMode = (int)GameTypes.Penalties;
        FilesOperations.SaveNextMatchData(matchData);

        loadingPanel.SetActive(true);
        SceneManager.LoadScene("2.0_Config-c#");
    }
    
    void GoToShop()
    {
        loadingPanel.SetActive(true);
        SceneManager.LoadScene("2.0_Shop-c#");
    }

    void GoToBuyCoins()
    {
        loadingPanel.SetActive(true);
        SceneManager.LoadScene("BuyCoinPack-c#");
    }

    /// <summary>
    /// Stores the flag that OnEnable checks to hide the remove-ads button.
    /// </summary>
    public void PurchaseNoAds()
    {
        SerializationManager.SaveFile("topsecret", true);
    }
    
    void GetReward()
    {
        int coinsPrize = 0;
        spd = FilesOperations.ReadSavedPlayerData();
        if (rewardType == 3)
        {
            spd.playerTickets += 1;
            FilesOperations.SavePlayerData(spd);
            GetComponent<FreeRouletteTickets>().ReloadTicketsData();
            btnSpin.interactable = true;
            GetComponent<RoulettePurchasesManager>().ReloadData();
            rewardType = -1;
            FilesOperations.SavePlayerData(spd);
            return;
        }

        if (SerializationManager.ReadFileBool("IsVideoSc", false))
        {
            EventManager.CallAddSoftCoins(GlobalConfiguration.videoScRewardAmount);
        }
        else if (SerializationManager.ReadFileBool("IsVideoHc", false))
        {
            EventManager.CallAddHardCoins(GlobalConfiguration.videoHcRewardAmount);
        }
        SerializationManager.SaveFile("IsVideoSc", false);
        SerializationManager.SaveFile("IsVideoHc", false);
        lastVideoReward = false;
    }

    
    void MoreGames()
    {
        
    }

    void NoAds()
    {
        noAdsPanel.SetActive(true);
    }

    void PrivacyPolicy()
    {
		GetComponent<PrivacyPolicyButton> ().PolicyPrivacy ();
    }

    void LoginLogout()
    {
    }

    void ShowLeader()
    {
    }

    void ShowAchiev()
    {
    }

    /// <summary>
    /// Without a CanvasGroup, the target is shown at once and this menu GameObject is deactivated,
    /// which also runs OnDisable. Otherwise the group stays non-interactable while elapsedTime
    /// rises by deltaTime / 1.2 each frame. At 60 fps that is about 0.014 per frame, or roughly 72
    /// frames in all.
    /// </summary>
    IEnumerator FadeIn(GameObject go)
    {
        float elapsedTime = 0;
        CanvasGroup cg = go.GetComponent<CanvasGroup>();
        float timeToComplete = 1.2f;
        if (cg == null)
        {
            go.SetActive(true);
            gameObject.SetActive(false);
            yield break;
        }

        cg.alpha = 0;
        cg.gameObject.SetActive(true);
        cg.interactable = false;
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime / timeToComplete;
            // Lerping from the current alpha by a growing factor makes the fade ease out. The loop
            // can end with alpha just below 1, which is why alpha is set to 1 afterwards.
            cg.alpha = Mathf.Lerp(cg.alpha, 1, elapsedTime);
            yield return null;
        }
        cg.alpha = 1;
        cg.blocksRaycasts = true;
        cg.interactable = true;
    }

    IEnumerator FadeOut()
    {
        float elapsedTime = 0;
        CanvasGroup cg = mainGroup.GetComponent<CanvasGroup>();
        float timeToComplete = 0.8f;

        cg.interactable = false;
        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime / timeToComplete;
            cg.alpha = Mathf.Lerp(cg.alpha, 0, elapsedTime);
            yield return null;
        }
        cg.alpha = 0;
        cg.blocksRaycasts = false;
        mainGroup.SetActive(false);
    }

}
