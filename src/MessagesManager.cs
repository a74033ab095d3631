/*
 * Runs the same message flow as MessageManager but without roulette prizes. ShowMessage and
 * ShowMessageAndShop set the labels and show the locker, and the second arms goToShop. The next
 * HideMessage then resets the flag, saves panel index 1 and loads the shop scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessagesManager : MonoBehaviour
{
    [Header("Standard Messages")]
    public GameObject messagesLocker;
    public Text titleLabel, descLabel;

    private bool goToShop;
	
    void OnEnable()
    {
        messagesLocker.GetComponent<Button>().onClick.AddListener(HideMessage);

        // Removing before adding keeps one subscription per event if the component is re-enabled.
        EventManager.OnShowMessage -= ShowMessage;
        EventManager.OnShowMessage += ShowMessage;

        EventManager.OnShowMessageAndShop -= ShowMessageAndShop;
        EventManager.OnShowMessageAndShop += ShowMessageAndShop;

        EventManager.OnHideMessage -= HideMessage;
        EventManager.OnHideMessage += HideMessage;
    }

    void OnDisable()
    {
        messagesLocker.GetComponent<Button>().onClick.RemoveListener(HideMessage);

        EventManager.OnShowMessage -= ShowMessage;
        EventManager.OnShowMessageAndShop -= ShowMessageAndShop;
        EventManager.OnHideMessage -= HideMessage;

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

        // Clearing the flag first means a later plain message hides without leaving the scene.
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
}
