/*
 * Serializable per-team save holding ownership, match and goal tallies, last upgrade, and a stat
 * evolution index that starts at -1.
 */
using UnityEngine;

[System.Serializable]
public class TeamData {
    public bool isPurchased;
    public int matchsPlayed;
    public int matchsWon;
    public int matchsLose;
    public int matchsDraw;
    public int gf;
    public int ga;
    public int lastUpgrade;
    public int currentStatsEvoIndex = -1;
}
