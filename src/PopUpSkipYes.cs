/*
 * Confirms a skip: with enough gems, it deducts the objective's gemToSkip, completes the
 * objective, advances the pack, refreshes whichever screen is set, and closes the popup.
 */
using UnityEngine;

public class PopUpSkipYes : MonoBehaviour {

	
	[HideInInspector]
	public Objective ObjectiveTemp;
	[HideInInspector]
	public EndLevelScreen els ;
	[HideInInspector]
	public PanelObjectiveHandler poh;
	public PopUpSkipHandler ppsh;
	
	void OnClick()
	{
		if(MainGameController.Instance.Player.currentGems < ObjectiveTemp.gemToSkip)
			return;
		
		MainGameController.Instance.Player.currentGems -= ObjectiveTemp.gemToSkip;
	
		ObjectiveTemp.ObjectiveDoneExecute ();
		// Completion is read before UpdateObjectivePack, so the screen learns whether this skip
		// finished the pack.
		bool islevelUp = ObjectiveManager.Instance.GetCurrentObjectives().CheckObjectivePackIsDone ();
		ObjectiveManager.Instance.UpdateObjectivePack ();
		
		if(poh == null)
		{
			els.updateObectives (islevelUp);
			els.OnObjectiveSkipped();
		}
		else
		{
			poh.updateObectives(islevelUp);
		}
	
		ppsh.Finish();
	}
}
