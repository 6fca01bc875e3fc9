/*
 * Fills the objectives panel with the player's level, an XP label and fill bar, the current pack's
 * three objectives and a reward line. If the pack is already done when shown, it advances to the
 * next pack and plays the panel animation, then redraws the objectives three seconds later. The
 * pack property fetches from ObjectiveManager on every access, so redraws after
 * UpdateObjectivePack show the new pack.
 */
using UnityEngine;
using System.Collections;
using Objectives;
using ArabicSupport;

public class PanelObjectiveHandler : MonoBehaviour {
	
	public UILabel currentLevel;
	public ObjectiveHandler objHandler1;
	public ObjectiveHandler objHandler2;
	public ObjectiveHandler objHandler3;
	public UILabel packReward;
	public UIFilledSprite xpBar;
	public UILabel xp;
	
	public GameObject objectivePanel;
	
	public ShopManager shopManager;
		
	Player player_
	{
		get{ return MainGameController.Instance.Player;}
	}
	
	ObjectivePack pack
	{
		get {
			return ObjectiveManager.Instance.GetCurrentObjectives ();
		}
	}
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void showObjectives()
	{
		currentLevel.text = player_.currentLevel.ToString();
		// At or above MaxLevel, the bar is full and the label shows the last XP threshold.
		if(player_.currentLevel >= player_.MaxLevel)
		{
			xp.text = MainGameController.Instance.XPNeedToLevelUp[player_.MaxLevel - 1].ToString();
			xpBar.fillAmount = 1; 
		}
		else
		{
			xp.text = MainGameController.Instance.Player.TotalXpEarned.ToString () + " / " + MainGameController.Instance.XPNeedToLevelUp [MainGameController.Instance.Player.currentLevel].ToString();
			// Fill is the XP gained within the current level divided by that level's span: with
			// thresholds 100 and 250 and 175 earned, 75/150 = 0.5. Indexing with currentLevel - 1
			// requires currentLevel to be at least 1.
			float amount = MainGameController.Instance.Player.TotalXpEarned - MainGameController.Instance.XPNeedToLevelUp[MainGameController.Instance.Player.currentLevel - 1];
			float total = MainGameController.Instance.XPNeedToLevelUp[MainGameController.Instance.Player.currentLevel] - MainGameController.Instance.XPNeedToLevelUp[MainGameController.Instance.Player.currentLevel - 1];
			xpBar.fillAmount = amount / total;
		}
		
		// Assumes the pack holds at least three objectives.
		objHandler1.ShowObjective (pack.objectives [0]) ;
		objHandler2.ShowObjective (pack.objectives [1]) ;
		objHandler3.ShowObjective (pack.objectives [2]) ;
		
		if(ObjectiveManager.Instance.GetCurrentObjectives().CheckObjectivePackIsDone ()){
			ObjectiveManager.Instance.UpdateObjectivePack () ;
			updateObectives(true);
		}
		
		setPackRewardText();
	}
	
	public void updateObectives (bool packDone) {
		if (packDone) {
			// The redraw is delayed three seconds so the animation plays before the new pack's
			// objectives appear.
			objectivePanel.GetComponent<Animation> ().Play ("ObjectivesMenu");
			StartCoroutine (OnObjectiveAnimationFinished (3f)) ;
		}
		else {
			objHandler1.ShowObjective (pack.objectives [0]);
			objHandler2.ShowObjective (pack.objectives [1]);
			objHandler3.ShowObjective (pack.objectives [2]);
	
		}
		shopManager.showPlayerStats();
	}
	IEnumerator OnObjectiveAnimationFinished(float time)
	{
		yield return new WaitForSeconds(time);
		objHandler1.ShowObjective (pack.objectives [0]);
		objHandler2.ShowObjective (pack.objectives [1]);
		objHandler3.ShowObjective (pack.objectives [2]);
	}
	
	void setPackRewardText()
	{
		// Each nonzero reward amount is appended with its label, and zero amounts are left out.
		string s = "جايزه : ";
		if(pack.Gem != 0)
			s += pack.Gem + " الماس";
		if(pack.Gold != 0)
			s += pack.Gold + " طلا";
		if(pack.Xp != 0)
			s += pack.Xp + " امتياز تجربه";
		if(pack.Rocket != 0)
			s += pack.Rocket + " بمب";
		if(pack.SlamPotion != 0)
			s += pack.SlamPotion + " معجون ضربه چكشي";
		
		packReward.text = ArabicFixer.Fix(s) ; 
		
		
	}
}
