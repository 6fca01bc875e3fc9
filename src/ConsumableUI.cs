using UnityEngine;
using ArabicSupport;

/// <summary>
/// The item popup's panel for a consumable: how many the player owns.
/// </summary>
public class ConsumableUI : MonoBehaviour
{
	public UILabel amountLabel;

	public string currentAmount
	{
		get { return amountLabel.text; }
		set { amountLabel.text = ArabicFixer.Fix(value); }
	}
}
