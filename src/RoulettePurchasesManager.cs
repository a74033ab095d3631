using UnityEngine;

/// <summary>
/// Keeps the menu's spin button in step with the saved roulette tickets. Buying tickets would go
/// through a store, which this game has none of, so nothing is sold here.
/// </summary>
public class RoulettePurchasesManager : MonoBehaviour
{
    // Start runs after MainMenuManager.OnEnable, so a first run's granted tickets count.
    void Start()
    {
        ReloadData();
    }

    public void ReloadData()
    {
        GetComponent<MainMenuManager>().btnSpin.interactable = FilesOperations.ReadSavedPlayerData().playerTickets > 0;
    }
}
