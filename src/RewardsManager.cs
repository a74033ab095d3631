/*
 * Runs the reward screen after a tournament or a season, based on the last mode FilesOperations
 * records as ended. Start fills the tournament panel. For a season it runs ProcessRecords, which
 * updates and saves the season records and then calls ProcessTrophies to fill the season panel. If
 * neither competition has ended, it goes straight back to the menu. The computed prizeSc and
 * prizeHc stay in fields until the multi-function button claims them into the saved player data,
 * and then the menu scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class RewardsManager : MonoBehaviour
{
    [Header("Sounds")]
    public AudioClip victorySound;
    public AudioClip defeatSound;
    [Header("Canvas Groups")]
    public CanvasGroup touRewardGroup;
    public CanvasGroup seaRewardGroup;
    public CanvasGroup seaLoseGroup;

    [Header("Common Elements")]
    public Sprite scIcon;
    public Sprite hcIcon;
    public Button btnMultiFunction;
    public Text btnMultiFunctionLabel;
    public Button btnDouble;
    public Button btnMenu;

    [Header("Tournament Reward UI Elements")]
    public List<GameObject> touToggles;
    public Text touTitleLabel;
    public Text touDescLabel;
    public Image teamImage;
    public Text prizeLabel;
    public Image prizeIcon;
    public Text touName;
    public Image touIcon;

    [Header("Season Reward UI Elements")]
    public Image winnerTeamIcon;
    public Text rewardsMessage;
    public Text priceAmountLabel;
    public Image hcScIcon;

    [Header("Trophies")]
    public Toggle tglSeasonWinner;
    public Toggle tglWinAllMatches;
    public Toggle tglGoaler;
    public Toggle tglDefender;

    GameTypes gt;

    int prizeSc;
    int prizeHc;

    AudioSource theAudioSource;
    AudioClip tmpAudio;

    [SerializeField]
    SavedSeasonData ssd;
    [SerializeField]
    SeasonRecords sr;
    [SerializeField]
    List<TeamTableData> ltd;
    [SerializeField]
    NextMatchData nmd;
    [SerializeField]
    TournamentData touDat;
    [SerializeField]
    TeamData td;
    [SerializeField]
    SavedPlayerData spd;

    int posIndex;

    void Awake()
    {
        theAudioSource = GetComponent<AudioSource>();
        nmd = FilesOperations.ReadNextMatchData();
        spd = FilesOperations.ReadSavedPlayerData();

        ssd = FilesOperations.ReadSavedSeasonData();
        touDat = FilesOperations.ReadTournamentData();
    }

    void OnEnable()
    {
        teamImage.sprite = TeamsManager.GetTeamIcon(nmd.p1TeamGroup, nmd.p1Team);

        btnMultiFunction.onClick.AddListener(MultiFunctionAction);
        btnDouble.onClick.AddListener(PlayRewardedVideo);
        btnMenu.onClick.AddListener(BackToMenu);

    }

    void Start()
    {
        if (FilesOperations.GetLastModeEnded() == GameTypes.Tournament)
        {

            touDat = FilesOperations.ReadTournamentData();
            if (touDat != null)
            {
                if (touDat.touEnded)
                {
                    // For a lost tournament the icon is a random team of the player's group.
                    // Integer Random.Range excludes its upper bound, so indices 1 to Count-1 are
                    // drawn.
                    teamImage.sprite = touDat.touWon ? TeamsManager.GetTeamIcon(touDat.touPlayerTg, touDat.touPlayerTeam) : TeamsManager.GetTeamIcon(touDat.touPlayerTg, Random.Range(1, touDat.touTeams.Count));

                    seaRewardGroup.gameObject.SetActive(false);
                    tmpAudio = victorySound;

                    btnDouble.interactable = touDat.touWon;

                    touTitleLabel.text = SentencesReader.instance.Translation(38);
                    touDescLabel.text = SentencesReader.instance.Translation(153);

                    for (int i = 0; i < touToggles.Count; i++)
                        touToggles[i].SetActive((int)touDat.touGameRules == i);

                    // The player's group reward vector is indexed by the rules value, with x
                    // becoming prizeSc and y becoming prizeHc, both floored to whole numbers.
                    prizeSc = Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(nmd.p1TeamGroup).teamsGroupsTournRewards[(int)touDat.touGameRules].x);
                    prizeHc = Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(nmd.p1TeamGroup).teamsGroupsTournRewards[(int)touDat.touGameRules].y);

                    // Only one amount is shown: prizeSc if it is positive, otherwise prizeHc. A
                    // reward of (500, 3) shows 500 with scIcon, and (0, 3) shows 3 with hcIcon.
                    prizeLabel.text = prizeSc > 0 ? prizeSc.ToString("N0") : prizeHc.ToString("N0");
                    prizeIcon.sprite = prizeSc > 0 ? scIcon : hcIcon;

                    // A lost tournament still displays the prize, greyed out, but doubling is
                    // disabled and the multi-function button reads Menu.
                    if (!touDat.touWon)
                    {
                        touTitleLabel.text = SentencesReader.instance.Translation(1);
                        touDescLabel.text = SentencesReader.instance.Translation(154);

                        for (int i = 0; i < touToggles.Count; i++)
                            touToggles[i].GetComponent<Toggle>().isOn = false;

                        prizeLabel.color = Color.grey;
                        tmpAudio = defeatSound;
                        btnMultiFunctionLabel.text = "Menu";
                        btnDouble.interactable = false;
                    }
                    else
                    {
                        btnMultiFunctionLabel.text = SentencesReader.instance.Translation(82);
                    }

                    touRewardGroup.gameObject.SetActive(true);

                    Invoke("PlayAudio", 2f);

                    return;
                }
            }
        }
        else if ((FilesOperations.GetLastModeEnded() == GameTypes.Season) && (ssd != null) && ssd.seasonEnded)
        {
            winnerTeamIcon.sprite = TeamsManager.GetTeamIcon(ssd.seasonTeamGroup, ssd.seasonTeamWinner);

            touRewardGroup.gameObject.SetActive(false);

            tmpAudio = victorySound;
            ProcessRecords();

            seaRewardGroup.gameObject.SetActive(true);

            Invoke("PlayAudio", 2f);

            return;
        }

        // This is reached when the last mode is neither competition, or when its data is missing
        // or not marked as ended.
        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Menu-c#");
    }

    void PlayAudio()
    {
        theAudioSource.PlayOneShot(tmpAudio);
    }

    void OnDisable()
    {
        btnDouble.onClick.RemoveListener(PlayRewardedVideo);
        // All listeners are removed because OnCloseMessage may have swapped MultiFunctionAction
        // for BackToMenu.
        btnMultiFunction.onClick.RemoveAllListeners();
        btnMenu.onClick.RemoveListener(BackToMenu);
    }

    public void OnCloseMessage()
    {
        // After a message closes, the multi-function button only leads back to the menu and
        // doubling is no longer offered.
        btnDouble.interactable = false;
        btnMultiFunction.onClick.RemoveListener(MultiFunctionAction);
        btnMultiFunction.onClick.AddListener(BackToMenu);
        btnMultiFunctionLabel.text = "Menu";
    }

    void PlayRewardedVideo()
    {
        btnMultiFunction.interactable = false;
    }

    void GetDoubleReward()
    {
        btnDouble.interactable = false;

        // Doubles whatever Start or ProcessTrophies computed before Claim writes it; for example,
        // 800 becomes 1600.
        prizeHc = prizeHc * 2;
        prizeSc = prizeSc * 2;

        AnalyticsManager.instance.SendEvent("Rewards", "VideoReward", "DoubleReward", -1);
        Claim();
    }

    void ProcessRecords()
    {
        // The season data is read again so the records are built from what is on disk, not from
        // the copy loaded in Awake.
        ssd = FilesOperations.ReadSavedSeasonData();
        sr = FilesOperations.ReadSeasonRecords(ssd.seasonTeamGroup);
        // A group of -1 is replaced with the player's group from the next match data, saved, and
        // read back, so the records are loaded for that group.
        if (ssd.seasonTeamGroup == -1)
        {
            Debug.Log("Team Group = -1 | nmd.teamGroup: " + nmd.p1TeamGroup);
            ssd.seasonTeamGroup = nmd.p1TeamGroup;
            FilesOperations.SaveSavedSeasonData(ssd);
            ssd = FilesOperations.ReadSavedSeasonData();
            sr = FilesOperations.ReadSeasonRecords(ssd.seasonTeamGroup);
        }

        sr.seasonTeamsGroup = ssd.seasonTeamGroup == -1 ? nmd.p1TeamGroup : ssd.seasonTeamGroup;
        sr.seasonTeam = ssd.seasonTeamPlayer == -1 ? nmd.p1Team : ssd.seasonTeamPlayer;
        // seasonTimes counts each finished season, while seasonTimesWon counts only the seasons
        // where the player's team is the winner.
        sr.seasonTimes++;
        sr.seasonTimesWon = ssd.seasonTeamWinner == ssd.seasonTeamPlayer ? sr.seasonTimesWon + 1 : sr.seasonTimesWon;
        // Each trophy flag describes only this season: it is true when the player's team is the
        // team recorded for that trophy.
        sr.seasonWinnerBall = ssd.seasonTeamPlayer == ssd.seasonTeamWinner;
        sr.seasonAllMatchBall = ssd.seasonTeamPlayer == ssd.seasonTeamWinAllMatches;
        sr.seasonGoalerBall = ssd.seasonTeamPlayer == ssd.seasonTeamGoaler;
        sr.seasonDefenderBall = ssd.seasonTeamPlayer == ssd.seasonTeamDefender;


        ltd = FilesOperations.ReadTeamTableData();
        // OrderByPoints reads the table again itself and sorts ltd in place, so the list read just
        // above is replaced.
        OrderByPoints();

        int i = 0;
        foreach (TeamTableData ttd in ltd)
        {
            if (ttd.teamIndex == ssd.seasonTeamPlayer)
            {
                sr.winMatches += ttd.win;
                sr.drawMatches += ttd.draw;
                sr.loseMatches += ttd.lose;

                sr.seasonGoalsFavour += ttd.goalsFor;
                sr.seasonGoalsAgainst += ttd.goalsAg;
                sr.seasonGoalsDif += ttd.goalsDif;

                // The final position is zero-based, so the table leader gets 0, and the player's
                // stats are added to running totals rather than replacing them.
                sr.seasonFinalPosition = i;
            }
            i++;
        }

        // Doubling is offered only to the season winner, and ProcessTrophies reads the records
        // back after this save.
        btnDouble.interactable = ssd.seasonTeamWinner == ssd.seasonTeamPlayer;
        FilesOperations.SaveSeasonRecords(ssd.seasonTeamGroup, sr);
        ProcessTrophies();
    }

    void OrderByPoints()
    {
        ltd = FilesOperations.ReadTeamTableData();
        if (ltd.Count == 0)
            return;

        // Sorts by points descending, then by goal difference descending on a tie, so teams with
        // (22, +1), (20, +8) and (20, +5) end in that order. List.Sort is unstable, so teams with
        // equal points and difference have no guaranteed order.
        ltd.Sort(delegate (TeamTableData p1, TeamTableData p2)
        {
            int result = p2.points.CompareTo(p1.points);
            result = result == 0 ? p2.goalsDif.CompareTo(p1.goalsDif) : result;
            return result;
        });
    }

    void ProcessTrophies()
    {
        // Records are read back under the season's group, where ProcessRecords saved them.
        sr = FilesOperations.ReadSeasonRecords(ssd.seasonTeamGroup);
        winnerTeamIcon.sprite = TeamsManager.GetTeamIcon(sr.seasonTeamsGroup, sr.seasonTeam);

        // If the record's team is the player's team from the next match data, message 172 is
        // shown. Otherwise message 173 gets that team's one-based table position, so index 2 shows
        // 3.
        if (sr.seasonTeam == nmd.p1Team)
        {
            rewardsMessage.text = SentencesReader.instance.Translation(172);
        }
        else
        {
            for (int i = 0; i < ltd.Count; i++)
            {
                if (ltd[i].teamIndex == sr.seasonTeam)
                {
                    posIndex = i;
                    break;
                }
            }
            rewardsMessage.text = SentencesReader.instance.Translation(173).Replace("#VAR#", (posIndex + 1).ToString());
        }


        tglSeasonWinner.isOn = sr.seasonWinnerBall;
        tglWinAllMatches.isOn = sr.seasonAllMatchBall;
        tglGoaler.isOn = sr.seasonGoalerBall;
        tglDefender.isOn = sr.seasonDefenderBall;


        // The prize share depends on the zero-based position: 1 for first, 0.8 for second, 0.6 for
        // third and 0 for any lower place.
        float percPrize = 0;
        if (sr.seasonFinalPosition == 0)
            percPrize = 1f;
        else if (sr.seasonFinalPosition == 1)
            percPrize = .8f;
        else if (sr.seasonFinalPosition == 2)
            percPrize = .6f;

        // The share is multiplied by the group's league reward and floored, so second place with x
        // = 1250 gives a prizeSc of 1000. A share of 0 makes both prizes 0, and the label then
        // shows 0 with hcIcon.
        prizeSc = Mathf.FloorToInt(percPrize * TeamsGroupsManager.GetTeamsGroupByIndex(sr.seasonTeamsGroup).teamsLeagueRewards.x);
        prizeHc = Mathf.FloorToInt(percPrize * TeamsGroupsManager.GetTeamsGroupByIndex(sr.seasonTeamsGroup).teamsLeagueRewards.y);

        priceAmountLabel.text = prizeSc > 0 ? prizeSc.ToString("N0") : prizeHc.ToString("N0");
        hcScIcon.sprite = prizeSc > 0 ? scIcon : hcIcon;

        // Without the winner trophy, the screen shows the winner's icon and a greyed-out prize,
        // and the message is rewritten from seasonFinalPosition, replacing the one set above.
        if (!sr.seasonWinnerBall)
        {
            teamImage.sprite = TeamsManager.GetTeamIcon(sr.seasonTeamsGroup, ssd.seasonTeamWinner);
            rewardsMessage.text = SentencesReader.instance.Translation(173).Replace("#VAR#", (sr.seasonFinalPosition + 1).ToString());
            priceAmountLabel.color = Color.grey;
            tmpAudio = defeatSound;
            btnMultiFunctionLabel.text = "Menu";
        }

    }

    void MultiFunctionAction()
    {
        // For a tournament, the panel is hidden and the prize is claimed only if the tournament
        // was won. For a season, the reward is marked claimed and saved whether won or not, and
        // the prize is claimed only for the winner. Both cases end by loading the menu.
        if (FilesOperations.GetLastModeEnded() == GameTypes.Tournament)
        {
            if (touDat != null)
            {
                touRewardGroup.gameObject.SetActive(false);

                if (touDat.touWon)
                {
                    Claim();
                }
            }
        }
        else if (FilesOperations.GetLastModeEnded() == GameTypes.Season)
        {
            if (ssd != null)
            {
                seaRewardGroup.gameObject.SetActive(true);

                ssd.seasonRewardClaimed = true;
                FilesOperations.SaveSavedSeasonData(ssd);

                if (ssd.seasonTeamWinner == ssd.seasonTeamPlayer)
                {
                    Claim();
                }
            }
        }

        BackToMenu();
    }

    void Claim()
    {
        spd = FilesOperations.ReadSavedPlayerData();

        // The added fields are assigned rather than incremented, and only when the amount is
        // positive, so a zero prize leaves the stored value as it was.
        if (prizeHc > 0)
            spd.addedPlayerHardCoins = prizeHc;

        if (prizeSc > 0)
            spd.addedPlayerSoftCoins = prizeSc;

        FilesOperations.SavePlayerData(spd);

        EventManager.CallShowLoading();
        Invoke("BackToMenu", 1f);
    }

    void BackToMenu()
    {
        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Menu-c#");
    }
}
