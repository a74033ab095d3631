using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the saved roulette ticket count. Buying tickets would go through a store, which this game
/// has none of, so nothing is sold here.
/// </summary>
public class RoulettePurchasesManager : MonoBehaviour
{
    [Header("Labels")]
    public Text ticketsLabel;

    void OnEnable()
    {
        ReloadData();
    }

    public void ReloadData()
    {
        ticketsLabel.text = FilesOperations.ReadSavedPlayerData().playerTickets.ToString();
    }
}
