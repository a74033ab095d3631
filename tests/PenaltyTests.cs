/*
 * Drives the penalty shootout scene through the shared match commands. The two helpers each play
 * one kick: they wait for that side's turn, fire the goal trigger only when a goal is wanted, and
 * then wait until the turn passes or the game ends. One test enters from the menu and plays five
 * goals against five misses, checking the score, the saved win and the coin reward. The other
 * starts the match directly and plays level rounds into sudden death until one side scores.
 */
using UnityEngine.UI;
using Xunit;

public class PenaltyTests : MatchTest
{
    // The player's kick: a shot, a goal or a miss after the shot's wait.
    static void PlayerKick(bool scores)
    {
        PlayersTurn();
        Run("drag PlayerCap5 -3 0.8");
        if (scores)
        {
            // The goal comes from firing the goal trigger, so it does not depend on where the drag
            // sends the ball.
            Run("trigger Ball opponentGoalTrigger");
        }
        // The finished flag also ends this wait, because the kick that decides the shootout hands
        // no turn on.
        Until(() => GlobalGameManager.opponentsTurn || GlobalGameManager.gameIsFinished, 5, "the computer's kick");
    }

    // The computer shoots by itself; a goal is its ball reaching the player's goal.
    static void OpponentKick(bool scores)
    {
        OpponentsTurn();
        if (scores)
        {
            Run("trigger Ball playerGoalTrigger");
        }
        Until(() => GlobalGameManager.playersTurn || GlobalGameManager.gameIsFinished, 5, "the player's kick");
    }

    [Fact]
    public void Shootout_EndsAfterFiveKicksEachWithTheResultSaved()
    {
        FilesOperations.SetTeamPurchased(0, 2);
        Menu();
        int coins = Player.playerSoftCoins;
        Run("click btnPenalties", "click leagueBtnSelectP1", "wait 1.5", "click btnPlay", "wait 2.5");
        Assert.Equal("2.0_Penalty-c#", Scene);
        Run("wait 7");
        // After the intro, the ball must be on the penalty spot before the first kick.
        Assert.Equal(GlobalGameManager.penaltyKickBallPosition, Commands.Find("Ball").transform.position);

        for (int i = 0; i < 5; i++)
        {
            Assert.False(GlobalGameManager.gameIsFinished);
            PlayerKick(true);
            OpponentKick(false);
        }
        // Five goals to none ends the game after exactly five rounds, with no sudden death.
        Assert.True(GlobalGameManager.gameIsFinished);
        Assert.Equal("5 - 0", Get<Text>("scoreLabel").text);

        Until(() => Scene == "2.0_Menu-c#", 3, "the menu");
        Assert.Equal(1, Player.pWon);
        // The match count of team 2 in group 0 stays 0, so a shootout is not recorded as a team
        // match.
        Assert.Equal(0, FilesOperations.ReadTeamData(0, 2).matchsPlayed);

        // The win pays penaltiesReward once, folded in by the menu.
        Run("wait 1", "load 2.0_Menu-c#", "wait 1");
        Assert.Equal(coins + GlobalConfiguration.penaltiesReward, Player.playerSoftCoins);
    }

    [Fact]
    public void Shootout_GoesOnInSuddenDeathWhileLevel()
    {
        Menu();
        int coins = Player.playerSoftCoins;
        StartMatch(MatchData(GameTypes.Penalties, GameRules.Normal));
        for (int i = 0; i < 5; i++)
        {
            PlayerKick(false);
            OpponentKick(false);
        }
        PlayerKick(true);
        OpponentKick(true);
        // After five misses each, 1 - 1 is level, so the game stays open.
        Assert.False(GlobalGameManager.gameIsFinished);
        Assert.Equal("1 - 1", Get<Text>("scoreLabel").text);

        PlayerKick(false);
        OpponentKick(true);
        // In sudden death, a miss followed by a goal decides it on the round's second kick.
        Assert.True(GlobalGameManager.gameIsFinished);
        Until(() => Scene == "2.0_Menu-c#", 3, "the menu");
        Assert.Equal(1, Player.pLose);
        Run("wait 1");
        // A lost shootout adds no coins.
        Assert.Equal(coins, Player.playerSoftCoins);
    }
}
