/// <summary>
/// The same mode numbers as GameTypes, named as the match screens read them.
/// </summary>
public enum GameMode
{
    NORMAL_TOURNAMENT = 0,
    OFFLINE_FRIENDLY = 1,
    TEAM_HISTORY = 2,
    SEASON = 3,
    PENALTIES = 4,
    WORLD_CUP = 5
}
