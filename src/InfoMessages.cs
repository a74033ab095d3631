/*
 * Rotates a set of on-screen hint messages before a match. Each time the component is enabled, it
 * reloads the next-match and team files. Unless the match is a penalties shoot-out, it then resets
 * the list, schedules ShowMessage and lets SetupList fill the list. SetupList adds one line chosen
 * by game mode, with TournamentMessages handling tournaments, and then adds team 1's record lines.
 * ShowMessage displays the next entry through SetMessage, plays the InfoIn tween, and HideMessage
 * later plays InfoOut.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InfoMessages : MonoBehaviour {

    public Text infoMessage;

    private TournamentData td;
    private NextMatchData nmd;
    private SavedSeasonData ssd;
    private TeamData tdp1;
    private TeamData tdp2;
    private WeatherManager wm;

    /// <summary>
    /// Index of the next entry SetMessage will show; OnEnable does not reset it.
    /// </summary>
    private int msgCounter;
    private List<string> lstMessages = new List<string>();

    void OnEnable() {
        wm = (WeatherManager)FindObjectOfType(typeof(WeatherManager));
        nmd = FilesOperations.ReadNextMatchData();
        tdp1 = FilesOperations.ReadTeamData(nmd.p1TeamGroup, nmd.p1Team);
        tdp2 = FilesOperations.ReadTeamData(nmd.p2TeamGroup, nmd.p2Team);
        if (nmd.gameMode != (int)GameMode.PENALTIES) {
            // The first hint appears after 10 s, then one every 30 s. Each stays up 15 s, so a
            // hint is visible for half of each cycle. The 10 s delay means SetupList has filled
            // the list before the first ShowMessage runs. Enabled again, it starts over.
            CancelInvoke("ShowMessage");
            // SetupList only appends, except in the tournament branch, so without this clear a
            // second enable would repeat every hint.
            lstMessages.Clear();
            InvokeRepeating("ShowMessage", 10.0f, 30.0f);
            SetupList();
        }
    }

    void SetupList() {
        float perc = 0;
        switch (nmd.gameMode) {
            case (int)GameMode.NORMAL_TOURNAMENT:
                TournamentMessages();
                break;
            case (int)GameMode.SEASON:
                ssd = FilesOperations.ReadSavedSeasonData();
                lstMessages.Add(SentencesReader.instance.Translation(174).Replace("#VAR#", (ssd.seasonRound + 1).ToString()));
                break;
            case (int)GameMode.OFFLINE_FRIENDLY:
                lstMessages.Add(SentencesReader.instance.Translation(149));
                break;
            case (int)GameMode.TEAM_HISTORY:
                lstMessages.Add(SentencesReader.instance.Translation(150));
                break;
            case (int)GameMode.PENALTIES:
                lstMessages.Add(SentencesReader.instance.Translation(151));
                break;
        }

        // Only team 1's record becomes hints. A team with no matches played, or whose data came
        // back null, gets the single 217 line instead, so the list always has at least one entry
        // and SetMessage never indexes an empty list.
        if (tdp1 != null) {
            if (tdp1.matchsPlayed > 0) {
                // The matchsPlayed > 0 check above keeps this from dividing by zero. Example: 3
                // wins in 4 matches gives 75; "N0" prints with no decimals, so 2 of 3 shows as 67.
                perc = ((float)tdp1.matchsWon / (float)tdp1.matchsPlayed) * 100;
                lstMessages.Add(nmd.p1TeamName + SentencesReader.instance.Translation(218).Replace("#VAR#", tdp1.matchsWon.ToString("N0")) + tdp1.matchsPlayed.ToString("N0") + " (" + perc.ToString("N0") + " %)");
                perc = ((float)tdp1.matchsDraw / (float)tdp1.matchsPlayed) * 100;
                lstMessages.Add(nmd.p1TeamName + SentencesReader.instance.Translation(219).Replace("#VAR#", tdp1.matchsDraw.ToString("N0")) + tdp1.matchsPlayed.ToString("N0") + " (" + perc.ToString("N0") + " %)");
                perc = ((float)tdp1.matchsLose / (float)tdp1.matchsPlayed) * 100;
                lstMessages.Add(nmd.p1TeamName + SentencesReader.instance.Translation(220).Replace("#VAR#", tdp1.matchsLose.ToString("N0")) + tdp1.matchsPlayed.ToString("N0") + " (" + perc.ToString("N0") + " %)");
            } else {
                lstMessages.Add(SentencesReader.instance.Translation(217).Replace("#VAR#", nmd.p1TeamName));
            }
        } else {
            lstMessages.Add(SentencesReader.instance.Translation(217).Replace("#VAR#", nmd.p1TeamName));
        }
    }

    void TournamentMessages() {
        td = FilesOperations.ReadTournamentData();
        // This assigns a new list rather than appending, which works only because SetupList calls
        // this before adding anything else.
        lstMessages = new List<string>();
        switch (nmd.gr) {
            case GameRules.FirstMinute:
                lstMessages.Add(SentencesReader.instance.Translation(143));
                break;
            case GameRules.NoFouls:
                lstMessages.Add(SentencesReader.instance.Translation(144));
                break;
            case GameRules.Normal:
                lstMessages.Add(SentencesReader.instance.Translation(145));                
                break;
            case GameRules.OneGoal:
                // For a one-goal match the wording depends on the tournament's overall rule: 148
                // when the tournament itself is not Normal, 146 otherwise.
                if (td.touGameRules != GameRules.Normal) {
                    lstMessages.Add(SentencesReader.instance.Translation(148));
                } else {
                    lstMessages.Add(SentencesReader.instance.Translation(146));
                }
                break;
            case GameRules.ThreeGoals:
                lstMessages.Add(SentencesReader.instance.Translation(147));                
                break;
        }
    }

    void ShowMessage() {
        SetMessage();
        // The tween is found by id on a DOTweenAnimation on this same GameObject; restarting
        // replays it from its start.
        GetComponent<DOTweenAnimation>().DORestartById("InfoIn");
        Invoke("HideMessage", 15.0f); 
    }

    void HideMessage() {
        GetComponent<DOTweenAnimation>().DORestartById("InfoOut");
    }

    void SetMessage() {
        infoMessage.text = lstMessages[msgCounter];
        // Wraps to the first entry after the last one: with 3 entries the index runs 0, 1, 2, 0.
        msgCounter = (msgCounter >= (lstMessages.Count - 1)) ? 0 : msgCounter + 1;
    }


}
