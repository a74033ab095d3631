/*
 * Drives the shop scene: buying a formation with hard coins, the league buttons that open and fill
 * the teams panel, the hourly free gold with its clock, and the stored daily offers. The tests
 * first set coins, team records or the clock length, then read labels, button states and saved
 * files after clicks. One test calls the shop data's modify step directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrontShopTests : GameTest
{
    [Fact]
    public void AFormationIsBoughtWithHardCoinsAndALeagueOpensItsTeams()
    {
        Front.NotFirstRun();
        // Five hard coins is exactly the price of one formation.
        Front.SaveCoins(0, 5);
        LeaguesGroupManager.teamGroupSelectedShop = 0;
        Run("load 2.0_Shop-c#", "wait 0.1");
        Assert.Equal("5", Get<Text>("Formation2/productHcPrice").text);

        Run("click Formation2/btnHcPurchase");
        Assert.True(FilesOperations.IsFormationAvailable(2));
        Assert.Equal(0, Front.Player.playerHardCoins);
        // A bought formation hides its purchase button.
        Assert.False(Front.Active("Formation2/btnHcPurchase"));

        // Without the coins: a message, and nothing is unlocked.
        Run("click Formation3/btnHcPurchase");
        Assert.False(FilesOperations.IsFormationAvailable(3));
        // With 0 hard coins left, the second buy only shows message 121.
        Assert.Equal(Front.Say(121), Get<Text>("descLabel").text);

        Run("click btnLeague1");
        Assert.True(Front.Active("teamsGroups"));
        // League button 1 selects group 1 for the shop.
        Assert.Equal(1, LeaguesGroupManager.teamGroupSelectedShop);

        // The daily offer: a random popular pack, pack 3 as the best offer.
        Assert.Matches("^softcoins_[0-5]$", (string)SerializationManager.ReadFileObject("ScPopular", null));
        Assert.Equal("softcoins_3", SerializationManager.ReadFileObject("ScBestOffer", null));
        Assert.Matches("^hardcoins_[0-5]$", (string)SerializationManager.ReadFileObject("HcPopular", null));
    }

    [Fact]
    public void HourlyFreeGoldPaysOnceAndOpensAgainAfterItsWait()
    {
        Front.NotFirstRun();
        // The gold clock's wait is set to 1 second so the reopening can be seen within the test.
        Run("load 2.0_Shop-c#", "set goldClock waitSeconds 1", "wait 0.1", "click btnFreeGold");
        Assert.True(Front.Active("freeRewardLocker"));
        Run("click btnFreeReward");
        Assert.Equal(100, Front.Player.playerSoftCoins);
        Assert.True(FilesOperations.ReadHourRewardClockRunning());
        Assert.False(Get<Button>("btnFreeReward").interactable);
        // The wait label ends with the one second left.
        Assert.EndsWith("00:01", Get<Text>("waitTimeLabel").text);

        // Real time lets the clock's wait actually pass, and it is switched back off right after.
        Commands.realTime = true;
        Run("wait 1.5");
        Commands.realTime = false;
        Assert.False(FilesOperations.ReadHourRewardClockRunning());
        Assert.True(Get<Button>("btnFreeReward").interactable);
        // Reopening the free reward pays nothing by itself.
        Assert.Equal(100, Front.Player.playerSoftCoins);
    }

    [Fact]
    public void TheTeamsPanelListsTheChosenLeaguesTeamsWithTheirShopFigures()
    {
        Front.NotFirstRun();
        TeamData td = new TeamData();
        td.isPurchased = true;
        td.currentStatsEvoIndex = 2;
        // Team 3 of group 1 is owned at evolution step 2.
        FilesOperations.SaveTeamData(td, 1, 3);
        Run("load 2.0_Shop-c#", "wait 0.1", "click btnLeague1");

        string[] lines = Get<Text>("teamsLabel").text.Split('\n');
        Assert.Equal(TeamsManager.GetTeamsInFolder(1).Count, lines.Length);
        Vector3 stats = TeamsGroupsManager.GetTeamsGroupByIndex(1).teamBasicStats[3];
        // At step 2 the figures are base + (1,1,1). The next step adds 1 to x for 3 hc, and the
        // maximum is base + (5,5,5).
        Assert.Equal(TeamsManager.GetTeamByIndex(1, 3).teamName + ": owned, " + (stats + new Vector3(1, 1, 1))
            + ", next " + (stats + new Vector3(2, 1, 1)) + " for 3 hc, max " + (stats + new Vector3(5, 5, 5)), lines[3]);
        // A team without a record shows its base figures and the first step's price.
        stats = TeamsGroupsManager.GetTeamsGroupByIndex(1).teamBasicStats[4];
        Assert.Equal(TeamsManager.GetTeamByIndex(1, 4).teamName + ": not owned, " + stats
            + ", next " + (stats + new Vector3(1, 0, 0)) + " for 2 hc, max " + (stats + new Vector3(5, 5, 5)), lines[4]);

        Run("click btnLeague0");
        lines = Get<Text>("teamsLabel").text.Split('\n');
        Assert.Equal(TeamsManager.GetTeamsInFolder(0).Count, lines.Length);
        Assert.StartsWith(TeamsManager.GetTeamByIndex(0, 0).teamName + ": not owned, ", lines[0]);
    }

    [Fact]
    public void ModifyingTheShopFiguresOfATeamWithoutARecordUsesDefaultData()
    {
        // No game path calls ModifyShopData today, so it is called straight.
        ShopData.ModifyShopData(1, 4);
        // Without a record, the price is the first step's 2 hc and the stats are the group's base
        // figures.
        Assert.Equal(2, ShopData.upgradeHcPrice);
        Assert.Equal(TeamsGroupsManager.GetTeamsGroupByIndex(1).teamBasicStats[4], ShopData.elementStats);
        // The team's saved record still reads as not purchased afterwards.
        Assert.False(FilesOperations.ReadTeamData(1, 4).isPurchased);
    }
}
