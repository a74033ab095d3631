using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class FrontWorldCupTests : GameTest
{
    const int player = 5;

    // Every Random.Range gives its minimum: simulated matches end 0-0 and each coin flip
    // (Range(0, 100) > 49) goes to the second team of the pairing.
    class Lowest : System.Random
    {
        public override int Next(int minValue, int maxValue)
        {
            return minValue;
        }
    }

    // Random.Range gives min, min + 1, min + 2 and so on in turn: a draw takes teams 0 to 31.
    class Counting : System.Random
    {
        int n;

        public override int Next(int minValue, int maxValue)
        {
            return minValue + n++ % (maxValue - minValue);
        }
    }

    // A cup of eight groups of four (group g holds teams 4g..4g+3, the player's team 5 second in
    // group B), at the given stage, its next match first-goal-wins.
    static WorldCupData Cup(int round, int level)
    {
        WorldCupData wcd = new WorldCupData();
        wcd.isNotFilled = false;
        wcd.worldCupTeamPlayer = player;
        wcd.currentRound = round;
        wcd.worldCupLevel = level;
        List<int>[] groups = new List<int>[8];
        for (int g = 0; g < 8; g++)
        {
            groups[g] = new List<int> { 4 * g, 4 * g + 1, 4 * g + 2, 4 * g + 3 };
            foreach (int t in groups[g])
            {
                wcd.teamsPoints.Add(t, 0);
            }
        }
        wcd.worldCupGroupA = groups[0];
        wcd.worldCupGroupB = groups[1];
        wcd.worldCupGroupC = groups[2];
        wcd.worldCupGroupD = groups[3];
        wcd.worldCupGroupE = groups[4];
        wcd.worldCupGroupF = groups[5];
        wcd.worldCupGroupG = groups[6];
        wcd.worldCupGroupH = groups[7];
        NextMatchData nmd = new NextMatchData();
        nmd.gameMode = 5;
        nmd.gr = GameRules.OneGoal;
        FilesOperations.SaveNextMatchData(nmd);
        return wcd;
    }

    // Runs the commands with the dice given, then draws fresh dice.
    static void RunWithDice(System.Random dice, params string[] lines)
    {
        typeof(Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dice);
        try
        {
            Run(lines);
        }
        finally
        {
            Random.InitState(Environment.TickCount);
        }
    }

    // A draw retries a team already drawn a frame later, so it takes a varying time; then the
    // groups fade in and btnGo takes clicks.
    static void GroupsShown()
    {
        Until(() => Get<Button>("btnGo").IsInteractable(), 10, "the groups after the draw");
    }

    // The teams of the saved groups.
    static HashSet<int> Teams(WorldCupData wcd)
    {
        return new HashSet<int>(wcd.worldCupGroupA.Concat(wcd.worldCupGroupB).Concat(wcd.worldCupGroupC).Concat(wcd.worldCupGroupD)
            .Concat(wcd.worldCupGroupE).Concat(wcd.worldCupGroupF).Concat(wcd.worldCupGroupG).Concat(wcd.worldCupGroupH));
    }

    // From the world cup scene: Play, the surprise hit on the player's turn when asked, one goal
    // by the player or the opponent (with the dice fixed low while the match ends), then back to
    // the world cup.
    static void PlayMatch(bool playerScores, bool surprise = false)
    {
        Run("click btnPlay", "wait 8");
        Assert.Equal("2.0_Game-c#", Front.Scene);
        if (surprise)
        {
            // The surprise pays only while shown. The first turn goes to the side that conceded the
            // last goal, here or in a match before.
            Until(() => Commands.Find("SurpriseChild").activeSelf, 11, "the surprise to show");
            Until(() => GlobalGameManager.whosTurn == "player", 12, "the player's turn");
            Run("trigger SurpriseParent Ball", "wait 0.5");
            Assert.Equal(1, Front.Player.addedPlayerHardCoins);
        }
        // The player shoots at the trigger tagged opponentGoalTrigger: the other one when away.
        bool home = FilesOperations.ReadNextMatchData().isHome == 1;
        RunWithDice(new Lowest(), "trigger Ball " + (playerScores == home ? "opponentGoalTrigger" : "playerGoalTrigger"), "wait 5");
        Run("click btnMultiFunction", "wait 1.5");
        Assert.Equal("2.0_WorldCup-c#", Front.Scene);
    }

    [Fact]
    public void TheDrawFillsEightGroupsWithThePlayerAndPlayStartsItsMatch()
    {
        Front.NotFirstRun();
        FilesOperations.SetTeamPurchased(0, player);
        Run("load 2.0_Menu-c#", "click btnWorldCup", "click leagueBtnSelectP1", "wait 1.5",
            "click teamBtnFormationP1", "wait 1.5", "click btnPlay", "wait 3.5", "click btnRandom");
        GroupsShown();
        Assert.Equal("2.0_WorldCup-c#", Front.Scene);

        WorldCupData wcd = FilesOperations.ReadWorldCupData();
        List<int>[] groups = { wcd.worldCupGroupA, wcd.worldCupGroupB, wcd.worldCupGroupC, wcd.worldCupGroupD,
            wcd.worldCupGroupE, wcd.worldCupGroupF, wcd.worldCupGroupG, wcd.worldCupGroupH };
        HashSet<int> teams = new HashSet<int>();
        foreach (List<int> g in groups)
        {
            Assert.Equal(4, g.Count);
            teams.UnionWith(g);
        }
        Assert.Equal(32, teams.Count);
        Assert.Contains(player, teams);
        Assert.Equal(0, wcd.currentRound);
        Assert.True(FilesOperations.IsWorldCupStarted());

        // The first matchday pairs each group's first with its second and third with fourth.
        int[,] pairings = FilesOperations.ReadWorldCupNextRound();
        Assert.Equal(16, pairings.GetLength(0));
        Assert.Equal(wcd.worldCupGroupC[2], pairings[5, 0]);
        Assert.Equal(wcd.worldCupGroupC[3], pairings[5, 1]);

        Run("click btnGo", "wait 1.5");
        Assert.Equal(TeamsManager.GetTeamByIndex(0, pairings[0, 0]).teamName, Get<Text>("worldCupRound/Match0/Match0LName").text);
        Run("click btnPlay");
        NextMatchData nmd = FilesOperations.ReadNextMatchData();
        Assert.Equal("2.0_Game-c#", Front.Scene);
        Assert.Equal(player, nmd.p1Team);
        int row = 0;
        while (pairings[row, 0] != player && pairings[row, 1] != player)
        {
            row++;
        }
        Assert.Equal(pairings[row, nmd.isHome == 1 ? 1 : 0], nmd.p2Team);
    }

    [Fact]
    public void ADrawThatLeavesOutThePlayersTeamGivesItThePointsEntryOfTheTeamItReplaces()
    {
        WorldCupData wcd = new WorldCupData();
        wcd.worldCupTeamPlayer = 34;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_WorldCup-c#", "wait 1.5");
        RunWithDice(new Counting(), "click btnRandom");

        wcd = FilesOperations.ReadWorldCupData();
        HashSet<int> teams = Teams(wcd);
        Assert.Contains(34, teams);
        Assert.Equal(teams, new HashSet<int>(wcd.teamsPoints.Keys));
    }

    [Fact]
    public void ATeamTheFixedDrawLeavesOutGetsTheRandomDraw()
    {
        WorldCupData wcd = new WorldCupData();
        wcd.worldCupTeamPlayer = 35;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_WorldCup-c#", "wait 1.5");
        Assert.Contains(35, Teams(FilesOperations.ReadWorldCupData()));
    }

    [Fact]
    public void AGroupMatchAddsThePointsOfEveryPairingAndMovesToTheNextMatchday()
    {
        FilesOperations.SaveWorldCupData(Cup(0, -1));
        Run("load 2.0_WorldCup-c#", "wait 1.5", "click btnGo", "wait 1.5");
        PlayMatch(true);

        // The player's 1-0 win over team 4, every simulated match 0-0.
        WorldCupData wcd = FilesOperations.ReadWorldCupData();
        Assert.Equal(3, wcd.teamsPoints[player]);
        Assert.Equal(0, wcd.teamsPoints[4]);
        Assert.Equal(1, wcd.teamsPoints[6]);
        Assert.Equal(1, wcd.teamsPoints[31]);
        Assert.Equal(1, wcd.currentRound);
        Assert.Equal(200, Front.Player.playerSoftCoins);

        // Matchday 2 pairs first with third and fourth with second.
        int[,] pairings = FilesOperations.ReadWorldCupNextRound();
        Assert.Equal(new[] { 4, 6, 7, 5 }, new[] { pairings[2, 0], pairings[2, 1], pairings[3, 0], pairings[3, 1] });
    }

    [Fact]
    public void TheRoundOf16PairsEachGroupWinnerWithTheNextGroupsRunnerUp()
    {
        WorldCupData wcd = Cup(3, 0);
        for (int g = 0; g < 8; g++)
        {
            // The last of each group wins it and the third is runner-up.
            wcd.teamsPoints[4 * g + 3] = 9;
            wcd.teamsPoints[4 * g + 2] = 6;
        }
        wcd.teamsPoints[player] = 7;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_WorldCup-c#", "wait 1.5");

        int[,] expected =
        {
            { 3, 5 }, { 7, 2 }, { 11, 14 }, { 15, 10 }, { 19, 22 }, { 23, 18 }, { 27, 30 }, { 31, 26 }
        };
        Assert.Equal(expected, FilesOperations.ReadWorldCupNextRound());
        Assert.Equal(16, FilesOperations.ReadWorldCupData().worldCupFirstRoundTeams.Count);
        Assert.True(Front.Active("worldCupRound/Match7"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AKnockoutRoundTakesThePlayersResultAndSettlesDrawnSimulatedMatchesByTheCoinFlip(bool playerWins)
    {
        WorldCupData wcd = Cup(3, 1);
        wcd.worldCupSecondRoundTeams = new List<int> { 1, player, 2, 3, 4, 6, 7, 8 };
        FilesOperations.SaveWorldCupData(wcd);
        FilesOperations.SaveWorldCupNextRound(new int[,] { { 1, player }, { 2, 3 }, { 4, 6 }, { 7, 8 } });
        Run("load 2.0_WorldCup-c#", "wait 1.5");
        PlayMatch(playerWins, true);

        // The simulated 0-0 draws go to the second team, as the coin flip said.
        int[,] semiFinals = { { playerWins ? player : 1, 3 }, { 6, 8 } };
        Assert.Equal(semiFinals, FilesOperations.ReadWorldCupNextRound());
        Assert.Equal(2, FilesOperations.ReadWorldCupData().worldCupLevel);
        Assert.Equal(playerWins ? 600 : 0, Front.Player.playerSoftCoins);
        // The quarter-final's hard coin comes on top of the surprise's.
        Assert.Equal(playerWins ? 2 : 1, Front.Player.playerHardCoins);
        Assert.False(Front.Active("worldCupRound/Match2"));
    }

    [Fact]
    public void WinningTheFinalAwayCrownsThePlayerAndOnlyTheWinnersClaimPays()
    {
        Front.NotFirstRun();
        WorldCupData wcd = Cup(3, 3);
        wcd.worldCupFinalRoundTeams = new List<int> { 9, player };
        FilesOperations.SaveWorldCupData(wcd);
        FilesOperations.SaveWorldCupNextRound(new int[,] { { 9, player } });
        Run("load 2.0_WorldCup-c#", "wait 1.5");
        PlayMatch(true);

        string champion = TeamsManager.GetTeamByIndex(0, player).teamName.ToUpper();
        Assert.Equal(Front.Say(226).Replace("#VAR#", champion), Get<Text>("winnerMessageLabel").text);
        Assert.Equal(1000, Front.Player.playerSoftCoins);
        Run("click btnClaim");
        Assert.Equal("2.0_Menu-c#", Front.Scene);
        Assert.Equal(1000 + 5000, Front.Player.playerSoftCoins);
        Assert.Equal(3 + 10, Front.Player.playerHardCoins);
        Assert.True(FilesOperations.ReadWorldCupData().worldCupRewardClaimed);

        // A cup another team won: the claim only goes back to the menu.
        wcd = Cup(3, 4);
        wcd.worldCupEnded = true;
        wcd.worldCupTeamWinner = 9;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_WorldCup-c#", "wait 1.5");
        Assert.Equal("Menu", Get<Text>("btnClaimLabel").text);
        Run("click btnClaim");
        Assert.Equal("2.0_Menu-c#", Front.Scene);
        Assert.Equal(1000 + 5000, Front.Player.playerSoftCoins);
    }

    [Fact]
    public void AfterTheClaimTheWorldCupButtonStartsANewCup()
    {
        Front.NotFirstRun();
        FilesOperations.SetTeamPurchased(0, player);
        // The cup as the claim leaves it.
        WorldCupData wcd = Cup(3, 4);
        wcd.worldCupEnded = true;
        wcd.worldCupRewardClaimed = true;
        wcd.worldCupTeamWinner = player;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_Menu-c#", "click btnWorldCup");
        Assert.Equal("2.0_Config-c#", Front.Scene);

        Run("click leagueBtnSelectP1", "wait 1.5", "click teamBtnFormationP1", "wait 1.5", "click btnPlay", "wait 3.5",
            "click btnRandom");
        GroupsShown();
        Run("click btnGo", "wait 1.5", "click btnPlay");
        Assert.Equal("2.0_Game-c#", Front.Scene);
        wcd = FilesOperations.ReadWorldCupData();
        Assert.False(wcd.worldCupEnded);
        Assert.Equal(0, wcd.currentRound);
        Assert.Equal(player, FilesOperations.ReadNextMatchData().p1Team);
    }
}
