/*
 * Holds game settings set in the Inspector and copies them into the static GlobalConfiguration at
 * Start, showing the loading panel while it does so. Awake stores the component in the static
 * instance field. Update treats several Inspector checkboxes as test commands. Each frame it
 * handles at most one checked box, taken in the order of the else-if chain, and then clears that
 * box so the command runs once.
 */
using UnityEngine;

public class ObjectsInGame : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; if several ObjectsInGame wake, the last one to do so is kept.
    /// </summary>
    public static ObjectsInGame instance;
    public GameObject loadingPanel;

    //video reward amounts
    public int noAdsReward;
    public int videoScRewardAmount;
    public int videoHcRewardAmount;
    public int freeScRewardAmount;
    public int surpriseHardCoinsReward;

    [Header("Rewards")] public int quickMatchReward;
    public int tournamentReward;
    public int penaltiesReward;

    [Header("Test")] public bool resetGameValues;
    public bool resetSeasonValues;

    [Header("Player Money")] public int amount;
    public bool setPlayerSoftCoins;
    public bool setPlayerHardCoins;

    [Header("Test Tickets")] public int rouletteTicketsAmount;
    public bool setRouletteTickets;

    /// <summary>
    /// Range limits only the Inspector slider; a value set from code is copied to
    /// GlobalConfiguration without that limit.
    /// </summary>
    [Header("Roulette Settings")] [Range(15, 100)]
    public float torqueForce = 15;

    [Header("Referee")] public int faultsLimit =2;

    [Header("Game And Shoot time")] [Range(10, 300)]
    public float gameTimer = 60;
    [Range(2, 10)]
    public float baseShootTime = 5;

    [Header("Set Tournaments")] public int tournamentIndex;
    public bool addTournament;

    [Header("Initial unlocked objects")]
    public int initialFormationsUnlocked = 1;
    public int initialStadiumsUnlocked = 1;
    public int initialTournamentsUnlocked = 1;

    [Header("In App Purchases And Rewards")]
    public string teamGroupOfferProductId = string.Empty;

    [Header("Base Prices")]
    public int formationVideoPrice = 1500;
    public int formationHcPrice = 5;

    private int currentMoney;

    private void Awake() {
        instance = this;
    }

// Use this for initialization
    private void Start()
    {
        loadingPanel.SetActive(true);

        //send constant to static class
        GlobalConfiguration.rouletteTorqueForce = torqueForce;
        GlobalConfiguration.foulsLimit = faultsLimit;
        GlobalConfiguration.gameTimer = gameTimer;
        GlobalConfiguration.baseShootTime = baseShootTime;

        // Formation 0 is unlocked on every Start, whatever the saved data holds.
        FilesOperations.UnlockFormation(0);

        GlobalConfiguration.teamGroupOfferProductId = teamGroupOfferProductId;

        GlobalConfiguration.noAdsReward = noAdsReward;
        GlobalConfiguration.videoScRewardAmount = videoScRewardAmount;
        GlobalConfiguration.videoHcRewardAmount = videoHcRewardAmount;
        GlobalConfiguration.freeScRewardAmount = freeScRewardAmount;
        GlobalConfiguration.surpriseHardCoinsReward = surpriseHardCoinsReward;

        GlobalConfiguration.formationVideoPrice = formationVideoPrice;
        GlobalConfiguration.formationHcPrice = formationHcPrice;

        GlobalConfiguration.quickMatchReward = quickMatchReward;
        GlobalConfiguration.tournamentReward = tournamentReward;
        GlobalConfiguration.penaltiesReward = penaltiesReward;

        // isEnded is set only after every value above has been copied, in the same step that hides
        // the loading panel.
        GlobalConfiguration.isEnded = true;
        loadingPanel.SetActive(false);
    }

// Update is called once per frame
    private void Update()
    {
        // Only the first checked box in this chain is handled per frame. For example, if both
        // resetGameValues and setPlayerSoftCoins are checked, the reset runs this frame and the
        // coins arrive next frame.
        if (addTournament) {
            PlayerPrefs.SetInt("TournamentUnlocked_" + tournamentIndex.ToString (), 1);
            addTournament = false;
        }
        else if (resetGameValues) {
            // DeleteAll clears every PlayerPrefs key, including the tournament and season keys
            // used below. A fresh SavedPlayerData with an empty name is then written.
            PlayerPrefs.DeleteAll();

            SavedPlayerData spd = new SavedPlayerData {
                playerName = string.Empty
            };

            FilesOperations.SavePlayerData(spd);
            resetGameValues = false;
        }
        else if (resetSeasonValues) {
            PlayerPrefs.SetInt("SeasonCurrentRound", 0);
            PlayerPrefs.SetInt("IsEnded", 1);
            PlayerPrefs.SetInt("IsTeamSelected", 0);
            resetSeasonValues = false;
        }
        else if (setPlayerSoftCoins) {
            EventManager.CallAddSoftCoins(amount);
            // amount is zeroed after use, so checking a coin box again later does not resend the
            // old value.
            amount = 0;
            setPlayerSoftCoins = false;
        }
        else if (setPlayerHardCoins) {
            EventManager.CallAddHardCoins(amount);
            amount = 0;
            setPlayerHardCoins = false;
        }
        else if (setRouletteTickets) {
            // The saved ticket count is replaced, not added to; for example, a saved count of 3
            // with rouletteTicketsAmount 5 becomes 5.
            SavedPlayerData spd = FilesOperations.ReadSavedPlayerData();
            spd.playerTickets = rouletteTicketsAmount;
            FilesOperations.SavePlayerData(spd);
            rouletteTicketsAmount = 0;
            setRouletteTickets = false;
        }
    }
}
