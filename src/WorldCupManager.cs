/*
 * Runs a world cup mode made of a group draw (fixed or random), three group matchdays, knockout
 * rounds, and a winner panel that pays a reward. Progress lives in a WorldCupData record and the
 * current pairings in a saved round array, both read and written through FilesOperations. Many
 * methods reread the saved record into the wcd field before changing it and save it afterwards, so
 * the order of reads and saves decides which changes survive. On enable, Init chooses which of
 * four CanvasGroup panels to fade in from currentRound and worldCupLevel. Play either builds
 * NextMatchData for the player's pairing and loads the game scene, or picks a winner and shows the
 * winner panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class WorldCupManager : MonoBehaviour
{
    [Header("World Cup Winner")]
    public Image winnerTeamIcon;
    public Text winnerMessageLabel;
    public Image winnerHcScIcon;
    public GameObject winnerFx;

    [Header("UI Panels")]
    public CanvasGroup worldCupInit;
    public CanvasGroup worldCupGroups;
    public CanvasGroup worldCupRound;
    public CanvasGroup worldCupWinner;
    public CanvasGroup rewardedStats;

    [Header("UI Buttons")]
    public Button btnReal;
    public Button btnRandom;
    public Button btnGo;
    public Button btnMenu;
    public Button btnPlay;
    public Button btnClaim;
    public Button btnDouble;

    /// <summary>
    /// Working copy of the saved world cup record. It is replaced by fresh reads in many methods,
    /// so edits made to an older copy are lost if a method reloads wcd before that copy is saved.
    /// </summary>
    private WorldCupData wcd;
    /// <summary>
    /// Match setup handed to the game scene; Play fills it from the player's row of the current
    /// pairing and saves it before loading that scene.
    /// </summary>
    private NextMatchData nmd;

    /// <summary>
    /// Team indices per group, four per group once a draw has run. SaveGroupsData copies them into
    /// wcd.
    /// </summary>
    private List<int> worldCupGroupA = new List<int>();
    private List<int> worldCupGroupB = new List<int>();
    private List<int> worldCupGroupC = new List<int>();
    private List<int> worldCupGroupD = new List<int>();
    private List<int> worldCupGroupE = new List<int>();
    private List<int> worldCupGroupF = new List<int>();
    private List<int> worldCupGroupG = new List<int>();
    private List<int> worldCupGroupH = new List<int>();

    private List<List<int>> groups = new List<List<int>>();

    private List<Vector2> roundMatches = new List<Vector2>();
    /// <summary>
    /// Current pairings, one row per match and one team index per column. Sixteen rows fit a group
    /// matchday: eight groups with two matches each. Knockout arrays read later into this field can
    /// have fewer rows.
    /// </summary>
    private int[,] roundArray = new int[16, 2];
    /// <summary>
    /// Multiplier for the Claim reward. PrepareWinnerPanel sets it to 1 and GetDoubleReward sets it
    /// to 2.
    /// </summary>
    private int factor = 1;
    bool isPlayerIn = false;

    private void Awake()
    {
        
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so each handler is registered once per
    /// enable. Init runs after the wiring, so the buttons already respond when the first panel
    /// fades in.
    /// </summary>
    private void OnEnable()
    {
        btnReal.onClick.AddListener(FillGroupsReal);
        btnRandom.onClick.AddListener(FillGroupsRandom);
        btnGo.onClick.AddListener(ShowNextRound);
        btnMenu.onClick.AddListener(ToMenu);
        btnPlay.onClick.AddListener(Play);
        btnClaim.onClick.AddListener(Claim);
        Init();
    }

    void Init()
    {
        // Both records are reread on every enable, so the panel choice below comes from saved
        // state and not from values left in the fields.
        wcd = FilesOperations.ReadWorldCupData();
        nmd = FilesOperations.ReadNextMatchData();
        Debug.Log("CR: " + wcd.currentRound);
        Debug.Log("WCL: " + wcd.worldCupLevel);
        // The Go button shows only before the knockout stage, that is while currentRound is below
        // 3 and worldCupLevel is still negative.
        btnGo.gameObject.SetActive(wcd.currentRound < 3 && wcd.worldCupLevel < 0);

        // The branches map saved state to panels. currentRound -1 means no draw yet, and 0 to 2 is
        // a group matchday. currentRound 3 with level 0 means the knockout pairing is (re)built
        // from group points. Any later level with worldCupEnded false stays on the round panel,
        // and everything else shows the winner panel.
        if (wcd.currentRound == -1)
        {
            // Lo primero, rellenar los grupos de alguna manera
            // Teams the fixed draw leaves out (12, 6, 7 and those past 34) only get the random one.
            if (wcd.worldCupTeamPlayer == 12 || wcd.worldCupTeamPlayer == 6 || wcd.worldCupTeamPlayer == 7 || wcd.worldCupTeamPlayer > 34)
            {
                FillGroupsRandom();
            }
            else
            {
                // The player's team can take part in the fixed draw, so the init panel is shown
                // for a choice between the Real and Random buttons.
                StartCoroutine(FadeIn(worldCupInit));
                StartCoroutine(FadeOut(worldCupGroups));
                StartCoroutine(FadeOut(worldCupRound));
                StartCoroutine(FadeOut(worldCupWinner));
            }
        }
        else if (wcd.currentRound > -1 && wcd.currentRound < 3)
        {
            // Rebuilds and saves the pairing for the matchday stored in currentRound, using the
            // saved groups.
            SetNextRound();
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeIn(worldCupGroups));
            StartCoroutine(FadeOut(worldCupRound));
            StartCoroutine(FadeOut(worldCupWinner));
        }
        else if (wcd.currentRound == 3 && wcd.worldCupLevel == 0)
        {
            // Ranks each group by saved points, builds the eight-match round and sets
            // worldCupLevel to 0. Because this branch runs on every enable in that state, the
            // pairing is regenerated from the same points each time.
            SetSixteenRoundFinals();
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeOut(worldCupGroups));
            StartCoroutine(FadeIn(worldCupRound));
            StartCoroutine(FadeOut(worldCupWinner));
        }
        else if (wcd.worldCupLevel >= 0 && !wcd.worldCupEnded)
        {
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeOut(worldCupGroups));
            StartCoroutine(FadeIn(worldCupRound));
            StartCoroutine(FadeOut(worldCupWinner));
        }
        else
        {
            PrepareWinnerPanel();
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeOut(worldCupGroups));
            StartCoroutine(FadeOut(worldCupRound));
            StartCoroutine(FadeIn(worldCupWinner));
        }

    }

    private void OnDisable()
    {
        btnReal.onClick.RemoveListener(FillGroupsReal);
        btnRandom.onClick.RemoveListener(FillGroupsRandom);
        btnGo.onClick.RemoveListener(ShowNextRound);
        btnMenu.onClick.RemoveListener(ToMenu);
        btnPlay.onClick.RemoveListener(Play);
        btnClaim.onClick.RemoveListener(Claim);
    }

    void ShowRewardedAd()
    {
    }

    void ContinueToReal()
    {
        FillGroupsReal();
    }

    /// <summary>
    /// Starts the player's next match or, if the player is out, ends the cup. The saved pairing
    /// that Play reads is the one written by SetNextRound, SetSixteenRoundFinals or
    /// SetNextRoundFinals.
    /// </summary>
    void Play()
    {
        var currentTeams = new List<int>();
        wcd = FilesOperations.ReadWorldCupData();
        // In the group stage the player always plays. From currentRound 3 on, worldCupLevel 0 to 3
        // selects the list of teams that reached the current knockout round, copied into a new
        // list.
        if (wcd.currentRound < 3)
        {
            isPlayerIn = true;
        }
        else if (wcd.worldCupLevel == 0)
        {
            currentTeams = new List<int>(wcd.worldCupFirstRoundTeams);
        }
        else if (wcd.worldCupLevel == 1)
        {
            currentTeams = new List<int>(wcd.worldCupSecondRoundTeams);
        }
        else if (wcd.worldCupLevel == 2)
        {
            currentTeams = new List<int>(wcd.worldCupThirdRountTeams);
        }
        else if (wcd.worldCupLevel == 3)
        {
            currentTeams = new List<int>(wcd.worldCupFinalRoundTeams);
        }
        else
        {
            // Any other level logs an error and returns before anything is saved or loaded.
            Debug.LogError("Error en la asignación del array del mundial");
            return;
        }
        roundArray = FilesOperations.ReadWorldCupNextRound();
        // Outside the group stage the player counts as in only if their team index appears in the
        // selected list.
        isPlayerIn = wcd.currentRound < 3 ? true : CheckForPlayer(currentTeams);
        if (!isPlayerIn)
        {
            // With the player out, the winner is a uniform pick over every cell of the pairing.
            // For an eight-row array, Random.Range(0, 8) picks the row and Random.Range(0, 2)
            // picks the column, giving one of 16 teams. The record is saved first because
            // PrepareWinnerPanel rereads it.
            wcd.worldCupTeamWinner = roundArray[Random.Range(0, roundArray.GetLength(0)), Random.Range(0, 2)];
            FilesOperations.SaveWorldCupData(wcd);
            PrepareWinnerPanel();
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeOut(worldCupGroups));
            StartCoroutine(FadeOut(worldCupRound));
            StartCoroutine(FadeIn(worldCupWinner));
        }
        else
        {
            // Every row is scanned and the player always goes in p1. isHome is 1 when the player
            // sits in column 0 and -1 when in column 1. If no row holds the player, nmd keeps the
            // values read in Init.
            for (int i = 0; i < roundArray.GetLength(0); i++)
            {
                if (roundArray[i, 0] == wcd.worldCupTeamPlayer)
                {
                    nmd.p1Team = wcd.worldCupTeamPlayer;
                    nmd.p2Team = roundArray[i, 1];
                    nmd.isHome = 1;
                    nmd.p1TeamName = TeamsManager.GetTeamByIndex(0, wcd.worldCupTeamPlayer).teamName;
                    nmd.p2TeamName = TeamsManager.GetTeamByIndex(0, roundArray[i, 1]).teamName;
                }
                else if (roundArray[i, 1] == wcd.worldCupTeamPlayer)
                {
                    nmd.p1Team = wcd.worldCupTeamPlayer;
                    nmd.p2Team = roundArray[i, 0];
                    nmd.isHome = -1;
                    nmd.p1TeamName = TeamsManager.GetTeamByIndex(0, wcd.worldCupTeamPlayer).teamName;
                    nmd.p2TeamName = TeamsManager.GetTeamByIndex(0, roundArray[i, 0]).teamName;
                }
            }
            // Stats are looked up by the team indices just set. The x, y and z components map to
            // power, time and accuracy.
            nmd.p1TeamPower = TeamsManager.GetCurrentStats(0, nmd.p1Team).x;
            nmd.p1TeamTime = TeamsManager.GetCurrentStats(0, nmd.p1Team).y;
            nmd.p1TeamAccuracy = TeamsManager.GetCurrentStats(0, nmd.p1Team).z;
            nmd.p2TeamPower = TeamsManager.GetCurrentStats(0, nmd.p2Team).x;
            nmd.p2TeamTime = TeamsManager.GetCurrentStats(0, nmd.p2Team).y;
            nmd.p2TeamAccuracy = TeamsManager.GetCurrentStats(0, nmd.p2Team).z;
            // The integer Random.Range excludes its maximum, so the stadium index lies in 0 to
            // Count-1.
            nmd.stadium = Random.Range(0, StadiumManager.stadiums.Count);
            // Saved before the scene load so the game scene can read the match setup.
            FilesOperations.SaveNextMatchData(nmd);
            EventManager.CallShowLoading();
            StartCoroutine(FadeOut(worldCupInit));
            StartCoroutine(FadeOut(worldCupGroups));
            StartCoroutine(FadeOut(worldCupRound));
            StartCoroutine(FadeOut(worldCupWinner));
            SceneManager.LoadScene("2.0_Game-c#");
        }
    }

    void ToMenu()
    {
        SceneManager.LoadScene("2.0_Menu-c#");
    }

    /// <summary>
    /// Needs at least one hard coin. On success it stores -1 in addedPlayerHardCoins and saves;
    /// playerHardCoins itself is not changed here. It returns false with nothing saved when the
    /// balance is below 1.
    /// </summary>
    bool CheckForCoins()
    {
        var spd = FilesOperations.ReadSavedPlayerData();
        // Primero chequear que tenga monedas suficientes
        if (spd.playerHardCoins < 1)
        {
            return false;

        }
        else
        {
            spd.addedPlayerHardCoins = -1;
            FilesOperations.SavePlayerData(spd);
            return true;
        }
    }

    private void FillGroupsReal()
    {
        // The fixed draw costs one hard coin. Without it, a translated message is shown and no
        // groups, points or panels change.
        if(!CheckForCoins())
        {
            EventManager.CallShowMessage(SentencesReader.instance.Translation(44,-1), SentencesReader.instance.Translation(221,-1));
            return;
        }
        // Raised after CheckForCoins has saved the coin change, so listeners see the new value.
        EventManager.CallHardCoinsValueChanges();
        // Primero rellenamos cada hueco del equipo con los que tengamos en la base de datos
        EventManager.CallShowLoading();
        // Reread so the points entries below are added to the current saved record.
        wcd = FilesOperations.ReadWorldCupData();
        // SaveGroupsData sets isNotFilled back to false before its single save, so only false is
        // ever stored by this path.
        wcd.isNotFilled = true;

        // Each group field is added to the shared groups list before its teams are filled.
        groups.Add(worldCupGroupA);
        groups.Add(worldCupGroupB);
        groups.Add(worldCupGroupC);
        groups.Add(worldCupGroupD);
        groups.Add(worldCupGroupE);
        groups.Add(worldCupGroupF);
        groups.Add(worldCupGroupG);
        groups.Add(worldCupGroupH);

        // GRUPO A
        worldCupGroupA.Add(9);
        worldCupGroupA.Add(13);
        worldCupGroupA.Add(14);
        worldCupGroupA.Add(15);
        // Every drawn team starts with a points entry of 0. ExtractTwo later ranks the teams of
        // each group by these entries.
        wcd.teamsPoints.Add(9, 0);
        wcd.teamsPoints.Add(13, 0);
        wcd.teamsPoints.Add(14, 0);
        wcd.teamsPoints.Add(15, 0);

        // GRUPO B
        worldCupGroupB.Add(8);
        worldCupGroupB.Add(10);
        worldCupGroupB.Add(16);
        worldCupGroupB.Add(17);
        wcd.teamsPoints.Add(8, 0);
        wcd.teamsPoints.Add(10, 0);
        wcd.teamsPoints.Add(16, 0);
        wcd.teamsPoints.Add(17, 0);

        // GRUPO C
        worldCupGroupC.Add(5);
        worldCupGroupC.Add(18);
        worldCupGroupC.Add(19);
        worldCupGroupC.Add(3);
        wcd.teamsPoints.Add(5, 0);
        wcd.teamsPoints.Add(18, 0);
        wcd.teamsPoints.Add(19, 0);
        wcd.teamsPoints.Add(3, 0);

        // GRUPO D
        worldCupGroupD.Add(33);
        worldCupGroupD.Add(20);
        worldCupGroupD.Add(2);
        worldCupGroupD.Add(21);
        wcd.teamsPoints.Add(33, 0);
        wcd.teamsPoints.Add(20, 0);
        wcd.teamsPoints.Add(2, 0);
        wcd.teamsPoints.Add(21, 0);

        // GRUPO E
        worldCupGroupE.Add(34);
        worldCupGroupE.Add(22);
        worldCupGroupE.Add(23);
        worldCupGroupE.Add(24);
        wcd.teamsPoints.Add(34, 0);
        wcd.teamsPoints.Add(22, 0);
        wcd.teamsPoints.Add(23, 0);
        wcd.teamsPoints.Add(24, 0);

        // GRUPO F
        worldCupGroupF.Add(0);
        worldCupGroupF.Add(25);
        worldCupGroupF.Add(11);
        worldCupGroupF.Add(26);
        wcd.teamsPoints.Add(0, 0);
        wcd.teamsPoints.Add(25, 0);
        wcd.teamsPoints.Add(11, 0);
        wcd.teamsPoints.Add(26, 0);

        // GRUPO G
        worldCupGroupG.Add(1);
        worldCupGroupG.Add(27);
        worldCupGroupG.Add(28);
        worldCupGroupG.Add(4);
        wcd.teamsPoints.Add(1, 0);
        wcd.teamsPoints.Add(27, 0);
        wcd.teamsPoints.Add(28, 0);
        wcd.teamsPoints.Add(4, 0);

        // GRUPO H
        worldCupGroupH.Add(29);
        worldCupGroupH.Add(30);
        worldCupGroupH.Add(31);
        worldCupGroupH.Add(32);
        wcd.teamsPoints.Add(29, 0);
        wcd.teamsPoints.Add(30, 0);
        wcd.teamsPoints.Add(31, 0);
        wcd.teamsPoints.Add(32, 0);

        // Copies the groups into wcd, sets currentRound to 0, saves, and builds the first matchday
        // pairing.
        SaveGroupsData();
        EventManager.CallHideLoading();
        // The groups panel appears once the data is saved; the winner panel is left as it is on
        // this path.
        StartCoroutine(FadeIn(worldCupGroups));
        StartCoroutine(FadeOut(worldCupInit));
        StartCoroutine(FadeOut(worldCupRound));
    }

    /// <summary>
    /// Unlike FillGroupsReal, no coin check is made. The loading indicator stays up until
    /// EndOfRandom hides it, after the coroutine finishes.
    /// </summary>
    void FillGroupsRandom()
    {
        EventManager.CallShowLoading();
        groups.Add(worldCupGroupA);
        groups.Add(worldCupGroupB);
        groups.Add(worldCupGroupC);
        groups.Add(worldCupGroupD);
        groups.Add(worldCupGroupE);
        groups.Add(worldCupGroupF);
        groups.Add(worldCupGroupG);
        groups.Add(worldCupGroupH);
        StartCoroutine(RandomElements());
    }

    /// <summary>
    /// Draws 32 distinct teams, four per group in draw order. Candidates come from the team count
    /// of group 0; a repeat is redrawn after waiting a frame, so the draw can span many frames as
    /// fewer unused teams remain. The draw needs at least 32 teams to finish.
    /// </summary>
    IEnumerator RandomElements() // Rellenamos de manera aleatoria los grupos
    {
        wcd = FilesOperations.ReadWorldCupData();
        var tempGroup = new List<int>();
        var teamsUsed = new List<Team>();
        int rndTeam = 0;
        int groupNumber = 0;
        bool isPlayerIncluded = false;
        while (groupNumber < 8)
        {
            for (int i = 0; i < 4; i++)
            {
                rndTeam = Random.Range(0, TeamsGroupsManager.GetTeamsGroupByIndex(0).teams.Count);
                // Uniqueness is checked on Team objects held in teamsUsed, while the groups store
                // each team's teamIndex.
                while (teamsUsed.IndexOf(TeamsManager.GetTeamByIndex(0, rndTeam)) != -1)
                {
                    rndTeam = Random.Range(0, TeamsGroupsManager.GetTeamsGroupByIndex(0).teams.Count);
                    yield return new WaitForEndOfFrame();
                }
                teamsUsed.Add(TeamsManager.GetTeamByIndex(0, rndTeam));

                tempGroup.Add(TeamsManager.GetTeamByIndex(0, rndTeam).teamIndex);
                wcd.teamsPoints.Add(TeamsManager.GetTeamByIndex(0, rndTeam).teamIndex, 0);
                // Once a drawn team's index equals the player's team, the flag stays true for the
                // rest of the draw.
                if (!isPlayerIncluded) isPlayerIncluded = TeamsManager.GetTeamByIndex(0, rndTeam).teamIndex == wcd.worldCupTeamPlayer;
            }

            // Each group gets a copy, because tempGroup is cleared and reused for the next group.
            switch (groupNumber)
            {
                case 0:
                    worldCupGroupA = new List<int>(tempGroup);
                    break;
                case 1:
                    worldCupGroupB = new List<int>(tempGroup);
                    break;
                case 2:
                    worldCupGroupC = new List<int>(tempGroup);
                    break;
                case 3:
                    worldCupGroupD = new List<int>(tempGroup);
                    break;
                case 4:
                    worldCupGroupE = new List<int>(tempGroup);
                    break;
                case 5:
                    worldCupGroupF = new List<int>(tempGroup);
                    break;
                case 6:
                    worldCupGroupG = new List<int>(tempGroup);
                    break;
                case 7:
                    worldCupGroupH = new List<int>(tempGroup);
                    break;
            }
            groupNumber++;
            tempGroup.Clear();
        }
        // If the random draw left out the player's team, that team overwrites one random slot in
        // one random group and takes over that team's points entry. This keeps the player in the
        // cup.
        if (!isPlayerIncluded)
        {
            // teamsUsed holds teams in draw order, so entry g*4+t is the team in slot t of group
            // g. For example, g = 2 and t = 1 gives teamsUsed[9], the second team of group C. That
            // team's points entry is swapped for the player's.
            int g = Random.Range(0, 8);
            int t = Random.Range(0, 4);
            wcd.teamsPoints.Remove(teamsUsed[g * 4 + t].teamIndex);
            wcd.teamsPoints.Add(wcd.worldCupTeamPlayer, 0);
            if (g == 0) worldCupGroupA[t] = wcd.worldCupTeamPlayer;
            if (g == 1) worldCupGroupB[t] = wcd.worldCupTeamPlayer;
            if (g == 2) worldCupGroupC[t] = wcd.worldCupTeamPlayer;
            if (g == 3) worldCupGroupD[t] = wcd.worldCupTeamPlayer;
            if (g == 4) worldCupGroupE[t] = wcd.worldCupTeamPlayer;
            if (g == 5) worldCupGroupF[t] = wcd.worldCupTeamPlayer;
            if (g == 6) worldCupGroupG[t] = wcd.worldCupTeamPlayer;
            if (g == 7) worldCupGroupH[t] = wcd.worldCupTeamPlayer;
            isPlayerIncluded = true;
        }
        // Saves the groups and first matchday before the panels change.
        SaveGroupsData();
        EndOfRandom();
    }

    /// <summary>
    /// Shows the groups panel and hides the loading indicator that FillGroupsRandom opened.
    /// </summary>
    void EndOfRandom()
    {
        StartCoroutine(FadeOut(worldCupInit));
        StartCoroutine(FadeIn(worldCupGroups));
        StartCoroutine(FadeOut(worldCupRound));
        StartCoroutine(FadeOut(worldCupWinner));
        EventManager.CallHideLoading();
    }

    /// <summary>
    /// Copies the group fields so later edits to them don't change wcd. It then saves, rereads,
    /// builds the matchday-one pairing through SetNextRound (currentRound is 0 here) and signals
    /// that the round is ready.
    /// </summary>
    private void SaveGroupsData()
    {
        wcd.worldCupGroupA = new List<int>(worldCupGroupA);
        wcd.worldCupGroupB = new List<int>(worldCupGroupB);
        wcd.worldCupGroupC = new List<int>(worldCupGroupC);
        wcd.worldCupGroupD = new List<int>(worldCupGroupD);
        wcd.worldCupGroupE = new List<int>(worldCupGroupE);
        wcd.worldCupGroupF = new List<int>(worldCupGroupF);
        wcd.worldCupGroupG = new List<int>(worldCupGroupG);
        wcd.worldCupGroupH = new List<int>(worldCupGroupH);
        wcd.isNotFilled = false;
        wcd.currentRound = 0;
        FilesOperations.SaveWorldCupData(wcd);
        wcd = FilesOperations.ReadWorldCupData();
        Debug.Log("Done!");
        SetNextRound();
        EventManager.CallNextRoundReady();
    }

    /// <summary>
    /// Hides Go after moving to the round panel, so it can't be pressed again during this visit.
    /// </summary>
    private void ShowNextRound()
    {
        StartCoroutine(FadeOut(worldCupGroups));
        StartCoroutine(FadeOut(worldCupInit));
        StartCoroutine(FadeIn(worldCupRound));
        btnGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills roundArray for the matchday in currentRound and saves it. For a group in slots 0 to 3,
    /// the matchdays pair 0v1 and 2v3, then 0v2 and 3v1, then 3v0 and 1v2. Across the three
    /// matchdays each team meets every other team once. Rows 2g and 2g+1 belong to group g.
    /// </summary>
    private void SetNextRound() // Definimos la "siguiente ronda" según la variable wcdCurrentRound
    {
        Debug.Log("Round: " + wcd.currentRound);
        // From currentRound 3 on, the pairing comes from the knockout builder instead of the group
        // schedule.
        if (wcd.currentRound > 2)
        {
            SetSixteenRoundFinals();
        }
        else
        {
            switch (wcd.currentRound)
            {
                case 0: // Jornada 1

                    // Grupo A
                    roundArray[0, 0] = wcd.worldCupGroupA[0];
                    roundArray[0, 1] = wcd.worldCupGroupA[1];
                    roundArray[1, 0] = wcd.worldCupGroupA[2];
                    roundArray[1, 1] = wcd.worldCupGroupA[3];

                    // Grupo B
                    roundArray[2, 0] = wcd.worldCupGroupB[0];
                    roundArray[2, 1] = wcd.worldCupGroupB[1];
                    roundArray[3, 0] = wcd.worldCupGroupB[2];
                    roundArray[3, 1] = wcd.worldCupGroupB[3];

                    // Grupo C
                    roundArray[4, 0] = wcd.worldCupGroupC[0];
                    roundArray[4, 1] = wcd.worldCupGroupC[1];
                    roundArray[5, 0] = wcd.worldCupGroupC[2];
                    roundArray[5, 1] = wcd.worldCupGroupC[3];

                    // Grupo D
                    roundArray[6, 0] = wcd.worldCupGroupD[0];
                    roundArray[6, 1] = wcd.worldCupGroupD[1];
                    roundArray[7, 0] = wcd.worldCupGroupD[2];
                    roundArray[7, 1] = wcd.worldCupGroupD[3];

                    // Grupo E
                    roundArray[8, 0] = wcd.worldCupGroupE[0];
                    roundArray[8, 1] = wcd.worldCupGroupE[1];
                    roundArray[9, 0] = wcd.worldCupGroupE[2];
                    roundArray[9, 1] = wcd.worldCupGroupE[3];

                    // Grupo F
                    roundArray[10, 0] = wcd.worldCupGroupF[0];
                    roundArray[10, 1] = wcd.worldCupGroupF[1];
                    roundArray[11, 0] = wcd.worldCupGroupF[2];
                    roundArray[11, 1] = wcd.worldCupGroupF[3];

                    // Grupo G
                    roundArray[12, 0] = wcd.worldCupGroupG[0];
                    roundArray[12, 1] = wcd.worldCupGroupG[1];
                    roundArray[13, 0] = wcd.worldCupGroupG[2];
                    roundArray[13, 1] = wcd.worldCupGroupG[3];

                    // Grupo H
                    roundArray[14, 0] = wcd.worldCupGroupH[0];
                    roundArray[14, 1] = wcd.worldCupGroupH[1];
                    roundArray[15, 0] = wcd.worldCupGroupH[2];
                    roundArray[15, 1] = wcd.worldCupGroupH[3];

                    break;

                case 1: // Jornada 2

                    // Grupo A
                    roundArray[0, 0] = wcd.worldCupGroupA[0];
                    roundArray[0, 1] = wcd.worldCupGroupA[2];
                    roundArray[1, 0] = wcd.worldCupGroupA[3];
                    roundArray[1, 1] = wcd.worldCupGroupA[1];

                    // Grupo B
                    roundArray[2, 0] = wcd.worldCupGroupB[0];
                    roundArray[2, 1] = wcd.worldCupGroupB[2];
                    roundArray[3, 0] = wcd.worldCupGroupB[3];
                    roundArray[3, 1] = wcd.worldCupGroupB[1];

                    // Grupo C
                    roundArray[4, 0] = wcd.worldCupGroupC[0];
                    roundArray[4, 1] = wcd.worldCupGroupC[2];
                    roundArray[5, 0] = wcd.worldCupGroupC[3];
                    roundArray[5, 1] = wcd.worldCupGroupC[1];

                    // Grupo D
                    roundArray[6, 0] = wcd.worldCupGroupD[0];
                    roundArray[6, 1] = wcd.worldCupGroupD[2];
                    roundArray[7, 0] = wcd.worldCupGroupD[3];
                    roundArray[7, 1] = wcd.worldCupGroupD[1];

                    // Grupo E
                    roundArray[8, 0] = wcd.worldCupGroupE[0];
                    roundArray[8, 1] = wcd.worldCupGroupE[2];
                    roundArray[9, 0] = wcd.worldCupGroupE[3];
                    roundArray[9, 1] = wcd.worldCupGroupE[1];

                    // Grupo F
                    roundArray[10, 0] = wcd.worldCupGroupF[0];
                    roundArray[10, 1] = wcd.worldCupGroupF[2];
                    roundArray[11, 0] = wcd.worldCupGroupF[3];
                    roundArray[11, 1] = wcd.worldCupGroupF[1];										

                    // Grupo G
                    roundArray[12, 0] = wcd.worldCupGroupG[0];
                    roundArray[12, 1] = wcd.worldCupGroupG[2];
                    roundArray[13, 0] = wcd.worldCupGroupG[3];
                    roundArray[13, 1] = wcd.worldCupGroupG[1];

                    // Grupo H
                    roundArray[14, 0] = wcd.worldCupGroupH[0];
                    roundArray[14, 1] = wcd.worldCupGroupH[2];
                    roundArray[15, 0] = wcd.worldCupGroupH[3];
                    roundArray[15, 1] = wcd.worldCupGroupH[1];
                    break;

                case 2: // Jornada 3

                    // Grupo A
                    roundArray[0, 0] = wcd.worldCupGroupA[3];
                    roundArray[0, 1] = wcd.worldCupGroupA[0];
                    roundArray[1, 0] = wcd.worldCupGroupA[1];
                    roundArray[1, 1] = wcd.worldCupGroupA[2];

                    // Grupo B
                    roundArray[2, 0] = wcd.worldCupGroupB[3];
                    roundArray[2, 1] = wcd.worldCupGroupB[0];
                    roundArray[3, 0] = wcd.worldCupGroupB[1];
                    roundArray[3, 1] = wcd.worldCupGroupB[2];

                    // Grupo C
                    roundArray[4, 0] = wcd.worldCupGroupC[3];
                    roundArray[4, 1] = wcd.worldCupGroupC[0];
                    roundArray[5, 0] = wcd.worldCupGroupC[1];
                    roundArray[5, 1] = wcd.worldCupGroupC[2];

                    // Grupo D
                    roundArray[6, 0] = wcd.worldCupGroupD[3];
                    roundArray[6, 1] = wcd.worldCupGroupD[0];
                    roundArray[7, 0] = wcd.worldCupGroupD[1];
                    roundArray[7, 1] = wcd.worldCupGroupD[2];

                    // Grupo E
                    roundArray[8, 0] = wcd.worldCupGroupE[3];
                    roundArray[8, 1] = wcd.worldCupGroupE[0];
                    roundArray[9, 0] = wcd.worldCupGroupE[1];
                    roundArray[9, 1] = wcd.worldCupGroupE[2];

                    // Grupo F
                    roundArray[10, 0] = wcd.worldCupGroupF[3];
                    roundArray[10, 1] = wcd.worldCupGroupF[0];
                    roundArray[11, 0] = wcd.worldCupGroupF[1];
                    roundArray[11, 1] = wcd.worldCupGroupF[2];										

                    // Grupo G
                    roundArray[12, 0] = wcd.worldCupGroupG[3];
                    roundArray[12, 1] = wcd.worldCupGroupG[0];
                    roundArray[13, 0] = wcd.worldCupGroupG[1];
                    roundArray[13, 1] = wcd.worldCupGroupG[2];

                    // Grupo H
                    roundArray[14, 0] = wcd.worldCupGroupH[3];
                    roundArray[14, 1] = wcd.worldCupGroupH[0];
                    roundArray[15, 0] = wcd.worldCupGroupH[1];
                    roundArray[15, 1] = wcd.worldCupGroupH[2];
                    break;

                // Only a negative currentRound reaches this case, since values above 2 are handled
                // earlier. Play is then disabled, and roundArray is saved unchanged below.
                default:
                    Debug.Log("FASE PREVIA CONCLUIDA");
                    btnPlay.interactable = false;
                    break;
            }
            // Saved in every case, so Play reads whatever roundArray now holds.
            FilesOperations.SaveWorldCupNextRound(roundArray);
        }
    }

    /// <summary>
    /// Builds the round of sixteen from the top two teams of each group and saves it as the next
    /// round. After the eight ExtractTwo calls, worldCupFirstRoundTeams holds group A first, group
    /// A second, group B first, and so on. Index 2g is therefore the winner of group g and 2g+1 its
    /// runner-up.
    /// </summary>
    private void SetSixteenRoundFinals()
    {
        var tempOctavesTeams = new int[8, 2];
        // Extraemos los equipos clasificados a octavos
        wcd = FilesOperations.ReadWorldCupData();
        // The list is cleared and saved first, because each ExtractTwo call rereads the saved data
        // and appends to it.
        wcd.worldCupFirstRoundTeams.Clear();
        FilesOperations.SaveWorldCupData(wcd);
        // Each call replaces wcd with its own reread copy, so after the last call wcd holds all
        // sixteen qualifiers.
        ExtractTwo(wcd.worldCupGroupA, 2);
        ExtractTwo(wcd.worldCupGroupB, 2);
        ExtractTwo(wcd.worldCupGroupC, 2);
        ExtractTwo(wcd.worldCupGroupD, 2);
        ExtractTwo(wcd.worldCupGroupE, 2);
        ExtractTwo(wcd.worldCupGroupF, 2);
        ExtractTwo(wcd.worldCupGroupG, 2);
        ExtractTwo(wcd.worldCupGroupH, 2);
        // Each group winner meets the runner-up of its paired group. For i = 0, index 0 (A first)
        // meets index 3 (B second). For i = 1, index 2 (B first) meets index 1 (A second). C and D
        // follow at i = 2 and 3, and so on. This needs sixteen qualifiers, which requires two
        // teams with points entries in every group.
        for (int i = 0; i < 8; i++)
        {
            tempOctavesTeams[i, 0] = wcd.worldCupFirstRoundTeams[i * 2];
            if (i % 2 == 0)
            {
                tempOctavesTeams[i, 1] = wcd.worldCupFirstRoundTeams[i * 2 + 3];
            }
            else
            {
                tempOctavesTeams[i, 1] = wcd.worldCupFirstRoundTeams[i * 2 - 1];
            }
        }

        // Una vez tenemos los equipos clasificados chequeamos si el jugador sigue en competición
        if (!CheckForPlayer(wcd.worldCupFirstRoundTeams))
        {
            isPlayerIn = false;
            Debug.Log("Jugador eliminado en la fase de clasificación.");
        }

        // Level 0 marks the start of the knockout stage. Play and PrepareNextRoundFinals use it to
        // pick the round-of-sixteen list and the saved eight-row pairing.
        wcd.worldCupLevel = 0;
        FilesOperations.SaveWorldCupNextRound(tempOctavesTeams);
        FilesOperations.SaveWorldCupData(wcd);
    }

    /// <summary>
    /// Advances the knockout by the saved worldCupLevel. Levels 0 to 2 read the current pairing and
    /// let SetNextRoundFinals simulate it into the next round's team list. Level 3 decides the
    /// final and marks the cup ended. worldCupLevel itself is not changed here.
    /// </summary>
    private void PrepareNextRoundFinals(bool isManual = true)
    {
        wcd = FilesOperations.ReadWorldCupData();
        var octavesArray = new int[8, 2];
        var quarterFinalsArray = new int[4, 2];
        var semiFinalsArray = new int[2, 2];
        var finalArray = new int[1, 2];
        int winner = 0;
        if (wcd.worldCupLevel == 0)
        {
            octavesArray = FilesOperations.ReadWorldCupNextRound();
            quarterFinalsArray = SetNextRoundFinals(octavesArray, wcd.worldCupSecondRoundTeams);
        }
        else if (wcd.worldCupLevel == 1)
        {
            quarterFinalsArray = FilesOperations.ReadWorldCupNextRound();
            semiFinalsArray = SetNextRoundFinals(quarterFinalsArray, wcd.worldCupThirdRountTeams);
        }
        else if (wcd.worldCupLevel == 2)
        {
            semiFinalsArray = FilesOperations.ReadWorldCupNextRound();
            finalArray = SetNextRoundFinals(semiFinalsArray, wcd.worldCupFinalRoundTeams);
        }
        else if (wcd.worldCupLevel == 3)
        {
            finalArray = FilesOperations.ReadWorldCupNextRound();
            wcd.worldCupEnded = true;
            if (!CheckForPlayer(wcd.worldCupFinalRoundTeams))
            {
                // Random.Range(0, 100) yields 0 to 99, and values above 49 are 50 of those 100, so
                // either finalist wins with equal chance.
                winner = Random.Range(0, 100) > 49 ? finalArray[0, 1] : finalArray[0, 0];
                wcd.worldCupTeamWinner = winner;
            }
            else
            {
                nmd = FilesOperations.ReadNextMatchData();
                // The winner follows the last match's saved goals. Only a player win gives the cup
                // to p1; a draw or loss gives it to p2.
                if (SerializationManager.ReadFileInt("LastMatchPlayerGoals", 0) > SerializationManager.ReadFileInt("LastMatchOpponentGoals", 0))
                {
                    winner = nmd.p1Team;
                    wcd.worldCupTeamWinner = winner;
                }
                else
                {
                    winner = nmd.p2Team;
                    wcd.worldCupTeamWinner = winner;
                }
            }
        }
        // Saves worldCupEnded and any winner. For levels 0 to 2, SetNextRoundFinals has already
        // saved this same wcd, because it does not reread it.
        FilesOperations.SaveWorldCupData(wcd);
    }

    /// <summary>
    /// Simulates every row of inputTeams with random goals from 0 to 3 per side, and a tie goes to
    /// a coin toss. Winners of rows i and i+1 fill output row i/2. For example, 8 input rows give 4
    /// output rows: row 0's winner goes to [0,0], row 1's to [0,1] and row 2's to [1,0]. wcdList is
    /// cleared and refilled with the winners in match order.
    /// </summary>
    private int[,] SetNextRoundFinals(int[,] inputTeams, List<int> wcdList)
    {
        // wcd is not read again here: wcdList is a list of the caller's wcd, which is saved below.
        int[,] goalsArray = new int[inputTeams.GetLength(0), 2];
        int[,] outputTeams = new int[inputTeams.GetLength(0) / 2, 2];
        bool firstTeamWins = false;
        int slot = 0;
        int row = 0;
        int innerCounter = 0;
        wcdList.Clear();
        for (int i = 0; i < inputTeams.GetLength(0); i++)
        {
            goalsArray[i, 0] = Random.Range(0, 4);
            goalsArray[i, 1] = Random.Range(0, 4);
            // Even matches fill column 0 and odd matches fill column 1 of the current output row.
            slot = i % 2 == 0 ? 0 : 1;
            if (goalsArray[i, 0] == goalsArray[i, 1])
            {
                firstTeamWins = Random.Range(0, 100) > 49;
                outputTeams[row, slot] = (firstTeamWins) ? inputTeams[i, 0] : inputTeams[i, 1];
                wcdList.Add((firstTeamWins) ? inputTeams[i, 0] : inputTeams[i, 1]);
            }
            else if (goalsArray[i, 0] > goalsArray[i, 1])
            {
                outputTeams[row, slot] = inputTeams[i, 0];
                wcdList.Add(inputTeams[i, 0]);
            }
            else
            {
                outputTeams[row, slot] = inputTeams[i, 1];
                wcdList.Add(inputTeams[i, 1]);
            }
            // innerCounter alternates 0,1,0,1, so row only moves on after both slots of the current
            // output row are filled.
            if (innerCounter == 1)
            {
                innerCounter = 0;
                Debug.Log("Match " + row + ": " + outputTeams[row, 0] + " vs " + outputTeams[row, 1]);
                row++;
            }
            else innerCounter++;
        }

        // If the player's team is not among the winners, the Play button is hidden.
        if (!CheckForPlayer(wcdList))
        {
            isPlayerIn = false;
            Debug.Log("Jugador eliminado en ronda " + wcd.worldCupLevel);
            btnPlay.gameObject.SetActive(false);
        }
        // wcdList is one of wcd's lists, so saving wcd stores the new round's teams; the output
        // pairing becomes the next round for Play.
        FilesOperations.SaveWorldCupData(wcd);
        FilesOperations.SaveWorldCupNextRound(outputTeams);
        return outputTeams;
    }

    /// <summary>
    /// Simulates eight matches the same way as SetNextRoundFinals, appending winners to
    /// worldCupSecondRoundTeams without clearing the list first, and then runs the quarter-finals
    /// through SetSemiFinals.
    /// </summary>
    private void SetQuarterFinals(int[,] octavos)
    {
        wcd = FilesOperations.ReadWorldCupData();
        int[,] octavosGoals = new int[8, 2];
        int[,] quarterFinals = new int[4, 2];
        bool firstTeamWins = false;
        int slot = 0;
        int row = 0;
        int innerCounter = 0;
        for (int i = 0; i < 8; i++)
        {
            octavosGoals[i, 0] = Random.Range(0, 4);
            octavosGoals[i, 1] = Random.Range(0, 4);
            slot = i % 2 == 0 ? 0 : 1;
            if (octavosGoals[i, 0] == octavosGoals[i, 1])
            {
                firstTeamWins = Random.Range(0, 100) > 49;
                quarterFinals[row, slot] = (firstTeamWins) ? octavos[i, 0] : octavos[i, 1];
                wcd.worldCupSecondRoundTeams.Add((firstTeamWins) ? octavos[i, 0] : octavos[i, 1]);
            }
            else if (octavosGoals[i, 0] > octavosGoals[i, 1])
            {
                quarterFinals[row, slot] = octavos[i, 0];
                wcd.worldCupSecondRoundTeams.Add(octavos[i, 0]);
            }
            else
            {
                quarterFinals[row, slot] = octavos[i, 1];
                wcd.worldCupSecondRoundTeams.Add(octavos[i, 1]);
            }

            if (innerCounter == 1)
            {
                innerCounter = 0;
                Debug.Log("Quarter Match " + row + ": " + quarterFinals[row, 0] + " vs " + quarterFinals[row, 1]);
                row++;
            }
            else innerCounter++;
        }
        // Saved first, because SetSemiFinals reads the data again.
        FilesOperations.SaveWorldCupData(wcd);
        SetSemiFinals(quarterFinals);
        // After SetSemiFinals, wcd is its reread copy with the semi-final teams appended, so this
        // save stores them. The pairing saved next is the quarter-final one.
        FilesOperations.SaveWorldCupData(wcd);
        FilesOperations.SaveWorldCupNextRound(quarterFinals);
    }

    /// <summary>
    /// Plays four random matches and appends the winners to worldCupThirdRountTeams in the wcd it
    /// rereads. The finalists array stays local, and nothing is saved inside this method, so the
    /// result reaches storage only through the caller's save.
    /// </summary>
    private void SetSemiFinals(int[,] quarterFinals)
    {
        wcd = FilesOperations.ReadWorldCupData();
        int[,] quarterGoals = new int[4, 2];
        int[,] finalists = new int[2, 2];
        bool firstTeamWins = false;
        int slot = 0;
        int row = 0;
        int innerCounter = 0;
        for (int i = 0; i < 4; i++)
        {
            quarterGoals[i, 0] = Random.Range(0, 4);
            quarterGoals[i, 1] = Random.Range(0, 4);
            slot = i % 2 == 0 ? 0 : 1;
            if (quarterGoals[i, 0] == quarterGoals[i, 1])
            {
                firstTeamWins = Random.Range(0, 100) > 49;
                finalists[row, slot] = (firstTeamWins) ? quarterFinals[i, 0] : quarterFinals[i, 1];
                wcd.worldCupThirdRountTeams.Add((firstTeamWins) ? quarterFinals[i, 0] : quarterFinals[i, 1]);
            }
            else if (quarterGoals[i, 0] > quarterGoals[i, 1])
            {
                finalists[row, slot] = quarterFinals[i, 0];
                wcd.worldCupThirdRountTeams.Add(quarterFinals[i, 0]);
            }
            else
            {
                finalists[row, slot] = quarterFinals[i, 1];
                wcd.worldCupThirdRountTeams.Add(quarterFinals[i, 1]);
            }

            if (innerCounter == 1)
            {
                innerCounter = 0;
                Debug.Log("SemiFinals Match " + row + ": " + finalists[row, 0] + " vs " + finalists[row, 1]);
                row++;
            }
            else innerCounter++;
        }
    }

    /// <summary>
    /// Checks whether the player's team index appears anywhere in teams, using the player stored in
    /// the current wcd.
    /// </summary>
    bool CheckForPlayer(List<int> teams)
    {
        return teams.IndexOf(wcd.worldCupTeamPlayer) != -1;
    }

    /// <summary>
    /// Rereads the record and ranks the group's teams by saved points. It appends the top `limit`
    /// team indices to worldCupFirstRoundTeams and saves. Teams without a points entry are skipped,
    /// so fewer than `limit` may be added, and ties get no further criterion. For points 7, 4, 4
    /// and 1, the team with 7 goes first, followed by one of the teams with 4.
    /// </summary>
    private void ExtractTwo(List<int> group, int limit)
    {
        wcd = FilesOperations.ReadWorldCupData();
        var teamsPoints = new Dictionary<int, int>();
        int count = 0;
        foreach (var item in group)
        {
            if (wcd.teamsPoints.ContainsKey(item))
            {
                teamsPoints.Add(item, wcd.teamsPoints[item]);
            }
        }
        foreach (var item in teamsPoints.OrderByDescending(item => item.Value))
        {
            count++;
            wcd.worldCupFirstRoundTeams.Add(item.Key);
            if (count == limit) break;
        }
        FilesOperations.SaveWorldCupData(wcd);
    }

    /// <summary>
    /// Rereads the record and fills the winner panel. Translation 226 is used when the player's
    /// team won and 232 otherwise, with #VAR# replaced by the winner's name in upper case. The Menu
    /// button is hidden, so Claim becomes the way out of this panel.
    /// </summary>
    private void PrepareWinnerPanel()
    {
        wcd = FilesOperations.ReadWorldCupData();
        Team t = TeamsManager.GetTeamByIndex(0, wcd.worldCupTeamWinner);
        winnerTeamIcon.sprite = TeamsManager.GetTeamIcon(0, wcd.worldCupTeamWinner);

        winnerMessageLabel.text = (wcd.worldCupTeamWinner == wcd.worldCupTeamPlayer) ? SentencesReader.instance.Translation(226,-1).Replace("#VAR#",t.teamName.ToUpper()) : SentencesReader.instance.Translation(232,-1).Replace("#VAR#",t.teamName.ToUpper());
        btnMenu.gameObject.SetActive(false);
        if (wcd.worldCupTeamWinner == wcd.worldCupTeamPlayer)
        {
            winnerFx.SetActive(true);
            // Resets the multiplier so a normal claim pays the base reward.
            factor = 1;
            btnDouble.interactable = true;
        }
        else
        {
            // A losing player's Claim only leaves the scene, so it is relabelled and doubling is
            // turned off.
            btnClaim.GetComponentInChildren<Text>().text = "Menu";
            btnDouble.interactable = false;
        }
    }

    /// <summary>
    /// Marks the reward claimed and the cup ended, and saves that before any payout. Only the
    /// player's own winning team is paid: x of group 0's worldCupRewards goes to soft coins and y
    /// to hard coins, each floored and then multiplied by factor. For example, with x = 150.7 and
    /// factor 2, the soft reward is 300.
    /// </summary>
    private void Claim()
    {
        var spd = FilesOperations.ReadSavedPlayerData();
        wcd = FilesOperations.ReadWorldCupData();
        wcd.worldCupRewardClaimed = true;
        wcd.worldCupEnded = true;
        FilesOperations.SaveWorldCupData(wcd);
        if (wcd.worldCupTeamWinner == wcd.worldCupTeamPlayer)
        {
            spd.addedPlayerSoftCoins = factor * Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupRewards.x);
            spd.addedPlayerHardCoins = factor * Mathf.FloorToInt(TeamsGroupsManager.GetTeamsGroupByIndex(0).worldCupRewards.y);
            FilesOperations.SavePlayerData(spd);
        }
        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Menu-c#");
    }

    /// <summary>
    /// Only disables Claim; nothing else happens here.
    /// </summary>
    void PlayRewardedVideo()
    {
        btnClaim.interactable = false;
    }

    /// <summary>
    /// factor is set to 2 before Claim, so both rewards are doubled. The double button is disabled
    /// first so the bonus can't be requested again.
    /// </summary>
    private void GetDoubleReward() // ONLY CALL THIS WHEN REWARDED VIDEO IS OVER
    {
        btnDouble.interactable = false;
        factor = 2;
        AnalyticsManager.instance.SendEvent("Rewards", "VideoReward", "DoubleReward", -1);
        Claim();
    }

    #region Fades
    /// <summary>
    /// elapsedTime is progress normalised to 1 over 1.2 seconds. Lerping from the current alpha
    /// toward 1 with a growing t eases out, and alpha is forced to 1 at the end. Input is enabled
    /// only after the fade.
    /// </summary>
    private IEnumerator FadeIn(CanvasGroup cg)
    {
        float elapsedTime = 0.0f;
        float timeToComplete = 1.2f;

        if (cg == null)
        {
            cg.gameObject.SetActive(true);
            gameObject.SetActive(false);
            yield break;
        }
        cg.alpha = 0f;
        cg.gameObject.SetActive(true);
        cg.interactable = false;
        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime / timeToComplete;
            cg.alpha = Mathf.Lerp(cg.alpha, 1f, elapsedTime);
            yield return null;
        }
        cg.alpha = 1f;
        cg.blocksRaycasts = true;
        cg.interactable = true;
    }

    /// <summary>
    /// Fades out over 0.8 seconds the same way. Input is turned off at the start, but raycasts are
    /// blocked until the end, and the GameObject stays active.
    /// </summary>
    private IEnumerator FadeOut(CanvasGroup cg)
    {
        float elapsedTime = 0.0f;
        float timeToComplete = 0.8f;
        cg.interactable = false;
        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime / timeToComplete;
            cg.alpha = Mathf.Lerp(cg.alpha, 0f, elapsedTime);
            yield return null;
        }
        cg.alpha = 0f;
        cg.blocksRaycasts = false;
    }
    #endregion

}
