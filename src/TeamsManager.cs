using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Teams of the teams groups and their stats. A team's stats are its group's base stats plus the
/// upgrade steps bought up to its saved currentStatsEvoIndex (-1: none).
/// </summary>
public static class TeamsManager
{
    // Upgrade steps in order: xyz the gain in power, time and accuracy, w the price in hard coins.
    // All steps add 5 on each axis.
    static readonly Vector4[] statsSteps =
    {
        new Vector4(1, 0, 0, 2),
        new Vector4(0, 1, 0, 2),
        new Vector4(0, 0, 1, 2),
        new Vector4(1, 0, 0, 3),
        new Vector4(0, 1, 0, 3),
        new Vector4(0, 0, 1, 3),
        new Vector4(1, 0, 0, 4),
        new Vector4(0, 1, 0, 4),
        new Vector4(0, 0, 1, 4),
        new Vector4(1, 1, 1, 6),
        new Vector4(1, 1, 1, 8)
    };

    public static Team GetTeamByIndex(int teamsGroup, int team)
    {
        return GetTeamsInFolder(teamsGroup)[team];
    }

    public static Sprite GetTeamIcon(int teamsGroup, int team)
    {
        return GetTeamByIndex(teamsGroup, team).teamImageAndroid;
    }

    // The texture of the team's caps.
    public static Texture2D GetTeamTexture(int teamsGroup, int team)
    {
        return GetTeamByIndex(teamsGroup, team).teamImageAndroid.texture;
    }

    public static List<Team> GetTeamsInFolder(int teamsGroup)
    {
        return TeamsGroupsManager.GetTeamsGroupByIndex(teamsGroup).teams;
    }

    public static Vector3 GetCurrentStats(int teamsGroup, int team)
    {
        TeamData td = FilesOperations.ReadTeamData(teamsGroup, team);
        Vector3 baseStats = TeamsGroupsManager.GetTeamsGroupByIndex(teamsGroup).teamBasicStats[team];
        return baseStats + GetAddedStats(td == null ? -1 : td.currentStatsEvoIndex);
    }

    // Sum of the gains of steps 0 to evoIndex.
    public static Vector3 GetAddedStats(int evoIndex)
    {
        Vector3 added = Vector3.zero;
        for (int i = 0; i <= evoIndex && i < statsSteps.Length; i++)
        {
            added += (Vector3)statsSteps[i];
        }
        return added;
    }

    // The step after evoIndex; zero past the last.
    public static Vector4 GetNextStat(int evoIndex)
    {
        int next = evoIndex + 1;
        return next < statsSteps.Length ? statsSteps[next] : Vector4.zero;
    }
}
