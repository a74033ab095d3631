/*
 * Checks the rewards scene against saved end-of-mode data. Two helpers write a finished tournament
 * or season of group 1, together with the next match data and the last ended mode. The tests then
 * load the rewards scene, or reach it from the menu, and read the prize labels, toggles and coins
 * after the multi-function button. Tournament prizes depend on the result and the rule; season
 * prizes depend on the final place and on the group that the season data names.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Xunit;

public class FrontRewardsTests : GameTest
{
    // A won or lost tournament of group 1 with the given rule, played with team 0.
    static void EndTournament(bool won, GameRules rules)
    {
        TournamentData td = new TournamentData();
        td.touPurchased = true;
        td.touEnded = true;
        td.touWon = won;
        td.touGameRules = rules;
        td.touPlayerTg = 1;
        td.touPlayerTeam = 0;
        td.touTeams = new List<int> { 0, 1, 2, 3 };
        FilesOperations.SaveTournamentData(td);
        NextMatchData nmd = new NextMatchData();
        nmd.p1TeamGroup = 1;
        FilesOperations.SaveNextMatchData(nmd);
        FilesOperations.SetLastModeEnded(GameTypes.Tournament);
    }

    // An ended season of group 1 where the player's team 2 finished at place (0 is first).
    static void EndSeason(int place)
    {
        List<int> order = new List<int> { 0, 1, 3, 4, 5, 6, 7 };
        // The list of seven teams leaves out team 2, and inserting 2 at place puts the player
        // there; place 1, for example, gives 0, 2, 1, 3 and so on.
        order.Insert(place, 2);
        List<TeamTableData> table = new List<TeamTableData>();
        // Rows are added in reverse of order with rising points, so order[7] gets 0 points and
        // order[0] gets 21. The saved table is therefore lowest first.
        for (int i = 0; i < 8; i++)
        {
            TeamTableData ttd = new TeamTableData();
            ttd.teamIndex = order[7 - i];
            ttd.points = i * 3;
            ttd.win = i;
            table.Add(ttd);
        }
        FilesOperations.SaveTeamTableData(table);

        SavedSeasonData ssd = new SavedSeasonData();
        ssd.seasonTeamGroup = 1;
        ssd.seasonTeamPlayer = 2;
        // The winner is the team that was given the most points.
        ssd.seasonTeamWinner = order[0];
        ssd.seasonEnded = true;
        FilesOperations.SaveSavedSeasonData(ssd);
        NextMatchData nmd = new NextMatchData();
        nmd.p1TeamGroup = 1;
        nmd.p1Team = 2;
        FilesOperations.SaveNextMatchData(nmd);
        FilesOperations.SetLastModeEnded(GameTypes.Season);
    }

    [Fact]
    public void AWonTournamentOrSeasonShowsAndPaysItsPrize()
    {
        Front.NotFirstRun();
        EndTournament(true, GameRules.OneGoal);
        Run("load 2.0_Rewards-c#", "wait 0.1");
        // A won one-goal tournament shows a prize of 1200, formatted with the locale's N0 pattern.
        Assert.Equal(1200.ToString("N0"), Get<Text>("prizeLabel").text);
        Assert.True(Front.Active("tglTournamentOneGoal"));
        Assert.False(Front.Active("tglTournamentNormal"));
        Run("click btnMultiFunction");
        Assert.Equal("2.0_Menu-c#", Front.Scene);
        // The claim adds exactly the prize to a balance that starts at 0.
        Assert.Equal(1200, Front.Player.playerSoftCoins);

        // The menu's season button reaches the rewards of the season's own group and team.
        EndSeason(0);
        Run("load 2.0_Menu-c#", "click btnSeason", "wait 0.1");
        Assert.Equal("2.0_Rewards-c#", Front.Scene);
        Assert.Equal(Front.Say(172), Get<Text>("rewardsMessage").text);
        Assert.Equal(2500.ToString("N0"), Get<Text>("priceAmountLabel").text);
        Assert.True(Get<Toggle>("tglSeasonWinner").isOn);
        Run("click btnMultiFunction");
        Assert.Equal("2.0_Menu-c#", Front.Scene);
        Assert.Equal(1200 + 2500, Front.Player.playerSoftCoins);
        // The claim marks the season as claimed and counts one win in group 1's season records.
        Assert.True(FilesOperations.ReadSavedSeasonData().seasonRewardClaimed);
        Assert.Equal(1, FilesOperations.ReadSeasonRecords(1).seasonTimesWon);
    }

    [Fact]
    public void ALostTournamentPaysNothing()
    {
        Front.NotFirstRun();
        EndTournament(false, GameRules.Normal);
        Run("load 2.0_Rewards-c#", "wait 0.1");
        // After a loss, the multi-function button is labelled Menu.
        Assert.Equal("Menu", Get<Text>("btnMultiFunctionLabel").text);
        Run("click btnMultiFunction");
        Assert.Equal("2.0_Menu-c#", Front.Scene);
        Assert.Equal(0, Front.Player.playerSoftCoins);
    }

    [Theory]
    [InlineData(0, 2500)]
    [InlineData(1, 2000)]
    [InlineData(2, 1500)]
    [InlineData(3, 0)]
    public void TheSeasonPrizeFollowsTheFinalPlace(int place, int prize)
    {
        // Places 0 to 2 pay 2500, 2000 and 1500; place 3 pays nothing.
        EndSeason(place);
        Run("load 2.0_Rewards-c#", "wait 0.1");
        Assert.Equal(prize.ToString("N0"), Get<Text>("priceAmountLabel").text);
        // The recorded final place is the same zero-based place given to EndSeason.
        Assert.Equal(place, FilesOperations.ReadSeasonRecords(1).seasonFinalPosition);
    }

    [Fact]
    public void TheSeasonPrizeComesFromTheSeasonsOwnGroup()
    {
        // The next match data is the menu's, of group 0, as the host's start leaves it.
        EndSeason(3);
        FilesOperations.SaveNextMatchData(new NextMatchData());
        Run("load 2.0_Rewards-c#", "wait 0.1");
        Assert.Equal(0.ToString("N0"), Get<Text>("priceAmountLabel").text);
    }
}
