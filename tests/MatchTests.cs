/*
 * Tests that drive the match scenes through host commands and then check what the game saved.
 * MatchTest adds helpers on top of GameTest. MatchData fills a NextMatchData for two teams of one
 * group with every stat at 5. StartMatch saves that data and loads the match. Menu has to run
 * first in each test so that ObjectsInGame has taken up the clock. PlayersTurn and OpponentsTurn
 * run frames until the static GlobalGameManager state shows the wanted turn, so a drag or trigger
 * that follows lands at a known moment. NewSeason and SeasonMatch write a season with its table,
 * then start the round's match with the opponent taken from the round's pairings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Match helpers. A match the tests start directly comes after the menu, whose ObjectsInGame
/// copies the inspector settings (the clock) as it would, and with the next match data the scene
/// before it would save.
/// </summary>
public abstract class MatchTest : GameTest
{
    /// <summary>
    /// The active scene's name. Tests compare it with scene names to learn where a button, a goal
    /// or the clock running out has led.
    /// </summary>
    protected static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// Looked up by object name on every read. After a reload it therefore returns the new scene's
    /// manager, which the tournament test relies on to see the replay.
    /// </summary>
    protected static GlobalGameManager Ggm
    {
        get { return Get<GlobalGameManager>("GlobalGameManager"); }
    }

    /// <summary>
    /// Reads the saved player data on every access, so each assert sees what the game has written
    /// up to that frame.
    /// </summary>
    protected static SavedPlayerData Player
    {
        get { return FilesOperations.ReadSavedPlayerData(); }
    }

    /// <summary>
    /// Loads the menu and sets the match clock in seconds. It then runs 0.1 seconds of frames so
    /// the menu acts on the setting before a match scene is loaded.
    /// </summary>
    protected static void Menu(int gameTimer = 60)
    {
        Run("load 2.0_Menu-c#", "set ObjectsInGame gameTimer " + gameTimer, "wait 0.1");
    }

    /// <summary>
    /// With the defaults, team 2 meets team 5, both of group 0, at stadium 0. isHome is 1 for home
    /// and -1 for away, the values SeasonMatch passes. For example, MatchData(GameTypes.WorldCup,
    /// GameRules.Normal, isHome: -1) puts the player's team 2 away against team 5, with power, time
    /// and accuracy at 5 for both.
    /// </summary>
    protected static NextMatchData MatchData(GameTypes mode, GameRules gr, int group = 0, int p1Team = 2, int p2Team = 5, int isHome = 1)
    {
        NextMatchData nmd = new NextMatchData();
        nmd.gameMode = (int)mode;
        nmd.gr = gr;
        nmd.p1TeamGroup = group;
        nmd.p2TeamGroup = group;
        nmd.p1Team = p1Team;
        nmd.p2Team = p2Team;
        nmd.p1TeamName = TeamsManager.GetTeamByIndex(group, p1Team).teamName;
        nmd.p2TeamName = TeamsManager.GetTeamByIndex(group, p2Team).teamName;
        nmd.p1TeamPower = nmd.p2TeamPower = 5;
        nmd.p1TeamTime = nmd.p2TeamTime = 5;
        nmd.p1TeamAccuracy = nmd.p2TeamAccuracy = 5;
        nmd.isHome = isHome;
        nmd.stadium = 0;
        return nmd;
    }

    /// <summary>
    /// Saves the match data, loads the match and runs the intro up to the first turn.
    /// </summary>
    protected static void StartMatch(NextMatchData nmd)
    {
        // The data is saved before the load so the scene finds it when it starts. Penalties is the
        // one mode sent to the penalty scene; every other mode loads the game scene.
        FilesOperations.SaveNextMatchData(nmd);
        Run("load " + (nmd.gameMode == (int)GameTypes.Penalties ? "2.0_Penalty-c#" : "2.0_Game-c#"), "wait 7");
    }

    protected static void PlayersTurn()
    {
        // Waits up to 12 seconds for the player's turn with shooting allowed and no shot, goal or
        // foul still pending. A drag issued right after is then taken as a fresh shot. If the wait
        // runs out, Until fails the test with this text.
        Until(() => GlobalGameManager.playersTurn && playerController.canShoot && !GlobalGameManager.shootHappened
            && !GlobalGameManager.goalHappened && !Ggm.anyFoul, 12, "the player's turn");
    }

    protected static void OpponentsTurn()
    {
        // Unlike PlayersTurn, this does not wait for the opponent to be able to shoot, only for
        // the turn and for no goal pending. In the two-player mode this is player two's turn.
        Until(() => GlobalGameManager.opponentsTurn && !GlobalGameManager.goalHappened, 12, "the opponent's turn");
    }

    /// <summary>
    /// A season of the club league (8 teams) at that round, with a fresh table, as the menu's
    /// season selector and the config screen leave it.
    /// </summary>
    protected static void NewSeason(int team, int round)
    {
        // Group 1 is the club league. The table has one row per team, with teamIndex 0 to 7 and
        // every other field at its default, so a row's position equals its team index.
        SavedSeasonData ssd = new SavedSeasonData();
        ssd.seasonTeamGroup = 1;
        ssd.seasonTeamPlayer = team;
        ssd.seasonRound = round;
        FilesOperations.SaveSavedSeasonData(ssd);
        List<TeamTableData> table = new List<TeamTableData>();
        for (int i = 0; i < 8; i++)
        {
            TeamTableData row = new TeamTableData();
            row.teamIndex = i;
            table.Add(row);
        }
        FilesOperations.SaveTeamTableData(table);
    }

    /// <summary>
    /// Starts the player's match of the season's current round, as the season scene would: the
    /// opponent and the home side come from the round's pairings.
    /// </summary>
    protected static NextMatchData SeasonMatch(GameRules gr)
    {
        // Each pairing is a Vector2 whose x is the home side and y the away side. For team 0 and
        // the pairing (0, 3), the player is home against team 3 with isHome 1. For (3, 0), the
        // player is away against team 3 with isHome -1. First throws if the round has no pairing
        // with the team.
        SavedSeasonData ssd = FilesOperations.ReadSavedSeasonData();
        Vector2 pair = FilesOperations.ReadListMatches(ssd.seasonRound)
            .First(p => (int)p.x == ssd.seasonTeamPlayer || (int)p.y == ssd.seasonTeamPlayer);
        bool home = (int)pair.x == ssd.seasonTeamPlayer;
        NextMatchData nmd = MatchData(GameTypes.Season, gr, 1, ssd.seasonTeamPlayer, home ? (int)pair.y : (int)pair.x, home ? 1 : -1);
        StartMatch(nmd);
        return nmd;
    }
}

public class MatchTests : MatchTest
{
    // ------------------------------------------------------------------ job 5: selection

    [Theory]
    [InlineData(1, "click btnQuickMatch", "2.0_Game-c#")]
    [InlineData(2, "click btnTwoPlayers", "2.0_Game-c#")]
    [InlineData(3, "click btnSeason|wait 1.5|click btnStartSeason", "2.0_Season-c#")]
    [InlineData(4, "click btnPenalties", "2.0_Penalty-c#")]
    public void Selection_PlaySavesTheTeamAndLoadsTheModesScene(int mode, string route, string scene)
    {
        // Group 0's team 2 is marked purchased so the player-one selector can land on it and play
        // is allowed.
        FilesOperations.SetTeamPurchased(0, 2);
        Menu();
        Run(route.Split('|'));
        Assert.Equal("2.0_Config-c#", Scene);
        // Quick match, two players and penalties pick the league first. The season route has
        // already chosen its league in the season selector, and penalties skip the formation step.
        if (mode == 1 || mode == 2 || mode == 4)
        {
            Run("click leagueBtnSelectP1", "wait 1.5");
        }
        if (mode != 4)
        {
            Run("click teamBtnFormationP1", "wait 1.5");
        }
        Run("click btnPlay", "wait 2.5");

        Assert.Equal(scene, Scene);
        NextMatchData nmd = FilesOperations.ReadNextMatchData();
        Assert.Equal(mode, nmd.gameMode);
        Assert.Equal(2, nmd.p1Team);
        Assert.Equal("Croatia", nmd.p1TeamName);
        // The opponent the config screen picks must differ from the player's team.
        Assert.NotEqual(2, nmd.p2Team);
        if (mode == 3)
        {
            // The season route must also record the chosen team in the season data, not only in
            // the match data.
            Assert.Equal(2, FilesOperations.ReadSavedSeasonData().seasonTeamPlayer);
        }
    }

    [Fact]
    public void Selection_TwoPlayersKeepTheirOwnFormations()
    {
        FilesOperations.SetTeamPurchased(0, 2);
        Menu();
        // Both players pick a league and a team before player two changes formation.
        Run("click btnTwoPlayers", "click leagueBtnSelectP1", "wait 1.5", "click teamBtnFormationP1", "wait 1.5",
            "click leagueBtnSelectP2", "wait 1.5", "click teamBtnFormationP2", "wait 1.5");
        // Player two steps past the locked formations 1 to 3 to formation 4.
        Run("click formRightArrowP2", "click formRightArrowP2", "click formRightArrowP2", "click formRightArrowP2");
        // The label confirms that the four arrow clicks landed on the intended formation before
        // play is pressed.
        Assert.Equal("1-4 Block", Get<Text>("formNameP2").text);
        Run("click btnPlay", "wait 2.5");

        // Issue 7 mend 8: player two's choice goes to its own key, player one's stays.
        NextMatchData nmd = FilesOperations.ReadNextMatchData();
        // Player one never touched the arrows, so formation 0 must remain. The last-formation-used
        // value also stays 0, which shows player two's pick went only to p2Formation.
        Assert.Equal(0, nmd.p1Formation);
        Assert.Equal(4, nmd.p2Formation);
        Assert.Equal(0, FilesOperations.ReadLastFormationUsed());
        Assert.Equal("2.0_Game-c#", Scene);
    }

    [Fact]
    public void Selection_SeasonInTheClubLeagueStartsOnItsOwnPurchasedTeam()
    {
        FilesOperations.SetTeamPurchased(0, 2);
        FilesOperations.SetTeamPurchased(1, 5);
        Menu();
        // btnRight moves the season selector from group 0 to the club league, where team 5 was
        // purchased.
        Run("click btnSeason", "wait 1.5", "click btnRight", "click btnStartSeason", "wait 1.5");

        // The cursor starts on the club league's own purchased team, not on national team 2's index.
        Assert.Equal("Stonebridge FC", Get<Text>("teamNameP1").text);
        // Play is enabled because the team shown is one the player owns.
        Assert.True(Get<Button>("btnPlay").interactable);
        // Player two's saved team is shown from its own league.
        Assert.Equal("National Teams", Get<Text>("leagueNameP2").text);
    }

    // ------------------------------------------------------------------ job 6: a match

    [Fact]
    public void QuickMatch_WinIsSavedPaidOnceAndCountedOnce()
    {
        FilesOperations.SetTeamPurchased(0, 2);
        Menu();
        // Read after the menu has loaded, so the starting balance already includes anything the
        // menu grants. The end of the test expects exactly 100 more.
        int coins = Player.playerSoftCoins;
        // The clock is set to 20 seconds after the mode is chosen. The match then ends well within
        // the 20-second wait further down.
        Run("click btnQuickMatch", "set ObjectsInGame gameTimer 20", "click leagueBtnSelectP1", "wait 1.5",
            "click teamBtnFormationP1", "wait 1.5", "click btnPlay", "wait 2.5");
        Assert.Equal("2.0_Game-c#", Scene);
        Assert.Equal("Croatia", Get<Text>("team1Data").text);
        Assert.Equal("Croatia", Get<Text>("playerNameLabel").text);

        // The intro ends, turns alternate: the player's shot, the computer's, the player's again.
        Run("wait 7");
        // With a 20-second clock the label must read from 00 : 10 to 00 : 19: the clock is running
        // but ten seconds have not yet gone.
        Assert.Matches("00 : 1[0-9]", Get<Text>("timeLabel").text);
        PlayersTurn();
        // Dragging the cap back toward negative x shoots it toward positive x, like a slingshot,
        // as the velocity check shows.
        Run("drag PlayerCap5 -3 0.8");
        Assert.True(Get<Rigidbody>("PlayerCap5").velocity.x > 0);
        // Once a shot is taken the player cannot shoot again until the next turn.
        Assert.False(playerController.canShoot);
        OpponentsTurn();
        PlayersTurn();

        // The ball entering the opponent's goal trigger counts a goal for the player when the
        // player is home.
        Run("trigger Ball opponentGoalTrigger", "wait 0.1");
        Assert.Equal("1", Get<Text>("playerGoalsLabel").text);
        Assert.Equal("0", Get<Text>("opponentGoalsLabel").text);

        // The 20-second clock, not the goal, ends the match. The game then returns to the menu,
        // and only there are the saved totals checked.
        Until(() => Scene == "2.0_Menu-c#", 20, "the clock to end the match");
        SavedPlayerData spd = Player;
        Assert.Equal(1, spd.spWon);
        Assert.Equal(1, spd.gf);
        // Issue 7 mend 6: the reward is paid, once, when the menu's wallet folds it in.
        Assert.Equal(coins + 100, spd.playerSoftCoins);
        Assert.Equal(0, spd.addedPlayerSoftCoins);
        // Issue 7 mend 7: the team's record counts the match once.
        TeamData team = FilesOperations.ReadTeamData(0, 2);
        Assert.Equal(1, team.matchsPlayed);
        Assert.Equal(1, team.matchsWon);
        Assert.Equal(1, team.gf);
    }

    [Fact]
    public void TwoPlayers_EachSideShootsOnItsTurnAndTheResultIsSaved()
    {
        Menu();
        StartMatch(MatchData(GameTypes.Ranking, GameRules.OneGoal));
        // In this two-player setup the computer's caps are inactive, and player two's cap 5 stands
        // at x 1.5.
        Assert.False(Commands.Find("OpponentCap1").activeInHierarchy);
        Assert.Equal(1.5f, Commands.Find("Player2Cap5").transform.position.x);

        PlayersTurn();
        // Player two's drag on player one's turn must leave that cap still, while player one's
        // drag shoots.
        Run("drag Player2Cap5 3 0.8");
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Player2Cap5").velocity);
        Run("drag PlayerCap5 -3 0.8");
        Assert.True(Get<Rigidbody>("PlayerCap5").velocity.x > 0);

        OpponentsTurn();
        // On player two's turn the roles swap. Player one's drag does nothing, and player two's
        // cap moves toward negative x.
        Run("drag PlayerCap4 -3 -2.2", "drag Player2Cap5 3 0.8");
        Assert.Equal(Vector3.zero, Get<Rigidbody>("PlayerCap4").velocity);
        Assert.True(Get<Rigidbody>("Player2Cap5").velocity.x < 0);

        // Under OneGoal, the goal in the player's net ends the match at once. Player one's loss is
        // counted both in tpLose and in team 2's record of group 0.
        Run("trigger Ball playerGoalTrigger");
        Until(() => Scene == "2.0_Menu-c#", 5, "the menu after the goal");
        Assert.Equal(1, Player.tpLose);
        Assert.Equal(1, FilesOperations.ReadTeamData(0, 2).matchsLose);
    }

    [Fact]
    public void Tournament_DrawIsReplayedAsExtraTimeAndTheFinalWinEndsIt()
    {
        // A purchased tournament at level 2 with team 2 of group 0. Menu(10) gives a 10-second
        // clock, which runs out with no goals, so the match is a draw.
        TournamentData td = new TournamentData();
        td.touPurchased = true;
        td.touLevel = 2;
        td.touPlayerTg = 0;
        td.touPlayerTeam = 2;
        FilesOperations.SaveTournamentData(td);
        Menu(10);
        StartMatch(MatchData(GameTypes.Tournament, GameRules.Normal));
        GlobalGameManager first = Ggm;

        // The draw reloads the match scene, which shows up as a different manager instance. The
        // replay shows no clock, and the tournament level is unchanged.
        Until(() => Commands.Find("GlobalGameManager").GetComponent<GlobalGameManager>() != first, 15, "the replay");
        Run("wait 7");
        Assert.Equal("-- : --", Get<Text>("timeLabel").text);
        Assert.Equal(2, FilesOperations.ReadTournamentData().touLevel);

        // A goal in the replay wins the final. The game then moves to the rewards scene and marks
        // the tournament won and ended.
        Run("trigger Ball opponentGoalTrigger");
        Until(() => Scene == "2.0_Rewards-c#", 5, "the rewards");
        td = FilesOperations.ReadTournamentData();
        Assert.True(td.touWon && td.touEnded);
        Assert.Equal(1, Player.tWon);
        Assert.Equal(GameTypes.Tournament, FilesOperations.GetLastModeEnded());
    }

    [Theory]
    [InlineData(true, "opponentGoalTrigger", true)]
    [InlineData(true, "playerGoalTrigger", false)]
    [InlineData(false, "playerGoalTrigger", true)]
    [InlineData(false, "opponentGoalTrigger", false)]
    public void Goal_EachTriggerCreditsItsSideAlsoAway(bool home, string trigger, bool playerScores)
    {
        // Team 0 is home in the season's first round and away in its second.
        NewSeason(0, home ? 0 : 1);
        Menu();
        NextMatchData nmd = SeasonMatch(GameRules.OneGoal);
        // The season pairing decides home or away. isHome must be 1 in round 0 and -1 in round 1
        // for team 0.
        Assert.Equal(home ? 1 : -1, nmd.isHome);

        // Under OneGoal this single goal ends the match. Two seconds are enough for the result to
        // be saved.
        Run("trigger Ball " + trigger, "wait 2");
        // The rows show that away the triggers swap sides. Home, opponentGoalTrigger credits the
        // player; away, playerGoalTrigger does.
        Assert.Equal(playerScores ? 1 : 0, Player.sWon);
        Assert.Equal(playerScores ? 0 : 1, Player.sLose);
        List<TeamTableData> table = FilesOperations.ReadTeamTableData();
        // Row 0 is the player's team 0, and the opponent's row is indexed by p2Team, because
        // NewSeason lays the table out with row index equal to team index.
        Assert.Equal(playerScores ? 1 : 0, table[0].win);
        Assert.Equal(playerScores ? 0 : 1, table[nmd.p2Team].win);
    }

    [Fact]
    public void ShotBar_WhenEmptyPassesTheTurn()
    {
        Menu();
        NextMatchData nmd = MatchData(GameTypes.QuickMatch, GameRules.Normal);
        // Five seconds of base shot time plus one of the team's.
        nmd.p1TeamTime = 1;
        StartMatch(nmd);
        PlayersTurn();
        // With 6 seconds of shot time, about 1 second should be left after 5 seconds, so the turn
        // has not passed yet. The bar's value is checked against 0.1 to 1.5, and the turn must
        // pass within the next 1.5 seconds.
        Run("wait 5");
        Assert.True(GlobalGameManager.playersTurn);
        Assert.InRange(Get<Slider>("playerFillBar").value, 0.1f, 1.5f);
        Until(() => GlobalGameManager.opponentsTurn, 1.5f, "the turn to pass");
    }

    [Theory]
    [InlineData(GameRules.OneGoal, 1)]
    [InlineData(GameRules.ThreeGoals, 3)]
    public void GoalRules_EndTheMatchAtTheirGoalWithNoClock(GameRules gr, int goals)
    {
        Menu(10);
        StartMatch(MatchData(GameTypes.QuickMatch, gr));
        // Twelve seconds cover the intro and run past the 10-second clock set in the menu. The
        // label shows no clock under goal rules.
        Run("wait 12");
        Assert.Equal("-- : --", Get<Text>("timeLabel").text);
        for (int i = 0; i < goals; i++)
        {
            Assert.Equal("2.0_Game-c#", Scene);
            // The scene is checked before each goal, so the match must last until the last one.
            // Six seconds leave time for the kick-off after each goal.
            Run("trigger Ball opponentGoalTrigger", "wait 6");
        }
        Assert.Equal("2.0_Menu-c#", Scene);
        Assert.Equal(goals, Player.gf);
    }

    [Theory]
    [InlineData(GameRules.Normal, 10)]
    [InlineData(GameRules.FirstMinute, 60)]
    public void ClockRules_EndTheMatchWhenTheClockRunsOut(GameRules gr, int seconds)
    {
        Menu(10);
        StartMatch(MatchData(GameTypes.QuickMatch, gr));
        // After the intro the wait stops 2 seconds short of the clock. For Normal with the
        // 10-second menu clock: 8 seconds in, the match is not finished, and within 3 more it must
        // be. FirstMinute uses 60 seconds whatever the menu set.
        Run("wait " + (seconds - 2));
        Assert.False(GlobalGameManager.gameIsFinished);
        Until(() => GlobalGameManager.gameIsFinished, 3, "the clock to run out");
        Assert.Equal("00 : 00", Get<Text>("timeLabel").text);
        Run("wait 1.5");
        // No goal is scored, so the finished match counts as a draw.
        Assert.Equal(1, Player.spDraw);
    }

    [Fact]
    public void ShotBar_AwayHoldsThePlayersOwnTime()
    {
        Menu();
        // Away, the bar must hold the player's own time, 5 seconds base plus the player's 5, about
        // 10. p2TeamTime of 1 would have given about 6.
        NextMatchData nmd = MatchData(GameTypes.WorldCup, GameRules.Normal, isHome: -1);
        nmd.p2TeamTime = 1;
        StartMatch(nmd);
        PlayersTurn();
        Assert.InRange(Ggm.playerFillBar.value, 9f, 10f);
    }

    [Fact]
    public void NoMoreCaps_EndsTheMatchOnce()
    {
        NewSeason(0, 0);
        Menu(10);
        SeasonMatch(GameRules.Normal);
        // Called straight on the manager with true. The 12-second wait lets the end run; the loss
        // must count once, with 3 goals against.
        Ggm.NoMoreCapsOnTeam(true);
        Run("wait 12");
        Assert.Equal(1, Player.sLose);
        Assert.Equal(3, Player.ga);
    }

    // ------------------------------------------------------------------ job 8: fouls

    [Fact]
    public void Fouls_OnePerShotAndTheCardAtTheLimit()
    {
        Menu();
        StartMatch(MatchData(GameTypes.QuickMatch, GameRules.Normal));
        RefereeCards cards = Get<RefereeCards>("RefereeCards");

        // A cap of the side that shoots hitting the other side's is a foul; the hit cap's own
        // contact is not, nor a second contact of the same shot.
        PlayersTurn();
        // A drag followed by two collisions in the same shot.
        Run("drag PlayerCap5 -3 0.8", "collide PlayerCap5 OpponentCap5", "collide PlayerCap4 OpponentCap4");
        Assert.True(Ggm.anyFoul);
        // The first foul sets anyFoul but shows no card.
        Assert.False(cards.refCardLocker.activeSelf);

        // The foul is settled and the turn passes; the second foul reaches the limit of 2.
        OpponentsTurn();
        PlayersTurn();
        Run("drag PlayerCap5 -3 0.8", "collide PlayerCap5 OpponentCap5");
        // The second foul reaches the limit and shows the yellow card sprite.
        Assert.True(cards.refCardLocker.activeSelf);
        Assert.Same(cards.refYellowCard, cards.refCardImage.sprite);

        PlayersTurn();
        // One more foul turns the card sprite to red.
        Run("drag PlayerCap5 -3 0.8", "collide PlayerCap5 OpponentCap5");
        Assert.Same(cards.refRedCard, cards.refCardImage.sprite);
    }

    [Fact]
    public void GoalsAndFouls_SendEachSidesCapsBackToItsOwnHalf()
    {
        // Away, the player's caps stand on x > 0 after a goal and after the player's foul.
        Menu();
        StartMatch(MatchData(GameTypes.WorldCup, GameRules.Normal, isHome: -1));
        // Away, after the opponent's-goal trigger, every one of the player's five caps must stand
        // at positive x.
        Run("trigger Ball opponentGoalTrigger", "wait 2");
        Assert.All(Caps("PlayerCap"), x => Assert.True(x > 0));
        PlayersTurn();
        // The player's shot toward positive x, then a collision with the opponent's cap, is the
        // player's foul. After it the caps are again checked on positive x.
        Run("drag PlayerCap5 3 0.8", "collide PlayerCap5 OpponentCap5");
        OpponentsTurn();
        Assert.All(Caps("PlayerCap"), x => Assert.True(x > 0));

        // The computer's foul in the world cup puts its caps in formation 4, on its own half.
        Run("collide OpponentCap5 PlayerCap5");
        PlayersTurn();
        // Sorted x positions of formation 4: one cap at -5.5 and four at -4.2. The same values
        // appear for the player's formation 4 after a formation change.
        Assert.Equal(new float[] { -5.5f, -4.2f, -4.2f, -4.2f, -4.2f }, Caps("OpponentCap").OrderBy(x => x).ToArray());

        // Two players: after player two's foul, player two's caps stand on x > 0.
        Menu();
        StartMatch(MatchData(GameTypes.Ranking, GameRules.Normal));
        PlayersTurn();
        Run("drag PlayerCap5 -3 0.8");
        OpponentsTurn();
        Run("drag Player2Cap5 3 0.8", "collide Player2Cap5 PlayerCap5");
        PlayersTurn();
        Assert.All(Caps("Player2Cap"), x => Assert.True(x > 0));
    }

    /// <summary>
    /// The x positions of caps 1 to 5 with the given name prefix, in cap order.
    /// </summary>
    static float[] Caps(string prefix)
    {
        return Enumerable.Range(1, 5).Select(i => Commands.Find(prefix + i).transform.position.x).ToArray();
    }

    [Fact]
    public void Fouls_LeavingDuringAFoulLetsTheRefereeFinish()
    {
        NewSeason(0, 0);
        Menu();
        SeasonMatch(GameRules.Normal);
        PlayersTurn();
        // Leaves the match through the pause menu's confirm while the foul from the collision is
        // still being handled.
        Run("drag PlayerCap5 -3 0.8", "collide PlayerCap5 OpponentCap5", "click btnPause", "click btnMenu", "click btnConfirmMenu");
        // The referee must still reach its end and clear the foul, up to 10 seconds after leaving.
        Until(() => Get<Referee>("Referee").refEnds && !Ggm.anyFoul, 10, "the referee after the foul");
    }

    [Fact]
    public void Fouls_NoneUnderTheNoFoulsRule()
    {
        Menu();
        StartMatch(MatchData(GameTypes.QuickMatch, GameRules.NoFouls));
        PlayersTurn();
        Run("drag PlayerCap5 -3 0.8", "collide PlayerCap5 OpponentCap5");
        // Under NoFouls the same collision that is a foul elsewhere sets no foul, and the turn
        // still passes.
        Assert.False(Ggm.anyFoul);
        OpponentsTurn();
    }

    // ------------------------------------------------------------------ job 9: formation, pause

    [Fact]
    public void ChangeFormation_AppliesFromTheNextKickOff()
    {
        Menu();
        StartMatch(MatchData(GameTypes.QuickMatch, GameRules.Normal));
        Run("click btnChangeFormation");
        Assert.True(Commands.Find("changeFormationGroup").activeSelf);
        Assert.Equal("1-2-2 Classic", Get<Text>("changeFormationLabel").text);
        // While the formation panel is open, time is almost stopped, and closing it restores a
        // time scale of 1.
        Assert.True(Time.timeScale < 0.001f);

        Run("click btnRightArrow", "click btnApplyFormation");
        Assert.False(Commands.Find("changeFormationGroup").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The choice is saved at once as formation 4, but the caps only move at the next kick-off.
        Assert.Equal(4, FilesOperations.ReadNextMatchData().p1Formation);

        // After a goal the player's caps line up in the new formation.
        Run("trigger Ball playerGoalTrigger", "wait 2");
        float[] xs = Caps("PlayerCap").OrderBy(x => x).ToArray();
        // After the goal the player's caps must show formation 4's positions: one at -5.5 and four
        // at -4.2.
        Assert.Equal(new float[] { -5.5f, -4.2f, -4.2f, -4.2f, -4.2f }, xs);
    }

    [Fact]
    public void Pause_LeavingCountsAsALoss()
    {
        Menu();
        StartMatch(MatchData(GameTypes.QuickMatch, GameRules.Normal));
        Run("click btnPause");
        Assert.True(Commands.Find("pauseGroup").activeSelf);
        // Continue closes the pause panel and restores normal time.
        Run("click btnContinue");
        Assert.False(Commands.Find("pauseGroup").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Run("click btnPause", "click btnMenu");
        // Leaving through the menu button first shows the lose alert. Only its confirm leaves the
        // match.
        Assert.True(Commands.Find("loseAlertGroup").activeSelf);
        Run("click btnConfirmMenu", "wait 1.5");
        Assert.Equal("2.0_Menu-c#", Scene);
        // In quick match, leaving counts as a loss with 3 goals against.
        Assert.Equal(1, Player.spLose);
        Assert.Equal(3, Player.ga);
    }

    // ------------------------------------------------------------------ job 11: surprise bonus

    [Fact]
    public void Surprise_ShowsAndPaysForABallOnThePlayersTurn()
    {
        Menu();
        StartMatch(MatchData(GameTypes.WorldCup, GameRules.Normal));
        // The surprise must appear within 11 seconds of the match start.
        Until(() => Commands.Find("SurpriseChild").activeSelf, 11, "the surprise to show");
        OpponentsTurn();
        // The ball reaching the surprise on the opponent's turn pays nothing.
        Run("trigger SurpriseParent Ball");
        Assert.Equal(0, Player.addedPlayerHardCoins);

        PlayersTurn();
        // On the player's turn the same contact adds one hard coin to the added balance, hides the
        // surprise and saves the reward's bool as true.
        Run("trigger SurpriseParent Ball", "wait 0.5");
        Assert.Equal(1, Player.addedPlayerHardCoins);
        Assert.False(Commands.Find("SurpriseParent").activeSelf);
        Assert.True(SerializationManager.ReadFileBool("GetHardCoinRewardGame", false));
    }
}
