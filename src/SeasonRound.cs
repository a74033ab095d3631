/*
 * Serializable round of fixtures held as four lists: the team1 and team2 indices and their scores.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SeasonRound
{
	public List<int> team1 = new List<int>();
	public List<int> team2 = new List<int>();
	public List<int> team1Score = new List<int>();
	public List<int> team2Score = new List<int>();
}
