/*
 * Serializable player profile: name, balances of money, soft coins, hard coins, tickets (1 at
 * start) and trophies, goal totals, separate added- counters, and result tallies under the t, sp,
 * tp, s and p prefixes.
 */
using UnityEngine;

[System.Serializable]
public class SavedPlayerData {
    public string playerName = "Player";
    public int playerMoney;
    public int playerSoftCoins;
    public int playerHardCoins;
	public int playerTickets = 1;
    public int playerTrophies;
    public int gf;
    public int ga;

	/// <summary>
	/// FormationElement charges purchases here as a negative amount and does not change
	/// playerHardCoins itself.
	/// </summary>
	public int addedPlayerSoftCoins;
	public int addedPlayerHardCoins;
	public int addedPlayerTrophies;
	public int addedPlayerMoney;

	public int tWon;
	public int tDraw;
	public int tLose;
	public int tTrophies;
	public int tPlayed;

	public int spWon;
	public int spDraw;
	public int spLose;

	public int tpWon;
	public int tpDraw;
	public int tpLose;

	public int sWon;
	public int sDraw;
	public int sLose;
	public int sTrophies;
    public int sPlayed;

    public int pWon;
    public int pLose;
    public int pDraw;
}
