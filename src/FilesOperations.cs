/*
 * Wraps SerializationManager reads and writes in typed methods, each record under its own key
 * constant, with per-group and per-team records adding their indexes to a key prefix. A read that
 * finds nothing returns a default: a fresh object, an empty collection, a fixed number or false,
 * or null for season and team data, so callers must null-check those two. Callers change what a
 * read returns and write it back through the matching Save method, as CoinsManager does. The class
 * also derives state from the saved records: whether a competition is under way, whether a teams
 * group has an owned team, and the fixtures of a season round, computed from the saved table's
 * size.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's typed store of saved data, one SerializationManager key a record.
/// </summary>
public static class FilesOperations
{
    const string playerDataKey = "SPlayerData";
    const string nextMatchDataKey = "SNextMatchData";
    const string tournamentDataKey = "STournamentData";
    const string coachDataKey = "SCoachData";
    const string worldCupDataKey = "SWorldCupData";
    const string worldCupNextRoundKey = "SWorldCupNextRound";
    const string seasonDataKey = "SSeasonData";
    /// <summary>
    /// Prefix keys: ReadSeasonRecords adds the teams group, and team data adds group, underscore
    /// and team, so group 2, team 5 is stored under STeamData_2_5.
    /// </summary>
    const string seasonRecordsKey = "SSeasonRecords_";
    const string teamDataKey = "STeamData_";
    const string teamTableDataKey = "STeamTableData";
    const string lastModeEndedKey = "SLastModeEnded";
    /// <summary>
    /// Completed by the formation index, one saved flag per formation.
    /// </summary>
    const string formationUnlockedKey = "SFormationUnlocked_";
    const string dailyRewardClockKey = "SDailyRewardClockRunning";
    const string hourRewardClockKey = "SHourRewardClockRunning";
    const string lastFormationKey = "SLastFormationUsed";
    const string lastTeamsGroupKey = "SLastTeamsGroupUsed";
    const string lastTeamKey = "SLastTeamUsed";
    const string gotoPanelKey = "SGotoPanelByIndex";

    // Player, match, tournament, coach and world cup data: a new object when nothing was saved.
    public static SavedPlayerData ReadSavedPlayerData()
    {
        // The cast assumes the value saved under this key is a SavedPlayerData; the new object is
        // what a first run gets.
        return (SavedPlayerData)SerializationManager.ReadFileObject(playerDataKey, new SavedPlayerData());
    }

    public static void SavePlayerData(SavedPlayerData spd)
    {
        SerializationManager.SaveFile(playerDataKey, spd);
    }

    public static NextMatchData ReadNextMatchData()
    {
        return (NextMatchData)SerializationManager.ReadFileObject(nextMatchDataKey, new NextMatchData());
    }

    public static void SaveNextMatchData(NextMatchData nmd)
    {
        SerializationManager.SaveFile(nextMatchDataKey, nmd);
    }

    public static TournamentData ReadTournamentData()
    {
        return (TournamentData)SerializationManager.ReadFileObject(tournamentDataKey, new TournamentData());
    }

    public static void SaveTournamentData(TournamentData td)
    {
        SerializationManager.SaveFile(tournamentDataKey, td);
    }

    public static CoachData ReadSavedCoachData()
    {
        return (CoachData)SerializationManager.ReadFileObject(coachDataKey, new CoachData());
    }

    public static void SaveCoachData(CoachData cd)
    {
        SerializationManager.SaveFile(coachDataKey, cd);
    }

    public static WorldCupData ReadWorldCupData()
    {
        return (WorldCupData)SerializationManager.ReadFileObject(worldCupDataKey, new WorldCupData());
    }

    public static void SaveWorldCupData(WorldCupData wcd)
    {
        SerializationManager.SaveFile(worldCupDataKey, wcd);
    }

    // Rows of [home, away] team indexes; no rows before the first draw.
    public static int[,] ReadWorldCupNextRound()
    {
        // Zero rows but still two columns, so GetLength(1) stays 2 for code that walks the pairs.
        return (int[,])SerializationManager.ReadFileObject(worldCupNextRoundKey, new int[0, 2]);
    }

    public static void SaveWorldCupNextRound(int[,] pairings)
    {
        SerializationManager.SaveFile(worldCupNextRoundKey, pairings);
    }

    public static SeasonRecords ReadSeasonRecords(int teamsGroup)
    {
        return (SeasonRecords)SerializationManager.ReadFileObject(seasonRecordsKey + teamsGroup, new SeasonRecords());
    }

    public static void SaveSeasonRecords(int teamsGroup, SeasonRecords sr)
    {
        SerializationManager.SaveFile(seasonRecordsKey + teamsGroup, sr);
    }

    // Null while no season was saved.
    public static SavedSeasonData ReadSavedSeasonData()
    {
        return (SavedSeasonData)SerializationManager.ReadFileObject(seasonDataKey, null);
    }

    public static void SaveSavedSeasonData(SavedSeasonData ssd)
    {
        SerializationManager.SaveFile(seasonDataKey, ssd);
    }

    // Null while the team has no record.
    public static TeamData ReadTeamData(int teamsGroup, int team)
    {
        return (TeamData)SerializationManager.ReadFileObject(teamDataKey + teamsGroup + "_" + team, null);
    }

    public static void SaveTeamData(TeamData td, int teamsGroup, int team)
    {
        SerializationManager.SaveFile(teamDataKey + teamsGroup + "_" + team, td);
    }

    public static void SetTeamPurchased(int teamsGroup, int team)
    {
        // An existing record is reused, so the purchase keeps its other saved fields; only a
        // missing one is created.
        TeamData td = ReadTeamData(teamsGroup, team);
        if (td == null)
        {
            td = new TeamData();
        }

        td.isPurchased = true;
        SaveTeamData(td, teamsGroup, team);
    }

    // The season table; empty while none was saved.
    public static List<TeamTableData> ReadTeamTableData()
    {
        return (List<TeamTableData>)SerializationManager.ReadFileObject(teamTableDataKey, new List<TeamTableData>());
    }

    public static void SaveTeamTableData(List<TeamTableData> ltd)
    {
        SerializationManager.SaveFile(teamTableDataKey, ltd);
    }

    /// <summary>
    /// Pairings of a season round as (home, away) positions in the saved table: a double round
    /// robin by the circle method. The second half repeats the first with home and away swapped,
    /// so 8 teams play rounds 0 to 13. An odd table adds an empty slot; its opponent rests.
    /// </summary>
    public static List<Vector2> ReadListMatches(int round)
    {
        List<Vector2> matches = new List<Vector2>();
        int size = ReadTeamTableData().Count;
        // An odd table gets one extra slot: 7 teams use 8 slots, and slot 7 has no team.
        int slots = size % 2 == 0 ? size : size + 1;

        // With fewer than two teams there is nothing to pair.
        if (size < 2)
        {
            return matches;
        }

        int roundsPerHalf = slots - 1;
        // With 8 slots a half has 7 rounds: round 9 gives r = 2 and 9 / 7 = 1, odd, so second
        // half; round 14 gives r = 0 and an even quotient, so the cycle starts over.
        int r = round % roundsPerHalf;
        bool secondHalf = (round / roundsPerHalf) % 2 == 1;

        for (int i = 0; i < slots / 2; i++)
        {
            // Pairs slot i with its mirror slot. With 8 slots and r = 1, i = 0 gives 0 against
            // CircleSlot(7) = 1, and i = 1 gives 2 against CircleSlot(6) = 7.
            int home = CircleSlot(i, r, slots);
            int away = CircleSlot(slots - 1 - i, r, slots);

            // The fixed slot changes ends every round, and the second half swaps every pairing.
            bool swap = (i == 0 && r % 2 == 1) != secondHalf;
            if (swap)
            {
                int aux = home;
                home = away;
                away = aux;
            }

            // A position equal to size can only be the extra slot of an odd table, so its opponent
            // rests this round.
            if (home >= size || away >= size)
            {
                continue;
            }

            // Positions are stored as floats; they are small whole numbers, so casting back to int
            // recovers them exactly.
            matches.Add(new Vector2(home, away));
        }

        return matches;
    }

    // Slot 0 stays put; the others turn one place a round.
    static int CircleSlot(int slot, int round, int slots)
    {
        // Slot s holds team ((s - 1 + round) mod (slots - 1)) + 1; with 8 slots, slot 7 in round 1
        // gives (6 + 1) % 7 + 1 = 1.
        return slot == 0 ? 0 : (slot - 1 + round) % (slots - 1) + 1;
    }

    // QuickMatch stands for "no competition ended" until one is set.
    public static GameTypes GetLastModeEnded()
    {
        // The saved int is cast straight back to the enum.
        return (GameTypes)SerializationManager.ReadFileInt(lastModeEndedKey, (int)GameTypes.QuickMatch);
    }

    public static void SetLastModeEnded(GameTypes gt)
    {
        SerializationManager.SaveFile(lastModeEndedKey, (int)gt);
    }

    public static bool IsFormationAvailable(int formIndex)
    {
        // Every formation counts as locked until UnlockFormation has saved true for its index.
        return SerializationManager.ReadFileBool(formationUnlockedKey + formIndex, false);
    }

    public static void UnlockFormation(int formIndex)
    {
        SerializationManager.SaveFile(formationUnlockedKey + formIndex, true);
    }

    // The player owns at least one team of the group.
    public static bool IsTGCompetitionsAvailable(int teamsGroup)
    {
        // The loop bound comes from the teams in the group's folder; a team with no saved record
        // counts as not owned.
        for (int i = 0; i < TeamsManager.GetTeamsInFolder(teamsGroup).Count; i++)
        {
            TeamData td = ReadTeamData(teamsGroup, i);
            if (td != null && td.isPurchased)
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsTournamentStarted()
    {
        TournamentData td = ReadTournamentData();
        // A tournament counts as under way once bought and until it ends.
        return td.touPurchased && !td.touEnded;
    }

    public static bool IsSeasonStarted()
    {
        SavedSeasonData ssd = ReadSavedSeasonData();
        // A null record means no season was ever saved, so none is under way.
        return ssd != null && !ssd.seasonEnded;
    }

    public static bool IsWorldCupStarted()
    {
        WorldCupData wcd = ReadWorldCupData();
        // A World Cup counts as under way once its data is filled and until it ends.
        return !wcd.isNotFilled && !wcd.worldCupEnded;
    }

    public static bool ReadDailyRewardClockRunning()
    {
        // Both reward clocks read as stopped until a running flag is saved.
        return SerializationManager.ReadFileBool(dailyRewardClockKey, false);
    }

    public static void SaveDailyRewardClockRunning(bool isRunning)
    {
        SerializationManager.SaveFile(dailyRewardClockKey, isRunning);
    }

    public static bool ReadHourRewardClockRunning()
    {
        return SerializationManager.ReadFileBool(hourRewardClockKey, false);
    }

    public static void SaveHourRewardClockRunning(bool isRunning)
    {
        SerializationManager.SaveFile(hourRewardClockKey, isRunning);
    }

    public static int ReadLastFormationUsed()
    {
        // Formation, teams group and team default to index 0 when nothing was saved.
        return SerializationManager.ReadFileInt(lastFormationKey, 0);
    }

    public static void SaveLastFormationUsed(int formIndex)
    {
        SerializationManager.SaveFile(lastFormationKey, formIndex);
    }

    public static int ReadLastTeamsGroupUsed()
    {
        return SerializationManager.ReadFileInt(lastTeamsGroupKey, 0);
    }

    public static void SaveLastTeamsGroupUsed(int teamsGroup)
    {
        SerializationManager.SaveFile(lastTeamsGroupKey, teamsGroup);
    }

    public static void SaveLastTeamUsed(int team)
    {
        SerializationManager.SaveFile(lastTeamKey, team);
    }

    // The shop opens on this panel.
    public static void SaveGotoPanelByIndex(int panelIndex)
    {
        SerializationManager.SaveFile(gotoPanelKey, panelIndex);
    }
}
