/*
 * Plays season matches through the match helpers and reads back the saved table and season data.
 * The first test scores one goal for the player in a first-goal-wins round and checks that the
 * player's row and every simulated row stay consistent. The second rewrites the table before the
 * last round so that a draw leaves the two leaders level on points. It then checks the awarded
 * winner, top scorer and best defence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SeasonTests : MatchTest
{
    [Fact]
    public void SeasonRound_PlayersResultAndTheOthersFillTheTable()
    {
        NewSeason(0, 0);
        Menu();
        NextMatchData nmd = SeasonMatch(GameRules.OneGoal);
        // The player scores through opponentGoalTrigger at home and through playerGoalTrigger
        // away, so either branch gives the player the goal.
        Run(nmd.isHome == 1 ? "trigger Ball opponentGoalTrigger" : "trigger Ball playerGoalTrigger", "wait 2");
        Run("click btnMultiFunction");
        Assert.Equal("2.0_Season-c#", Scene);

        List<TeamTableData> table = FilesOperations.ReadTeamTableData();
        // The table is indexed by team: the player's team is 0 here, and the opponent's row sits
        // at its own team index.
        TeamTableData mine = table[0];
        // A 1-0 win gives win, draw, lose, points, goals for, goals against and last score as 1,
        // 0, 0, 3, 1, 0, 1.
        Assert.Equal(new[] { 1, 0, 0, 3, 1, 0, 1 }, new[] { mine.win, mine.draw, mine.lose, mine.points, mine.goalsFor, mine.goalsAg, mine.lastScore });
        Assert.Equal(1, table[nmd.p2Team].lose);
        Assert.All(table, t => Assert.Equal(1, t.win + t.draw + t.lose));
        Assert.All(table, t => Assert.Equal(3 * t.win + t.draw, t.points));
        Assert.All(table, t => Assert.Equal(t.goalsFor - t.goalsAg, t.goalsDif));
        // Across the whole round, goals scored equal goals conceded.
        Assert.Equal(table.Sum(t => t.goalsFor), table.Sum(t => t.goalsAg));
        Assert.Equal(1, FilesOperations.ReadSavedSeasonData().seasonRound);
        Assert.Equal(1, Player.sWon);
        // Team 0 of group 1 gains one played match.
        Assert.Equal(1, FilesOperations.ReadTeamData(1, 0).matchsPlayed);
    }

    [Fact]
    public void SeasonEnd_LastRoundSetsTheWinnerAndAwardsFromTheTable()
    {
        // The player and its last opponent lead on points; a draw keeps them level and the
        // player's goal difference wins it, though the opponent comes first in the table.
        NewSeason(0, 13);
        Vector2 pair = FilesOperations.ReadListMatches(13)[0];
        // The higher index of round 13's first pairing becomes the player's team, leaving the
        // rival as the lower one.
        int player = System.Math.Max((int)pair.x, (int)pair.y);
        int rival = System.Math.Min((int)pair.x, (int)pair.y);
        int[] others = Enumerable.Range(0, 8).Where(i => i != player && i != rival).ToArray();
        int goaler = others[0];
        int defender = others[1];

        SavedSeasonData ssd = FilesOperations.ReadSavedSeasonData();
        ssd.seasonTeamPlayer = player;
        FilesOperations.SaveSavedSeasonData(ssd);
        List<TeamTableData> table = FilesOperations.ReadTeamTableData();
        foreach (TeamTableData t in table)
        {
            bool leader = t.teamIndex == player || t.teamIndex == rival;
            // Leaders get 9 wins and 3 draws for 30 points, the others 10. The player's difference
            // is +30 and the rival's +10; the goaler has the most goals for (60) and the defender
            // the fewest against (2).
            t.win = leader ? 9 : 3;
            t.draw = leader ? 3 : 1;
            t.lose = leader ? 1 : 9;
            t.points = 3 * t.win + t.draw;
            t.goalsFor = t.teamIndex == player ? 40 : t.teamIndex == rival ? 35 : t.teamIndex == goaler ? 60 : 15;
            t.goalsAg = t.teamIndex == player ? 10 : t.teamIndex == rival ? 25 : t.teamIndex == defender ? 2 : 20;
            t.goalsDif = t.goalsFor - t.goalsAg;
        }
        FilesOperations.SaveTeamTableData(table);

        Menu(10);
        SeasonMatch(GameRules.Normal);
        // A normal-rule match ends on the clock, and with no goal fired it is the draw the setup
        // needs.
        Until(() => Commands.Find("gameResultLocker").activeSelf, 15, "the clock to end the match");

        // Issue 7 mend 3.
        ssd = FilesOperations.ReadSavedSeasonData();
        Assert.True(ssd.seasonEnded);
        Assert.Equal(13, ssd.seasonRound);
        Assert.Equal(player, ssd.seasonTeamWinner);
        // No team won all its matches, because every row has losses; -1 marks this.
        Assert.Equal(-1, ssd.seasonTeamWinAllMatches);
        Assert.Equal(goaler, ssd.seasonTeamGoaler);
        Assert.Equal(defender, ssd.seasonTeamDefender);
        Assert.Equal(GameTypes.Season, FilesOperations.GetLastModeEnded());
        Assert.Equal(1, Player.sDraw);
    }
}
