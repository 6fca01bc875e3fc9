/// <summary>
/// The item popup's buy-with-gems button.
/// </summary>
public class ButtonDimond : ItemPopUpButton
{
	protected override void OnClick()
	{
		itemPopUp.buyItemByDimond(Price, buySound);
	}
}
