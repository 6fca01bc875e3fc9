/*
 * Closes the skip popup without spending gems by calling Finish on its handler.
 */
using UnityEngine;

public class PopUpSkipNo : MonoBehaviour {

	public PopUpSkipHandler ppsh;
	
	void OnClick()
	{
		ppsh.Finish();
	}
}
