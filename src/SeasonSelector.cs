using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The season's league selector of the menu: arrows browse the teams groups, a league whose
/// competitions are not available shows its locker and cannot be started.
/// </summary>
public class SeasonSelector : MonoBehaviour
{
    [Header("League")]
    public Text leagueName;
    public Image leagueIcon;
    public GameObject leagueLocker;

    [Header("Buttons")]
    public Button btnLeft;
    public Button btnRight;
    public Button btnStartSeason;

    private int currentIndex;

    void Awake()
    {
        // Wired once here, because the menu object may be deactivated while the selector shows.
        btnLeft.onClick.AddListener(() => Move(-1));
        btnRight.onClick.AddListener(() => Move(1));
        btnStartSeason.onClick.AddListener(StartSeason);
    }

    public void LoadData()
    {
        currentIndex = FilesOperations.ReadLastTeamsGroupUsed();
        ShowLeague();
    }

    void Move(int step)
    {
        // Wraps around at both ends.
        int total = TeamsGroupsManager.TotalTeamsGroups();
        currentIndex = (currentIndex + step + total) % total;
        ShowLeague();
    }

    void ShowLeague()
    {
        TeamsGroup tg = TeamsGroupsManager.GetTeamsGroupByIndex(currentIndex);
        bool available = FilesOperations.IsTGCompetitionsAvailable(currentIndex);

        leagueName.text = tg.teamsGroupName;
        leagueIcon.sprite = tg.teamsGroupIcon;
        leagueLocker.SetActive(!available);
        btnStartSeason.interactable = available;
    }

    void StartSeason()
    {
        SavedSeasonData ssd = new SavedSeasonData();
        ssd.seasonTeamGroup = currentIndex;
        ssd.seasonRound = 0;
        FilesOperations.SaveSavedSeasonData(ssd);

        // A fresh table: one empty row a team of the league, by its index in the group.
        List<TeamTableData> table = new List<TeamTableData>();
        int teams = TeamsGroupsManager.GetTeamsGroupByIndex(currentIndex).teams.Count;
        for (int i = 0; i < teams; i++)
        {
            TeamTableData ttd = new TeamTableData();
            ttd.teamIndex = i;
            table.Add(ttd);
        }
        FilesOperations.SaveTeamTableData(table);

        NextMatchData matchData = FilesOperations.ReadNextMatchData();
        matchData.gameMode = (int)GameTypes.Season;
        matchData.p1TeamGroup = currentIndex;
        FilesOperations.SaveNextMatchData(matchData);

        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Config-c#");
    }
}
