using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's teams panel: a line a team of the league saved under ShopTeamsGroupSelected, with
/// its shop figures from ShopData. It shows them only; it buys and upgrades nothing.
/// </summary>
public class TeamsPanel : MonoBehaviour
{
    [Header("Teams UI")]
    public Text teamsLabel;

    void OnEnable()
    {
        EventManager.OnLoadPanel -= LoadPanel;
        EventManager.OnLoadPanel += LoadPanel;
        ShowTeams();
    }

    void OnDisable()
    {
        EventManager.OnLoadPanel -= LoadPanel;
    }

    void LoadPanel(ShopMenuPanels panel)
    {
        if (panel == ShopMenuPanels.Teams)
        {
            ShowTeams();
        }
    }

    void ShowTeams()
    {
        int tgIndex = PlayerPrefs.GetInt("ShopTeamsGroupSelected", 0);
        string lines = "";
        for (int i = 0; i < TeamsManager.GetTeamsInFolder(tgIndex).Count; i++)
        {
            ShopData.UpdateShopData(tgIndex, i);
            lines += (i > 0 ? "\n" : "") + ShopData.teamName + ": " + (ShopData.td.isPurchased ? "owned" : "not owned")
                + ", " + ShopData.elementStats + ", next " + ShopData.nextStepStats + " for " + ShopData.upgradeHcPrice
                + " hc, max " + ShopData.maxStats;
        }
        teamsLabel.text = lines;
    }
}
