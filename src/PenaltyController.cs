using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a penalty shootout. Every OnGoal / OnFailed is one kick of the side it names; after it
/// the other side kicks, because in penalties GlobalGameManager only hands out the first turn.
/// </summary>
public class PenaltyController : MonoBehaviour
{
    public static int playerGoals;
    public static int opponentGoals;

    [Header("UI Display")]
    public Text scoreLabel;

    // Kicks each side takes before sudden death.
    private const int kicksEach = 5;

    private int playerKicks;
    private int opponentKicks;
    private GlobalGameManager ggm;

    void Awake()
    {
        ggm = FindObjectOfType<GlobalGameManager>();
        playerGoals = 0;
        opponentGoals = 0;
        ShowScore();
    }

    void OnEnable()
    {
        EventManager.OnGoal -= Goal;
        EventManager.OnGoal += Goal;
        EventManager.OnFailed -= Failed;
        EventManager.OnFailed += Failed;
    }

    void OnDisable()
    {
        EventManager.OnGoal -= Goal;
        EventManager.OnFailed -= Failed;
    }

    void Goal(bool isPlayer)
    {
        Kick(isPlayer, true);
    }

    void Failed(bool isPlayer)
    {
        Kick(isPlayer, false);
    }

    void Kick(bool isPlayer, bool scored)
    {
        if (isPlayer)
        {
            playerKicks++;
            playerGoals += scored ? 1 : 0;
        }
        else
        {
            opponentKicks++;
            opponentGoals += scored ? 1 : 0;
        }

        ShowScore();

        // Five kicks each, then pair by pair while the score is level.
        if (playerKicks == opponentKicks && playerKicks >= kicksEach && playerGoals != opponentGoals)
        {
            GlobalGameManager.gameIsFinished = true;
            playerController.canShoot = false;
            OpponentAI.opponentCanShoot = false;
            StartCoroutine(FinishShootout());
            return;
        }

        GiveKick(!isPlayer);
    }

    void GiveKick(bool toPlayer)
    {
        GlobalGameManager.playersTurn = toPlayer;
        GlobalGameManager.opponentsTurn = !toPlayer;
        GlobalGameManager.whosTurn = toPlayer ? "player" : "opponent";
        playerController.canShoot = toPlayer;
        OpponentAI.opponentCanShoot = !toPlayer;
    }

    IEnumerator FinishShootout()
    {
        // ManagePostGoal adds the goal to its own score after raising OnGoal, so the result is
        // read one frame later.
        yield return null;
        ggm.StartCoroutine(ggm.WaitBeforeFinish());
    }

    void ShowScore()
    {
        scoreLabel.text = playerGoals + " - " + opponentGoals;
    }
}
