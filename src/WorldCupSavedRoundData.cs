/*
 * Serializable World Cup save with the same end, reward, player, level, stage and award fields as
 * WorldCupData. It keeps points in a 16-by-2 int array instead of groups and a dictionary, and
 * adds a round index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorldCupSavedRoundData {
    public bool worldCupEnded;
    public bool worldCupRewardClaimed;
    public int worldCupTeamPlayer = -1;
    public int worldCupRound = -1;
    /// <summary>
    /// The array always has 16 rows of two ints, all zero on creation.
    /// </summary>
    public int[,] worldCupTeamsPoints = new int[16, 2];
    public int win;
    public int draw;
    public int lose;

    public int worldCupLevel = -1;
    public List<int> worldCupFirstRoundTeams = new List<int>();
    public List<int> worldCupSecondRoundTeams = new List<int>();
    public List<int> worldCupThirdRountTeams = new List<int>();
    public List<int> worldCupFinalRoundTeams = new List<int>();
    public int worldCupTeamWinner = -1;
    public int worldCupWinAllMatches = -1;
    public int worldCupTeamGoaler = -1;
    public int worldCupTeamDefender = -1;
}
