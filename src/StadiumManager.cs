using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stadiums of Resources/Stadiums, loaded on first use.
/// </summary>
public static class StadiumManager
{
    static List<Stadium> stadiumsList;

    public static List<Stadium> stadiums
    {
        get
        {
            if (stadiumsList == null)
            {
                stadiumsList = new List<Stadium>(Resources.LoadAll<Stadium>("Stadiums"));
            }
            return stadiumsList;
        }
    }
}
