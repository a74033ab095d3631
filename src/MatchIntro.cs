/*
 * Fills the pre-match intro screen with team icons, team labels and a title, then signals after
 * five seconds that the intro is over. Awake reads the next-match file once, so every later enable
 * shows that same match. OnEnable first sets default icons and names. A branch per game mode then
 * sets the title, and for World Cup and season matches it overwrites icons and labels, swapping
 * sides when the player is away. IntroEnds forwards the end of the intro through EventManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchIntro : MonoBehaviour {

    public Image team1Icon, team2Icon;
    public Text title;
    public Text team1Data, team2Data;

    private int gameMode;
    private List<TeamTableData> ltd;
    private TournamentData td;
    private NextMatchData matchData;
    private SavedSeasonData ssd;
    private string msgTeam1 = string.Empty;
    private string msgTeam2 = string.Empty;
    private bool isAndroid;

    void Awake() {
        // Set to true here, so the sprite choices in OnEnable take the Android images.
        isAndroid = true;
        matchData = FilesOperations.ReadNextMatchData();
    }

    void OnEnable() {
        gameMode = matchData.gameMode;
        team1Icon.sprite = (isAndroid) ? TeamsManager.GetTeamByIndex(matchData.p1TeamGroup, matchData.p1Team).teamImageAndroid : TeamsManager.GetTeamByIndex(matchData.p1TeamGroup, matchData.p1Team).teamImageIos;
        team2Icon.sprite = (isAndroid) ? TeamsManager.GetTeamByIndex(matchData.p2TeamGroup, matchData.p2Team).teamImageAndroid : TeamsManager.GetTeamByIndex(matchData.p1TeamGroup, matchData.p2Team).teamImageIos;
        team1Data.text = matchData.p1TeamName;
        team2Data.text = matchData.p2TeamName;
        if (gameMode == (int)GameMode.WORLD_CUP) {
            string roundMsg = string.Empty;
            WorldCupData wcd = FilesOperations.ReadWorldCupData();
            // Rounds 0 to 2 get a numbered title, so round 0 shows 1. From round 3 the title
            // depends on worldCupLevel, and any level above 2 shares translation 231.
            if (wcd.currentRound < 3) {
                roundMsg = SentencesReader.instance.Translation(225).Replace("#VAR#", (wcd.currentRound + 1).ToString());
            } else {
                if (wcd.worldCupLevel == 0) {
                    roundMsg = SentencesReader.instance.Translation(228);
                } else if (wcd.worldCupLevel == 1) {
                    roundMsg = SentencesReader.instance.Translation(229);
                } else if (wcd.worldCupLevel == 2) {
                    roundMsg = SentencesReader.instance.Translation(230);
                } else {
                    roundMsg = SentencesReader.instance.Translation(231);
                }
            }
            title.text = roundMsg;
            // When isHome is not 1, the team1 widgets show p2 and the team2 widgets show p1. World
            // Cup icons are always looked up in group 0 rather than in the teams' stored groups.
            if (matchData.isHome == 1) {
                team1Icon.sprite = TeamsManager.GetTeamIcon(0, matchData.p1Team);
                team2Icon.sprite = TeamsManager.GetTeamIcon(0, matchData.p2Team);
                team1Data.text = matchData.p1TeamName;
                team2Data.text = matchData.p2TeamName;
            } else {
                team1Icon.sprite = TeamsManager.GetTeamIcon(0, matchData.p2Team);
                team2Icon.sprite = TeamsManager.GetTeamIcon(0, matchData.p1Team);
                team1Data.text = matchData.p2TeamName;
                team2Data.text = matchData.p1TeamName;
            }
        } else if (gameMode == (int)GameMode.NORMAL_TOURNAMENT) {
            td = FilesOperations.ReadTournamentData();
            title.text = SentencesReader.instance.Translation(84) + (td.touLevel + 1).ToString();
            // The 155 suffix is added only when the tournament runs a rule other than Normal or
            // ThreeGoals but this match is played under Normal. Example: a OneGoal tournament with
            // a Normal match gets it, while a ThreeGoals tournament never does.
            if ((td.touGameRules != GameRules.Normal && td.touGameRules != GameRules.ThreeGoals) && (matchData.gr == GameRules.Normal)) {
                title.text += " " + SentencesReader.instance.Translation(155);
            }
        } else if (gameMode == (int)GameMode.OFFLINE_FRIENDLY) {
            title.text = SentencesReader.instance.Translation(65);
        } else if (gameMode == (int)GameMode.TEAM_HISTORY) {
            title.text = SentencesReader.instance.Translation(86);
        } else if (gameMode == (int)GameMode.SEASON) {
            ssd = FilesOperations.ReadSavedSeasonData();
            title.text = SentencesReader.instance.Translation(85) + (ssd.seasonRound + 1).ToString();
            ltd = FilesOperations.ReadTeamTableData();
            // A team's rank is its position in the table as read from the file, so index 2 shows
            // "#3". If a team is not found, its label keeps its previous value, which is empty on
            // the first enable.
            for (int i = 0; i < ltd.Count; i++) {
                if (ltd[i].teamIndex == matchData.p1Team) {
                    msgTeam1 = matchData.p1TeamName + " #" + (i + 1).ToString() + " - " + ltd[i].points.ToString() + " Pts";
                }
                if (ltd[i].teamIndex == matchData.p2Team) {
                    msgTeam2 = matchData.p2TeamName + " #" + (i + 1).ToString() + " - " + ltd[i].points.ToString() + " Pts";
                }
            }
            if (matchData.isHome == 1) {
                team1Icon.sprite = TeamsManager.GetTeamIcon(matchData.p1TeamGroup, matchData.p1Team);
                team2Icon.sprite = TeamsManager.GetTeamIcon(matchData.p2TeamGroup, matchData.p2Team);
                team1Data.text = msgTeam1;
                team2Data.text = msgTeam2;
            } else {
                team1Icon.sprite = TeamsManager.GetTeamIcon(matchData.p2TeamGroup, matchData.p2Team);
                team2Icon.sprite = TeamsManager.GetTeamIcon(matchData.p1TeamGroup, matchData.p1Team);
                team1Data.text = msgTeam2;
                team2Data.text = msgTeam1;
            }
        } else if (gameMode == (int)GameMode.PENALTIES) {
            // Unlike the other titles, this one is a fixed English string, not a translation.
            title.text = "Penalties";
        }
        // The 5 s timer starts for every game mode, including those with no branch above.
        Invoke("IntroEnds", 5);
    }

    void IntroEnds() {
        EventManager.CallIntroEnds();
    }
}
