/*
 * Shows one objective in the objectives list: passes the objective and end screen to the row's
 * skip button, writes the description through ArabicFixer, and shows the done sprite for completed
 * objectives.
 */
using UnityEngine;

public class ObjectiveHandler : MonoBehaviour {

	public int ObjectiveViewerNo;

	private Objective ObjectiveTemp;
	public UILabel objDescription;

	public EndLevelScreen els;
	public UIButton b;
	// Use this for initialization
	void Start () {
		// Takes the second UILabel found among this object and its children, so the row needs at
		// least two labels in that order.
		objDescription = GetComponentsInChildren<UILabel> () [1];
	}
	
	public void ShowObjective(Objective obj)
	{
		ObjectiveTemp = obj;
		b.GetComponent<ButtonSkipObj> ().els = els;
		b.GetComponent<ButtonSkipObj> ().ObjectiveTemp = ObjectiveTemp;
		// A non-zero progress is appended as a percentage, e.g. progress 40 adds "40 % " after the
		// description.
		if (obj.progress != 0) {
			objDescription.text = ArabicSupport.ArabicFixer.Fix (obj.description + obj.progress + " % ");
		} else {
			objDescription.text = ArabicSupport.ArabicFixer.Fix (obj.description);
		}
		if (ObjectiveTemp.isComplete) {
			done.gameObject.SetActive (true);
		} else {
			done.gameObject.SetActive (false);
		}
	}

	public UISprite done;

}
