using System.Collections;
using UnityEngine;

/// <summary>
/// On the object tagged "playerAI". Places player one's caps ("Player") and, in two-player
/// matches, player two's caps ("Player_2") in their formations, and plays the turn-time warning.
/// </summary>
public class PlayerAI : MonoBehaviour
{
    public static GameObject[] playerTeam;
    public static GameObject[] player2Team;

    private AudioSource theAudioSource;

    void Awake()
    {
        theAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Runs after GlobalGameManager.Awake, which has read the formations and the home side and
    /// switched off the caps the mode does not use.
    /// </summary>
    void Start()
    {
        playerTeam = GameObject.FindGameObjectsWithTag("Player");
        player2Team = GameObject.FindGameObjectsWithTag("Player_2");

        StartCoroutine(ChangeFormation(playerTeam, GlobalGameManager.p1Formation, 0, GlobalGameManager.isHome));

        if (FilesOperations.ReadNextMatchData().gameMode == (int)GameTypes.Ranking)
        {
            StartCoroutine(ChangeFormation(player2Team, GlobalGameManager.p2Formation, 0, -GlobalGameManager.isHome));
        }
    }

    /// <summary>
    /// Moves the team's caps over time seconds to the formation's positions, x mirrored by side
    /// (1 plays on the home half, -1 on the other). The team's ready flag in GlobalGameManager
    /// (isPlayerReady for playerTeam, isOpponentReady for player2Team and the computer's caps) is off meanwhile.
    /// </summary>
    public IEnumerator ChangeFormation(GameObject[] team, int formIndex, float time, int side)
    {
        bool isPlayerOne = team == playerTeam;
        SetReady(isPlayerOne, false);

        Formation form = FormationsManager.GetFormationByIndex(formIndex);
        Vector3[] from = new Vector3[team.Length];
        Vector3[] to = new Vector3[team.Length];

        for (int i = 0; i < team.Length; i++)
        {
            from[i] = team[i].transform.position;
            to[i] = new Vector3(form.capsPositions[i].x * side, from[i].y, form.capsPositions[i].z);
            team[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        float t = 0;
        while (t < time)
        {
            t += Time.deltaTime;
            for (int i = 0; i < team.Length; i++)
            {
                team[i].transform.position = Vector3.Lerp(from[i], to[i], t / time);
            }
            yield return null;
        }

        for (int i = 0; i < team.Length; i++)
        {
            team[i].transform.position = to[i];
        }

        SetReady(isPlayerOne, true);
    }

    void SetReady(bool isPlayerOne, bool ready)
    {
        if (isPlayerOne)
        {
            GlobalGameManager.isPlayerReady = ready;
        }
        else
        {
            GlobalGameManager.isOpponentReady = ready;
        }
    }

    public void PlaySfx(AudioClip clip)
    {
        theAudioSource.PlayOneShot(clip);
    }
}
