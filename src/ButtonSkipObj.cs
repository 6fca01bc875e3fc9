using UnityEngine;

/// <summary>
/// An objective's skip button: opens the skip popup for that objective.
/// </summary>
public class ButtonSkipObj : MonoBehaviour
{
	[HideInInspector]
	public EndLevelScreen els;
	[HideInInspector]
	public Objective ObjectiveTemp;
	// Set on the objectives panel's buttons; the end screen's leave it empty.
	public PanelObjectiveHandler poh;
	public PopUpSkipHandler ppsh;

	void OnClick()
	{
		PopUpSkipYes yes = ppsh.yesButton.GetComponent<PopUpSkipYes>();
		yes.ObjectiveTemp = ObjectiveTemp;
		yes.els = els;
		yes.poh = poh;
		yes.ppsh = ppsh;
		ppsh.objectiveTemp = ObjectiveTemp;
		ppsh.Prepare();
	}
}
