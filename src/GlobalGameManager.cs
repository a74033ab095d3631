/*
 * Runs one match scene from setup to saved result. Awake reads the next-match record into static
 * match state and, when player one is away in World Cup or Season, swaps the player and opponent
 * labels, bars, goal triggers and team stats. The intro event then sets isReady, which lets the
 * Start coroutine open the first turn. Turns alternate through RoundTurnManager, and the shot,
 * goal and foul coroutines hand control back to it once the referee and both sides report ready.
 * When a goal limit, the clock or a forfeit ends the game, WaitBeforeFinish and
 * ManageGameFinishState write statistics, mode progress and coins through FilesOperations and show
 * the result panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Most match state is static, so other scripts can read the turn and goal flags directly. Awake
/// resets it because static values outlive a scene reload, and a reload is how extra time is
/// started.
/// </summary>
public class GlobalGameManager : MonoBehaviour
{

    public static string player1Name = "Player_1";
    public static string player2Name = "";
    /// <summary>
    /// Awake replaces this with the second team's name from the next-match record.
    /// </summary>
    public static string cpuName = "CPU";
    /// <summary>
    /// Used as ballStartingPosition instead of the centre spot only in Penalties mode.
    /// </summary>
    public static Vector3 penaltyKickBallPosition = new Vector3(4, -0.896f, -0.4f);
    public static bool seasonPlayerTeamSelected = false;

    /// <summary>
    /// 1 means player one is at home. AwayMatches forces it to 1 in every case except an away World
    /// Cup or Season match, and it is also passed to PlayerAI.ChangeFormation.
    /// </summary>
    public static int isHome = 1;
    public static int p1TeamIndex = 0;
    public static int p2TeamIndex = 0;

    /// <summary>
    /// Divisor for shot power in ManageAccuracyIndicator, so a power equal to this value fills the
    /// indicator to maxFillAmount.
    /// </summary>
    public static float maxDistance = 3;

    /// <summary>
    /// Seconds ManagePostShoot waits for a goal before it treats the shot as finished and moves on.
    /// </summary>
    public static float timeStepToAdvanceRound = 3;

    /// <summary>
    /// Score at which ManageTimeAndScore ends the match; -1 turns the check off. RefereeCriteria
    /// overwrites it in Awake.
    /// </summary>
    public static int goalLimit = 10;
    /// <summary>
    /// Filled in Awake from FormationsManager. The change-formation button is only interactable
    /// when it holds more than one entry.
    /// </summary>
    [SerializeField]
    private List<Formation> availableFormations;

    [Space]
    public Referee referee;

    // UI aux elements
    [Header("UI Display")]
    public Canvas theCanvas;
    public GameObject displayGroup;
    public GameObject penaltiesDisplayGroup;
    public Text timeLabel;
    public Text playerGoalsLabel;
    public Text opponentGoalsLabel;
    public Text playerNameLabel;
    public Text opponentNameLabel;
    public Image playerFillImage;
    public Image opponentFillImage;
    public Slider playerFillBar;
    public Slider opponentFillBar;
    public RectTransform accuRectTransform;
    public Image accuIndicator;

    [Header("Change Formation")]
    public GameObject changeFormationGroup;
    public Image changeFormationImage;
    public Text changeFormationLabel;
    public Button btnChangeFormation;
    public Button btnLeftArrow;
    public Button btnRightArrow;
    public Button btnApplyFormation;
    public Button btnCloseFormationGroup;

    [Header("Result Panel")]
    public GameObject gameResultLocker;
    public Image winnerImage;
    public Text statusLabel;
    public Button btnMultiFunction;
    public Text btnMultiFunctionLabel;

    [Header("Pause Display")]
    public Button btnPause;
    public GameObject pauseGroup;
    public Button btnMenu;
    public Button btnContinue;
    public GameObject loseAlertGroup;
    public Button btnConfirmMenu;

    // Goal Plane
    public GameObject goalPlane;

    // Game values
    public static bool isReady = false;
    /// <summary>
    /// Set outside this class. Both must be true before the turn bar runs and before play resumes
    /// after a goal or foul; in Ranking, ContinueGame waits only for the player flag.
    /// </summary>
    public static bool isPlayerReady = false;
    public static bool isOpponentReady = false;
    /// <summary>
    /// Re-entry guard for RoundTurnManager, and it also pauses UpdateTimeBars while a turn is being
    /// handed over.
    /// </summary>
    public static bool isChangingTurn = false;
    public static bool isReadySeason = false;

    public static Texture2D p1Team;
    public static Texture2D p2Team;

    /// <summary>
    /// Group index that, together with p1TeamIndex, selects the team's texture, icon and saved
    /// TeamData record.
    /// </summary>
    public static int p1Tgp;
    public static int p2Tgp;
    public static string p1TeamName;
    public static string p2TeamName;

    public static float p1TeamPower;
    public static float p2TeamPower;
    public static float p1TeamTime;
    public static float p2TeamTime;

    /// <summary>
    /// Formation index that player one's pieces return to after a goal, and after a foul by the
    /// other side. ApplyFormation changes it mid-match.
    /// </summary>
    public static int p1Formation;
    public static int p2Formation;

    /// <summary>
    /// Seconds per turn: GlobalConfiguration.baseShootTime plus the team's time. It is also the
    /// maximum value of that side's fill bar.
    /// </summary>
    private float p1ShootTime;
    private float p2ShootTime;
    private float p1TimeBarInitScale;
    private float p1TimeBarCurrentScale;
    private float p2TimeBarInitScale;
    private float p2TimeBarCurrentScale;

    /// <summary>
    /// 1 when player one holds the turn and 2 when the opponent does. RoundTurnManager moves to the
    /// other value, and goals set it so that the side that conceded plays next.
    /// </summary>
    public static int round;
    public static bool playersTurn;
    public static bool opponentsTurn;
    /// <summary>
    /// True from a goal until ContinueGame clears it. While it is set the clock and turn bars stop,
    /// and a pending ManagePostShoot ends early.
    /// </summary>
    public static bool goalHappened;
    /// <summary>
    /// Freezes the turn bar after a shot and keeps a second ManagePostShoot from running for the
    /// same shot.
    /// </summary>
    public static bool shootHappened;
    public static bool gameIsFinished;
    /// <summary>
    /// Match length in seconds; -1 means no clock, and timeLabel then stays at its placeholder.
    /// </summary>
    public static float timerLimit;

    /// <summary>
    /// Which side committed the last foul. PostFoulActions resets that side's pieces to formation 4
    /// and the other side to its usual formation.
    /// </summary>
    private bool playerFoul;
    /// <summary>
    /// Set by FoulDetected and cleared at the end of PostFoulActions. In between it stops the clock
    /// and makes ManagePostGoal ignore goals.
    /// </summary>
    public bool anyFoul;

    /// <summary>
    /// Update does nothing until the Start coroutine has opened the first turn.
    /// </summary>
    private bool isGameStarted;

    /// <summary>
    /// Static so they can be reset and read across coroutines; Awake sets both back to zero for
    /// every match.
    /// </summary>
    private static int opponentGoals;
    private static int playerGoals;

    private string remainingTime;
    private int seconds;
    private int minutes;
    private float currentTime;
    private GameObject opponentAIController;
    private GameObject playerAIController;
    private GameObject ball;
    /// <summary>
    /// Holds "player" or "opponent", set by RoundTurnManager.
    /// </summary>
    public static string whosTurn;

    [Space]
    public GameObject playerBasket;

    /// <summary>
    /// The centre spot, or penaltyKickBallPosition in Penalties mode, chosen in Awake.
    /// </summary>
    public static Vector3 ballStartingPosition;
    public static Vector3 playerDestination;
    public static Vector3 AIDestination;

    private GameObject[] player2Team;
    private GameObject[] cpuTeam;
    /// <summary>
    /// Last countdown second that played a tick, so each of the final seconds ticks once even
    /// though Update runs many times per second.
    /// </summary>
    private int lastSecond = -1;
    /// <summary>
    /// Gate that lets only one crowd-chant cycle run at a time.
    /// </summary>
    private bool canPlayCrowdChants;

    // Audioclips
    [Header("Audioclips")]
    public AudioClip startWistle;
    public AudioClip faultWistle;
    public AudioClip finishWistle;
    public AudioClip finalSeconds;
    public AudioClip turnTimeEnding;
    public AudioClip[] goalSfx;
    public AudioClip[] goalHappenedSfx;
    public AudioClip[] crowdChants;
    /// <summary>
    /// Whole seconds left on player one's bar, and the last value that played a warning tick;
    /// together they limit the tick to one per second.
    /// </summary>
    private int currentSecondFillBar = -1;
    private int lastSecondFillBar = -1;

    [Header("AudioSources (optional)")]
    public AudioSource theAudioSourceOne;
    public AudioSource theAudioSourceTwo;

    public static GameRules gr;

    /// <summary>
    /// Player one's accuracy divided by 10. It is read before AwayMatches swaps the accuracies, so
    /// it always holds player one's value.
    /// </summary>
    private float maxFillAmount;
    /// <summary>
    /// Position in availableFormations shown by the formation pop-up; ApplyFormation uses it.
    /// </summary>
    private int formCounter;
    /// <summary>
    /// Set in WaitBeforeFinish and read by ManageGameFinishState, ProcessWorldCupRound and
    /// SetNextRoundFinals. Exactly one of the three is true.
    /// </summary>
    private bool p1Wins;
    private bool p2Wins;
    private bool draw;

    // others
    private AudioSource theAudioSource;

    // Save- load data
    private TournamentData td;
    /// <summary>
    /// Whatever the inspector holds is replaced in Awake by the saved next-match record.
    /// </summary>
    [SerializeField]
    private NextMatchData matchData;
    private SavedPlayerData spd;
    private TeamData teamData;
    [SerializeField]
    private WorldCupData wcd;
    
    /// <summary>
    /// Resets per-match and static state, loads the next-match record and derives textures, names,
    /// power and shoot times from it. The penalty setup follows, then AwayMatches, ManageGameRules
    /// and ManageGameModes. AwayMatches must run after the bar maximums are set, because it swaps
    /// the sliders and sets the maximums again for their new owners.
    /// </summary>
    void Awake()
    {
        theAudioSource = GetComponent<AudioSource>();
        // These statics survive a scene reload, so a replay for extra time would otherwise start
        // with the last match's goals and finish flags.
        isReady = false;
        goalHappened = false;
        shootHappened = false;
        gameIsFinished = false;
        playerGoals = 0;
        opponentGoals = 0;
        timerLimit = 0;
        seconds = 0;
        minutes = 0;
        currentTime = 0f;
        canPlayCrowdChants = true;

        playerAIController = GameObject.FindGameObjectWithTag("playerAI");
        opponentAIController = GameObject.FindGameObjectWithTag("opponentAI");

        matchData = FilesOperations.ReadNextMatchData();
        player1Name = matchData.p1Name;

        p1Tgp = matchData.p1TeamGroup;
        p2Tgp = matchData.p2TeamGroup;

        isHome = matchData.isHome;

        p1TeamIndex = matchData.p1Team;
        p2TeamIndex = matchData.p2Team;

        // Textures are looked up by team group and index from the match record.
        p1Team = TeamsManager.GetTeamTexture(p1Tgp, p1TeamIndex);
        p2Team = TeamsManager.GetTeamTexture(p2Tgp, p2TeamIndex);

        p1TeamName = matchData.p1TeamName;
        p2TeamName = matchData.p2TeamName;
        cpuName = p2TeamName;

        p1TeamPower = matchData.p1TeamPower;
        p2TeamPower = matchData.p2TeamPower;

        // Example: an accuracy of 8 gives a maxFillAmount of 0.8.
        maxFillAmount = matchData.p1TeamAccuracy / 10;

        // Example: with a base of 5 seconds and a team time of 2, the bar holds 7 seconds.
        p1ShootTime = GlobalConfiguration.baseShootTime + matchData.p1TeamTime;
        p2ShootTime = GlobalConfiguration.baseShootTime + matchData.p2TeamTime;
        playerFillBar.maxValue = p1ShootTime;
        opponentFillBar.maxValue = p2ShootTime;

        p1Formation = matchData.p1Formation;
        p2Formation = matchData.p2Formation;

        gr = matchData.gr;

        // Seeds Unity's random generator with the whole seconds elapsed since startup.
        Random.InitState((int)Mathf.Floor(Time.realtimeSinceStartup));
        gameResultLocker.SetActive(false);

        availableFormations = FormationsManager.GetAvailableFormations();
        // Switching formations needs at least two to choose from.
        btnChangeFormation.interactable = (availableFormations.Count > 1);

        ball = GameObject.FindGameObjectWithTag("ball");
        ballStartingPosition = new Vector3(0, -0.81f, -0.7f);

        timeLabel.text = "-- : --";

        // Penalties keep both bars full, and they stay full because Update skips UpdateTimeBars in
        // this mode. The goal counters are hidden and the formation change is disabled.
        if (matchData.gameMode == (int)GameTypes.Penalties)
        {

            btnChangeFormation.interactable = false;
            playerFillBar.value = playerFillBar.maxValue;
            opponentFillBar.value = opponentFillBar.maxValue;
            playerGoalsLabel.gameObject.SetActive(false);
            opponentGoalsLabel.gameObject.SetActive(false);

            ballStartingPosition = penaltyKickBallPosition;
            // With round at 2, the first RoundTurnManager call gives player one the opening turn.
            round = 2;
        }

        // Call away matches function 
        AwayMatches();
        // Sets goalLimit and timerLimit, and consumes the extra-time flag when one is saved.
        ManageGameRules();
        ManageGameModes();
    }

    /// <summary>
    /// Event and DOTween listeners are removed before being added, so re-enabling never stacks
    /// duplicates. Button listeners are added here and taken off in OnDisable.
    /// </summary>
    void OnEnable()
    {

        // Stays hidden until IntroEnds shows and animates it.
        displayGroup.SetActive(false);
        EventManager.OnIntroEnds -= IntroEnds;
        EventManager.OnIntroEnds += IntroEnds;

        playerGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().onComplete.RemoveListener(ManageDisplayColors);
        opponentGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().onComplete.RemoveListener(ManageDisplayColors);
        playerGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().onComplete.AddListener(ManageDisplayColors);
        opponentGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().onComplete.AddListener(ManageDisplayColors);

        btnChangeFormation.onClick.AddListener(ShowFormationPopUp);
        btnLeftArrow.onClick.AddListener(() => { ShowNextFormation(false); });
        btnRightArrow.onClick.AddListener(() => { ShowNextFormation(true); });
        btnApplyFormation.onClick.AddListener(ApplyFormation);
        btnCloseFormationGroup.onClick.AddListener(CloseFormationGroup);

        btnPause.onClick.AddListener(ShowPausePanel);
        btnContinue.onClick.AddListener(ClosePausePanel);
        btnMenu.onClick.AddListener(ShowAlert);
        btnConfirmMenu.onClick.AddListener(GotoMenu);
        btnMultiFunction.onClick.AddListener(FromGameToOther);

        isGameStarted = false;
    }

    /// <summary>
    /// Runs as a coroutine. It waits until IntroEnds sets isReady, calls the referee or plays the
    /// start whistle in Penalties, and after 1.5 seconds opens the first turn. Only then does it
    /// let Update run.
    /// </summary>
    IEnumerator Start()
    {

        while (!isReady)
        {
            yield return new WaitForEndOfFrame();
        }

        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            referee.FoulOut();
        }
        else
        {
            PlaySfx(startWistle);
        }

        yield return new WaitForSeconds(1.5f);

        RoundTurnManager();

        // Setting this after RoundTurnManager keeps Update from running the clock or bars before a
        // side has the turn.
        isGameStarted = true;

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Mirrors OnEnable, so a disabled manager no longer reacts to the intro event or the buttons.
    /// </summary>
    void OnDisable()
    {

        EventManager.OnIntroEnds -= IntroEnds;
        btnChangeFormation.onClick.RemoveListener(ShowFormationPopUp);
        // RemoveListener cannot match the arrows' lambdas, and they are the arrows' only
        // listeners.
        btnLeftArrow.onClick.RemoveAllListeners();
        btnRightArrow.onClick.RemoveAllListeners();
        btnApplyFormation.onClick.RemoveListener(ApplyFormation);
        btnCloseFormationGroup.onClick.RemoveListener(CloseFormationGroup);

        btnPause.onClick.RemoveListener(ShowPausePanel);
        btnContinue.onClick.RemoveListener(ClosePausePanel);
        btnMenu.onClick.RemoveListener(ShowAlert);
        btnConfirmMenu.onClick.RemoveListener(GotoMenu);
        btnMultiFunction.onClick.RemoveListener(FromGameToOther);
    }

    /// <summary>
    /// Advances the clock, score and turn bar while the match is running, and starts a crowd-chant
    /// attempt on every frame.
    /// </summary>
    void Update()
    {

        if (!isGameStarted) return;

        if (!gameIsFinished)
        {
            ManageTimeAndScore();

            if (matchData.gameMode != (int)GameTypes.Penalties)
            {
                UpdateTimeBars();
            }
        }

        // A new coroutine starts each frame, but it returns at once unless canPlayCrowdChants is
        // set, so chants do not overlap. This keeps running after the match ends.
        StartCoroutine(PlayCrowdChants());
    }

    /// <summary>
    /// Handler for EventManager.OnIntroEnds. It releases the waiting Start coroutine and reveals
    /// the score display, plus the penalty display in Penalties.
    /// </summary>
    void IntroEnds()
    {
        isReady = true;
        displayGroup.SetActive(true);
        displayGroup.GetComponent<DOTweenAnimation>().DOPlay();

        if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            penaltiesDisplayGroup.SetActive(true);
            penaltiesDisplayGroup.GetComponent<DOTweenAnimation>().DOPlay();
        }

        isReadySeason = true;
    }

    /// <summary>
    /// For an away match in World Cup or Season, swaps the UI references, goal trigger tags and
    /// basket position, so player one's display and goal detection move to the other side of the
    /// pitch. Later code keeps using the player fields for player one. Every other case forces
    /// isHome to 1.
    /// </summary>
    public void AwayMatches()
    {

        playerBasket = GameObject.FindGameObjectWithTag("PlayerBasketCenter");

        playerNameLabel.text = p1TeamName;
        opponentNameLabel.text = p2TeamName;

        if ((matchData.gameMode == (int)GameTypes.WorldCup || matchData.gameMode == (int)GameTypes.Season) && isHome != 1)
        {

            // Names are written crosswise before the references swap, so afterwards
            // playerNameLabel (the former opponent label) shows p1TeamName.
            playerNameLabel.text = p2TeamName;
            opponentNameLabel.text = p1TeamName;

            Text theLabel = opponentNameLabel;
            opponentNameLabel = playerNameLabel;
            playerNameLabel = theLabel;

            playerBasket.transform.position = new Vector3(playerBasket.transform.position.x * -1, playerBasket.transform.position.y, playerBasket.transform.position.z);

            Slider theSlider = opponentFillBar;
            opponentFillBar = playerFillBar;
            playerFillBar = theSlider;
            // Awake set the maximums before the swap, so they are set again to match each bar's
            // new owner.
            playerFillBar.maxValue = p1ShootTime;
            opponentFillBar.maxValue = p2ShootTime;

            // Both triggers are found before either is retagged. Otherwise the second search could
            // return the trigger that was just renamed.
            GameObject pTrigger = GameObject.FindGameObjectWithTag("opponentGoalTrigger");
            GameObject oTrigger = GameObject.FindGameObjectWithTag("playerGoalTrigger");

            pTrigger.tag = "playerGoalTrigger";
            oTrigger.tag = "opponentGoalTrigger";

            Text oLabel = opponentGoalsLabel;
            opponentGoalsLabel = playerGoalsLabel;
            playerGoalsLabel = oLabel;

            // Only the stored record is swapped. The static p1TeamPower and maxFillAmount were
            // read earlier and keep their unswapped values.
            float tempVar = matchData.p1TeamPower;
            matchData.p1TeamPower = matchData.p2TeamPower;
            matchData.p2TeamPower = tempVar;

            tempVar = matchData.p1TeamAccuracy;
            matchData.p1TeamAccuracy = matchData.p2TeamAccuracy;
            matchData.p2TeamAccuracy = tempVar;
        }
        else
        {
            isHome = 1;
        }
    }

    /// <summary>
    /// Every mode except Ranking hides the Player_2 pieces. Ranking instead hides the CPU pieces
    /// and the opponent AI, so both sides are driven through playerAIController. A mode that
    /// matches no case hides nothing.
    /// </summary>
    void ManageGameModes()
    {
        switch (matchData.gameMode)
        {

            case (int)GameTypes.WorldCup:
                player2Team = GameObject.FindGameObjectsWithTag("Player_2");
                foreach (GameObject p in player2Team)
                {
                    p.SetActive(false);
                }
                break;

            case (int)GameTypes.Tournament:
                player2Team = GameObject.FindGameObjectsWithTag("Player_2");
                foreach (GameObject p in player2Team)
                {
                    p.SetActive(false);
                }
                break;

            case (int)GameTypes.QuickMatch:
                player2Team = GameObject.FindGameObjectsWithTag("Player_2");
                foreach (GameObject p in player2Team)
                {
                    p.SetActive(false);
                }
                break;

            case (int)GameTypes.Ranking:
                cpuTeam = GameObject.FindGameObjectsWithTag("Opponent");

                foreach (GameObject c in cpuTeam)
                {
                    c.SetActive(false);
                }

                // Desactivar la AI del oponente
                opponentAIController.SetActive(false);
                // From here on the Ranking branches never use opponentAIController.
                break;

            case (int)GameTypes.Season:
                player2Team = GameObject.FindGameObjectsWithTag("Player_2");
                foreach (GameObject p in player2Team)
                {
                    p.SetActive(false);
                }
                break;

            case (int)GameTypes.Penalties:
                player2Team = GameObject.FindGameObjectsWithTag("Player_2");
                foreach (GameObject p in player2Team)
                {
                    p.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Maps the match rule to limits. Goal rules pass -1 as the time, so the clock never runs, and
    /// timed rules pass -1 as the goal limit. Any other value leaves goalLimit at its previous
    /// static value and timerLimit at 0, which ends the match on the first clock update.
    /// </summary>
    void ManageGameRules()
    {
        switch (gr)
        {

            case GameRules.OneGoal:
                RefereeCriteria(1, -1); // One goal and gameover
                break;

            case GameRules.ThreeGoals:
                RefereeCriteria(3, -1);
                break;

            case GameRules.Normal:
                RefereeCriteria(-1, GlobalConfiguration.gameTimer);
                break;

            case GameRules.FirstMinute:
                RefereeCriteria(-1, 60); // Only one minute
                break;

            case GameRules.NoFouls:
                RefereeCriteria(-1, GlobalConfiguration.gameTimer);
                EventManager.CallNoFoulsRuleActive();
                break;
        }
    }

    /// <summary>
    /// Opens the formation picker at the current formation. If that formation is not in the list,
    /// the button is disabled and nothing opens.
    /// </summary>
    void ShowFormationPopUp()
    {

        formCounter = -1;

        for (int i = 0; i < availableFormations.Count; i++)
        {
            if (availableFormations[i].formIndex == matchData.p1Formation)
            {
                formCounter = i;
                break;
            }
        }

        if (formCounter == -1)
        {
            btnChangeFormation.interactable = false;
            return;
        }

        changeFormationImage.sprite = availableFormations[formCounter].formIcon;
        changeFormationLabel.text = availableFormations[formCounter].formName;
        changeFormationGroup.SetActive(true);
        // A near-zero timeScale all but freezes scaled time while the picker is open;
        // CloseFormationGroup restores 1.
        Time.timeScale = 0.00001f;
    }

    /// <summary>
    /// Steps through the formations and wraps at both ends. Example with 3 formations: right from
    /// index 2 gives 3, which becomes 0; left from 0 gives -1, which becomes 2.
    /// </summary>
    void ShowNextFormation(bool isRight)
    {

        formCounter = isRight ? formCounter + 1 : formCounter - 1;
        formCounter = formCounter == availableFormations.Count ? 0 : formCounter;
        formCounter = formCounter < 0 ? availableFormations.Count - 1 : formCounter;

        changeFormationImage.sprite = availableFormations[formCounter].formIcon;
        changeFormationLabel.text = availableFormations[formCounter].formName;
    }

    /// <summary>
    /// Saves the chosen formation to the next-match record and to p1Formation. It takes effect the
    /// next time the pieces are reset after a goal or a foul.
    /// </summary>
    void ApplyFormation()
    {
        matchData.p1Formation = availableFormations[formCounter].formIndex;
        FilesOperations.SaveNextMatchData(matchData);
        p1Formation = availableFormations[formCounter].formIndex;
        CloseFormationGroup();
    }

    void CloseFormationGroup()
    {
        changeFormationGroup.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Refreshes the score labels, ends the match on the goal limit, and otherwise runs the clock
    /// unless a goal or foul is being handled. Penalties skip all of it.
    /// </summary>
    void ManageTimeAndScore()
    {

        if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            return;
        }

        playerGoalsLabel.text = playerGoals.ToString();
        opponentGoalsLabel.text = opponentGoals.ToString();

        // The check is for equality. With goalLimit 3, the match ends on the goal that brings
        // either side to 3. gameIsFinished is set first, so Update stops calling this and
        // WaitBeforeFinish starts only once.
        if (goalLimit > -1)
        {
            if (playerGoals == goalLimit || opponentGoals == goalLimit)
            {
                gameIsFinished = true;
                StartCoroutine(WaitBeforeFinish());
                return;
            }
        }

        // The clock stays frozen while a goal celebration or foul sequence runs.
        if (goalHappened || anyFoul)
        {
            return;
        }

        if (timerLimit > -1 && !gameIsFinished)
        {

            currentTime += Time.deltaTime;
            // Example: timerLimit 180 and currentTime 100.3 leave 79.7 seconds, rounded up to 80,
            // which gives minutes 1 and seconds 20 and the label "01 : 20".
            seconds = Mathf.CeilToInt(timerLimit - currentTime) % 60;
            minutes = Mathf.CeilToInt(timerLimit - currentTime) / 60;
            remainingTime = string.Format("{0:00} : {1:00}", minutes, seconds);
            timeLabel.text = remainingTime;

            // The label turns red over the last 30 percent. With 180 seconds that starts at 54
            // remaining; at 27 remaining the blend is (54 - 27) / 54 = 0.5.
            if ((timerLimit - currentTime) <= timerLimit * 0.3f)
            {
                timeLabel.color = Color.Lerp(Color.white, Color.red, ((timerLimit * 0.3f) - (timerLimit - currentTime)) / (timerLimit * 0.3f));
            }

            // This holds on every frame of a whole-minute mark. PlaySfx does not restart a clip
            // that is still playing, so repeated calls do not restart the sound.
            if (minutes >= 1 && seconds == 0)
            {
                PlaySfx(finalSeconds);
            }

            // Ticks once for each of seconds 5 down to 0; the tick at 0 plays just before the
            // finish check below.
            if (minutes == 0 && seconds <= 5 && lastSecond != seconds)
            {
                PlayClockSFx(finalSeconds);
                lastSecond = seconds;
            }

            if (seconds == 0 && minutes == 0)
            {
                gameIsFinished = true;
                StartCoroutine(WaitBeforeFinish());
                return;
            }
        }
    }

    /// <summary>
    /// Gives the turn to the other side. It refills both bars, sets who may shoot and moves the
    /// heartbeat effect to the active name label. Goal, foul and shot handling, and a turn that
    /// times out, all come back here.
    /// </summary>
    void RoundTurnManager()
    {

        if (isChangingTurn) return;

        isChangingTurn = true;

        // Round 1 leads to 2; every other value, including the initial 0, leads to 1. Outside
        // Penalties, Awake does not reset round, so after a scene reload the first turn follows
        // the value left from the previous match.
        int nextRound = round == 1 ? 2 : 1;

        FillTimeBar(1);
        FillTimeBar(2);

        shootHappened = false;

        if (nextRound == 1)
        {

            playersTurn = true;
            opponentsTurn = false;
            playerController.canShoot = true;
            OpponentAI.opponentCanShoot = false;
            opponentNameLabel.GetComponent<HeartBeatAnimationEffect>().enabled = false;
            playerNameLabel.GetComponent<HeartBeatAnimationEffect>().enabled = true;
            whosTurn = "player";

        }
        else if (nextRound == 2)
        {

            playersTurn = false;
            opponentsTurn = true;
            playerController.canShoot = false;
            OpponentAI.opponentCanShoot = true;
            playerNameLabel.GetComponent<HeartBeatAnimationEffect>().enabled = false;
            opponentNameLabel.GetComponent<HeartBeatAnimationEffect>().enabled = true;
            whosTurn = "opponent";
        }

        if (matchData.gameMode == (int)GameTypes.Ranking)
        {
            // If is a multiplayer game, let Player_1 to play again
            playerController.canShoot = true;
        }

        // Both bar images return to cyan to match their full bars.
        playerFillImage.color = Color.cyan;
        opponentFillImage.color = Color.cyan;

        round = nextRound;
        shootHappened = false;
        // Released last, so a call made during the handover is ignored rather than flipping the
        // turn twice.
        isChangingTurn = false;
    }

    /// <summary>
    /// Counts down the active side's bar while no shot, goal or handover is in progress and both
    /// sides are ready. An empty bar passes the turn.
    /// </summary>
    void UpdateTimeBars()
    {

        if (shootHappened || isChangingTurn || goalHappened)
        {
            return;
        }

        if (!isPlayerReady || !isOpponentReady)
        {
            return;
        }

        if (playersTurn)
        {

            if (playerFillBar.value <= 0)
            {

                Debug.Log("Player1 (" + round + ") tiempo agotado.");
                shootHappened = true;
                RoundTurnManager();
                return;
            }

            playerFillBar.value -= Time.deltaTime;
            // Example: a 12-second bar with 3 seconds left blends at 3 / 12 = 0.25, mostly red.
            playerFillImage.color = Color.Lerp(Color.red, Color.cyan, playerFillBar.value / p1ShootTime);

            // Whole seconds left, rounded up. The three branches below each tick once when this
            // value changes, so ticks sound as the bar falls to 2, 1 and 0 seconds.
            currentSecondFillBar = Mathf.CeilToInt(playerFillBar.value);

            if(currentSecondFillBar < 1)
            {
                if(lastSecondFillBar != currentSecondFillBar)
                {
                    playerAIController.GetComponent<PlayerAI>().PlaySfx(turnTimeEnding);
                    lastSecondFillBar = currentSecondFillBar;
                }
            }
            else if(currentSecondFillBar < 2)
            {
                if (lastSecondFillBar != currentSecondFillBar)
                {
                    playerAIController.GetComponent<PlayerAI>().PlaySfx(turnTimeEnding);
                    lastSecondFillBar = currentSecondFillBar;
                }
            }
            else if (currentSecondFillBar < 3)
            {
                if (lastSecondFillBar != currentSecondFillBar)
                {
                    playerAIController.GetComponent<PlayerAI>().PlaySfx(turnTimeEnding);
                    lastSecondFillBar = currentSecondFillBar;
                }
            }

        }
        else if (opponentsTurn)
        {

            if (opponentFillBar.value <= 0)
            {

                Debug.Log("Player2 (" + round + ") tiempo agotado.");
                shootHappened = true;
                RoundTurnManager();
                return;
            }

            // The opponent's bar changes colour but plays no warning ticks.
            opponentFillBar.value -= Time.deltaTime;
            opponentFillImage.color = Color.Lerp(Color.red, Color.cyan, opponentFillBar.value / p2ShootTime);
        }
    }

    /// <summary>
    /// ID 1 refills player one's bar; any other ID refills the opponent's.
    /// </summary>
    void FillTimeBar(int _ID)
    {

        if (_ID == 1)
        {
            playerFillBar.value = p1ShootTime;
        }
        else
        {
            opponentFillBar.value = p2ShootTime;
        }
    }

    /// <summary>
    /// Started when a side shoots, with its name. It waits timeStepToAdvanceRound seconds for a
    /// goal and then settles the shot: a miss in Penalties, the foul sequence, or the next turn. A
    /// call made while shootHappened is set ends at once.
    /// </summary>
    public IEnumerator ManagePostShoot(string _shootBy)
    {

        if (shootHappened)
        {
            yield break;
        }

        shootHappened = true;

        float t = 0;

        // Time is counted with deltaTime. A goal during the wait clears the flag and leaves the
        // turn change to ManagePostGoal.
        while (t < timeStepToAdvanceRound)
        {

            t += Time.deltaTime;

            if (goalHappened)
            {
                shootHappened = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        // Esperar X segundos luego de disparar para enviar mensaje se cambio de ronda
        if (t >= timeStepToAdvanceRound)
        {

            // In Penalties a shot with no goal within the wait counts as a miss: CallFailed(true)
            // for "Player" and CallFailed(false) for "Player_2" or "Opponent", while other names
            // report nothing. The ball is reset and the turn is not changed here.
            if (matchData.gameMode == (int)GameTypes.Penalties)
            {
                switch (_shootBy)
                {
                    case "Player":
                        EventManager.CallFailed(true);
                        break;

                    case "Player_2":
                        EventManager.CallFailed(false);
                        break;

                    case "Opponent":
                        EventManager.CallFailed(false);
                        break;
                }

                ball.GetComponent<BallManager>().ResetAndFreezeRigidbodies();
                shootHappened = false;
                yield break;
            }

            // Cleared before the foul branch so the next shot is not blocked by it.
            shootHappened = false;

            if (anyFoul)
            {
                StartCoroutine(PostFoulActions());
                yield break;
            }

            // A short pause after the shot before the turn changes.
            yield return new WaitForSeconds(0.5f);

            RoundTurnManager();
        }
    }

    /// <summary>
    /// Scores a goal and resets the pitch. Goals are ignored while another goal, a foul or the end
    /// of the match is being handled. It waits for the referee animation and then hands over to
    /// ContinueGame.
    /// </summary>
    public IEnumerator ManagePostGoal(string _goalBy)
    {

        if (goalHappened || anyFoul || gameIsFinished)
        {
            yield break;
        }

        goalHappened = true;
        shootHappened = false;

        ball.GetComponent<TrailRenderer>().enabled = false;

        // A "Player" goal sets round to 1, so the next RoundTurnManager gives the turn to the
        // opponent; an "Opponent" goal sets it to 2. Either way the side that conceded plays next.
        // Other names change no score but still run the rest.
        switch (_goalBy)
        {

            case "Player":
                EventManager.CallGoal(true);
                EventManager.CallPlayerGoal();
                playerGoals += 1;
                round = 1;
                GoalsLabelBlink(true);
                break;

            case "Opponent":
                EventManager.CallGoal(false);
                opponentGoals += 1;
                round = 2;
                GoalsLabelBlink(false);
                break;
        }
        
        // Plays a random clip from goalHappenedSfx.
        theAudioSource.PlayOneShot(goalHappenedSfx[Random.Range(0, goalHappenedSfx.Length)], 1f);

        goalPlane.SetActive(true);

        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            StartCoroutine(referee.LaunchAnimation(true));
        }

        // In the CPU modes, player one returns to p1Formation and the CPU to a random formation
        // from 0 to forms.Count - 1. In Ranking both sides are reset through PlayerAI, the second
        // with p2Formation and side -1. Penalties reset no formations.
        if (matchData.gameMode == (int)GameTypes.QuickMatch ||
            matchData.gameMode == (int)GameTypes.Tournament ||
            matchData.gameMode == (int)GameTypes.Season ||
            matchData.gameMode == (int)GameTypes.WorldCup)
        {

            StartCoroutine(
                playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.playerTeam, p1Formation, 1f, isHome)
            );
            StartCoroutine(
                opponentAIController.GetComponent<OpponentAI>().ChangeFormation(Random.Range(0, FormationsManager.forms.Count), 1f)
            );
        }
        else 
        {
            if (matchData.gameMode == (int)GameTypes.Ranking)
            {

                StartCoroutine(
                    playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.playerTeam, p1Formation, 1f, 1)
                );
                StartCoroutine(
                    playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.player2Team, p2Formation, 1f, -1)
                );
            }
        }

        ball.GetComponent<BallManager>().ResetAndFreezeRigidbodies();

        // Penalties have no referee animation to wait for.
        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            while (!referee.refEnds)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        StartCoroutine(ContinueGame());
    }

    /// <summary>
    /// Resumes play after a goal once the sides and the ball are ready. Clearing goalHappened
    /// restarts the clock. Outside Penalties it runs the referee animation out and opens the next
    /// turn; in Penalties it stops after clearing the flag.
    /// </summary>
    IEnumerator ContinueGame()
    {

        if (gameIsFinished)
        {
            yield break;
        }

        if (matchData.gameMode == (int)GameTypes.Ranking)
        {
            while (!isPlayerReady)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (!isPlayerReady || !isOpponentReady)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        while (!ball.GetComponent<BallManager>().isReadyToStart)
        {
            yield return new WaitForEndOfFrame();
        }

        goalHappened = false;

        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            StartCoroutine(referee.LaunchAnimation(false));

            while (!referee.refEnds)
            {
                yield return new WaitForEndOfFrame();
            }

            RoundTurnManager();
        }
    }

    public void ManageAccuracyIndicator(Vector3 accPosition, Vector3 accAngles, float shootPower)
    {

        accuRectTransform.position = Camera.main.WorldToScreenPoint(accPosition);
        accuRectTransform.eulerAngles = accAngles;
        // shootPower runs up to maxDistance, so full power fills the indicator up to maxFillAmount.
        // For example, accuracy 8 gives maxFillAmount 0.8, and power 1.5 of 3 gives a fill of 0.4.
        accuIndicator.fillAmount = shootPower * maxFillAmount / maxDistance;
        // The ratio is the share of full power, so 0.4 of 0.8 gives a colour halfway between
        // yellow and red.
        accuIndicator.color = Color.Lerp(Color.yellow, Color.red, (accuIndicator.fillAmount / maxFillAmount));
    }

    /// <summary>
    /// Empties the indicator without moving it.
    /// </summary>
    public void HideAccuracyIndicator()
    {
        accuIndicator.fillAmount = 0;
    }

    /// <summary>
    /// Decides the result from the goal counters, fills the result panel, and after one second of
    /// scaled time hands over to ManageGameFinishState. Outside Penalties the referee is called in
    /// first.
    /// </summary>
    public IEnumerator WaitBeforeFinish()
    {

        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            referee.FoulIn();
        }

        p1Wins = playerGoals > opponentGoals;
        p2Wins = playerGoals < opponentGoals;
        // Equal scores, including 0-0, count as a draw.
        draw = !p1Wins && !p2Wins;

        if (p1Wins)
        {
            statusLabel.text = SentencesReader.instance.Translation(157);
            winnerImage.sprite = TeamsManager.GetTeamIcon(matchData.p1TeamGroup, matchData.p1Team);
            theAudioSource.PlayOneShot(goalHappenedSfx[Random.Range(0, goalHappenedSfx.Length)], 1f);
            EventManager.CallPlayerWins();
        }
        else if (draw)
        {
            statusLabel.text = SentencesReader.instance.Translation(159);
            // A draw has no winner to show, so the icon is hidden.
            winnerImage.enabled = false;
            
        }
        else if (p2Wins)
        {
            statusLabel.text = SentencesReader.instance.Translation(158);
            winnerImage.sprite = TeamsManager.GetTeamIcon(matchData.p2TeamGroup, matchData.p2Team);
        }

        yield return new WaitForSeconds(1);

        ManageGameFinishState();
    }

    /// <summary>
    /// Records the finished match for its mode: progress, statistics and rewards. The shared tail
    /// then adds goals, credits coins, saves team data and shows the result panel. Some branches
    /// return early and skip that tail.
    /// </summary>
    void ManageGameFinishState()
    {
        
        int addedMoney = 0;
        int addedHardMoney = 0;

        // Fresh copies are read so the changes below build on the latest saved values.
        spd = FilesOperations.ReadSavedPlayerData();
        wcd = FilesOperations.ReadWorldCupData();

        if (matchData.gameMode == (int)GameTypes.WorldCup)
        {
            if (draw)
            {
                // From round 3 on, a drawn World Cup match is replayed: the flag set here makes
                // RefereeCriteria, on reload, drop the clock and end on the first goal. The return
                // comes before any save, so nothing from the drawn match is stored.
                if(wcd.currentRound >= 3)
                {
                    // Check if are in the final round, if are the play extra time match.
                    PlayerPrefs.SetInt("IsExtraTime", 1);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    return;
                }
            }

            ProcessWorldCupRound(playerGoals, opponentGoals);
        }
        else if (matchData.gameMode == (int)GameTypes.Tournament)
        {

            td = FilesOperations.ReadTournamentData();
            btnMultiFunctionLabel.text = SentencesReader.instance.Translation(34);
            // Example: a win at level 2 raises it to 3, which passes the check below and wins the
            // tournament.
            td.touLevel++;

            if (p1Wins)
            {
                PlayerPrefs.SetInt("TournamentMatchResult", 1);
                spd.tWon++;
                // The final win saves and loads the rewards scene directly. Returning here skips
                // the off-caps reset, goal totals, team data and the result panel for this match.
                if (td.touLevel > 2)
                {
                    td.touWon = true;
                    td.touEnded = true;
                    FilesOperations.SavePlayerData(spd);
                    FilesOperations.SaveTournamentData(td);
                    FilesOperations.SetLastModeEnded(GameTypes.Tournament);
                    SceneManager.LoadScene("2.0_Rewards-c#");
                    return;
                }

            }
            else if (p2Wins)
            {
                // A loss ends the tournament. It falls through to the shared save below.
                PlayerPrefs.SetInt("TournamentMatchResult", 0);
                td.touWon = false;
                td.touEnded = true;
                FilesOperations.SetLastModeEnded(GameTypes.Tournament);
                spd.tLose++;
            }
            else if (draw)
            {
                // A draw is replayed as extra time. The return comes before SaveTournamentData, so
                // the raised touLevel is dropped and the replay runs at the same level.
                PlayerPrefs.SetInt("IsExtraTime", 1);
                FilesOperations.SetLastModeEnded(GameTypes.Tournament);
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                return;
            }

            // Clears five slots of both sides' off-caps counters and their totals before the next
            // tournament match.
            for (int i = 0; i < 5; i++)
            {
                GlobalConfiguration.offCapsPlayerOne[i] = 0;
                GlobalConfiguration.offCapsPlayerTwo[i] = 0;
            }

            GlobalConfiguration.totalOffCapsPlayerOne = 0;
            GlobalConfiguration.totalOffCapsPlayerTwo = 0;

            FilesOperations.SaveTournamentData(td);

        }
        else if (matchData.gameMode == (int)GameTypes.QuickMatch)
        {

            btnMultiFunctionLabel.text = "Menu";

            if (p1Wins)
            {
                spd.spWon++;
                // The reward is credited by AddMoney at the end of this method.
                addedMoney = GlobalConfiguration.quickMatchReward;
            }
            else if (p2Wins)
            {
                spd.spLose++;
            }
            else if (draw)
            {
                spd.spDraw++;
            }

            FilesOperations.SavePlayerData(spd);
            // LoadScene finishes on a later frame, so the rest of this method still runs. The same
            // holds for Ranking and Penalties.
            SceneManager.LoadScene("2.0_Menu-c#");
        }
        else if (matchData.gameMode == (int)GameTypes.Ranking)
        {

            btnMultiFunctionLabel.text = "Menu";

            if (p1Wins)
            {
                spd.tpWon++;
            }
            else if (p2Wins)
            {
                spd.tpLose++;
            }
            else if (draw)
            {
                spd.tpDraw++;
            }

            FilesOperations.SavePlayerData(spd);
            SceneManager.LoadScene("2.0_Menu-c#");
        }
        else if (matchData.gameMode == (int)GameTypes.Season)
        {

            btnMultiFunctionLabel.text = SentencesReader.instance.Translation(34);
            // Updates the league table and round before counting the player's own result.
            ProcessSeasonRound(playerGoals, opponentGoals);

            if (p1Wins)
            {
                spd.sWon++;
            }
            else if (p2Wins)
            {
                spd.sLose++;
            }
            else if (draw)
            {
                spd.sDraw++;
            }
        }
        else if (matchData.gameMode == (int)GameTypes.Penalties)
        {

            btnMultiFunctionLabel.text = "Menu";

            // Penalties use PenaltyController's totals rather than this class's goal counters.
            if (PenaltyController.playerGoals > PenaltyController.opponentGoals)
            {
                spd.pWon++;
                addedMoney = GlobalConfiguration.penaltiesReward;
            }
            else if (PenaltyController.playerGoals < PenaltyController.opponentGoals)
            {
                spd.pLose++;
            }
            else
            {
                spd.pDraw++;
            }

            FilesOperations.SavePlayerData(spd);
            SceneManager.LoadScene("2.0_Menu-c#");
        }

        // Penalties add nothing to the goal totals.
        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            spd.gf += playerGoals;
            spd.ga += opponentGoals;
        }

        // Saved before AddMoney, which reads the file again and replaces spd. Unsaved changes here
        // would be lost.
        FilesOperations.SavePlayerData(spd);

        // World Cup rewards are given in ProcessWorldCupRound.
        if (matchData.gameMode != (int)GameTypes.WorldCup)
        {
            AddMoney(addedMoney);
            AddHardMoney(addedHardMoney);
        }

        // Cleared so a scene that stays open does not report itself ready.
        isReady = false;

        TeamDataSaving();

        // The result panel's button leads to FromGameToOther.
        gameResultLocker.SetActive(true);
    }

    /// <summary>
    /// Adds the match to player one's stored record for the team, keyed by group and index. A
    /// missing record starts as a new TeamData. Penalties are not recorded.
    /// </summary>
    void TeamDataSaving()
    {

        if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            return;
        }

        TeamData tData = FilesOperations.ReadTeamData(p1Tgp, p1TeamIndex);

        if (tData == null)
        {
            tData = new TeamData();
        }

        tData.matchsPlayed += 1;
        tData.gf += playerGoals;
        tData.ga += opponentGoals;

        if (playerGoals > opponentGoals)
        {
            tData.matchsWon += 1;
        }
        else if (playerGoals < opponentGoals)
        {
            tData.matchsLose += 1;
        }
        else
        {
            tData.matchsDraw += 1;
        }

        FilesOperations.SaveTeamData(tData, p1Tgp, p1TeamIndex);
    }

    /// <summary>
    /// Writes the result of a World Cup round. In the group stage (rounds 0 to 2) it fills a points
    /// table. In the knockout it builds the next bracket or, at level 3, records the champion. It
    /// also credits the per-match coin rewards.
    /// </summary>
    void ProcessWorldCupRound(int p1Goals, int p2Goals)
    {

        wcd = FilesOperations.ReadWorldCupData();
        int[,] matchesList = FilesOperations.ReadWorldCupNextRound();
        int homeGoals = 0;
        int awayGoals = 0;
        int homePoints = 0;
        int awayPoints = 0;
        int teamCheck = 0;

        // Check if current round is Group Stage phase
        if (wcd.currentRound < 3)
        {
            // Rewards come from group 0's first-phase table, indexed by round, with x as soft
            // coins and y as hard coins. Each is 0 unless player one won.
            int addedPlayerMoney = p1Wins ? Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupPerGameRewardsFirstPhase[wcd.currentRound].x) : 0;
            int addedPlayerHardCoin = p1Wins ? Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupPerGameRewardsFirstPhase[wcd.currentRound].y) : 0;

            // Each group round has 16 fixtures in the stored list.
            for (int i = 0; i < 16; i++)
            {
                // Fixtures without player one's team get random scores of 0 to 3 goals per side.
                if (matchesList[i, 0] != matchData.p1Team && matchesList[i, 1] != matchData.p1Team)
                {
                    homeGoals = Random.Range(0, 4);
                    awayGoals = Random.Range(0, 4);
                }
                else
                {
                    // Player one's fixture uses the real score, ordered by home and away. Example:
                    // away with isHome 0 and a 2-1 win gives home 1 and away 2.
                    homeGoals = matchData.isHome == 1 ? playerGoals : opponentGoals;
                    awayGoals = matchData.isHome == 1 ? opponentGoals : playerGoals;
                }

                // Three points for a win and one each for a draw.
                if (homeGoals > awayGoals)
                {
                    homePoints = 3;
                    awayPoints = 0;
                }
                else if (homeGoals < awayGoals)
                {
                    homePoints = 0;
                    awayPoints = 3;
                }
                else
                {
                    homePoints = 1;
                    awayPoints = 1;
                }

                // A team seen for the first time is added with this match's points.
                if (wcd.teamsPoints.TryGetValue(matchesList[i, 0], out teamCheck))
                {
                    wcd.teamsPoints[matchesList[i, 0]] += homePoints;
                }
                else
                {
                    wcd.teamsPoints.Add(matchesList[i, 0], homePoints);
                }

                if (wcd.teamsPoints.TryGetValue(matchesList[i, 1], out teamCheck))
                {
                    wcd.teamsPoints[matchesList[i, 1]] += awayPoints;
                }
                else
                {
                    wcd.teamsPoints.Add(matchesList[i, 1], awayPoints);
                }
            }

            AddMoney(addedPlayerMoney);
            AddHardMoney(addedPlayerHardCoin);

            // Example: after round 2 currentRound becomes 3, which sets worldCupLevel to 0 and
            // starts the knockout; before that the level stays -1.
            wcd.currentRound = wcd.currentRound + 1;
            wcd.worldCupLevel = wcd.currentRound >= 3 ? 0 : -1;
        }
        else
        {
            // Knockout rewards are indexed by worldCupLevel in the second-phase table.
            int addedPlayerMoney = p1Wins ? Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupPerGameRewardsSecondPhase[wcd.worldCupLevel].x) : 0;
            int addedPlayerHardCoin = p1Wins ? Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupPerGameRewardsSecondPhase[wcd.worldCupLevel].y) : 0;
            // Last match result (to show on World Cup Panel)
            SerializationManager.SaveFile("LastMatchPlayerGoals", playerGoals);
            SerializationManager.SaveFile("LastMatchOpponentGoals", opponentGoals);

            // Levels 0 to 2 build the team list for the next stage. SetNextRoundFinals reads wcd
            // again, so the increment and save below act on that fresh copy.
            if (wcd.worldCupLevel == 0)
            {
                SetNextRoundFinals(wcd.worldCupSecondRoundTeams);
            }
            else if (wcd.worldCupLevel == 1)
            {
                SetNextRoundFinals(wcd.worldCupThirdRountTeams);
            }
            else if (wcd.worldCupLevel == 2)
            {

                SetNextRoundFinals(wcd.worldCupFinalRoundTeams);
            }
            else if (wcd.worldCupLevel == 3)
            {

                // A drawn knockout match is replayed by ManageGameFinishState before it reaches
                // here, so the scores differ.
                if (p1Goals > p2Goals)
                {
                    wcd.worldCupTeamWinner = matchData.p1Team;
                }
                else
                {
                    wcd.worldCupTeamWinner = matchData.p2Team;
                }

                wcd.worldCupEnded = true;
                wcd.worldCupRewardClaimed = false;
            }

            AddMoney(addedPlayerMoney);
            AddHardMoney(addedPlayerHardCoin);

            // After the final the level moves past 3.
            wcd.worldCupLevel += 1;
        }

        FilesOperations.SaveWorldCupData(wcd);
    }

    /// <summary>
    /// Builds the next knockout round from the stored fixtures. Player one's match uses the real
    /// result; every other match is simulated, with ties broken. The winners are paired in order
    /// and saved as both the team list for the stage and the next fixture list.
    /// </summary>
    void SetNextRoundFinals(List<int> wcdList)
    {

        wcd = FilesOperations.ReadWorldCupData();
        int[,] matchesList = FilesOperations.ReadWorldCupNextRound();
        int[,] tempMatches = new int[matchesList.GetLength(0), 2];
        // Each pair of matches feeds one row of the next round, so the row count is half the match
        // count.
        int[,] nextRoundPairings = new int[matchesList.GetLength(0) / 2, 2];
        bool teamOrder = false;
        int slot = 0;
        int row = 0;
        int innerCounter = 0;

        // The list is emptied and refilled with one winner per match, in match order.
        wcdList.Clear();

        for (int i = 0; i < matchesList.GetLength(0); i++)
        {

            // Even matches fill slot 0 and odd matches fill slot 1 of the current row.
            slot = i % 2 == 0 ? 0 : 1;

            if (matchesList[i, 0] == matchData.p1Team || matchesList[i, 1] == matchData.p1Team)
            {
                // The winner of player one's match is p1Team on a win and p2Team otherwise.
                nextRoundPairings[row, slot] = p1Wins ? matchData.p1Team : matchData.p2Team;
                wcdList.Add(nextRoundPairings[row, slot]);
            }
            else
            {
                tempMatches[i, 0] = Random.Range(0, 4);
                tempMatches[i, 1] = Random.Range(0, 4);

                // A simulated tie is broken by adding one goal to the side the coin flip
                // teamOrder picks.
                if (tempMatches[i, 0] == tempMatches[i, 1])
                {
                    teamOrder = Random.Range(0, 100) > 49;
                    if (teamOrder) tempMatches[i, 0]++;
                    else tempMatches[i, 1]++;
                }

                // After the tie-break one side always leads, and its team goes through.
                nextRoundPairings[row, slot] = tempMatches[i, 0] > tempMatches[i, 1] ? matchesList[i, 0] : matchesList[i, 1];
                wcdList.Add(nextRoundPairings[row, slot]);
            }

            // Example with 8 matches: matches 0 and 1 fill row 0, 2 and 3 fill row 1, and so on up
            // to row 3.
            if (innerCounter == 1)
            {
                innerCounter = 0;
                row++;
            }
            else
            {
                innerCounter++;
            }
        }
        
        foreach(int id in wcdList)
        {
            Debug.Log("Added (" + id.ToString() + ") " + TeamsManager.GetTeamByIndex(0, id).teamName + " to list.");
        }

        // The winners are copied into the list for the stage in the freshly read record, which is
        // what gets saved.
        if (wcd.worldCupLevel == 0)
        {
            wcd.worldCupSecondRoundTeams.Clear();
            wcd.worldCupSecondRoundTeams = new List<int>(wcdList);
        }
        else if (wcd.worldCupLevel == 1)
        {
            wcd.worldCupThirdRountTeams.Clear();
            wcd.worldCupThirdRountTeams = new List<int>(wcdList);
        }
        else if (wcd.worldCupLevel == 2)
        {
            wcd.worldCupFinalRoundTeams.Clear();
            wcd.worldCupFinalRoundTeams = new List<int>(wcdList);
        }

        FilesOperations.SaveWorldCupData(wcd);
        // The saved pairings become the fixture list read for the next round.
        FilesOperations.SaveWorldCupNextRound(nextRoundPairings);
    }

    /// <summary>
    /// Plays out one league round. Every fixture gets random scores except player one's, which uses
    /// the real result. The table is updated and saved, and after round 13 the season ends with its
    /// champion and awards picked from the table; otherwise the round number advances.
    /// </summary>
    void ProcessSeasonRound(int p1Goals, int p2Goals)
    {

        SavedSeasonData ssd = FilesOperations.ReadSavedSeasonData();
        int seasonRound = ssd.seasonRound;
        int homePosition = 0;
        int awayPosition = 0;
        int homeGoals = 0;
        int awayGoals = 0;

        List<TeamTableData> teamList = FilesOperations.ReadTeamTableData();
        List<Vector2> matchesList = FilesOperations.ReadListMatches(seasonRound);

        for (int i = 0; i < matchesList.Count; i++)
        {

            // Each fixture holds the table positions of the home and away teams as a Vector2.
            homePosition = Mathf.FloorToInt(matchesList[i].x);
            awayPosition = Mathf.FloorToInt(matchesList[i].y);
            // Random scores of 0 to 3 are the default and are replaced for player one's fixture.
            homeGoals = Random.Range(0, 4);
            awayGoals = Random.Range(0, 4);

            if (teamList[homePosition].teamIndex == matchData.p1Team || teamList[awayPosition].teamIndex == matchData.p1Team)
            {
                // Home and away come from isHome, which AwayMatches left at 1 unless player one is
                // away.
                homeGoals = isHome == 1 ? playerGoals : opponentGoals;
                awayGoals = isHome == 1 ? opponentGoals : playerGoals;
            }

            // Save team_1 data
            teamList[homePosition].win = homeGoals > awayGoals ? teamList[homePosition].win + 1 : teamList[homePosition].win;
            // Points are recomputed from the totals. Example: 4 wins and 2 draws give 3 * 4 + 2 =
            // 14.
            teamList[homePosition].draw = homeGoals == awayGoals ? teamList[homePosition].draw + 1 : teamList[homePosition].draw;
            teamList[homePosition].lose = homeGoals < awayGoals ? teamList[homePosition].lose + 1 : teamList[homePosition].lose;
            teamList[homePosition].points = 3 * teamList[homePosition].win + teamList[homePosition].draw;
            teamList[homePosition].goalsFor += homeGoals;
            teamList[homePosition].goalsAg += awayGoals;
            teamList[homePosition].goalsDif = teamList[homePosition].goalsFor - teamList[homePosition].goalsAg;
            teamList[homePosition].lastScore = homeGoals;

            // Save team_2 data
            teamList[awayPosition].win = awayGoals > homeGoals ? teamList[awayPosition].win + 1 : teamList[awayPosition].win;
            // The away side is updated the same way, from its own point of view.
            teamList[awayPosition].draw = homeGoals == awayGoals ? teamList[awayPosition].draw + 1 : teamList[awayPosition].draw;
            teamList[awayPosition].lose = awayGoals < homeGoals ? teamList[awayPosition].lose + 1 : teamList[awayPosition].lose;
            teamList[awayPosition].points = 3 * teamList[awayPosition].win + teamList[awayPosition].draw;
            teamList[awayPosition].goalsFor += awayGoals;
            teamList[awayPosition].goalsAg += homeGoals;
            teamList[awayPosition].goalsDif = teamList[awayPosition].goalsFor - teamList[awayPosition].goalsAg;
            teamList[awayPosition].lastScore = awayGoals;
        }

        FilesOperations.SaveTeamTableData(teamList);

        // Round 13 is treated as the last. The season is marked ended there instead of moving to
        // round 14, and its winner and awards are taken from the table.
        if (ssd.seasonRound >= 13)
        {
            ssd.seasonEnded = true;
            // Comparisons are strict, so ties keep the team that comes first in the table. The
            // champion is ranked by points, then by goal difference.
            TeamTableData winner = teamList[0], goaler = teamList[0], defender = teamList[0];
            ssd.seasonTeamWinAllMatches = -1;
            foreach (TeamTableData ttd in teamList)
            {
                if (ttd.points > winner.points || (ttd.points == winner.points && ttd.goalsDif > winner.goalsDif)) winner = ttd;
                if (ttd.goalsFor > goaler.goalsFor) goaler = ttd;
                if (ttd.goalsAg < defender.goalsAg) defender = ttd;
                // Ends holding the last team in table order with neither a draw nor a loss, or -1
                // if none has that record.
                if (ttd.draw == 0 && ttd.lose == 0) ssd.seasonTeamWinAllMatches = ttd.teamIndex;
            }
            ssd.seasonTeamWinner = winner.teamIndex;
            ssd.seasonTeamGoaler = goaler.teamIndex;
            ssd.seasonTeamDefender = defender.teamIndex;
            FilesOperations.SetLastModeEnded(GameTypes.Season);
        }
        else
        {
            ssd.seasonRound++;
        }

        FilesOperations.SaveSavedSeasonData(ssd);

    }

    /// <summary>
    /// Replaces the pending soft-coin award with this amount and saves it. Zero leaves it as it is.
    /// It reads the saved data again and replaces spd, so callers must save their own changes
    /// first.
    /// </summary>
    void AddMoney(int money)
    {

        if (money == 0) return;

        spd = FilesOperations.ReadSavedPlayerData();
        spd.addedPlayerSoftCoins = money;
        FilesOperations.SavePlayerData(spd);
    }

    /// <summary>
    /// Adds the amount to the pending hard-coin award, so a surprise coin won in the match is kept.
    /// Zero does nothing.
    /// </summary>
    void AddHardMoney(int hardMoneyAmount)
    {

        if (hardMoneyAmount == 0) return;

        spd = FilesOperations.ReadSavedPlayerData();
        spd.addedPlayerHardCoins += hardMoneyAmount;
        FilesOperations.SavePlayerData(spd);
    }

    /// <summary>
    /// Button handler on the result panel. It shows the loading screen and loads the next scene for
    /// the mode; an ended tournament goes to the rewards scene.
    /// </summary>
    void FromGameToOther()
    {
        string destination = string.Empty;

        EventManager.CallShowLoading();

        switch (matchData.gameMode)
        {

            case (int)GameTypes.WorldCup:
                destination = "2.0_WorldCup-c#";
                SceneManager.LoadScene(destination);
                break;

            case (int)GameTypes.Tournament:

                td = FilesOperations.ReadTournamentData();

                if (td.touEnded)
                {
                    EventManager.CallShowLoading();
                    destination = "2.0_Rewards-c#";
                }
                else
                {
                    destination = "2.0_Tournament-c#";
                }
                SceneManager.LoadScene(destination);
                break;

            case (int)GameTypes.Season:
                destination = "2.0_Season-c#";
                SceneManager.LoadScene(destination);
                break;

            case (int)GameTypes.QuickMatch:
                SceneManager.LoadScene("2.0_Menu-c#");
                break;

            case (int)GameTypes.Ranking:
                SceneManager.LoadScene("2.0_Menu-c#");
                break;

            case (int)GameTypes.Penalties:
                SceneManager.LoadScene("2.0_Menu-c#");
                break;
        }
    }

    /// <summary>
    /// A near-zero timeScale all but stops scaled time, so the clock and bars barely move until
    /// ClosePausePanel restores it.
    /// </summary>
    void ShowPausePanel()
    {
        Time.timeScale = 0.00001f;
        pauseGroup.SetActive(true);
        loseAlertGroup.SetActive(false);
    }

    /// <summary>
    /// In Penalties the confirmation is skipped and leaving happens at once.
    /// </summary>
    void ShowAlert()
    {

        if (matchData.gameMode != (int)GameTypes.Penalties)
        {
            loseAlertGroup.SetActive(true);
        }
        else
        {
            GotoMenu();
        }
    }

    /// <summary>
    /// Leaving the match counts as a 0-3 loss. The labels are set here because ManageTimeAndScore
    /// stops once gameIsFinished is set.
    /// </summary>
    void GotoMenu()
    {

        loseAlertGroup.SetActive(false);

        playerGoals = 0;
        opponentGoals = 3;
        playerGoalsLabel.text = playerGoals.ToString();
        opponentGoalsLabel.text = opponentGoals.ToString();
        gameIsFinished = true;

        StartCoroutine(WaitBeforeFinish());

        // Restoring timeScale lets the one-second wait in WaitBeforeFinish run at normal speed.
        ClosePausePanel();
    }

    void ClosePausePanel()
    {
        Time.timeScale = 1f;
        pauseGroup.SetActive(false);
    }

    /// <summary>
    /// Called when a foul happens. The flag freezes the clock and blocks goals, and ManagePostShoot
    /// then runs PostFoulActions.
    /// </summary>
    public void FoulDetected(bool isPlayer)
    {

        anyFoul = true;
        playerFoul = isPlayer;
        StartCoroutine(referee.LaunchAnimation(true));
    }

    /// <summary>
    /// After the referee animation, resets the ball and both formations, waits one second, runs the
    /// referee out and waits for both sides. It then opens the next turn and only afterwards clears
    /// anyFoul.
    /// </summary>
    IEnumerator PostFoulActions()
    {

        while (!referee.refEnds)
        {
            yield return new WaitForEndOfFrame();
        }

        ball.GetComponent<BallManager>().ResetAndFreezeRigidbodies();

        if (playerFoul)
        {
            // The side that fouled goes to formation 4. The other side takes its usual formation:
            // p1Formation, a random CPU formation, or p2Formation in Ranking.
            StartCoroutine(playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.playerTeam, 4, 0.6f, isHome));

            if (matchData.gameMode == (int)GameTypes.QuickMatch || matchData.gameMode == (int)GameTypes.Tournament || matchData.gameMode == (int)GameTypes.Season || matchData.gameMode == (int)GameTypes.WorldCup)
            {
                // Random.Range with ints excludes the upper bound, so this picks from 0 to
                // forms.Count - 2.
                StartCoroutine(opponentAIController.GetComponent<OpponentAI>().ChangeFormation(Random.Range(0, FormationsManager.forms.Count - 1), 0.6f));
            }
            else if (matchData.gameMode == (int)GameTypes.Ranking)
            {
                StartCoroutine(playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.player2Team, p2Formation, 0.6f, -1));
            }
        }
        else
        {
            StartCoroutine(playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.playerTeam, p1Formation, 0.6f, isHome));

            if (matchData.gameMode == (int)GameTypes.QuickMatch || matchData.gameMode == (int)GameTypes.Tournament || matchData.gameMode == (int)GameTypes.Season || matchData.gameMode == (int)GameTypes.WorldCup)
            {
                StartCoroutine(opponentAIController.GetComponent<OpponentAI>().ChangeFormation(4, 0.6f));
            }
            else if(matchData.gameMode == (int)GameTypes.Ranking)
            {
                StartCoroutine(playerAIController.GetComponent<PlayerAI>().ChangeFormation(PlayerAI.player2Team, 4, 0.6f, -isHome));
            }
        }

        yield return new WaitForSeconds(1f);

        StartCoroutine(referee.LaunchAnimation(false));

        // Waits for both flags in every mode, Ranking included.
        while (!isPlayerReady || !isOpponentReady)
        {
            yield return new WaitForEndOfFrame();
        }

        while (!referee.refEnds)
        {
            yield return new WaitForEndOfFrame();
        }

        RoundTurnManager();

        anyFoul = false;
    }

    /// <summary>
    /// Sets the goal and time limits; -1 turns either off. A saved extra-time flag overrides both:
    /// no clock and one goal to win.
    /// </summary>
    void RefereeCriteria(int _goalsLimit, float _timeLimit = 180f)
    {

        goalLimit = _goalsLimit;
        timerLimit = _timeLimit;

        // Check if this match is an extra time for a big Tournament/World Cup match
        if (PlayerPrefs.GetInt("IsExtraTime", 0) == 1)
        {

            timerLimit = -1;
            goalLimit = 1;
            // The flag is cleared at once, so only the next match runs as extra time.
            PlayerPrefs.SetInt("IsExtraTime", 0);
        }

    }

    /// <summary>
    /// Ends the match as a 0-3 loss for the side named by the flag.
    /// </summary>
    public void NoMoreCapsOnTeam(bool isPlayerOne)
    {
        playerGoals = isPlayerOne ? 0 : 3;
        opponentGoals = isPlayerOne ? 3 : 0;
        gameIsFinished = true;
        StartCoroutine(WaitBeforeFinish());
    }

    /// <summary>
    /// Plays the goal label's DOTween animation; when it completes, OnEnable's listener recolours
    /// the scores.
    /// </summary>
    void GoalsLabelBlink(bool isPlayerGoal)
    {

        if (isPlayerGoal)
        {
            playerGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().DOPlay();
        }
        else
        {
            opponentGoalsLabel.gameObject.GetComponent<DOTweenAnimation>().DOPlay();
        }
    }

    /// <summary>
    /// Colours both labels the same, from player one's view: green when ahead, red when behind,
    /// yellow when level.
    /// </summary>
    void ManageDisplayColors()
    {
        if (playerGoals > opponentGoals)
        {
            playerGoalsLabel.color = Color.green;
            opponentGoalsLabel.color = Color.green;
        }
        else if (playerGoals < opponentGoals)
        {
            playerGoalsLabel.color = Color.red;
            opponentGoalsLabel.color = Color.red;
        }
        else
        {
            playerGoalsLabel.color = Color.yellow;
            opponentGoalsLabel.color = Color.yellow;
        }
    }

    /// <summary>
    /// Plays a chant, a second one half a second later on the optional source, and in tournament
    /// level 2 a third after 1.2 more seconds. It then blocks new chants for a random wait.
    /// </summary>
    IEnumerator PlayCrowdChants()
    {

        if (canPlayCrowdChants)
        {
            canPlayCrowdChants = false;

            theAudioSource.PlayOneShot(crowdChants[Random.Range(0, crowdChants.Length)], 1.0f);

            yield return new WaitForSeconds(0.5f);

            if (theAudioSourceOne)
            {
                theAudioSourceOne.PlayOneShot(crowdChants[Random.Range(0, crowdChants.Length)], 1.0f);
            }

            if (matchData.gameMode == (int)GameTypes.Tournament)
            {

                td = FilesOperations.ReadTournamentData();

                if (td.touLevel == 2)
                {
                    yield return new WaitForSeconds(1.2f);

                    if (theAudioSourceTwo)
                    {
                        theAudioSourceTwo.PlayOneShot(crowdChants[Random.Range(0, crowdChants.Length)], 1.0f);
                    }
                }
            }

            // Int Random.Range gives a whole wait of 15 to 34 seconds.
            yield return new WaitForSeconds(Random.Range(15, 35));
            canPlayCrowdChants = true;
        }

    }

    /// <summary>
    /// Replaces the clip and starts it only when the source is idle, so calls made on every frame
    /// do not restart a sound that is still playing.
    /// </summary>
    private void PlaySfx(AudioClip _clip)
    {
        theAudioSource.clip = _clip;

        if (!theAudioSource.isPlaying)
        {
            theAudioSource.Play();
        }
    }

    /// <summary>
    /// PlayOneShot lets countdown ticks overlap each other and other sounds.
    /// </summary>
    private void PlayClockSFx(AudioClip _clip)
    {
        theAudioSource.PlayOneShot(_clip);
    }
}
