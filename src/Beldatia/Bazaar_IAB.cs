using UnityEngine;

namespace Beldatia
{
	/// <summary>
	/// A product as the store describes it.
	/// </summary>
	public class SkuDetails
	{
		public string productId;
		public string price;
		public string title;
		public string description;
	}

	/// <summary>
	/// The game's wrapper over the store's billing plug-in (on the object tagged
	/// BAZAAR_CONTROLLER): a paid purchase adds its gems and saves them; any other answer adds
	/// nothing and tells the player.
	/// </summary>
	public class Bazaar_IAB : MonoBehaviour
	{
		public UILabel messageLabel;
		public string notPaidMessage = "خرید انجام نشد";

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
			if (messageLabel != null)
				messageLabel.text = ArabicSupport.ArabicFixer.Fix(notPaidMessage);
			pendingSku = null;
		}
	}
}
