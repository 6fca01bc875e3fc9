/*
 * Shows the blue and red share as two complementary fills, a sliding marker and two percentage
 * labels; Start must have found the child widgets before SetValue is called.
 */
using UnityEngine;

public class ShareRatioBar : MonoBehaviour
{
	private const int BAR_START_X = -116;
	private const int BAR_END_X = 117;

	private UIFilledSprite _blueFill;
	private UIFilledSprite _redFill;

	private UILabel _redLabel;
	private UILabel _blueLabel;
	private Transform _bar;

	// Use this for initialization
	void Start ()
    {
		_blueFill = transform.FindChild("BlueFill").GetComponent<UIFilledSprite>();
		_redFill = transform.FindChild("RedFill").GetComponent<UIFilledSprite>();
		_bar = transform.FindChild("Bar");
		_redLabel = transform.FindChild("LabelTopRed").GetComponent<UILabel>();
		_blueLabel = transform.FindChild("LabelTopBlue").GetComponent<UILabel>();
	}
	
	public void SetValue (float blueShare)
    {
		_blueFill.fillAmount = blueShare;
		_redFill.fillAmount = 1 - blueShare;
		Vector3 barLocalPosition = _bar.localPosition;
		// Maps blueShare from 0 to 1 linearly onto x from -116 to 117. Example: 0.3 gives -116 +
		// 233 * 0.3 = -46.1.
		barLocalPosition.x = BAR_START_X + (BAR_END_X - BAR_START_X) * blueShare;
		_bar.localPosition = barLocalPosition;
		
		// Each label is rounded on its own from its share times 100. Example: 0.3 shows 30 and 70.
		_blueLabel.text = Mathf.RoundToInt(blueShare * 100).ToString();
		_redLabel.text = Mathf.RoundToInt((1-blueShare) * 100).ToString();
	}
}
