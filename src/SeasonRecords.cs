/// <summary>
/// The player's season records of one teams group.
/// </summary>
[System.Serializable]
public class SeasonRecords
{
    /// <summary>
    /// Public fields of a Serializable class, so Unity's serializer and JsonUtility store each one;
    /// none of them checks or limits its value.
    /// </summary>
    public int seasonTeamsGroup;
    public int seasonTeam;
    public int seasonTimes;
    public int seasonTimesWon;
    public int seasonFinalPosition;

    public bool seasonWinnerBall;
    public bool seasonAllMatchBall;
    public bool seasonGoalerBall;
    public bool seasonDefenderBall;

    public int winMatches;
    public int drawMatches;
    public int loseMatches;
    public int seasonGoalsFavour;
    public int seasonGoalsAgainst;
    public int seasonGoalsDif;
}
