/*
 * Turns a finished purchase id of the form "formation_N", with N from 0 to 14, into formation
 * index N. It then unlocks that formation and shows a confirmation message.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationsPurchaseManager : MonoBehaviour
{
	int formIndex = -1;

	void OnEnable ()
	{
	}
	void OnDisable ()
	{
	}

	static Dictionary<string, int> hr;

	void PurchasedFinished (string idx)
	{
		// For example, "formation_7" sets formIndex to 7. Any other id leaves formIndex at its
		// current value.
		switch (idx) {
		case "formation_0":
			formIndex = 0;
			break;
		case "formation_1":
			formIndex = 1;
			break;
		case "formation_2":
			formIndex = 2;
			break;
		case "formation_3":
			formIndex = 3;
			break;
		case "formation_4":
			formIndex = 4;
			break;
		case "formation_5":
			formIndex = 5;
			break;
		case "formation_6":
			formIndex = 6;
			break;
		case "formation_7":
			formIndex = 7;
			break;
		case "formation_8":
			formIndex = 8;
			break;
		case "formation_9":
			formIndex = 9;
			break;
		case "formation_10":
			formIndex = 10;
			break;
		case "formation_11":
			formIndex = 11;
			break;
		case "formation_12":
			formIndex = 12;
			break;
		case "formation_13":
			formIndex = 13;
			break;
		case "formation_14":
			formIndex = 14;
			break;
		}
		// formIndex starts at -1, so until a known id has arrived no unlock or message happens.
		if (formIndex > -1) {
			FilesOperations.UnlockFormation (formIndex);
			EventManager.CallShowMessage (SentencesReader.instance.Translation (46), SentencesReader.instance.Translation (199));
		}
	}
}
