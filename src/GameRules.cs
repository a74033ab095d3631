/// <summary>
/// Match rules; the order indexes the rewards toggles and the groups' tournament rewards.
/// </summary>
public enum GameRules
{
    Normal,
    OneGoal,
    ThreeGoals,
    FirstMinute,
    NoFouls
}
