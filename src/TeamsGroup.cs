using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A league or the national teams, loaded from Resources/TeamsGroups. Rewards are Vector2 of
/// soft coins (x) and hard coins (y).
/// </summary>
public class TeamsGroup : ScriptableObject
{
    public int teamsGroupIndex;
    public string teamsGroupName;
    public Sprite teamsGroupIcon;
    public List<Team> teams = new List<Team>();

    // Power, time and accuracy on 0-10, one a team, by team index.
    public List<Vector3> teamBasicStats = new List<Vector3>();

    [Header("Rewards")]
    // By GameRules.
    public List<Vector2> teamsGroupsTournRewards = new List<Vector2>();
    public Vector2 teamsLeagueRewards;
    public Vector2 worldCupRewards;
    // The 3 group rounds.
    public List<Vector2> worldCupPerGameRewardsFirstPhase = new List<Vector2>();
    // The 4 knockout levels.
    public List<Vector2> worldCupPerGameRewardsSecondPhase = new List<Vector2>();
}
