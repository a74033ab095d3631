/*
 * Shows one side of a World Cup fixture. On enable it reads the next-round table, takes the left
 * or right team of row matchIndex, and fills in its flag and name. The player's team is tinted
 * magenta and its flag tween plays.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WorldCupRound: MonoBehaviour {
    public int matchIndex;
    public bool isRight;
    Image theFlag;
    Text theName;
    Color nameColor;
    bool isAndroid;
    void Awake () {
        isAndroid = true;
        theFlag = GetComponentInChildren<Image> ();
        theName = GetComponentInChildren<Text> ();
        nameColor = theName.color;
    }
    void OnEnable () {
        Init ();
    }
    void OnDisable () {}
    void Init () {
        // GetLength(0) is the number of fixture rows; for example, with 4 rows a matchIndex of 4
        // or more hides the parent object.
        if (matchIndex >= FilesOperations.ReadWorldCupNextRound ().GetLength (0)) {
            transform.parent.gameObject.SetActive (false);
            return;
        }
        // Column 0 holds the left team and column 1 the right team.
        int teamId = !isRight ? FilesOperations.ReadWorldCupNextRound () [matchIndex, 0] : FilesOperations.ReadWorldCupNextRound () [matchIndex, 1];
        Team team = TeamsManager.GetTeamByIndex (0, teamId);
        theFlag.sprite = TeamsManager.GetTeamIcon (0, teamId);
        theName.text = team.teamName;
        // The default colour is restored first because Init runs on every enable and an earlier
        // run may have tinted the name.
        theName.color = nameColor;
        if (teamId == FilesOperations.ReadWorldCupData ().worldCupTeamPlayer) {
            theName.color = Color.magenta;
            theFlag.GetComponent<DOTweenAnimation> ().DOPlay ();
        }
    }
}
