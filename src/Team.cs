/*
 * A team of a TeamsGroup list; TeamsManager reads teamImageAndroid.
 */
using UnityEngine;

[System.Serializable]
public class Team
{
    public int teamIndex;
    public string teamName;
    public Sprite teamImageAndroid;
    public Sprite teamImageIos;
}
