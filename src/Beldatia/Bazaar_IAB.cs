using UnityEngine;

namespace Beldatia
{
	/// <summary>
	/// A product as the store describes it.
	/// </summary>
	public class SkuDetails
	{
	}

	/// <summary>
	/// The game's wrapper over the store's billing plug-in (on the object tagged
	/// BAZAAR_CONTROLLER): a paid purchase adds its gems and saves them; any other answer adds
	/// nothing and is logged.
	/// </summary>
	public class Bazaar_IAB : MonoBehaviour
	{
		private string pendingSku;
		private int pendingGems;

		void OnEnable()
		{
			Bazaar_IABAndroidManager.purchaseSucceededEvent += purchaseSucceeded;
			Bazaar_IABAndroidManager.purchaseFailedEvent += purchaseFailed;
		}

		void OnDisable()
		{
			Bazaar_IABAndroidManager.purchaseSucceededEvent -= purchaseSucceeded;
			Bazaar_IABAndroidManager.purchaseFailedEvent -= purchaseFailed;
		}

		public void Buy_SKU(string productId, int gemAmount)
		{
			pendingSku = productId;
			pendingGems = gemAmount;
			Bazaar_IABAndroidManager.purchaseProduct(productId);
		}

		void purchaseSucceeded(string sku)
		{
			if (sku != pendingSku)
				return;
			MainGameController.Instance.Player.currentGems += pendingGems;
			SaveLoadManager.SavePlayerStats();
			pendingSku = null;
		}

		void purchaseFailed(string error)
		{
			Debug.Log(error);
			pendingSku = null;
		}
	}
}
