using UnityEngine;

/// <summary>
/// On every cap. "Player" caps (and "Player_2" caps in two-player matches) are aimed by dragging
/// the mouse away from the cap and shot on release; a cap of the side whose turn it is that hits a
/// cap of the other side commits a foul. "Opponent" caps take no mouse input.
/// </summary>
public class playerController : MonoBehaviour
{
    public static bool canShoot;

    // Fouls of this match: player one's side, and the other side (Player_2 or Opponent).
    private static int playerFouls;
    private static int opponentFouls;

    private GlobalGameManager ggm;
    private Rigidbody rb;
    private bool isPenalties;

    private bool isAiming;
    private float shootPower;
    private Vector3 shootDirection;

    void Awake()
    {
        ggm = FindObjectOfType<GlobalGameManager>();
        rb = GetComponent<Rigidbody>();
        isPenalties = FilesOperations.ReadNextMatchData().gameMode == (int)GameTypes.Penalties;

        // Statics outlive the last match: nobody shoots before the first turn and fouls start at 0.
        canShoot = false;
        playerFouls = 0;
        opponentFouls = 0;
    }

    void OnMouseDown()
    {
        isAiming = MayShoot();
        shootPower = 0;
    }

    void OnMouseDrag()
    {
        if (!isAiming)
        {
            return;
        }

        // The camera looks down on the table, so the mouse's screen y stands for world z. The
        // mouse point goes back to the world whole (the host sets it from a world X Z through
        // WorldToScreenPoint) and is flattened onto the table.
        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 drag = mouseWorld - transform.position;
        drag.y = 0;

        shootPower = Mathf.Min(drag.magnitude, GlobalGameManager.maxDistance);
        shootDirection = -drag.normalized;

        // The indicator turns on the screen to point where the cap will go; 0 degrees is screen
        // right (world +x).
        float angle = Mathf.Atan2(shootDirection.z, shootDirection.x) * Mathf.Rad2Deg;
        ggm.ManageAccuracyIndicator(transform.position, new Vector3(0, 0, angle), shootPower);
    }

    void OnMouseUp()
    {
        if (!isAiming)
        {
            return;
        }

        isAiming = false;
        ggm.HideAccuracyIndicator();

        // A click without a drag, or a turn that ended during the drag, shoots nothing.
        if (shootPower <= 0 || !MayShoot())
        {
            return;
        }

        float teamPower = tag == "Player" ? GlobalGameManager.p1TeamPower : GlobalGameManager.p2TeamPower;
        rb.velocity = shootDirection * shootPower * teamPower;

        canShoot = false;
        ggm.StartCoroutine(ggm.ManagePostShoot(tag));
    }

    bool MayShoot()
    {
        if (tag == "Opponent" || !canShoot || !SideHasTurn())
        {
            return false;
        }

        return !GlobalGameManager.goalHappened && !GlobalGameManager.gameIsFinished;
    }

    bool SideHasTurn()
    {
        return tag == "Player" ? GlobalGameManager.playersTurn : GlobalGameManager.opponentsTurn;
    }

    void OnCollisionEnter(Collision col)
    {
        string otherTag = col.gameObject.tag;
        bool otherIsCap = otherTag == "Player" || otherTag == "Player_2" || otherTag == "Opponent";

        if (!otherIsCap || otherTag == tag || !SideHasTurn())
        {
            return;
        }

        // GlobalGameManager resolves fouls in open play only, one per shot.
        if (GlobalGameManager.gr == GameRules.NoFouls || isPenalties || ggm.anyFoul)
        {
            return;
        }

        if (GlobalGameManager.goalHappened || GlobalGameManager.gameIsFinished)
        {
            return;
        }

        bool isPlayer = tag == "Player";
        int fouls = isPlayer ? ++playerFouls : ++opponentFouls;

        EventManager.CallFoul(isPlayer);

        // RefereeCards shows yellow at the limit and red above it.
        if (fouls >= GlobalConfiguration.foulsLimit)
        {
            EventManager.CallShowCard(fouls);
        }
    }
}
