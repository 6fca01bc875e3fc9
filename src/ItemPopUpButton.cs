using UnityEngine;
using ArabicSupport;

/// <summary>
/// A buy button of the item popup: it shows its price, and a disabled one takes no clicks.
/// ButtonGold and ButtonDimond say which purchase a click makes.
/// </summary>
public abstract class ItemPopUpButton : MonoBehaviour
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

	protected abstract void OnClick();
}
