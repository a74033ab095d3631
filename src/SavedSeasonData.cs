/*
 * Serializable season state with team, round and award-holder indices starting at -1. It also
 * holds ended and reward-claimed flags and win, draw and lose counts.
 */
using UnityEngine;

[System.Serializable]
public class SavedSeasonData {
    public int seasonTeamGroup = -1;
    public int seasonTeamPlayer = -1;
    public int seasonRound = -1;
    public int seasonTeamWinner = -1;
    public int seasonTeamWinAllMatches = -1;
    public int seasonTeamGoaler = -1;
    public int seasonTeamDefender = -1;
    public bool seasonEnded;
    public bool seasonRewardClaimed;

    public int win;
    public int draw;
    public int lose;
}
