/*
 * Serializable tournament state: purchase, win and end flags, the player's team group, team and
 * level (-1 at start), team lists for three stages, and rules.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TournamentData {
	public bool touPurchased;
    public bool touWon;
    public bool touEnded;
    public int touPlayerTg = -1;
    public int touPlayerTeam = -1;
    public int touLevel = -1;
	public List<int> touTeams = new List<int>();
	public List<int> touSecondRoundTeams = new List<int>();
	public List<int> touFinalRoundTeams = new List<int>();
	public GameRules touGameRules;
}
