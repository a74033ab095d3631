/// <summary>
/// Game modes as saved in NextMatchData.gameMode.
/// </summary>
public enum GameTypes
{
    Tournament = 0,
    QuickMatch = 1,
    // Two players on one device: both sides use playerController.
    Ranking = 2,
    Season = 3,
    Penalties = 4,
    WorldCup = 5
}
