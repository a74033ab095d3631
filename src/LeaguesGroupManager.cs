/*
 * Collects the LeagueElement components under the container. When the league-selected event fires,
 * it activates the teams panel and stores the chosen index in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaguesGroupManager : MonoBehaviour
{
	[Header ("Leagues Groups UI")]
	public RectTransform elementsContainer;

	[Header ("Teams Groups UI")]
	public GameObject teamsGroups;

	public static int teamGroupSelectedShop = 0;

	[SerializeField]LeagueElement[] elementsArray;
	[SerializeField]bool isLoaded = false;

	void OnEnable ()
	{
		// The search covers only active children, which is why Update retries while the container
		// is not yet active.
		elementsArray = elementsContainer.GetComponentsInChildren<LeagueElement> ();
		if (elementsArray != null) {
			isLoaded = true;
		}

		// Removing the handler before adding it keeps a single subscription even if OnEnable runs
		// twice without OnDisable in between.
		EventManager.OnLeagueSelected -= TeamsGroupSelected;
		EventManager.OnLeagueSelected += TeamsGroupSelected;
	}

	void OnDisable ()
	{
		EventManager.OnLeagueSelected -= TeamsGroupSelected;
	}


	void Update ()
	{
		// Once the elements are collected, Update does nothing more.
		if (isLoaded) {
			return;
		}

		if (elementsContainer.gameObject.activeSelf) {
			elementsArray = elementsContainer.GetComponentsInChildren<LeagueElement> ();
			if (elementsArray != null) {
				isLoaded = true;
			}
		}
	}

	void TeamsGroupSelected (int leIdx)
	{
		Debug.Log ("Click on " + leIdx);
		teamsGroups.SetActive (true);
		// The index is static, so it stays readable from other scripts after this object is
		// disabled.
		teamGroupSelectedShop = leIdx;
	}
}
