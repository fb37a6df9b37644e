using UnityEngine;

/// <summary>
/// Buys the store's products; every product sold is a bag.
/// </summary>
public class InAppPurchases : MonoBehaviour {

	/// <summary>
	/// The bag is unlocked only when the store answers that it is paid.
	/// </summary>
	public static void buyItem(string productId)
	{
		if (BillingService.Purchase(productId))
		{
			CharacterUI._instance.UnlockABag();
		}
		else
		{
			Debug.Log("Purchase of " + productId + " not completed.");
		}
	}
}
