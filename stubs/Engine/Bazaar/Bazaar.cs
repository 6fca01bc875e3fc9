// Stand-in for the store's billing plug-in. There is no store here: every purchase answers unpaid.
// Only a test's own call to SetPaidForTest makes it answer paid.
using System;
using UnityEngine;

public class Bazaar_IABAndroidManager : MonoBehaviour
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	static bool paid;

	/// <summary>For tests only: the next purchases answer paid.</summary>
	public static void SetPaidForTest(bool value) { paid = value; }

	/// <summary>Asks the store for a product; the answer comes back through the events.</summary>
	public static void purchaseProduct(string sku)
	{
		if (paid) purchaseSucceededEvent?.Invoke(sku);
		else purchaseFailedEvent?.Invoke("Purchase of " + sku + " was not paid");
	}
}
