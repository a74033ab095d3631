using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The teams groups of Resources/TeamsGroups, loaded on first use; a group's index is its
/// teamsGroupIndex.
/// </summary>
public static class TeamsGroupsManager
{
    static List<TeamsGroup> teamsGroups;

    static List<TeamsGroup> TeamsGroups
    {
        get
        {
            if (teamsGroups == null)
            {
                teamsGroups = new List<TeamsGroup>(Resources.LoadAll<TeamsGroup>("TeamsGroups"));
                teamsGroups.Sort((a, b) => a.teamsGroupIndex.CompareTo(b.teamsGroupIndex));
            }
            return teamsGroups;
        }
    }

    public static TeamsGroup GetTeamsGroupByIndex(int index)
    {
        return TeamsGroups.Find(tg => tg.teamsGroupIndex == index);
    }

    public static int TotalTeamsGroups()
    {
        return TeamsGroups.Count;
    }
}
