using UnityEngine;

/// <summary>
/// On the object tagged "ball". Puts the ball on its starting spot and turns the goal triggers it
/// enters into goals for GlobalGameManager.
/// </summary>
public class BallManager : MonoBehaviour
{
    public bool isReadyToStart;

    // Seconds the ball rests on its spot after a reset before it reports ready.
    private const float freezeTime = 0.5f;

    private Rigidbody rb;
    private TrailRenderer trail;
    private GlobalGameManager ggm;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        trail = GetComponent<TrailRenderer>();
        ggm = FindObjectOfType<GlobalGameManager>();
    }

    void Start()
    {
        // Runs after GlobalGameManager.Awake has set ballStartingPosition for this match's mode.
        ResetAndFreezeRigidbodies();
    }

    /// <summary>
    /// Readiness comes a moment later, so a goal's handling (ContinueGame waits for it) outlasts
    /// the frame and the shot's ManagePostShoot sees the goal and does not also count a miss.
    /// </summary>
    public void ResetAndFreezeRigidbodies()
    {
        isReadyToStart = false;
        transform.position = GlobalGameManager.ballStartingPosition;
        rb.velocity = Vector3.zero;
        Invoke("BallReady", freezeTime);
    }

    void BallReady()
    {
        isReadyToStart = true;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.GetComponent<playerController>() == null)
        {
            return;
        }

        isReadyToStart = false;
        // GlobalGameManager switches the trail off for a goal's reset; it shows again once a cap
        // puts the ball back in play.
        trail.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // The trigger in front of the opponent's goal means the player scored; the one in front of
        // the player's own goal means the opponent did. AwayMatches swaps the two tags.
        if (other.tag == "opponentGoalTrigger")
        {
            ggm.StartCoroutine(ggm.ManagePostGoal("Player"));
        }
        else if (other.tag == "playerGoalTrigger")
        {
            ggm.StartCoroutine(ggm.ManagePostGoal("Opponent"));
        }
    }
}
