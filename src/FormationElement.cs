/*
 * Shop entry for the formation at index formIntId. It shows the formation's name and icon and
 * sells it for hard coins. Enabling subscribes to the video-reward event and the buy button, and
 * disabling removes both. A purchase checks the balance, records the spend, unlocks the formation,
 * and then refreshes the price label and the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationElement : MonoBehaviour
{
	public string formStrId = string.Empty;
	public int formIntId = 0;

	[Header ("UI Product Elements")]
	public Text formName;
	public Image formIcon;
	public Text productHcPrice;
	public Button btnHcPurchase;


    /// <summary>
    /// Init runs on every enable and OnDisable undoes its two subscriptions, so handlers do not
    /// pile up over repeated enable cycles.
    /// </summary>
    void OnEnable()
	{
		Init ();
	}

	void Init()
	{
		formName.text = FormationsManager.GetFormationByIndex (formIntId).formName;
		formIcon.sprite = FormationsManager.GetFormationByIndex (formIntId).formIcon;

		EventManager.OnVideoRewardEnds += UpdatePurchasesData;
		btnHcPurchase.onClick.AddListener (HcPurchaseProduct);
		UpdatePurchasesData ();
	}

	void OnDisable ()
	{
		EventManager.OnVideoRewardEnds -= UpdatePurchasesData;
		btnHcPurchase.onClick.RemoveListener (HcPurchaseProduct);
	}

	void HcPurchaseProduct()
	{
		SavedPlayerData spd = FilesOperations.ReadSavedPlayerData ();
		// The balance check reads playerHardCoins, but the charge goes into addedPlayerHardCoins
		// as a negative amount; for example, a price of 50 adds -50.
		if (spd.playerHardCoins < GlobalConfiguration.formationHcPrice) {
			EventManager.CallShowMessage (SentencesReader.instance.Translation (44), SentencesReader.instance.Translation (121));
			return;
		}
		spd.addedPlayerHardCoins += GlobalConfiguration.formationHcPrice * -1;
		FilesOperations.SavePlayerData (spd);
		EventManager.CallHardCoinsValueChanges ();

		// The formation is unlocked only after the spend is saved, and the refresh then hides the
		// button for the owned item.
		FilesOperations.UnlockFormation (formIntId);
		UpdatePurchasesData ();
	}

	void UpdatePurchasesData()
	{
		// An owned formation shows an empty price and no buy button, and an unowned one shows the
		// configured price.
		productHcPrice.text = FilesOperations.IsFormationAvailable (formIntId) ? string.Empty : GlobalConfiguration.formationHcPrice.ToString ();
		btnHcPurchase.gameObject.SetActive (!FilesOperations.IsFormationAvailable (formIntId));
	}
}
