/// <summary>
/// One row of the season table.
/// </summary>
[System.Serializable]
public class TeamTableData
{
    public int teamIndex;
    public int points;
    public int win;
    public int draw;
    public int lose;
    public int goalsFor;
    public int goalsAg;
    public int goalsDif;
    public int lastScore;
}
