/*
 * On Awake, stores four offer keys: each popular offer gets a random suffix from 0 to 5, and each
 * best offer a fixed 3.
 */
using UnityEngine;

public class DailyOffer : MonoBehaviour
{
	void Awake()
	{
		SerializationManager.SaveFile ("ScPopular", "softcoins_" + Random.Range (0, 6).ToString ());
		SerializationManager.SaveFile ("ScBestOffer", "softcoins_3");

		// Random.Range with int bounds leaves out the upper bound, so 6 is never drawn.
		SerializationManager.SaveFile ("HcPopular", "hardcoins_" + Random.Range (0, 6).ToString ());
		SerializationManager.SaveFile ("HcBestOffer", "hardcoins_3");
	}
}
