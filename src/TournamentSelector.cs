using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The tournament options of the menu: one button a GameRules, closed tournaments not interactable.
/// Choosing one starts that tournament and goes to the team selection.
/// </summary>
public class TournamentSelector : MonoBehaviour
{
    [Header("Tournament Buttons")]
    public Button btnNormal;
    public Button btnOneGoal;
    public Button btnThreeGoals;
    public Button btnFirstMinute;
    public Button btnNoFouls;

    private Button[] buttons;

    void Awake()
    {
        // In GameRules order. Wired once here, because the menu object may be deactivated while
        // the options panel shows.
        buttons = new Button[] { btnNormal, btnOneGoal, btnThreeGoals, btnFirstMinute, btnNoFouls };
        btnNormal.onClick.AddListener(() => Choose(GameRules.Normal));
        btnOneGoal.onClick.AddListener(() => Choose(GameRules.OneGoal));
        btnThreeGoals.onClick.AddListener(() => Choose(GameRules.ThreeGoals));
        btnFirstMinute.onClick.AddListener(() => Choose(GameRules.FirstMinute));
        btnNoFouls.onClick.AddListener(() => Choose(GameRules.NoFouls));
    }

    void Start()
    {
        // The options panel may also open without SetMenuElements (after an ended tournament).
        SetMenuElements();
    }

    public void SetMenuElements()
    {
        for (int i = 0; i < buttons.Length; i++)
            buttons[i].interactable = IsOpen(i);
    }

    /// <summary>
    /// The first tournaments are open from the start; others once their PlayerPrefs key is 1.
    /// </summary>
    bool IsOpen(int index)
    {
        return index < ObjectsInGame.instance.initialTournamentsUnlocked
            || PlayerPrefs.GetInt("TournamentUnlocked_" + index.ToString(), 0) == 1;
    }

    void Choose(GameRules rules)
    {
        TournamentData td = FilesOperations.ReadTournamentData();
        td.touPurchased = true;
        td.touLevel = 0;
        td.touGameRules = rules;
        FilesOperations.SaveTournamentData(td);

        NextMatchData matchData = FilesOperations.ReadNextMatchData();
        matchData.gameMode = (int)GameTypes.Tournament;
        matchData.gr = rules;
        FilesOperations.SaveNextMatchData(matchData);

        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Config-c#");
    }
}
