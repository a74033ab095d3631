/*
 * Shows modal messages and roulette prizes in response to EventManager events. ShowMessage and
 * ShowMessageAndShop fill the same two labels and open the locker; the second also sets goToShop.
 * The next HideMessage, from a locker click or the hide event, then clears goToShop, saves panel
 * index 1 and loads the shop scene. ShowPrize looks up the prize by try and reward index, displays
 * it and adds that many soft coins. Disabling unsubscribes and raises both coin-changed events.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessageManager : MonoBehaviour
{
    [Header("Roulette Messages")]
    public GameObject roulettePrizesLocker;
    public Text rouletteTitle, rouletteMessage, roulettePrizeValue;

    [Header("Standard Messages")]
    public GameObject messagesLocker;
    public Text titleLabel, descLabel;

    private bool goToShop;
	
    void OnEnable()
    {
        messagesLocker.GetComponent<Button>().onClick.AddListener(HideMessage);

        // Removing before adding leaves one subscription per event across re-enables.
        EventManager.OnShowMessage -= ShowMessage;
        EventManager.OnShowMessage += ShowMessage;

        EventManager.OnShowMessageAndShop -= ShowMessageAndShop;
        EventManager.OnShowMessageAndShop += ShowMessageAndShop;

        EventManager.OnHideMessage -= HideMessage;
        EventManager.OnHideMessage += HideMessage;

        EventManager.OnRouletteShowPrize -= ShowPrize;
        EventManager.OnRouletteShowPrize += ShowPrize;
    }

    void OnDisable()
    {
        messagesLocker.GetComponent<Button>().onClick.RemoveListener(HideMessage);

        EventManager.OnShowMessage -= ShowMessage;
        EventManager.OnShowMessageAndShop -= ShowMessageAndShop;
        EventManager.OnHideMessage -= HideMessage;

        EventManager.OnRouletteShowPrize -= ShowPrize;

        EventManager.CallSoftCoinsValueChanges();
        EventManager.CallHardCoinsValueChanges();
    }

    void ShowMessage(string _title, string _desc)
    {
        titleLabel.text = _title;
        descLabel.text = _desc;

        messagesLocker.SetActive(true);
    }

    void ShowMessageAndShop(string _title, string _desc)
    {
        titleLabel.text = _title;
        descLabel.text = _desc;
        goToShop = true;

        messagesLocker.SetActive(true);
    }

    void HideMessage()
    {
        messagesLocker.SetActive(false);

        // goToShop is cleared before leaving, so a later plain message only hides.
        if (goToShop)
        {
            goToShop = false;
            GoToShop(1);
        }
    }

    void GoToShop(int pIdx)
    {

        FilesOperations.SaveGotoPanelByIndex(pIdx);
        EventManager.CallShowLoading();
        SceneManager.LoadScene("2.0_Shop-c#");
    }

    void ShowPrize(int tryIndex, int rewardIndex)
    {
        int value = RouletteTriesManager.GetRewardByIndexes(tryIndex, rewardIndex);

        rouletteTitle.text = SentencesReader.instance.Translation(99, -1);
        rouletteMessage.text = SentencesReader.instance.Translation(100, -1);

        // "N0" formats with group separators and no decimals; for example, 2500 shows as 2,500
        // under an English culture.
        roulettePrizeValue.text = value.ToString("N0");
        
        roulettePrizesLocker.SetActive(true);
        EventManager.CallAddSoftCoins(value);
    }
}
