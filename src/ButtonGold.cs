using UnityEngine;
using ArabicSupport;

/// <summary>
/// The item popup's buy-with-gold button: it shows its price, and a disabled one takes no clicks.
/// </summary>
public class ButtonGold : MonoBehaviour
{
	public ItemPopUp itemPopUp;
	public AudioClip buySound;

	private int price_;
	private bool isEnabled_ = true;

	public int Price
	{
		get { return price_; }
		set
		{
			price_ = value;
			GetComponentInChildren<UILabel>().text = ArabicFixer.Fix(value.ToString());
		}
	}

	public bool IsEnabled
	{
		get { return isEnabled_; }
		// Disabling also turns off the collider, so a disabled button gets no clicks.
		set
		{
			isEnabled_ = value;
			GetComponent<UIButton>().UpdateColor(value, true);
			GetComponent<BoxCollider>().enabled = value;
		}
	}

	void OnClick()
	{
		itemPopUp.buyItemByGold(Price, buySound);
	}
}
