/*
 * On start, shapes the stored Farsi string with ArabicFixer and puts it in the sibling UILabel.
 */
using UnityEngine;
using ArabicSupport;

[ExecuteInEditMode]
public class FarsiTextAssigner : MonoBehaviour {

	public string _text;

	public void Start () 
	{
		GetComponent<UILabel>().text = ArabicFixer.Fix(_text);
	}
}
