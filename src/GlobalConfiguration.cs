/// <summary>
/// Settings copied from ObjectsInGame at start, plus the caps sent off in the current match.
/// </summary>
public static class GlobalConfiguration
{
    public static float rouletteTorqueForce = 15;
    public static int foulsLimit = 2;
    public static float gameTimer = 60;
    public static float baseShootTime = 5;

    public static string teamGroupOfferProductId = string.Empty;

    public static int noAdsReward;
    public static int videoScRewardAmount;
    public static int videoHcRewardAmount;
    public static int freeScRewardAmount;
    public static int surpriseHardCoinsReward;

    public static int formationVideoPrice = 1500;
    public static int formationHcPrice = 5;

    public static int quickMatchReward;
    public static int tournamentReward;
    public static int penaltiesReward;

    // Set once ObjectsInGame has copied its values.
    public static bool isEnded;

    // Caps sent off, one entry a cap of each side.
    public static int[] offCapsPlayerOne = new int[5];
    public static int[] offCapsPlayerTwo = new int[5];
    public static int totalOffCapsPlayerOne;
    public static int totalOffCapsPlayerTwo;
}
