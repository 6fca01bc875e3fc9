/*
 * A single gem pack in the bank list: it uses the blue atlas in the Esteghlal version, labels
 * itself with its gem amount and price, and on click passes its product ID and gem amount to the
 * Bazaar_IAB controller found by tag.
 */
using UnityEngine;

public class BankItem : MonoBehaviour 
{
	public string productID;
	public int gemAmount;
    public string price;
	public UIAtlas blueAtlas;
    Beldatia.SkuDetails mySkuDetails;
    Beldatia.Bazaar_IAB bazaar;

    bool isEnabled_ = true;

    string almas = "الماس";
    string toman = "تومان";

	// Use this for initialization
	void Start () 
	{
		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			this.GetComponentInChildren<UISlicedSprite>().atlas = blueAtlas;
		}
	}

    void OnEnable()
    {
        bazaar = GameObject.FindWithTag("BAZAAR_CONTROLLER").GetComponent<Beldatia.Bazaar_IAB>();
        // Builds two lines, gem amount then price, and runs them through ArabicFixer so the
        // Persian words display with joined right-to-left letters.
        GetComponentInChildren<UILabel>().text = ArabicSupport.ArabicFixer.Fix((gemAmount + " " + almas + "\n" + price + " " + toman));
	}

    public bool IsEnabled
    {
        get
        {
            return this.isEnabled_;
        }
        set
        {
            // Colour and collider change together, so a disabled item both looks greyed out and
            // stops receiving clicks.
            this.isEnabled_ = value;
            GetComponent<UIButton>().UpdateColor(value, true);
            GetComponent<BoxCollider>().enabled = value;
        }
    }

	void OnClick()
	{
		bazaar.Buy_SKU(productID, gemAmount);
	}
}
