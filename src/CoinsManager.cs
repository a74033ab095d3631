using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wallet listener: applies the coins raised through EventManager.AddSoftCoins/AddHardCoins to
/// the saved balances, folds the pending addedPlayer... amounts that other scripts save into the
/// balances when a coin value change is raised, and shows both balances.
/// </summary>
public class CoinsManager : MonoBehaviour
{
    [Header("Labels")]
    public Text softCoinsLabel;
    public Text hardCoinsLabel;

    void OnEnable()
    {
        EventManager.AddSoftCoins -= AddSoftCoins;
        EventManager.AddSoftCoins += AddSoftCoins;
        EventManager.AddHardCoins -= AddHardCoins;
        EventManager.AddHardCoins += AddHardCoins;
        EventManager.OnSoftCoinsValueChanges -= FoldPending;
        EventManager.OnSoftCoinsValueChanges += FoldPending;
        EventManager.OnHardCoinsValueChanges -= FoldPending;
        EventManager.OnHardCoinsValueChanges += FoldPending;

        // Amounts saved as pending in another scene (match, rewards, world cup) land here.
        FoldPending();
    }

    void OnDisable()
    {
        EventManager.AddSoftCoins -= AddSoftCoins;
        EventManager.AddHardCoins -= AddHardCoins;
        EventManager.OnSoftCoinsValueChanges -= FoldPending;
        EventManager.OnHardCoinsValueChanges -= FoldPending;
    }

    void AddSoftCoins(int amount)
    {
        SavedPlayerData spd = FilesOperations.ReadSavedPlayerData();
        spd.playerSoftCoins += amount;
        FilesOperations.SavePlayerData(spd);
        ShowBalances(spd);
    }

    void AddHardCoins(int amount)
    {
        SavedPlayerData spd = FilesOperations.ReadSavedPlayerData();
        spd.playerHardCoins += amount;
        FilesOperations.SavePlayerData(spd);
        ShowBalances(spd);
    }

    void FoldPending()
    {
        SavedPlayerData spd = FilesOperations.ReadSavedPlayerData();
        spd.playerSoftCoins += spd.addedPlayerSoftCoins;
        spd.playerHardCoins += spd.addedPlayerHardCoins;
        spd.addedPlayerSoftCoins = 0;
        spd.addedPlayerHardCoins = 0;
        FilesOperations.SavePlayerData(spd);
        ShowBalances(spd);
    }

    void ShowBalances(SavedPlayerData spd)
    {
        softCoinsLabel.text = spd.playerSoftCoins.ToString();
        hardCoinsLabel.text = spd.playerHardCoins.ToString();
    }
}
