/*
 * Tests the saved-data layer and the managers that read it. The first test fixes what every read
 * gives before anything is saved, so it relies on starting with empty storage. The other tests
 * save through FilesOperations, then read the values back directly or through the managers built
 * on them. The Front helpers wrap the same calls for other tests: the active scene, the saved
 * player record, translations, whether an object is active, and shortcuts that write coach and
 * coin data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Small helpers of the Front... tests (menu, shop, world cup, rewards and saved data).
/// </summary>
static class Front
{
    public static string Scene
    {
        // Under the stubs a load only takes effect at the end of a frame, so this name changes
        // only after the host has run one.
        get { return SceneManager.GetActiveScene().name; }
    }

    public static SavedPlayerData Player
    {
        // Reads storage again on each access, so a copy taken before a later save is stale.
        // SaveCoins reads, edits and saves back, so fields it does not set keep their stored
        // values.
        get { return FilesOperations.ReadSavedPlayerData(); }
    }

    public static string Say(int index)
    {
        return SentencesReader.instance.Translation(index);
    }

    public static bool Active(string name)
    {
        return Commands.Find(name).activeInHierarchy;
    }

    // The menu then skips the first-run grants and the welcome story.
    public static void NotFirstRun()
    {
        // Starts from a new CoachData, so every other coach field is saved with its default value
        // rather than kept.
        CoachData cd = new CoachData();
        cd.firstTimeRunning = false;
        FilesOperations.SaveCoachData(cd);
    }

    public static void SaveCoins(int soft, int hard)
    {
        SavedPlayerData spd = Player;
        spd.playerSoftCoins = soft;
        spd.playerHardCoins = hard;
        FilesOperations.SavePlayerData(spd);
    }

    // The teams of the group the player owns.
    public static List<int> OwnedTeams(int teamsGroup)
    {
        List<int> owned = new List<int>();
        // A team with no saved TeamData (null) counts as not owned. For example, with ten teams in
        // the folder and saved purchases for teams 2 and 7, the result is [2, 7].
        for (int i = 0; i < TeamsManager.GetTeamsInFolder(teamsGroup).Count; i++)
        {
            TeamData td = FilesOperations.ReadTeamData(teamsGroup, i);
            if (td != null && td.isPurchased)
            {
                owned.Add(i);
            }
        }
        return owned;
    }
}

public class FrontDataTests : GameTest
{
    [Fact]
    public void ReadsBeforeAnythingIsSavedGiveWhatTheCallersExpect()
    {
        // With nothing saved, the player has one ticket and the world cup reads as unfilled with
        // an empty pairing table. Season and per-team reads give null, empty or zero values
        // instead of throwing.
        Assert.Equal(1, FilesOperations.ReadSavedPlayerData().playerTickets);
        Assert.Equal(GameRules.Normal, FilesOperations.ReadNextMatchData().gr);
        Assert.Equal(-1, FilesOperations.ReadTournamentData().touPlayerTg);
        Assert.True(FilesOperations.ReadSavedCoachData().firstTimeRunning);
        Assert.True(FilesOperations.ReadWorldCupData().isNotFilled);
        Assert.Equal(0, FilesOperations.ReadWorldCupNextRound().GetLength(0));
        Assert.Equal(0, FilesOperations.ReadSeasonRecords(1).seasonTimes);
        Assert.Null(FilesOperations.ReadSavedSeasonData());
        Assert.Null(FilesOperations.ReadTeamData(0, 3));
        Assert.Empty(FilesOperations.ReadTeamTableData());
        Assert.Empty(FilesOperations.ReadListMatches(0));
        // The last mode defaults to QuickMatch and the formation and teams group to 0. No reward
        // clock and no competition reads as running.
        Assert.Equal(GameTypes.QuickMatch, FilesOperations.GetLastModeEnded());
        Assert.Equal(0, FilesOperations.ReadLastFormationUsed());
        Assert.Equal(0, FilesOperations.ReadLastTeamsGroupUsed());
        Assert.False(FilesOperations.ReadDailyRewardClockRunning());
        Assert.False(FilesOperations.ReadHourRewardClockRunning());
        Assert.False(FilesOperations.IsTournamentStarted());
        Assert.False(FilesOperations.IsSeasonStarted());
        Assert.False(FilesOperations.IsWorldCupStarted());
    }

    [Fact]
    public void WorldCupPointsAndPairingsSurviveASave()
    {
        WorldCupData wcd = new WorldCupData();
        // Both the dictionary entries and the list order must survive. The 0 stored for team 3
        // checks that a zero value is kept rather than dropped.
        wcd.teamsPoints.Add(12, 7);
        wcd.teamsPoints.Add(3, 0);
        wcd.worldCupGroupA = new List<int> { 12, 3, 8, 20 };
        FilesOperations.SaveWorldCupData(wcd);
        FilesOperations.SaveWorldCupNextRound(new int[,] { { 12, 3 }, { 8, 20 }, { 5, 9 } });

        WorldCupData read = FilesOperations.ReadWorldCupData();
        int[,] pairings = FilesOperations.ReadWorldCupNextRound();

        Assert.Equal(7, read.teamsPoints[12]);
        Assert.Equal(0, read.teamsPoints[3]);
        Assert.Equal(new List<int> { 12, 3, 8, 20 }, read.worldCupGroupA);
        Assert.Equal(new int[,] { { 12, 3 }, { 8, 20 }, { 5, 9 } }, pairings);
    }

    [Theory]
    [InlineData(8, 14)]
    [InlineData(7, 14)]
    public void SeasonPairingsMeetEveryTeamOnceInEachHalfWithEndsSwapped(int teams, int rounds)
    {
        List<TeamTableData> table = new List<TeamTableData>();
        for (int i = 0; i < teams; i++)
        {
            table.Add(new TeamTableData());
        }
        // The schedule that ReadListMatches builds takes its size from the number of rows saved
        // here.
        FilesOperations.SaveTeamTableData(table);

        HashSet<(int, int)> firstHalf = new HashSet<(int, int)>();
        HashSet<(int, int)> secondHalf = new HashSet<(int, int)>();
        // Both sizes need 14 rounds. With 8 teams there are 7 rounds of 4 matches per half (28 =
        // 8·7/2). With 7 teams one team rests each round, so there are 7 rounds of 3 matches (21 =
        // 7·6/2).
        for (int round = 0; round < rounds; round++)
        {
            List<Vector2> matches = FilesOperations.ReadListMatches(round);
            // Each team plays at most once a round; with an odd table one team rests.
            Assert.Equal(teams / 2, matches.Count);
            HashSet<int> playing = new HashSet<int>();
            foreach (Vector2 m in matches)
            {
                Assert.True(playing.Add((int)m.x) && playing.Add((int)m.y));
                // Within a half, each ordered (home, away) pair may appear only once. A repeat
                // makes Add return false and fails the assertion.
                Assert.True((round < rounds / 2 ? firstHalf : secondHalf).Add(((int)m.x, (int)m.y)));
            }
        }

        int pairs = teams * (teams - 1) / 2;
        // This checks that each half's distinct fixtures equal 28 for 8 teams and 21 for 7.
        Assert.Equal(pairs, firstHalf.Count);
        Assert.Equal(pairs, secondHalf.Count);
        foreach ((int home, int away) in firstHalf)
        {
            // Every first-half fixture must come back in the second half with home and away
            // swapped.
            Assert.Contains((away, home), secondHalf);
        }
    }

    [Fact]
    public void FormationsAndLeaguesAreAvailableOnceUnlockedOrOwned()
    {
        Assert.Empty(FormationsManager.GetAvailableFormations());
        FilesOperations.UnlockFormation(3);
        FilesOperations.UnlockFormation(1);
        // Formation 3 was unlocked before 1, yet the result lists 1 first.
        Assert.Equal(new[] { 1, 3 }, FormationsManager.GetAvailableFormations().ConvertAll(f => f.formIndex));

        // A team's record without a purchase does not open its league.
        TeamData played = new TeamData();
        played.matchsPlayed = 1;
        FilesOperations.SaveTeamData(played, 1, 2);
        Assert.False(FilesOperations.IsTGCompetitionsAvailable(1));

        // Buying team 7 of group 1 opens that group's competitions but leaves group 0 closed.
        FilesOperations.SetTeamPurchased(1, 7);
        Assert.True(FilesOperations.IsTGCompetitionsAvailable(1));
        Assert.False(FilesOperations.IsTGCompetitionsAvailable(0));
    }

    [Fact]
    public void TeamStatsFollowTheSavedUpgradeStepAndStopAtTheLast()
    {
        Vector3 baseStats = TeamsGroupsManager.GetTeamsGroupByIndex(1).teamBasicStats[3];
        // Team 3 of group 1 has no saved TeamData here, so its stats are the group's base stats.
        Assert.Equal(baseStats, TeamsManager.GetCurrentStats(1, 3));
        Assert.Equal(new Vector4(1, 0, 0, 2), TeamsManager.GetNextStat(-1));

        TeamData td = new TeamData();
        td.currentStatsEvoIndex = 2;
        FilesOperations.SaveTeamData(td, 1, 3);
        // After index 2 is saved, each stat is one above its base value.
        Assert.Equal(baseStats + new Vector3(1, 1, 1), TeamsManager.GetCurrentStats(1, 3));
        Assert.Equal(new Vector4(1, 0, 0, 3), TeamsManager.GetNextStat(2));

        // The last step brings each stat to base + 5, the shop's full bar; nothing comes after it.
        td.currentStatsEvoIndex = 10;
        FilesOperations.SaveTeamData(td, 1, 3);
        Assert.Equal(baseStats + new Vector3(5, 5, 5), TeamsManager.GetCurrentStats(1, 3));
        Assert.Equal(new Vector4(1, 1, 1, 8), TeamsManager.GetNextStat(9));
        Assert.Equal(Vector4.zero, TeamsManager.GetNextStat(10));
    }

    [Fact]
    public void CoinsManagerFoldsPendingAmountsIntoTheBalancesOnce()
    {
        // Clears the first-run flag so the menu skips its first-run grants, which would otherwise
        // change the coin totals checked below.
        Front.NotFirstRun();
        SavedPlayerData spd = new SavedPlayerData();
        spd.playerSoftCoins = 100;
        spd.playerHardCoins = 2;
        spd.addedPlayerSoftCoins = 300;
        spd.addedPlayerHardCoins = -1;
        FilesOperations.SavePlayerData(spd);

        // Loading the shop folds the pending amounts in: 100 + 300 = 400 soft and 2 + (-1) = 1
        // hard, read from the shop's labels.
        Run("load 2.0_Shop-c#", "wait 0.1");
        Assert.Equal("400", Get<UnityEngine.UI.Text>("softCoinsLabel").text);
        Assert.Equal("1", Get<UnityEngine.UI.Text>("hardCoinsLabel").text);

        // Another scene, a raised change and an added amount: the pending ones are gone.
        Run("load 2.0_Menu-c#", "wait 0.1");
        // Another value-change event and an add of 50 come after the fold. Soft ends at 400 + 50 =
        // 450 and hard stays at 1, so the pending 300 and -1 are not applied twice and are stored
        // as 0.
        EventManager.CallSoftCoinsValueChanges();
        EventManager.CallAddSoftCoins(50);
        spd = Front.Player;
        Assert.Equal(450, spd.playerSoftCoins);
        Assert.Equal(1, spd.playerHardCoins);
        Assert.Equal(0, spd.addedPlayerSoftCoins);
        Assert.Equal(0, spd.addedPlayerHardCoins);
    }
}
