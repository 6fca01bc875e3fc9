/// <summary>
/// The item popup's buy-with-gold button.
/// </summary>
public class ButtonGold : ItemPopUpButton
{
	protected override void OnClick()
	{
		itemPopUp.buyItemByGold(Price, buySound);
	}
}
