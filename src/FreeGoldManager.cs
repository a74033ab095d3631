/*
 * Drives the free soft-coin reward from a shared ClockManager countdown. Clicking the free-gold
 * button shows the reward locker and enables the reward button only while no countdown is saved as
 * running. Claiming the reward raises CallAddSoftCoins with the configured amount and restarts the
 * clock. The clock's restart and finish callbacks save the running flag through FilesOperations
 * and toggle the button. While that flag is set, every frame refreshes the wait label and the red
 * fill with the time left.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGoldManager : MonoBehaviour {
    public ClockManager clock;

    public GameObject freeRewardLocker;

    [Header ("Buttons")] public Button btnVideoScReward;
    public Button btnVideoHcReward;
    public Button btnFreeGold;
    public Button btnVideoReward;
    public Button btnVideoRewardHour;
    public Button btnFreeReward;
    public Image btnFreeRewardRed;
    public GameObject waitForReward;
    public Text waitTimeLabel;

    private void OnEnable()
    {
        btnFreeGold.onClick.AddListener(UpdateState);
        btnFreeReward.onClick.AddListener(OnFreeRewardClaimed);

        // Removing each handler before adding it keeps at most one subscription per handler on the
        // clock.
        clock.OnRestart -= OnClockStarts;
        clock.OnRestart += OnClockStarts;
        clock.OnFinishWait -= OnClockFinished;
        clock.OnFinishWait += OnClockFinished;
    }

    private void UpdateState()
    {
        freeRewardLocker.SetActive(true);

        //charge state of free reward
        if (clock)
            btnFreeReward.interactable = !FilesOperations.ReadHourRewardClockRunning();
    }

    private void LateUpdate()
    {
        if (FilesOperations.ReadHourRewardClockRunning())
        {
            waitTimeLabel.text = SentencesReader.instance.Translation(93, -1) + "\n" + clock.GetCurrentTime(false);
            // The fill is the fraction of one hour still left; for example, 1800 seconds left
            // gives 1800 / 3600 = 0.5. The cast makes the division floating point.
            btnFreeRewardRed.fillAmount = (float) clock.GetTimeLeftTotalSeconds() / 3600;
        }
    }

    private void OnDisable()
    {
        // The listeners added in OnEnable are removed here; otherwise each re-enable would add
        // another copy, and one click would run the handler several times.
        btnFreeGold.onClick.RemoveListener(UpdateState);
        btnFreeReward.onClick.RemoveListener(OnFreeRewardClaimed);
        clock.OnFinishWait -= OnClockFinished;
        clock.OnRestart -= OnClockStarts;
    }

    private void ShowRewardedAd(int videoType) {
        Debug.Log("ShowRewardedAd " + videoType.ToString());
        if (videoType == 1) {
            AnalyticsManager.instance.SendEvent("Rewards", "VideoReward", "HourUnlocked", -1);
        }
        else if (videoType == 2) {
            AnalyticsManager.instance.SendEvent("Rewards", "VideoReward", "HourLocked", -1);
        }
        else if (videoType == 3) {
            SerializationManager.SaveFile("IsVideoSc", true);
        }
        else if (videoType == 4) {
            SerializationManager.SaveFile("IsVideoHc", true);
        }

        freeRewardLocker.SetActive(false);
    }


    private void OnFreeRewardClaimed()
    {
        EventManager.CallAddSoftCoins(GlobalConfiguration.freeScRewardAmount);
        clock.RestartTime();
        AnalyticsManager.instance.SendEvent("Rewards", "FreeGold", "Hour", -1);
        // The button is switched off as soon as the coins are granted, without waiting for the
        // clock callback.
        btnFreeReward.interactable = false;
    }

    private void OnClockStarts()
    {
        FilesOperations.SaveHourRewardClockRunning(true);
        btnFreeReward.interactable = false;
    }

    private void OnClockFinished()
    {
        FilesOperations.SaveHourRewardClockRunning(false);
        btnFreeReward.interactable = true;
    }

    private void FreeReward(bool isLocked)
    {
        if (isLocked)
        {
            btnFreeReward.gameObject.SetActive(false);
            waitForReward.SetActive(true);
        }
        else
        {
            btnFreeReward.gameObject.SetActive(true);
            waitForReward.SetActive(false);
        }
    }
}
