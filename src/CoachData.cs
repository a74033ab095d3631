/*
 * Serializable record of twelve boolean flags, six for game modes and six for shop sections; every
 * flag is true on a new instance.
 */
using UnityEngine;

[System.Serializable]
public class CoachData {
	public bool firstTimeRunning = true;
	public bool firstTimeLeague = true;
	public bool firstTimeTournament = true;
	public bool firstTimeOnePlayer = true;
	public bool firstTimeTwoPlayers = true;
	public bool firstTimePenalties = true;

	public bool firstTimeShop = true;
	public bool firstTimeShopLeagues = true;
	public bool firstTimeShopTeams = true;
	public bool firstTimeShopStrategies = true;
	public bool firstTimeShopGold = true;
	public bool firstTimeShopMoney = true;
}
