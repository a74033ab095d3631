/*
 * Serializable World Cup state with eight group lists, A to H, and a team-to-points dictionary. It
 * also holds round and level indices, team lists for four later stages, award-holder team ids, and
 * win, draw and lose counts. The ids and indices start at -1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorldCupData {
    public bool worldCupEnded;
    public bool worldCupRewardClaimed;
    public int worldCupTeamPlayer = -1;
    public List<int> worldCupGroupA = new List<int>();
    public List<int> worldCupGroupB = new List<int>();
    public List<int> worldCupGroupC = new List<int>();
    public List<int> worldCupGroupD = new List<int>();
    public List<int> worldCupGroupE = new List<int>();
    public List<int> worldCupGroupF = new List<int>();
    public List<int> worldCupGroupG = new List<int>();
    public List<int> worldCupGroupH = new List<int>();
    public Dictionary<int, int> teamsPoints = new Dictionary<int, int> ();
    /// <summary>
    /// isNotFilled is true on a new instance.
    /// </summary>
    public bool isNotFilled = true;
    public int win;
    public int draw;
    public int lose;

    /// <summary>
    /// currentRound and worldCupLevel start at -1, like the team ids below.
    /// </summary>
    public int currentRound = -1;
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
