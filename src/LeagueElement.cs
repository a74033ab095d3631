/*
 * Shop button for one league. Its GameObject's name is parsed as the league index, and a click
 * stores that index in PlayerPrefs, opens the Teams panel and raises the league-selected event.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueElement : MonoBehaviour
{
	[Space]
	public Button btn;
	int leIdx;

	[TextArea (2, 2)]
	public string myNote = "ATENCIÓN: El nombre de este objeto debe coincidir con\nel índice que tiene la liga en los scriptables (Resources/TeamsGroups).";

	void Awake ()
	{
		// The button is looked up under the first child, so the hierarchy must keep it there.
		btn = transform.GetChild (0).GetComponentInChildren<Button> ();
		// A name that does not parse as an integer leaves leIdx at 0.
		int.TryParse (name, out leIdx);
	}

	void OnEnable ()
	{
		if (btn == null) {
			Debug.LogWarning ("W: League Element setup error (no button)");
		}
		btn.onClick.AddListener (BtnClicked);
	}

	void OnDisable ()
	{
		btn.onClick.RemoveListener (BtnClicked);
	}

	void BtnClicked ()
	{
		// The index is written to PlayerPrefs before the panel loads and the event fires.
		PlayerPrefs.SetInt ("ShopTeamsGroupSelected", leIdx);
		Debug.Log ("TeamsGroup: " + leIdx);
		EventManager.CallLoadPanel (ShopMenuPanels.Teams);
		EventManager.CallLeagueSelected (leIdx);
	}
}
