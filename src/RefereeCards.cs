/*
 * Shows a referee card when EventManager raises OnShowCard. The card is yellow when the count
 * equals GlobalConfiguration.foulsLimit and red for any other count. After a one-second delay the
 * card slides in from y -600, and two seconds after it lands the card panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefereeCards : MonoBehaviour
{
    public GameObject refCardLocker;
    public Image refCardImage;
    public Sprite refYellowCard;
    public Sprite refRedCard;

    // Events
    void OnEnable()
    {
        EventManager.OnShowCard -= ShowCard;
        EventManager.OnShowCard += ShowCard;
    }

    void OnDisable()
    {
        EventManager.OnShowCard -= ShowCard;
    }

    // Show Card
    void ShowCard(int faults)
    {
        refCardLocker.SetActive(true);
        if (faults == GlobalConfiguration.foulsLimit)
            refCardImage.sprite = refYellowCard;
        else
            refCardImage.sprite = refRedCard;

        iTween.MoveFrom(refCardImage.gameObject, iTween.Hash("delay", 1f, "time", .6f, "y", -600, "onCompleteTarget", gameObject, "onComplete", "DeactivateObject"));        
    }

    void DeactivateObject()
    {
        Invoke("Hide", 2f);
    }

    void Hide()
    {
        refCardLocker.SetActive(false);
    }
}
