/*
 * Shows the player's roulette ticket count and grants one free ticket each time a ClockManager
 * countdown finishes. UpdateState reloads the saved ticket count and restarts the clock when the
 * count is zero and no countdown is saved as running. The clock's restart callback saves the
 * running flag. Its finish callback clears the flag, adds one ticket to the saved data and
 * refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeRouletteTickets : MonoBehaviour {
    public ClockManager clock;

    [Header ("UI Objects")] public Text playerTicketsLabel;
    public Text ticketsLeftLabel;
    public GameObject waitTimeGroup;
    public Text waitTimeLabel;

    public Button btnRoulette;
    
    bool showTimeLeft;

    SavedPlayerData spd;

    // Use this for initialization
    void OnEnable()
    {
        clock.OnRestart -= OnClockStarts;
        clock.OnRestart += OnClockStarts;
        clock.OnFinishWait -= OnClockFinished;
        clock.OnFinishWait += OnClockFinished;

        UpdateState();
    }

    private void OnDisable()
    {
        clock.OnRestart -= OnClockStarts;
        clock.OnFinishWait -= OnClockFinished;
    }

    public void GetFreeTicket()
    {
        ReloadTicketsData();
    }

    void LateUpdate()
    {
        if (showTimeLeft)
        {
            waitTimeLabel.text = clock.GetCurrentTime(false);
        }
    }

    public void ReloadTicketsData()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        playerTicketsLabel.text = spd.playerTickets.ToString ();
        ticketsLeftLabel.text = "Tickets: " + playerTicketsLabel.text;
    }

    public void UpdateState()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        playerTicketsLabel.text = spd.playerTickets.ToString();
        ticketsLeftLabel.text = "Tickets: " + playerTicketsLabel.text;

        // Only an empty ticket count starts a wait. For example, 0 tickets with no clock running
        // restarts the timer, while 1 or more tickets leaves it idle.
        if (spd.playerTickets == 0 && !FilesOperations.ReadDailyRewardClockRunning())
        {
            clock.RestartTime();
        }

        waitTimeGroup.SetActive(FilesOperations.ReadDailyRewardClockRunning());
        showTimeLeft = FilesOperations.ReadDailyRewardClockRunning();
    }

    void OnClockStarts()
    {
        FilesOperations.SaveDailyRewardClockRunning(true);
    }

    void OnClockFinished()
    {
        FilesOperations.SaveDailyRewardClockRunning(false);
        FreeTicket();
    }

    void FreeTicket()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        spd.playerTickets++;
        FilesOperations.SavePlayerData(spd);
        UpdateState();

        // A RoulettePurchasesManager on the same GameObject, if there is one, reloads only after
        // the new ticket count has been saved.
        if (GetComponent<RoulettePurchasesManager>() != null)
            GetComponent<RoulettePurchasesManager>().ReloadData();
    }
    
}
