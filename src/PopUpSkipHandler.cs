/*
 * Shows and hides the skip-confirmation popup. Prepare sets the background, disables every listed
 * collider, fills the description and activates the popup. Finish re-enables those colliders and
 * deactivates it, so each Prepare must be followed by a Finish.
 */
using UnityEngine;
using System.Collections.Generic;
using Objectives;
using ArabicSupport;

public class PopUpSkipHandler : MonoBehaviour {

	public UILabel description;
	[HideInInspector]
	public Objective objectiveTemp;
	public string descr1;
	public string diamond;
	public string descr2;
	public UIButton yesButton;
	
	public List<BoxCollider> colliders;
	public UITexture back;
	
	
	
	public void Prepare(){
		
		back.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.YesNoPopUp);
		foreach(BoxCollider b in colliders)
			b.enabled = false;
		
		description.text = ArabicFixer.Fix(descr2);
		gameObject.SetActive(true);
	}
	
	public void Finish(){
		foreach(BoxCollider b in colliders)
			b.enabled = true;
		
		gameObject.SetActive(false);
	}
	
	
}
