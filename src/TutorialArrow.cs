/*
 * Orients and offsets an arrow relative to its parent for one TutorialArrowPosition. Start and
 * Update do nothing, so SetPosition must be called after the position and offsets are set.
 * Diagonal positions use xOffset and yOffset, left and right use horizontalOffset, and top and
 * bottom use verticalOffset.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {

	public TutorialArrowPosition tutorialArrowPosition;
	public GameObject target;
	public GameObject tutorialBox;
	public GameObject icon;
	public float xOffset;
	public float yOffset;
	public float horizontalOffset;
	public float verticalOffset;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	public void SetPosition(){
		// Each case negates offsets to reach its side. For example, TopRight with xOffset 20 and
		// yOffset 30 gives localPosition (20, 30) and a z rotation of -45. An unlisted value
		// leaves the transform unchanged.
		switch (tutorialArrowPosition) {
			
		case TutorialArrowPosition.BottomLeft:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 135));
			transform.localPosition = new Vector3(-xOffset,-yOffset);
			break;
		case TutorialArrowPosition.BottomRight:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -135));
			transform.localPosition = new Vector3(xOffset,-yOffset);
			break;
		case TutorialArrowPosition.TopLeft:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
			transform.localPosition = new Vector3(-xOffset,yOffset);
			break;
		case TutorialArrowPosition.TopRight:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
			transform.localPosition = new Vector3(xOffset,yOffset);
			break;
		case TutorialArrowPosition.Right:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
			transform.localPosition = new Vector3(horizontalOffset,0);
			break;
		case TutorialArrowPosition.Left:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			transform.localPosition = new Vector3(-horizontalOffset,0);
			break;
		case TutorialArrowPosition.Top:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			transform.localPosition = new Vector3(0,verticalOffset);
			break;
		case TutorialArrowPosition.Bottom:
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
			transform.localPosition = new Vector3(0,-verticalOffset);
			break;
			
		}
	}
}
