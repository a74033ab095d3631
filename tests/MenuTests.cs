/*
 * Tests for the menu and the screens it leads to: first-run grants, the mode buttons, tournaments,
 * seasons, the roulette, options, messages, help stories and the inspector settings. Each test
 * loads scenes and clicks buttons through host commands. It then checks the result through Front's
 * helpers, the saved files and the UI texts.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrontMenuTests : GameTest
{
    [Fact]
    public void FirstRunGrantsStarterCoinsFormationsAndTheCoachRouletteTeam()
    {
        // The data folder starts empty, so this load is the first run.
        Run("load 2.0_Menu-c#", "wait 1");
        Assert.Equal(2500, Front.Player.playerSoftCoins);
        Assert.Equal(5, Front.Player.playerHardCoins);
        Assert.True(FilesOperations.IsFormationAvailable(0) && FilesOperations.IsFormationAvailable(4));
        Assert.Equal(Front.Say(240), Get<Text>("WelcomeMessage").text);

        // The welcome chains into the coach roulette, whose spin gives a team of group 0.
        Run("click btnCloseWelcome", "wait 1.5", "click btnStart", "wait 9");
        List<int> owned = Front.OwnedTeams(0);
        Assert.Single(owned);
        // The granted team must be one of these group-0 indices.
        Assert.Contains(owned[0], new[] { 8, 9, 11, 28, 1, 2, 3, 13 });
        Assert.Equal(Front.Say(178).Replace("#VAR#", TeamsManager.GetTeamByIndex(0, owned[0]).teamName), Get<Text>("rewardMessage").text);

        // The grants come once.
        Run("load 2.0_Menu-c#", "wait 1");
        Assert.Equal(2500, Front.Player.playerSoftCoins);
        Assert.False(Front.Active("WelcomeStory"));
    }

    [Fact]
    public void FirstRunAfterTheOtherGameDrawsTheStarterTeamOverGroupZero()
    {
        // An empty file under this name in the data folder sends the first run down the other
        // branch. InitState(1) makes the draw the same on every run.
        File.WriteAllText(Path.Combine(dataFolder, "ScslPlayerData.dat"), "");
        Random.InitState(1);
        Run("load 2.0_Menu-c#");

        List<int> owned = Front.OwnedTeams(0);
        Assert.Single(owned);
        // Drawn over group 0's teams, not over the count of teams groups.
        Assert.True(owned[0] >= TeamsGroupsManager.TotalTeamsGroups());
        Assert.Equal(5, Front.Player.playerTickets);
        Assert.Contains(TeamsManager.GetTeamByIndex(0, owned[0]).teamName, Get<Text>("descLabel").text);
    }

    [Theory]
    [InlineData("btnQuickMatch", "2.0_Config-c#", 1)]
    [InlineData("btnTwoPlayers", "2.0_Config-c#", 2)]
    [InlineData("btnPenalties", "2.0_Config-c#", 4)]
    [InlineData("btnWorldCup", "2.0_Config-c#", 5)]
    [InlineData("btnShop", "2.0_Shop-c#", 0)]
    public void MenuButtonsLoadTheirSceneWithTheirMode(string button, string scene, int gameMode)
    {
        Front.NotFirstRun();
        Run("load 2.0_Menu-c#", "click " + button);
        Assert.Equal(scene, Front.Scene);
        // Every button also saves its game mode; the shop saves 0.
        Assert.Equal(gameMode, FilesOperations.ReadNextMatchData().gameMode);
    }

    [Fact]
    public void ATournamentChosenInTheMenuKeepsTheTeamPickedInTheConfig()
    {
        Front.NotFirstRun();
        // Team 0 of group 1 is owned, so leagueRightArrowP1 moves to group 1 and its first team
        // can be picked.
        FilesOperations.SetTeamPurchased(1, 0);
        Run("load 2.0_Menu-c#", "click btnTournament", "wait 1.5");
        Assert.True(Front.Active("tournamentOptions"));
        // The tournament options open with the one-goal rule locked.
        Assert.False(Get<Button>("btnOneGoal").interactable);

        Run("click btnNormal", "click leagueRightArrowP1", "click leagueBtnSelectP1", "wait 1.5",
            "click teamBtnFormationP1", "wait 1.5", "click btnPlay", "wait 2.5");
        TournamentData td = FilesOperations.ReadTournamentData();
        Assert.Equal("2.0_Tournament-c#", Front.Scene);
        Assert.Equal(1, td.touPlayerTg);
        Assert.Equal(0, td.touPlayerTeam);
        // A new tournament starts at level 0, with the config's group 1 and team 0.
        Assert.Equal(0, td.touLevel);

        // Back in the menu the tournament goes on with that team.
        Run("load 2.0_Menu-c#", "click btnTournament");
        Assert.Equal("2.0_Tournament-c#", Front.Scene);
        Assert.Equal(TeamsManager.GetTeamByIndex(1, 0).teamName, FilesOperations.ReadNextMatchData().p1TeamName);
    }

    [Fact]
    public void SeasonButtonOpensTheSelectorOrResumesOrShowsTheRewards()
    {
        Front.NotFirstRun();
        FilesOperations.SetTeamPurchased(1, 4);
        Run("load 2.0_Menu-c#", "click btnSeason", "wait 1.5");
        // The selector opens on group 0, where no team is owned, so it is locked and start is
        // disabled.
        Assert.Equal(TeamsGroupsManager.GetTeamsGroupByIndex(0).teamsGroupName, Get<Text>("leagueName").text);
        Assert.True(Front.Active("leagueLocker"));
        Assert.False(Get<Button>("btnStartSeason").interactable);

        // One step right reaches group 1, where team 4 is owned. Starting there saves mode 3, the
        // group and an eight-row table.
        Run("click btnRight", "click btnStartSeason");
        Assert.Equal("2.0_Config-c#", Front.Scene);
        Assert.Equal(3, FilesOperations.ReadNextMatchData().gameMode);
        Assert.Equal(1, FilesOperations.ReadSavedSeasonData().seasonTeamGroup);
        Assert.Equal(8, FilesOperations.ReadTeamTableData().Count);

        // A season already under way goes straight to the season scene.
        Run("load 2.0_Menu-c#", "click btnSeason");
        Assert.Equal("2.0_Season-c#", Front.Scene);
        Assert.Equal(1, FilesOperations.ReadNextMatchData().p1TeamGroup);

        // Once the season is marked ended and Season is the last mode ended, the button leads to
        // the rewards.
        SavedSeasonData ssd = FilesOperations.ReadSavedSeasonData();
        ssd.seasonEnded = true;
        FilesOperations.SaveSavedSeasonData(ssd);
        FilesOperations.SetLastModeEnded(GameTypes.Season);
        Run("load 2.0_Menu-c#", "click btnSeason");
        Assert.Equal("2.0_Rewards-c#", Front.Scene);
    }

    [Fact]
    public void ASpinSpendsATicketCreditsItsPrizeAndAFreeTicketComesOnceAfterTheWait()
    {
        // The free ticket's wait is shortened to 2 seconds, and the spin uses up the tickets.
        Run("load 2.0_Menu-c#", "set ticketClock waitSeconds 2", "click btnRoulette", "click btnSpin");
        Assert.Equal(0, Front.Player.playerTickets);
        Run("wait 4");

        // The wheel stops on a 45-degree sector of the first try's row, and that prize is credited.
        int sector = (int)System.Math.Round(Commands.Find("rouletteWheel").transform.eulerAngles.z / 45f) % 8;
        int prize = RouletteTriesManager.GetRewardByIndexes(0, sector);
        Assert.Equal(2500 + prize, Front.Player.playerSoftCoins);
        Assert.Equal(prize.ToString("N0"), Get<Text>("roulettePrizeValue").text);
        // The spin moves the try index from 0 to 1, and the spin button stays disabled with no
        // ticket left.
        Assert.Equal(1, SerializationManager.ReadFileInt("RouletteTryIndex", 0));
        Assert.False(Get<Button>("btnSpin").interactable);

        // Closing the roulette with no tickets starts the free ticket's wait, which goes on
        // across a reload and pays one ticket when it has passed.
        Run("click rouletteLocker");
        Assert.True(FilesOperations.ReadDailyRewardClockRunning());
        Run("load 2.0_Menu-c#", "wait 0.1");
        Assert.True(Front.Active("waitTimeGroup"));
        Assert.StartsWith("00:0", Get<Text>("waitTimeLabel").text);
        Assert.Equal(0, Front.Player.playerTickets);
        // With no ticket the spin is refused.
        Run("click btnRoulette", "click btnSpin");
        Assert.Equal(0, Front.Player.playerTickets);
        // The frames run in real time for 2.5 seconds, so the 2-second wait can pass, and then go
        // back to running as fast as they can.
        Commands.realTime = true;
        Run("wait 2.5");
        Commands.realTime = false;
        Run("wait 1");
        Assert.Equal(1, Front.Player.playerTickets);
        Assert.False(FilesOperations.ReadDailyRewardClockRunning());
        Assert.True(Get<Button>("btnSpin").interactable);
    }

    [Fact]
    public void OptionsNoAdsAndPrivacyButtons()
    {
        Front.NotFirstRun();
        Run("load 2.0_Menu-c#", "click btnOptions");
        Assert.True(Front.Active("optionsPanel"));
        Run("click btnOptions");
        Assert.False(Front.Active("optionsPanel"));

        Run("click btnRemoveAds");
        Assert.True(Front.Active("noAdsPanel"));
        // Output captures what the command prints, so the privacy button's opened address can be
        // checked.
        Assert.Contains("OpenURL: https://example.com/privacy", Output("click btnPrivacy"));

        // Once ads are removed the button stays hidden.
        Get<MainMenuManager>("MainMenu").PurchaseNoAds();
        Run("load 2.0_Menu-c#");
        Assert.False(Front.Active("btnRemoveAds"));
    }

    [Fact]
    public void MessagesShowAndCloseAndOneLeadsToTheShop()
    {
        Front.NotFirstRun();
        Run("load 2.0_Menu-c#");
        EventManager.CallShowMessage("Title", "Text");
        Assert.True(Front.Active("messagesLocker"));
        // The message's text goes to descLabel, and clicking the locker closes it without leaving
        // the menu.
        Assert.Equal("Text", Get<Text>("descLabel").text);
        Run("click messagesLocker");
        Assert.False(Front.Active("messagesLocker"));
        Assert.Equal("2.0_Menu-c#", Front.Scene);

        EventManager.CallShowMessageAndShop("Shop", "Go");
        Run("click messagesLocker");
        Assert.Equal("2.0_Shop-c#", Front.Scene);
        // The shop message's click loads the shop and saves panel index 1 for it.
        Assert.Equal(1, SerializationManager.ReadFileInt("SGotoPanelByIndex", 0));

        // The world cup's pop-ups: the fixed draw without a hard coin only tells so.
        Front.SaveCoins(0, 0);
        Run("load 2.0_WorldCup-c#", "wait 1.5", "click btnReal");
        Assert.True(Front.Active("messagesLocker"));
        Assert.Equal(Front.Say(221), Get<Text>("descLabel").text);
        Assert.True(FilesOperations.ReadWorldCupData().isNotFilled);
        EventManager.CallShowMessageAndShop("Shop", "Go");
        Run("click messagesLocker");
        Assert.Equal("2.0_Shop-c#", Front.Scene);
    }

    [Fact]
    public void AHelpStoryShowsOnceAndAChainedOneLeadsToTheNext()
    {
        // Closing the welcome on a first run chains into the coach story.
        Run("load 2.0_Menu-c#", "wait 1", "click btnCloseWelcome", "wait 1.5");
        Assert.True(Front.Active("CoachStory"));
        Assert.Equal(Front.Say(241), Get<Text>("CoachMessage").text);
        Run("click btnCloseCoach", "wait 1.5");
        // Closing the coach story leaves no story showing.
        Assert.False(Front.Active("storiesParent"));

        // The season's help shows on the first visit only, and chains to nothing.
        Run("click btnSeason", "wait 1");
        Assert.True(Front.Active("SeasonStory"));
        Assert.Equal(Front.Say(243), Get<Text>("SeasonMessage").text);
        Run("click btnCloseSeason", "wait 1.5");
        Assert.False(Front.Active("storiesParent"));
        // A second visit to the season shows no help story.
        Run("load 2.0_Menu-c#", "click btnSeason", "wait 1.5");
        Assert.False(Front.Active("storiesParent"));
    }

    [Fact]
    public void SceneSettingsReachGlobalConfigurationAndTestSwitchesAct()
    {
        Front.NotFirstRun();
        // Values read at a match's end or a spin only, so later tests' matches keep theirs.
        Run("load 2.0_Menu-c#", "set ObjectsInGame torqueForce 40", "set ObjectsInGame quickMatchReward 250", "wait 0.1");
        Assert.Equal(40, GlobalConfiguration.rouletteTorqueForce);
        Assert.Equal(250, GlobalConfiguration.quickMatchReward);
        // The settings not set here keep their values.
        Assert.Equal(100, GlobalConfiguration.freeScRewardAmount);
        Assert.Equal(5, GlobalConfiguration.formationHcPrice);

        // Each value takes effect only with its switch set to true. Afterwards the inspector shows
        // amount back at 0.
        Run("set ObjectsInGame amount 300", "set ObjectsInGame setPlayerSoftCoins true",
            "set ObjectsInGame rouletteTicketsAmount 7", "set ObjectsInGame setRouletteTickets true",
            "set ObjectsInGame tournamentIndex 2", "set ObjectsInGame addTournament true", "wait 0.2");
        Assert.Equal(300, Front.Player.playerSoftCoins);
        Assert.Equal(7, Front.Player.playerTickets);
        Assert.Contains("ObjectsInGame.amount = 0", Output("inspect ObjectsInGame"));
        Run("click btnTournament", "wait 1.5");
        // Adding tournament 2 unlocks the three-goals rule.
        Assert.True(Get<Button>("btnThreeGoals").interactable);

        // The reset switch zeroes the soft coins and clears tournament 2's unlock.
        Run("set ObjectsInGame resetGameValues true", "wait 0.1");
        Assert.Equal(0, Front.Player.playerSoftCoins);
        Assert.Equal(0, PlayerPrefs.GetInt("TournamentUnlocked_2", 0));
    }

    [Fact]
    public void DataSupervisionShowsSavedDataAndResetsTheWorldCupLevel()
    {
        // World cup level 2 is saved before the first load, so the supervision object shows it
        // next to the player's 2500 soft coins.
        WorldCupData wcd = new WorldCupData();
        wcd.worldCupLevel = 2;
        FilesOperations.SaveWorldCupData(wcd);
        Run("load 2.0_Menu-c#", "wait 0.1");
        string shown = Output("inspect DataSupervision");
        Assert.Contains("playerSoftCoins = 2500", shown);
        Assert.Contains("worldCupLevel = 2", shown);

        // The reset switch sets the saved level to 0 and the shown value with it.
        Run("set DataSupervision resetWorldCupLevel true", "wait 0.1");
        Assert.Equal(0, FilesOperations.ReadWorldCupData().worldCupLevel);
        Assert.Contains("worldCupLevel = 0", Output("inspect DataSupervision"));
    }
}
