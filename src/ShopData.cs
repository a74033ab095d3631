/*
 * Static cache of one team's shop view. It is filled from the saved team record and the group's
 * base stats: name, upgrade price, and current, next-step and maximum stats. ModifyShopData does
 * the same work without the name, then saves the record back.
 */
using UnityEngine;

public class ShopData : MonoBehaviour
{
	static string teamNameRead = string.Empty;
	public static string teamName = string.Empty;
	public static bool isPurchased = false;
	public static Vector3 baseStats = Vector3.zero;
	public static Vector3 elementStats = Vector3.zero;
	public static Vector3 nextStepStats = Vector3.zero;
	public static Vector3 maxStats = Vector3.zero;
	static Vector3 maxStatsDelta = new Vector3 (5, 5, 5);
	public static int upgradeHcPrice = 0;
	public static bool isDataLoaded = false;

	public static TeamData td;



	public static void UpdateShopData (int tgIndex, int tIndex)
	{
		teamName = TeamsManager.GetTeamByIndex (tgIndex, tIndex).teamName;
		td = FilesOperations.ReadTeamData (tgIndex, tIndex);
		// With no saved record, a default TeamData is used, whose currentStatsEvoIndex is -1.
		if (td == null) {
			td = new TeamData ();
		}
		// The upgrade price is the w component of the next stat step, floored; for example, w 12.7
		// gives 12.
		upgradeHcPrice = Mathf.FloorToInt (TeamsManager.GetNextStat (td.currentStatsEvoIndex).w);

		baseStats = TeamsGroupsManager.GetTeamsGroupByIndex (tgIndex).teamBasicStats [tIndex];
		elementStats = baseStats + TeamsManager.GetAddedStats (td.currentStatsEvoIndex);
		// Converting to Vector4 sets w to 0, so the sum adds the step's xyz to the current stats.
		// Its w is the price, which is dropped when the result is stored back into a Vector3.
		nextStepStats = (Vector4)elementStats + TeamsManager.GetNextStat (td.currentStatsEvoIndex);
		// The cap is base plus 5 on each axis; for example, (70,60,65) gives (75,65,70).
		maxStats = baseStats + maxStatsDelta;
	}

	/// <summary>
	/// As in UpdateShopData, a missing record is replaced by default data; saving rewrites the record.
	/// </summary>
	public static void ModifyShopData (int tgIndex, int tIndex)
	{
		td = FilesOperations.ReadTeamData (tgIndex, tIndex);
		if (td == null) {
			td = new TeamData ();
		}
		upgradeHcPrice = Mathf.FloorToInt (TeamsManager.GetNextStat (td.currentStatsEvoIndex).w);

		baseStats = TeamsGroupsManager.GetTeamsGroupByIndex (tgIndex).teamBasicStats [tIndex];
		elementStats = baseStats + TeamsManager.GetAddedStats (td.currentStatsEvoIndex);
		nextStepStats = (Vector4)elementStats + TeamsManager.GetNextStat (td.currentStatsEvoIndex);
		maxStats = baseStats + maxStatsDelta;

		FilesOperations.SaveTeamData (td, tgIndex, tIndex);
	}

}
