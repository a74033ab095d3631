/*
 * Runs the pre-match selection screen: arrow buttons step through league, team and formation lists
 * for each player and through the stadium list, and confirm buttons fade one panel out and the
 * next one in. All panels share one set of cursor fields (currentIndex, currentImage, currentName,
 * locker), so each display method first aims them at the right player's widgets, and each confirm
 * step resets the index to 0. Choices are saved as they are made, into PlayerPrefs keys and
 * FilesOperations records, and Play combines these with the two shown leagues into NextMatchData.
 * Unpurchased teams and unavailable formations can be browsed but disable the next button and
 * Play, while a locked league only shows its locker.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the pre-match flow of league, team and formation for each player, plus the shared
/// stadium, on one screen. Tournament, season and world cup only let player one choose, while quick
/// match, two players and penalties show both sides. Play writes the choices into NextMatchData and loads the scene for the mode.
/// </summary>
public class SelectionMainController : MonoBehaviour
{
    /// <summary>
    /// The inspector value is replaced in Awake by the saved copy, and Play writes the choices back
    /// into this same object before saving it.
    /// </summary>
    [SerializeField] private NextMatchData matchData;

    /// <summary>
    /// Compared with lastSelection before each display refresh; the shared widget targets are
    /// re-aimed whenever the two differ.
    /// </summary>
    private int curSelection;
    /// <summary>
    /// currentImage, currentName and locker are shared targets: each display method points them at
    /// one panel's widgets and then writes through them, so they refer to whichever panel was drawn
    /// last.
    /// </summary>
    private Image currentImage;
    private Text currentName;
    private GameObject locker;
    /// <summary>
    /// One cursor reused by the league, team, formation and stadium lists; confirming a league or a
    /// team resets it to 0 for the next list, and arrow steps wrap it within the current list's
    /// count.
    /// </summary>
    private int currentIndex;

    [Header("Non Specific")]
    public Button btnMenu;
    public Button btnPlay;
    public Button btnReset;
    /// <summary>
    /// onIcon and offIcon are the two pip sprites that UpdateBars puts on each stat bar.
    /// </summary>
    public Sprite onIcon, offIcon, upIcon;

    // player 1 panels
    [Header("Player1 Groups")]
    public CanvasGroup player1Group;
    /// <summary>
    /// These panels are shown in the order league, team, formation by SelectTG and SelectTeam;
    /// FadeOut leaves a panel active but transparent and click-through.
    /// </summary>
    public CanvasGroup leagueGroupP1;
    public CanvasGroup teamGroupP1;
    public CanvasGroup formGroupP1;

    // player 2 panels
    [Header("Player2 Groups")]
    public CanvasGroup player2Group;
    public CanvasGroup leagueGroupP2;
    public CanvasGroup teamGroupP2;
    public CanvasGroup formGroupP2;

    // general
    [Header("Common Groups")]
    public CanvasGroup stadiumGroup;

    /* *************************************
   
       PLAYER ONE
       
       ************************************* */

    // league
    [Header("League Selection Player 1")]
    public Text leagueNameP1;
    public Button leagueLeftArrowP1;
    public Button leagueRightArrowP1;
    public Image leagueImageP1;
    public Button leagueBtnSelectP1;
    /// <summary>
    /// Shown while the browsed league's competitions are unavailable.
    /// </summary>
    public GameObject leagueLockerP1;

    // team
    [Header("Team Selection Player 1")]
    public Text teamNameP1;
    public Button teamLeftArrowP1;
    public Button teamRightArrowP1;
    public Image teamImageP1;
    public Button teamBtnFormationP1;
    public Button teamBtnLeagueP1;
    /// <summary>
    /// Shown for a team that is not purchased or has no save data.
    /// </summary>
    public GameObject teamLockerP1;
    public Button teamBtnBackP1;

    // ratings
    [Header("Team Stats P1")]
    public RectTransform strMainBarP1;
    /// <summary>
    /// Like strMainBarP1, each bar's child Toggles are its pips; UpdateBars indexes the first ten,
    /// so every bar needs at least ten.
    /// </summary>
    public RectTransform timeMainBarP1;
    public RectTransform accMainBarP1;

    /* *************************************
   
       PLAYER TWO
       
       ************************************* */

    // league
    [Header("League Selection Player 2")]
    public Text leagueNameP2;
    public Button leagueLeftArrowP2;
    public Button leagueRightArrowP2;
    public Image leagueImageP2;
    public Button leagueBtnSelectP2;
    public GameObject leagueLockerP2;

    // team
    [Header("Team Selection Player 2")]
    public Text teamNameP2;
    public Button teamLeftArrowP2;
    public Button teamRightArrowP2;
    public Image teamImageP2;
    public Button teamBtnFormationP2;
    public Button teamBtnLeagueP2;
    public GameObject teamLockerP2;
    public Button teamBtnBackP2;

    // ratings
    [Header("Team Stats P2")]
    public RectTransform strMainBarP2;
    public RectTransform timeMainBarP2;
    public RectTransform accMainBarP2;

    /* *************************************
   
       FORMATION
       
       ************************************* */

    // player 1
    [Header("Formation Selection Player 1")]
    public Text formTeamNameP1;
    public Text formNameP1;
    public Button formLeftArrowP1;
    public Button formRightArrowP1;
    public Image formImageP1;
    public Button formBtnTeamP1;
    public Button formBtnBackP1;
    public GameObject formLockerP1;

    // player 2
    [Header("Formation Selection Player 2")]
    public Text formTeamNameP2;
    public Text formNameP2;
    public Button formLeftArrowP2;
    public Button formRightArrowP2;
    public Image formImageP2;
    public Button formBtnTeamP2;
    public Button formBtnBackP2;
    public GameObject formLockerP2;

    /* *************************************
   
       STADIUM
       
       ************************************* */
    [Header("Stadium Selection")]
    public Text stadName;
    public Image stadIcon;
    public Button stadLeftArrow;
    public Button stadRightArrow;

    /// <summary>
    /// Panels handed to the fade coroutines by the confirm steps.
    /// </summary>
    private CanvasGroup fadeOutGroup;
    private CanvasGroup fadeInGroup;
    /// <summary>
    /// Pip toggles of the player whose team was drawn last; fetched by SetTeamDisplay and, only
    /// while still null, by UpdateBars.
    /// </summary>
    private Toggle[] strengthBar;
    private Toggle[] timeBar;
    private Toggle[] accuracyBar;
    /// <summary>
    /// The button that stays enabled only while the shown item is usable: the formation button on a
    /// team panel, or the team button on a formation panel.
    /// </summary>
    private Button curNextButton;
    
    /// <summary>
    /// Mode save records that Play updates with player one's pick; LoadGame also reads touDat for
    /// the tournament analytics label.
    /// </summary>
    private TournamentData touDat;
    private SavedSeasonData ssd;
    private WorldCupData wcd;

    [SerializeField]
    private List<Formation> availableFormations = new List<Formation>();
    private bool defaultData = true;

    /// <summary>
    /// Set only to -1 in this class, so the re-aim branches in the display methods run unless
    /// curSelection is -1.
    /// </summary>
    private int lastSelection = -1;
    /// <summary>
    /// elementStats holds a team's base stats from its league, and currentStats holds that base
    /// plus its evolution bonus; x, y and z feed the strength, time and accuracy bars.
    /// </summary>
    private Vector3 elementStats = Vector3.zero;
    private Vector3 currentStats = Vector3.zero;
    private Vector3 nextStepsStats = Vector3.zero;
    /// <summary>
    /// Leagues currently shown for each player; Play takes both match league indices from these.
    /// </summary>
    private TeamsGroup tgPlayerOne;
    private TeamsGroup tgPlayerTwo;
    private TeamData tdPlayerOne;
    private TeamData tdPlayerTwo;
    private int cTgIndex;
    private int cTeIndexPlayerOne;
    private int cTeIndexPlayerTwo;
    private int cFoIndex;
    /// <summary>
    /// True until a league is confirmed, then set by whichever player confirmed last; while true,
    /// Play replaces player two's league and team with a random opponent from player one's league.
    /// </summary>
    private bool randomizeOpponent = true;

    /// <summary>
    /// Unity runs Awake before OnEnable, so matchData and the formation list are loaded before
    /// Preselect reads them.
    /// </summary>
    private void Awake()
    {
        // get match data
        matchData = FilesOperations.ReadNextMatchData();
        availableFormations = FormationsManager.GetAvailableFormations();

    }
    /// <summary>
    /// Listeners are added on every enable and removed in OnDisable, so disabling and re-enabling
    /// the object does not stack duplicate handlers; Preselect then restores the saved choices.
    /// </summary>
    private void OnEnable()
    {
        // Penalties has no formation step, so the team panels lose their next and back buttons.
        // The single-player modes season, tournament and world cup also hide the menu button.
        if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            teamBtnBackP1.gameObject.SetActive(false);
            teamBtnFormationP1.gameObject.SetActive(false);
            teamBtnBackP2.gameObject.SetActive(false);
            teamBtnFormationP2.gameObject.SetActive(false);
        }
        else if (matchData.gameMode == (int)GameTypes.Season || matchData.gameMode == (int)GameTypes.Tournament || matchData.gameMode == (int)GameTypes.WorldCup)
        {
            teamBtnBackP1.gameObject.SetActive(false);
            btnMenu.gameObject.SetActive(false);
        }

        // general
        btnMenu.onClick.AddListener(Menu);
        btnReset.onClick.AddListener(Reset);

        // player one
        leagueLeftArrowP1.onClick.AddListener(() => { NextLeague(true, false); });
        leagueRightArrowP1.onClick.AddListener(() => { NextLeague(true, true); });
        leagueLeftArrowP2.onClick.AddListener(() => { NextLeague(false, false); });
        leagueRightArrowP2.onClick.AddListener(() => { NextLeague(false, true); });
        leagueBtnSelectP1.onClick.AddListener(() => { SelectTG(true); });
        leagueBtnSelectP2.onClick.AddListener(() => { SelectTG(false); });

        // team
        teamLeftArrowP1.onClick.AddListener(() => { NextTeam(true, false); });
        teamRightArrowP1.onClick.AddListener(() => { NextTeam(true, true); });
        teamLeftArrowP2.onClick.AddListener(() => { NextTeam(false, false); });
        teamRightArrowP2.onClick.AddListener(() => { NextTeam(false, true); });
        teamBtnFormationP1.onClick.AddListener(() => { SelectTeam(true); });
        teamBtnFormationP2.onClick.AddListener(() => { SelectTeam(false); });

        // formation 
        formLeftArrowP1.onClick.AddListener(() => { NextFormation(true, false); });
        formRightArrowP1.onClick.AddListener(() => { NextFormation(true, true); });
        formLeftArrowP2.onClick.AddListener(() => { NextFormation(false, false); });
        formRightArrowP2.onClick.AddListener(() => { NextFormation(false, true); });

        // stadium
        stadLeftArrow.onClick.AddListener(() => { NextStadium(false); });
        stadRightArrow.onClick.AddListener(() => { NextStadium(true); });

        btnPlay.onClick.AddListener(Play);

        Preselect();
    }
    /// <summary>
    /// Menu, Reset and Play are removed by method reference; the lambda handlers cannot be matched
    /// that way, so those buttons drop all their runtime listeners instead.
    /// </summary>
    private void OnDisable()
    {
        // general
        btnMenu.onClick.RemoveListener(Menu);
        btnReset.onClick.RemoveListener(Reset);

        // league
        leagueLeftArrowP1.onClick.RemoveAllListeners();
        leagueRightArrowP1.onClick.RemoveAllListeners();
        leagueLeftArrowP2.onClick.RemoveAllListeners();
        leagueRightArrowP2.onClick.RemoveAllListeners();
        leagueBtnSelectP1.onClick.RemoveAllListeners();
        leagueBtnSelectP2.onClick.RemoveAllListeners();

        // team
        teamLeftArrowP1.onClick.RemoveAllListeners();
        teamRightArrowP1.onClick.RemoveAllListeners();
        teamLeftArrowP2.onClick.RemoveAllListeners();
        teamRightArrowP2.onClick.RemoveAllListeners();
        teamBtnFormationP1.onClick.RemoveAllListeners();
        teamBtnFormationP2.onClick.RemoveAllListeners();

        // formation 
        formLeftArrowP1.onClick.RemoveAllListeners();
        formRightArrowP1.onClick.RemoveAllListeners();
        formLeftArrowP2.onClick.RemoveAllListeners();
        formRightArrowP2.onClick.RemoveAllListeners();

        // stadium
        stadLeftArrow.onClick.RemoveAllListeners();
        stadRightArrow.onClick.RemoveAllListeners();

        btnPlay.onClick.RemoveListener(Play);
    }

    /* *************************************
   
      RESTORE SELECTED ELEMENTS
       
     * ***********************************/
    public void Preselect()
    {
        // player one 
        currentIndex = matchData.gameMode == (int)GameTypes.Season || matchData.gameMode == (int)GameTypes.Tournament ? matchData.p1TeamGroup : 0;
        // Each block aims currentImage and currentName at one panel and fills it from the saved
        // indices in matchData, which must be valid for their managers.
        currentImage = leagueImageP1;
        currentName = leagueNameP1;
        tgPlayerOne = TeamsGroupsManager.GetTeamsGroupByIndex(matchData.p1TeamGroup);
        tdPlayerOne = FilesOperations.ReadTeamData(matchData.p1TeamGroup, matchData.p1Team);
        currentImage.sprite = tgPlayerOne.teamsGroupIcon;
        currentName.text = tgPlayerOne.teamsGroupName;

        currentImage = teamImageP1;
        currentName = teamNameP1;
        currentImage.sprite = TeamsManager.GetTeamIcon(tgPlayerOne.teamsGroupIndex, matchData.p1Team);
        currentName.text = TeamsManager.GetTeamByIndex(tgPlayerOne.teamsGroupIndex, matchData.p1Team).teamName;

        currentImage = formImageP1;
        currentName = formNameP1;
        currentImage.sprite = FormationsManager.GetFormationByIndex(matchData.p1Formation).formIcon;
        currentName.text = FormationsManager.GetFormationByIndex(matchData.p1Formation).formName;

        // player two
        currentImage = leagueImageP2;
        currentName = leagueNameP2;
        tgPlayerTwo = TeamsGroupsManager.GetTeamsGroupByIndex(matchData.p2TeamGroup);
        tdPlayerTwo = FilesOperations.ReadTeamData(tgPlayerTwo.teamsGroupIndex, matchData.p2Team);
        currentImage.sprite = tgPlayerTwo.teamsGroupIcon;
        currentName.text = tgPlayerTwo.teamsGroupName;

        currentImage = teamImageP2;
        currentName = teamNameP2;
        currentImage.sprite = TeamsManager.GetTeamIcon(tgPlayerTwo.teamsGroupIndex, matchData.p2Team);
        currentName.text = TeamsManager.GetTeamByIndex(tgPlayerTwo.teamsGroupIndex, matchData.p2Team).teamName;

        currentImage = formImageP2;
        currentName = formNameP2;
        currentImage.sprite = FormationsManager.GetFormationByIndex(matchData.p2Formation).formIcon;
        currentName.text = FormationsManager.GetFormationByIndex(matchData.p2Formation).formName;

        // stadium
        currentImage = stadIcon;
        currentName = stadName;
        // matchData.stadium is used directly as an index, so it must lie within
        // StadiumManager.stadiums.
        currentImage.sprite = StadiumManager.stadiums[matchData.stadium].stadIcon;
        currentName.text = StadiumManager.stadiums[matchData.stadium].stadName;

        // The mode-specific layout runs last, so it can override what was just restored.
        Selectable();
    }
    private void Selectable()
    {
        // World cup, tournament and season hide player two and the stadium and go straight to
        // player one's team list. The reset button is removed in these modes.
        if (matchData.gameMode == (int)GameTypes.WorldCup)
        {
            StartCoroutine(FadeOut(player2Group));
            StartCoroutine(FadeOut(stadiumGroup));
            btnReset.gameObject.SetActive(false);
            SelectTG(true);
        }
        else if (matchData.gameMode == (int)GameTypes.Tournament)
        {
            StartCoroutine(FadeOut(player2Group));
            StartCoroutine(FadeOut(stadiumGroup));
            btnReset.gameObject.SetActive(false);
            SelectTG(true);
        }
        else if (matchData.gameMode == (int)GameTypes.Season)
        {
            StartCoroutine(FadeOut(player2Group));
            StartCoroutine(FadeOut(stadiumGroup));
            btnReset.gameObject.SetActive(false);
            SelectTG(true);
        }
        else if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            

            // Penalties keeps both players on screen but locks the stadium panel.
            stadiumGroup.interactable = false;
            // Both league panels are redrawn at currentIndex 0, replacing the leagues restored
            // from matchData; the player one call also saves league 0 as last used when its
            // competitions are available.
            SetTGDisplay(true);
            lastSelection = -1;
            currentIndex = 0;
            SetTGDisplay(false);
        }
        else if (matchData.gameMode == (int)GameTypes.QuickMatch)
        {
            // Quick match opens like penalties, with both league panels at league 0, but the
            // stadium stays selectable.
            SetTGDisplay(true);
            lastSelection = -1;
            currentIndex = 0;
            SetTGDisplay(false);
        }
        else if (matchData.gameMode == (int)GameTypes.Ranking)
        {
            // Ranking is reported as TwoPlayers by LoadGame and opens the same way as quick match.
            SetTGDisplay(true);
            lastSelection = -1;
            currentIndex = 0;
            SetTGDisplay(false);
        }
        // Runs for every mode, including a mode value no branch matches, which keeps the layout
        // Preselect left.
        lastSelection = -1;
    }
    /* *************************************
   
       BUTTONS METHODS
       
       ************************************* */
    private void Reset()
    {
        // Reloading the active scene discards the on-screen state; values already written to
        // PlayerPrefs and save files remain.
        EventManager.CallShowLoading();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    private void Menu()
    {
        EventManager.CallShowLoading();
        // Unity loads a scene by name only if it is in the build settings.
        SceneManager.LoadScene("2.0_Menu-c#");
    }

    /* *************************************
   
       NEXT LEAGUE
       
       ************************************* */
    private void NextLeague(bool isPlayerOne, bool isRight)
    {
        // check against currently loaded
        curSelection = isPlayerOne ? FilesOperations.ReadLastTeamsGroupUsed() : 0;
        // Wraps both ways: with 5 leagues, index 4 stepping right becomes 5 and then 0, and index
        // 0 stepping left becomes -1 and then 4.
        currentIndex = isRight ? currentIndex + 1 : currentIndex - 1;
        currentIndex = (currentIndex >= TeamsGroupsManager.TotalTeamsGroups()) ? 0 : currentIndex;
        currentIndex = (currentIndex < 0) ? TeamsGroupsManager.TotalTeamsGroups() - 1 : currentIndex;
        SetTGDisplay(isPlayerOne);
    }
    /// <summary>
    /// Draws the league at currentIndex into one player's panel and makes it that player's current
    /// league, leaving the other player's league unchanged; the select button is never disabled, so
    /// a locked league can still be confirmed.
    /// </summary>
    private void SetTGDisplay(bool isPlayerOne)
    {
        // Aims the shared targets at this player's league panel.
        if (curSelection != lastSelection)
        {
            currentImage = isPlayerOne ? leagueImageP1 : leagueImageP2;
            currentName = isPlayerOne ? leagueNameP1 : leagueNameP2;
            locker = isPlayerOne ? leagueLockerP1 : leagueLockerP2;
        }

        tgPlayerOne = isPlayerOne ? TeamsGroupsManager.GetTeamsGroupByIndex(currentIndex) : tgPlayerOne;
        tgPlayerTwo = isPlayerOne ? tgPlayerTwo : TeamsGroupsManager.GetTeamsGroupByIndex(currentIndex);
        TeamsGroup current = isPlayerOne ? tgPlayerOne : tgPlayerTwo;

        
        // A league whose competitions are not available shows its locker and a grey icon, but it
        // can still be browsed. Only player one's available league is saved as the last one used.
        locker.SetActive(!FilesOperations.IsTGCompetitionsAvailable(currentIndex));
        currentImage.color = FilesOperations.IsTGCompetitionsAvailable(currentIndex) ? Color.white : Color.gray;
        currentImage.sprite = current.teamsGroupIcon;
        currentName.text = current.teamsGroupName;

        if (isPlayerOne && FilesOperations.IsTGCompetitionsAvailable(currentIndex))
        {
            // save last
            FilesOperations.SaveLastTeamsGroupUsed(tgPlayerOne.teamsGroupIndex);
        }
    }
    /// <summary>
    /// Confirms a league: moves that player from the league panel to the team panel, with the list
    /// opened at the first purchased team.
    /// </summary>
    private void SelectTG(bool isPlayerOne)
    {
        fadeOutGroup = isPlayerOne ? leagueGroupP1 : leagueGroupP2;
        fadeInGroup = isPlayerOne ? teamGroupP1 : teamGroupP2;
        currentIndex = 0;
        lastSelection = -1;
        // The team cursor starts at the first purchased team in this player's league. Entries with
        // no save data are skipped. If no team in that league is purchased, the cursor stays at 0.
        int tg = (isPlayerOne ? tgPlayerOne : tgPlayerTwo).teamsGroupIndex;
        for (int i = 0; i < TeamsManager.GetTeamsInFolder(tg).Count; i++)
        {
            if (FilesOperations.ReadTeamData(tg, i)==null)
            {
                continue;
            }
            if(FilesOperations.ReadTeamData(tg,i).isPurchased)
            {
                currentIndex = i;
                break;
            }
        }

        // SetTeamDisplay stores the shown team as last used, and under the player's PlayerPrefs
        // key, only when it is purchased.
        SetTeamDisplay(currentIndex, isPlayerOne);
        defaultData = false;
        // Both fades start in the same frame: the league panel disappears over about 0.8 s while
        // the team panel appears over about 1.2 s.
        StartCoroutine(FadeOut(fadeOutGroup));
        StartCoroutine(FadeIn(fadeInGroup));

        // randomize oponent, reason: always is the same player in season/tournament on first use
        randomizeOpponent = isPlayerOne;
    }

    /* *************************************
   
       TEAM
       
       ************************************* */
    private void NextTeam(bool isPlayerOne, bool isRight)
    {
        // check against currently loaded
        curSelection = isPlayerOne ? 0 : 1;
        
        // Wraps within the league's team count: with 20 teams, index 19 stepping right gives 0,
        // and index 0 stepping left gives 19.
        TeamsGroup curTg = isPlayerOne ? tgPlayerOne : tgPlayerTwo;
        currentIndex = isRight ? currentIndex + 1 : currentIndex - 1;
        currentIndex = (currentIndex >= curTg.teams.Count) ? 0 : currentIndex;
        currentIndex = (currentIndex < 0) ? curTg.teams.Count - 1 : currentIndex;

        lastSelection = -1;
        SetTeamDisplay(currentIndex, isPlayerOne);
        
    }
    /// <summary>
    /// Draws team tIndex for one player, gates the next button, the locker and Play on purchase,
    /// and refreshes the stat bars. Callers pass currentIndex as tIndex, so the saved index and the
    /// bars, which both read currentIndex, match the shown team. Only a usable team's index is
    /// stored under PlayerFlag or Player2Flag, which Play reads, so a locked team is never sent to
    /// the match.
    /// </summary>
    private void SetTeamDisplay(int tIndex, bool isPlayerOne)
    {

        // Aims the stat pips, team widgets and formation button at this player's team panel.
        if (curSelection != lastSelection)
        {
            strengthBar = isPlayerOne ? strMainBarP1.GetComponentsInChildren<Toggle>() : strMainBarP2.GetComponentsInChildren<Toggle>();
            timeBar = isPlayerOne ? timeMainBarP1.GetComponentsInChildren<Toggle>() : timeMainBarP2.GetComponentsInChildren<Toggle>();
            accuracyBar = isPlayerOne ? accMainBarP1.GetComponentsInChildren<Toggle>() : accMainBarP2.GetComponentsInChildren<Toggle>();
            currentImage = isPlayerOne ? teamImageP1 : teamImageP2;
            currentName = isPlayerOne ? teamNameP1 : teamNameP2;
            locker = isPlayerOne ? teamLockerP1 : teamLockerP2;
            curNextButton = isPlayerOne ? teamBtnFormationP1 : teamBtnFormationP2;
        }

        TeamsGroup curTg = isPlayerOne ? tgPlayerOne : tgPlayerTwo;
        Team team = TeamsManager.GetTeamByIndex(curTg.teamsGroupIndex, tIndex);
        TeamData teamData = FilesOperations.ReadTeamData(curTg.teamsGroupIndex, tIndex);
        currentName.text = team.teamName;
        currentImage.sprite = TeamsManager.GetTeamIcon(curTg.teamsGroupIndex, tIndex);

        // check if is purchased
        if (teamData != null)
        {
            // A purchased team unlocks both the formation step and Play; btnPlay is shared, so
            // viewing a locked team on either side disables Play for the whole match.
            locker.SetActive(!teamData.isPurchased);
            curNextButton.interactable = teamData.isPurchased;
            currentImage.color = teamData.isPurchased ? Color.white : Color.gray;

            if (teamData.isPurchased)
            {
                // save changes 
                FilesOperations.SaveLastTeamUsed(currentIndex);
                btnPlay.interactable = true;
            }            
            else
            {
                btnPlay.interactable = false;
            }
        }
        else
        {
            // A team without save data is treated the same as a locked one.
            currentImage.color = Color.gray;
            locker.SetActive(true);
            curNextButton.interactable = false;
            btnPlay.interactable = false;
        }

        // update stats
        UpdateBars(isPlayerOne);

        // save temporally for default load
        if (btnPlay.interactable)
            PlayerPrefs.SetInt(isPlayerOne ? "PlayerFlag" : "Player2Flag", currentIndex);
    }
    /// <summary>
    /// Confirms a team. In penalties this is the last step and only enables Play; in other modes it
    /// moves on to the formation panel at formation 0.
    /// </summary>
    private void SelectTeam(bool isPlayerOne)
    {
        if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            btnPlay.interactable = true;
            return;
        }
        fadeOutGroup = isPlayerOne ? teamGroupP1 : teamGroupP2;
        fadeInGroup = isPlayerOne ? formGroupP1 : formGroupP2;
        // Both headers are copied whichever player confirmed, so each formation panel names the
        // team currently shown for its player.
        formTeamNameP1.text = teamNameP1.text;
        formTeamNameP2.text = teamNameP2.text;
        currentIndex = 0;
        lastSelection = -1;
        // Draws formation 0 at once, which also decides Play and, if that formation is available,
        // saves it as the formation in use.
        SetFormationElements(isPlayerOne);

        StartCoroutine(FadeOut(fadeOutGroup));
        StartCoroutine(FadeIn(fadeInGroup));
    }

    /* *************************************
   
       FORMATION
       
       ************************************* */
    private void NextFormation(bool isPlayerOne, bool isRight)
    {
        // check against currently loaded
        curSelection = isPlayerOne ? FilesOperations.ReadLastFormationUsed() : 1;
        // Wraps within FormationsManager.forms, the full list, so locked formations are visited
        // too: with 6 formations, index 5 stepping right gives 0.
        currentIndex = isRight ? currentIndex + 1 : currentIndex - 1;
        currentIndex = (currentIndex >= FormationsManager.forms.Count) ? 0 : currentIndex;
        currentIndex = (currentIndex < 0) ? FormationsManager.forms.Count - 1 : currentIndex;
        SetFormationElements(isPlayerOne);
    }
    /// <summary>
    /// Draws formation currentIndex for one player and lets its availability gate the team button,
    /// the locker, the tint and Play.
    /// </summary>
    private void SetFormationElements(bool isPlayerOne)
    {
        if (curSelection != lastSelection)
        {
            currentImage = isPlayerOne ? formImageP1 : formImageP2;
            currentName = isPlayerOne ? formNameP1 : formNameP2;
            locker = isPlayerOne ? formLockerP1 : formLockerP2;
            curNextButton = isPlayerOne ? formBtnTeamP1 : formBtnTeamP2;
        }

        curNextButton.interactable = FilesOperations.IsFormationAvailable(currentIndex);
        locker.SetActive(!FilesOperations.IsFormationAvailable(currentIndex));
        currentImage.color = FilesOperations.IsFormationAvailable(currentIndex) ? Color.white : Color.gray;
        btnPlay.interactable = FilesOperations.IsFormationAvailable(currentIndex);

        // display
        currentImage.sprite = FormationsManager.GetFormationByIndex(currentIndex).formIcon;
        currentName.text = FormationsManager.GetFormationByIndex(currentIndex).formName;

        // Only available formations are saved. Play reads player one's formation from this saved
        // value and player two's from "FormationPlayer2".
        if (curNextButton.interactable && isPlayerOne)
            FilesOperations.SaveLastFormationUsed(currentIndex);
        else if (curNextButton.interactable)
            PlayerPrefs.SetInt("FormationPlayer2", currentIndex);
    }
    private void SelectFormation(bool isPlayerOne)
    {
        btnPlay.interactable = true;
    }

    /* *************************************
   
       STADIUM
       
       ************************************* */
    private void NextStadium(bool isRight)
    {
        // populate elements
        currentImage = stadIcon;
        currentName = stadName;
        // Steps from the index stored under StadiumSelected, default 0, rather than from the
        // shared currentIndex, then wraps: with 3 stadiums, 2 stepping right gives 0, and 0
        // stepping left gives 2.
        currentIndex = PlayerPrefs.GetInt("StadiumSelected", 0);
        currentIndex = ((isRight) ? (currentIndex + 1) : (currentIndex - 1));
        currentIndex = (isRight && currentIndex >= StadiumManager.stadiums.Count) ? 0 : currentIndex;
        currentIndex = (!isRight && currentIndex < 0) ? StadiumManager.stadiums.Count - 1 : currentIndex;
        currentImage.sprite = StadiumManager.stadiums[currentIndex].stadIcon;
        currentName.text = StadiumManager.stadiums[currentIndex].stadName;

        // Stored at once; Play reads the stadium from this key.
        PlayerPrefs.SetInt("StadiumSelected", currentIndex);
        lastSelection = -1;

    }

    /* *************************************
   
       PLAY
       
       ************************************* */
    private void Play()
    {

        // League indices come from the shown leagues and team indices from the PlayerPrefs keys
        // written only for purchased teams; a key never written gives team 0.
        matchData.p1TeamGroup = tgPlayerOne.teamsGroupIndex;
        matchData.p2TeamGroup = tgPlayerTwo.teamsGroupIndex;
        matchData.p1Team = PlayerPrefs.GetInt("PlayerFlag", 0);
        matchData.p2Team = PlayerPrefs.GetInt("Player2Flag", 0);

        // default match
        if (randomizeOpponent)
        {
            // The opponent comes from player one's league; Random.Range with int arguments
            // excludes the upper bound, so it gives 0 to Count-1. A clash moves it up one and
            // wraps: with 8 teams and player one on 7, a draw of 7 becomes 8 and then 0.
            matchData.p2TeamGroup = tgPlayerOne.teamsGroupIndex;
            matchData.p2Team = Random.Range(0, tgPlayerOne.teams.Count);
            matchData.p2Team = (matchData.p1Team == matchData.p2Team) ? matchData.p1Team + 1 : matchData.p2Team;
            matchData.p2Team = (matchData.p2Team >= tgPlayerOne.teams.Count) ? 0 : matchData.p2Team;
        }

        // team one data
        Team teamOne = TeamsManager.GetTeamByIndex(matchData.p1TeamGroup, matchData.p1Team);
        // GetCurrentStats x, y and z become power, time and accuracy, the same axes UpdateBars
        // draws.
        matchData.p1TeamName = teamOne.teamName;
        matchData.p1TeamPower = TeamsManager.GetCurrentStats(matchData.p1TeamGroup, matchData.p1Team).x;
        matchData.p1TeamTime = TeamsManager.GetCurrentStats(matchData.p1TeamGroup, matchData.p1Team).y;
        matchData.p1TeamAccuracy = TeamsManager.GetCurrentStats(matchData.p1TeamGroup, matchData.p1Team).z;

        // team two data
        Team teamTwo = TeamsManager.GetTeamByIndex(matchData.p2TeamGroup, matchData.p2Team);
        matchData.p2TeamName = teamTwo.teamName;
        matchData.p2TeamPower = TeamsManager.GetCurrentStats(matchData.p2TeamGroup, matchData.p2Team).x;
        matchData.p2TeamTime = TeamsManager.GetCurrentStats(matchData.p2TeamGroup, matchData.p2Team).y;
        matchData.p2TeamAccuracy = TeamsManager.GetCurrentStats(matchData.p2TeamGroup, matchData.p2Team).z;

        // Formations come from the values SetFormationElements saved for available formations;
        // player two falls back to 0 and the stadium to -1 if never stored. The whole record is
        // saved before the mode records below.
        matchData.p1Formation = FilesOperations.ReadLastFormationUsed();
        matchData.p2Formation = PlayerPrefs.GetInt("FormationPlayer2", 0);
        matchData.stadium = PlayerPrefs.GetInt("StadiumSelected", -1);

        // save data for playing
        FilesOperations.SaveNextMatchData(matchData);


        // Tournament, season and world cup also store player one's pick in their own save record,
        // which is read, changed and saved again.
        if (matchData.gameMode == (int)GameTypes.Tournament)
        {
            touDat = FilesOperations.ReadTournamentData();
            touDat.touPlayerTg = matchData.p1TeamGroup;
            touDat.touPlayerTeam = matchData.p1Team;
            FilesOperations.SaveTournamentData(touDat);
        }
        else if(matchData.gameMode == (int)GameTypes.Season)
        {
            ssd = FilesOperations.ReadSavedSeasonData();
            ssd.seasonTeamGroup = matchData.p1TeamGroup;
            ssd.seasonTeamPlayer = matchData.p1Team;
            FilesOperations.SaveSavedSeasonData(ssd);
        }
        else if(matchData.gameMode == (int)GameTypes.WorldCup)
        {
            wcd = FilesOperations.ReadWorldCupData();
            wcd.worldCupTeamPlayer = matchData.p1Team;
            FilesOperations.SaveWorldCupData(wcd);
            // World cup also saves player one's team under its own key.
            SerializationManager.SaveFile("WorldCupPlayerTeam", matchData.p1Team);
        }
        StartCoroutine(LoadGame());
    }
    /// <summary>
    /// Shows the loading screen, waits 2 seconds of scaled time, reports the mode to analytics and
    /// loads that mode's scene. QuickMatch and Ranking share the game scene, and a mode value no
    /// branch matches loads nothing.
    /// </summary>
    private IEnumerator LoadGame()
    {
        EventManager.CallShowLoading();
        yield return new WaitForSeconds(2f);
        if (matchData.gameMode == (int)GameTypes.WorldCup)
        {
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "WorldCup", -1);
            SceneManager.LoadScene("2.0_WorldCup-c#");
        }           
        else if (matchData.gameMode == (int)GameTypes.Tournament)
        {
            // touDat is read only in the tournament, the only mode where Play filled it.
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "Tournament_" + touDat.touGameRules, -1);
            SceneManager.LoadScene("2.0_Tournament-c#");
        } 
        else if (matchData.gameMode == (int)GameTypes.QuickMatch)
        {
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "QuickMatch", -1);
            SceneManager.LoadScene("2.0_Game-c#");
        }            
        else if (matchData.gameMode == (int)GameTypes.Ranking)
        {
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "TwoPlayers", -1);
            SceneManager.LoadScene("2.0_Game-c#");
        }           
        else if(matchData.gameMode == (int)GameTypes.Season)
        {
            GlobalGameManager.seasonPlayerTeamSelected = true;
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "Season", -1);
            SceneManager.LoadScene("2.0_Season-c#");
        }        
        else if (matchData.gameMode == (int)GameTypes.Penalties)
        {
            AnalyticsManager.instance.SendEvent("GameMode", "Selected", "Penalties", -1);
            SceneManager.LoadScene("2.0_Penalty-c#");
        }
    }

    /* *************************************
   
       UPDATE BARS STATS
       
       ************************************* */
    private void UpdateBars(bool isPlayerOne)
    {
        // Reads currentIndex, not a parameter, so it shows the team the cursor is on; the base
        // stats come from the league's teamBasicStats, and the evolution bonus is added only when
        // the team has save data.
        TeamsGroup curTg = isPlayerOne ? tgPlayerOne : tgPlayerTwo;
        TeamData teamData = FilesOperations.ReadTeamData(curTg.teamsGroupIndex, currentIndex);
        elementStats = curTg.teamBasicStats[currentIndex];
        if (teamData != null)
        {
            currentStats = elementStats + TeamsManager.GetAddedStats(teamData.currentStatsEvoIndex);
        }
        else
        {
            currentStats = elementStats;
        }

        // The arrays are normally fetched by SetTeamDisplay; this fetch covers the case where they
        // are still null.
        if (strengthBar == null)
        {
            strengthBar = isPlayerOne ? strMainBarP1.GetComponentsInChildren<Toggle>() : strMainBarP2.GetComponentsInChildren<Toggle>();
            timeBar = isPlayerOne ? timeMainBarP1.GetComponentsInChildren<Toggle>() : timeMainBarP2.GetComponentsInChildren<Toggle>();
            accuracyBar = isPlayerOne ? accMainBarP1.GetComponentsInChildren<Toggle>() : accMainBarP2.GetComponentsInChildren<Toggle>();

        }
        // Pip i lights when the floored stat is greater than i: 6.7 floors to 6 and lights pips 0
        // to 5, a stat of 10 or more lights all ten, and 0 or less lights none. Only the pip
        // sprite changes, not the Toggle state.
        for (int i = 0; i < 10; i++)
        {
            
            strengthBar[i].graphic.GetComponent<Image>().sprite = (Mathf.FloorToInt(currentStats.x) > i) ? onIcon : offIcon;
            timeBar[i].graphic.GetComponent<Image>().sprite = (Mathf.FloorToInt(currentStats.y) > i) ? onIcon : offIcon;
            accuracyBar[i].graphic.GetComponent<Image>().sprite = (Mathf.FloorToInt(currentStats.z) > i) ? onIcon : offIcon;
        }
    }

    /* *************************************
   
       COROUTINES
       
       ************************************* */
    IEnumerator FadeIn(CanvasGroup cg)
    {
        // elapsedTime is progress from 0 to 1, not seconds; dividing by timeToComplete makes it
        // reach 1 after about 1.2 s.
        float elapsedTime = 0f;
        float timeToComplete = 1.2f;

        if (cg == null)
        {
            cg.gameObject.SetActive(true);
            gameObject.SetActive(false);
            yield break;
        }

        // The panel starts transparent and non-interactive, so its controls do not respond during
        // the fade.
        cg.alpha = 0f;

        cg.gameObject.SetActive(true);
        cg.interactable = false;

        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime / timeToComplete;

            // Lerp starts from the current alpha each frame, so the fade eases out: at progress
            // 0.1 alpha is 0.1, and at 0.2 it is 0.1 + 0.9 * 0.2 = 0.28.
            cg.alpha = Mathf.Lerp(cg.alpha, 1f, elapsedTime);
            yield return null;
        }

        // Raycasts and interaction are turned on only once the panel is fully visible.
        cg.alpha = 1f;
        cg.blocksRaycasts = true;
        cg.interactable = true;
    }
    IEnumerator FadeOut(CanvasGroup cg)
    {
        // Same progress scheme as FadeIn, finishing after about 0.8 s.
        float elapsedTime = 0f;
        float timeToComplete = 0.8f;

        // Controls stop responding at once, while the panel keeps catching raycasts until the fade
        // ends.
        cg.interactable = false;

        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime / timeToComplete;

            cg.alpha = Mathf.Lerp(cg.alpha, 0f, elapsedTime);
            yield return null;
        }
        // The panel stays active after fading; turning off blocksRaycasts lets clicks reach the
        // panels behind it.
        cg.alpha = 0f;
        cg.blocksRaycasts = false;
    }

}
