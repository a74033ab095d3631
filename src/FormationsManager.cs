using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The formations of Resources/Formations, loaded on first use and ordered by formIndex.
/// </summary>
public static class FormationsManager
{
    static List<Formation> formations;

    public static List<Formation> forms
    {
        get
        {
            if (formations == null)
            {
                formations = new List<Formation>(Resources.LoadAll<Formation>("Formations"));
                formations.Sort((a, b) => a.formIndex.CompareTo(b.formIndex));
            }
            return formations;
        }
    }

    public static Formation GetFormationByIndex(int index)
    {
        return forms.Find(f => f.formIndex == index);
    }

    // The formations the player has unlocked.
    public static List<Formation> GetAvailableFormations()
    {
        return forms.FindAll(f => FilesOperations.IsFormationAvailable(f.formIndex));
    }
}
