using System.Collections;
using UnityEngine;

/// <summary>
/// On the object tagged "opponentAI". Places the computer's caps ("Opponent") on the half opposite
/// the player's and takes one shot each time GlobalGameManager gives it the turn.
/// </summary>
public class OpponentAI : MonoBehaviour
{
    public static bool opponentCanShoot;

    // How far behind the ball, seen from the player's goal, the shooting cap aims, so the ball
    // is pushed toward that goal.
    private const float aimOffset = 0.3f;

    private GameObject[] opponentTeam;
    private GameObject ball;
    private GlobalGameManager ggm;
    private PlayerAI playerAI;

    void Awake()
    {
        // The static outlives the last match; the computer waits for its first turn.
        opponentCanShoot = false;
        playerAI = GameObject.FindGameObjectWithTag("playerAI").GetComponent<PlayerAI>();
    }

    void Start()
    {
        ggm = FindObjectOfType<GlobalGameManager>();
        ball = GameObject.FindGameObjectWithTag("ball");
        opponentTeam = GameObject.FindGameObjectsWithTag("Opponent");

        StartCoroutine(ChangeFormation(GlobalGameManager.p2Formation, 0));
    }

    void Update()
    {
        if (!opponentCanShoot || !GlobalGameManager.isOpponentReady)
        {
            return;
        }

        if (GlobalGameManager.goalHappened || GlobalGameManager.gameIsFinished)
        {
            return;
        }

        Shoot();
    }

    /// <summary>
    /// Pushes the cap nearest the ball at a point just behind the ball, on the line from the
    /// player's goal through the ball, at full power scaled by the computer's team power.
    /// </summary>
    void Shoot()
    {
        GameObject shooter = opponentTeam[0];
        foreach (GameObject cap in opponentTeam)
        {
            if (Vector3.Distance(cap.transform.position, ball.transform.position) < Vector3.Distance(shooter.transform.position, ball.transform.position))
            {
                shooter = cap;
            }
        }

        Vector3 aim = ggm.playerBasket.transform.position - ball.transform.position;
        aim.y = 0;
        Vector3 target = ball.transform.position - aim.normalized * aimOffset;
        Vector3 direction = target - shooter.transform.position;
        direction.y = 0;

        shooter.GetComponent<Rigidbody>().velocity = direction.normalized * GlobalGameManager.maxDistance * GlobalGameManager.p2TeamPower;

        opponentCanShoot = false;
        ggm.StartCoroutine(ggm.ManagePostShoot("Opponent"));
    }

    /// <summary>
    /// Moves the computer's caps over time seconds to the formation's positions on the side
    /// opposite the player's; PlayerAI's move sets isOpponentReady for a team other than its own.
    /// </summary>
    public IEnumerator ChangeFormation(int formIndex, float time)
    {
        return playerAI.ChangeFormation(opponentTeam, formIndex, time, -GlobalGameManager.isHome);
    }
}
