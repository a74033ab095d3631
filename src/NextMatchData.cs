/*
 * Serializable setup for an upcoming match. For each side it holds the game mode, player name,
 * team group and team indices, team name, power, time and accuracy stats, and formation. It also
 * holds a home flag (1 by default), a stadium and rules (Normal by default).
 */
using UnityEngine;

[System.Serializable]
public class NextMatchData {
    public int gameMode;
    public string p1Name = string.Empty;
    public string p2Name = string.Empty;
    public int p1TeamGroup;
    public int p2TeamGroup;
    public int p1Team;
    public int p2Team;
    public string p1TeamName = string.Empty;
    public string p2TeamName = string.Empty;
    public float p1TeamPower;
    public float p1TeamTime;
    public float p1TeamAccuracy;
    public float p2TeamPower;
    public float p2TeamTime;
    public float p2TeamAccuracy;
    public int p1Formation;
    public int p2Formation;
    public int isHome = 1;
    public int stadium;
    public GameRules gr = GameRules.Normal;
}
