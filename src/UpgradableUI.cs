/*
 * Write-only level setters that fill the child sprite: item levels in steps of 1/11, so level 11
 * fills it, and special levels in steps of 1/6.
 */
using UnityEngine;

public class UpgradableUI : MonoBehaviour {

	public int currentItemLevel 
	{
		set{
			GetComponentInChildren<UIFilledSprite>().fillAmount = 0.09090909f * value; 
		}
	}
	public int currentSpecialLevel 
	{
		set{
			GetComponentInChildren<UIFilledSprite>().fillAmount = 0.16666667f * value; 
		}
	}
}
