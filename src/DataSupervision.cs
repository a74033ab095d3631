/*
 * Loads the saved game data into the Inspector and lets two Inspector checkboxes act as buttons,
 * in edit mode as well as in play. Start raises refreshData, so the first Update loads each file,
 * and each flag clears itself after one run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DataSupervision : MonoBehaviour
{
    public bool resetWorldCupLevel;
    public bool refreshData;

    [SerializeField]
    private SavedPlayerData spd;
    [SerializeField]
    private NextMatchData matchData;
    [SerializeField]
    private TournamentData td;
    [SerializeField]
    private SavedSeasonData ssd;
    [SerializeField]
    private SeasonRecords sr;
    [SerializeField]
    private CoachData cd;
    [Header("World Cup")]
    [SerializeField]
    private WorldCupData wcd;
    
    void Start ()
    {
        refreshData = true;
	}

    void Update()
    {
        if(refreshData)
        {
            Refresh();
            refreshData = false;
        }
        if(resetWorldCupLevel)
        {
            // The level is saved before Refresh because Refresh reads the files back and would
            // otherwise replace the zeroed level.
            wcd.worldCupLevel = 0;
            FilesOperations.SaveWorldCupData(wcd);
            Refresh();
            resetWorldCupLevel = false;
        }
    }

    private void Refresh()
    {
        spd = FilesOperations.ReadSavedPlayerData();
        matchData = FilesOperations.ReadNextMatchData();
        td = FilesOperations.ReadTournamentData();
        ssd = FilesOperations.ReadSavedSeasonData();
        cd = FilesOperations.ReadSavedCoachData();
        wcd = FilesOperations.ReadWorldCupData();

    }

}
