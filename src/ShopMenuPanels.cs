/// <summary>
/// Names the shop's panels; TeamsPanel.LoadPanel answers only Teams.
/// </summary>
public enum ShopMenuPanels
{
    Teams
}
