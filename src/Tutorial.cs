/*
 * A serializable tutorial step that a controller polls: after attachToUpdateEvent subscribes it,
 * each controller tick runs Update, which dispatches on tutorialType to one handler. Each handler
 * checks the game state, ball position, shop contents or saved keys, and when its conditions hold
 * it calls activateTutorial with an optional target object and saves a completion key through
 * SaveLoadManager. Several types run only while this step is at index 0 of the controller's
 * tutorials list, so those steps show in list order. The slam fill and slam error steps first wait
 * for Messenger events that set private flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Tutorial{
	
	/// <summary>
	/// Selects which handler Update runs; the enum fields below are read only by the handler that
	/// matches them.
	/// </summary>
	public TutorialType tutorialType;
	public MenuButtonHandler.menuTypes menuType;
	public HelperClasses.DefenderTypes defenderType;
	public HelperClasses.SpecialTypes specialType;
	public HelperClasses.Consumables consumableType;
	public HelperClasses.ItemTypes itemType;
	public HelperClasses.Legends legendType;
	public HandState handState;
	public float tappingFPS;
	public TutorialArrowPosition arrowPosition;
	public string tutorialImageName;
	public string tutorialDescription;
	public string miniGameImageName;
	public int miniGameImageWidth; 
	public int panelOffset;
	public int panelOffsetY;
	
	/// <summary>
	/// Set by the SLAM_FILL_TUT listener; handleSlamFill will not show anything until it is true.
	/// </summary>
	private bool isFilled = false;
	/// <summary>
	/// Set by the SLAM_ERROR_TUT listener; handleSlamError waits for it.
	/// </summary>
	private bool userIsStupid = false;
	/// <summary>
	/// Makes Update register the slam fill listener on its first pass only, rather than on every
	/// tick.
	/// </summary>
	private bool isAdded = false;
	private bool isAddedError = false;
	private TutorialController tutorialController;
	/// <summary>
	/// Not persisted, so it lasts only as long as this object; once set, the Striker legend tip
	/// stays off even if FirstKeeperSeen is saved later.
	/// </summary>
	private bool disableDayiTutorialForCurrentRun;


	public void Start(){
		Debug.Log("Start!!!");
		if (tutorialType == TutorialType.SlamFill) {
			Messenger.AddListener("SLAM_FILL_TUT", showSlamFill);
		}
		
	}
	void showSlamFill(){
		isFilled = true;
	}
	void showSlamError(){
		userIsStupid = true;
	}

	//Acivate corresponding tutorial tip
	public void Update(){
		
		// When a handler sets lockTutShow, every step that shares the controller stops evaluating
		// until the lock is cleared.
		if (!tutorialController.lockTutShow) {
			switch (tutorialType)
			{
				
			case TutorialType.MenuButton:
				// Only the head of the list runs, so a later menu-button step waits until earlier
				// steps leave the list.
				if (tutorialController.tutorials.IndexOf(this)==0)
				{
					handleMenuButton();
				}
				break;
				
			case TutorialType.Special:
				handleSpecial();
				break;
				
				
			case TutorialType.Consumable:
				if (tutorialController.tutorials.IndexOf(this)==0){
					handleConsumables();
				}
				break;
				
			case TutorialType.Legends:
				handleLegends();
				break;
				
			case TutorialType.ItemCategory:
				if (tutorialController.tutorials.IndexOf(this)==0){
					handleCategory();
				}
				break;
			case TutorialType.SlamUse:
				handleSlamUse();
				break;
			case TutorialType.FirstShoot:
				handleFirstShoot();
				break;
			case TutorialType.GoalKeerper:
				handleGoalKeeper();
				break;
			case TutorialType.ShopIntro:
				if (tutorialController.tutorials.IndexOf(this)==0){
					handleShopIntro();
				}
				break;
			case TutorialType.SlamFill:
				// The flag is per instance, so AddListener is reached once from here.
				if (!isAdded){
					Messenger.AddListener("SLAM_FILL_TUT", showSlamFill);
					isAdded= true;
				}
				handleSlamFill();
				break;
			case TutorialType.SlamError:
				if (!isAddedError){
					Messenger.AddListener("SLAM_ERROR_TUT", showSlamError);
					isAddedError= true;
				}
				handleSlamError();
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Must be called before the first Update, because Update and every handler dereference
	/// tutorialController.
	/// </summary>
	public void attachToUpdateEvent(TutorialController tutorialController){
		this.tutorialController = tutorialController;
		this.tutorialController.tutorialUpdateEvent += this.Update;
	}
	/// <summary>
	/// Removing the step from the list lets the next step reach index 0, which unblocks the
	/// head-only handlers.
	/// </summary>
	public void detachFromUpdateEvent(){
		tutorialController.tutorials.Remove(this);
		tutorialController.tutorialUpdateEvent -= this.Update;
	}
	private void handleMenuButton(){
		if (MainGameController.Instance.IsActiveState( HelperClasses.MainGameManagerStates.Shop))
		{
			foreach (MenuButtonHandler menu in tutorialController.menuButtonHandlers)
			{
				if (menu.relatedMenu==this.menuType)
				{
					if (menu.relatedMenu==MenuButtonHandler.menuTypes.bank)
					{
						// Bank buttons at a positive world x are skipped, so only a bank button at
						// x <= 0 can be the target.
						if (menu.transform.position.x > 0)
							continue;
					}
					tutorialController.activateTutorial(true, this, menu.gameObject);
					tutorialController.lockTutShow = true;
					// MBTI counts activations of menu-button steps and is reset to 0 once none
					// remain.
					PlayerPrefs.SetInt("MBTI", PlayerPrefs.GetInt ("MBTI") + 1);
				}
			}
			
			// This check runs on every call in the Shop state. It saves the MenuButton key only
			// after every MenuButton step has left the controller's list.
			if (!tutorialController.tutorials.Any(t=>t.tutorialType==TutorialType.MenuButton))
			{
				SaveLoadManager.SaveKeyWithString(TutorialType.MenuButton.ToString(), true);
				PlayerPrefs.SetInt("MBTI", 0);
			}
		}
	}
	private void handleCategory(){
		if (MainGameController.Instance.IsActiveState( HelperClasses.MainGameManagerStates.Shop))
		{
			// Scans the scene on each call. Every category whose itemType matches is activated in
			// turn.
			CategoryItem[] categories = GameObject.FindObjectsOfType<CategoryItem>();
			
			foreach (CategoryItem category in categories)
			{
				if (category.itemType==this.itemType)
				{	
					tutorialController.activateTutorial( true, this, category.gameObject);
					SaveLoadManager.SaveKeyWithString(TutorialType.ItemCategory.ToString(), true);
					tutorialController.lockTutShow = true;
				}
			}
		}
	}
	private void handleSpecial(){
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play))
		{
			if (tutorialController.ballMovement!=null&& tutorialController.ballMovement.IsActiveState(HelperClasses.BallStates.SpecialControlled))
			{
				// Fires only while the ball is under special control and its active special
				// matches this step. The saved key is the special's name, not the tutorial type.
				if (tutorialController.ballMovement.ActiveSpecial.specialType==this.specialType)
				{
					tutorialController.activateTutorial( false, this, tutorialController.ballMovement.ActiveSpecial.gameObject);
					SaveLoadManager.SaveKeyWithString(this.specialType.ToString(), true);
				}
			}
		}
	}
	
	private void handleFirstShoot(){
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Launch))
		{
			tutorialController.activateTutorial( false, this, null);
			SaveLoadManager.SaveKeyWithString(TutorialType.FirstShoot.ToString(), true);
		}
		
	}
	private void handleShopIntro(){
		
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Shop) && tutorialController.shopManager!=null){
			
			tutorialController.activateTutorial(false, this, tutorialController.shopManager.gameObject);
			SaveLoadManager.SaveKeyWithString(TutorialType.ShopIntro.ToString(), true);
		}
		
	}
	private void handleSlamUse(){
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play) && tutorialController.ballMovement!=null){
			
			// Every test must pass. For example, a ball at x 450 and y 60 with
			// currentAvailableSlam 1 fires, while the same ball with no slam available does not.
			if (tutorialController.ballMovement.gameObject.transform.position.y > 50){
				if (tutorialController.ballMovement.gameObject.transform.position.x > 400){
					if (tutorialController.ballMovement.currentAvailableSlam!=0){
						tutorialController.activateTutorial(true, this, null);
						SaveLoadManager.SaveKeyWithString(TutorialType.SlamUse.ToString(), true);
					}
				}
			}
			
		}
		
	}
	
	private void handleSlamFill(){
		
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play) 
		    && tutorialController.ballMovement!=null){
			
			// Requires the fill event, a ball past x 1000 and an already saved SlamUse key. The
			// listener is removed after activation.
			if (tutorialController.ballMovement.gameObject.transform.position.x > 1000){
				if (isFilled){
					if (SaveLoadManager.LaodKeyWithString(TutorialType.SlamUse.ToString())){
						tutorialController.activateTutorial(true, this, MonoBehaviour.FindObjectOfType<SlamIconManager>().gameObject);
						SaveLoadManager.SaveKeyWithString(TutorialType.SlamFill.ToString(), true);

						Messenger.RemoveListener("SLAM_FILL_TUT",showSlamFill);
					}
				}
			}
			
		}
		
	}
	private void handleSlamError(){
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play) 
		    && tutorialController.ballMovement!=null ){
			
			// Same pattern as slam fill, with a lower x threshold of 500 and the error event flag.
			if (tutorialController.ballMovement.gameObject.transform.position.x > 500){
				if (userIsStupid){
					if (SaveLoadManager.LaodKeyWithString(TutorialType.SlamUse.ToString())){
						tutorialController.activateTutorial(true, this, MonoBehaviour.FindObjectOfType<SlamIconManager>().gameObject);
						SaveLoadManager.SaveKeyWithString(TutorialType.SlamError.ToString(), true);

						Messenger.RemoveListener("SLAM_ERROR_TUT",showSlamError);
					}
				}
			}
			
		}
		
	}
	
	private void handleGoalKeeper(){
		
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play) && tutorialController.ballMovement!=null){
			
			
			if (tutorialController.ballMovement.IsActiveState(HelperClasses.BallStates.GoalKeeperChallenge)){
				// Shown only when the ball is in the goalkeeper challenge and the avatar is
				// volleying.
				if (tutorialController.ballMovement.PlayerAvatar.GetComponent<PlayerAvatar>().IsActiveState( HelperClasses.playerAvatarStates.Volley)){
					tutorialController.activateTutorial(false, this, null);
					SaveLoadManager.SaveKeyWithString(TutorialType.GoalKeerper.ToString(), true);
				}
			}
			
		}
		
		
	}
	private void handleConsumables(){
		if (tutorialController.shopManager!=null && MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Shop))
		{
			foreach (GameObject go in tutorialController.shopManager.itemObjects){
				// Only active shop entries of the Items type are checked, and only the entry
				// holding this step's consumable is targeted.
				if (go.GetComponent<ShopItemUI>().ItemType == HelperClasses.ItemTypes.Items )
				{
					if (go.activeSelf){
						if (go.GetComponent<ShopItemUI>().consumableItem.consumableType==this.consumableType){
							
							tutorialController.activateTutorial(true, this, go);
							SaveLoadManager.SaveKeyWithString(TutorialType.Consumable.ToString(), true);
						}
					}
				}
			}
			
		}
	}
	private void handleLegends(){
		switch (legendType){
			
			
			
		case HelperClasses.Legends.Striker:
			if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Play)
			    && tutorialController.ballMovement!=null
			    && tutorialController.ballMovement.IsActiveState(HelperClasses.BallStates.GoalKeeperChallenge) )
			    {
					// If FirstKeeperSeen is missing when the goalkeeper challenge is first seen,
					// the else branch sets the flag, and this tip is suppressed for the rest of
					// the run.
					if ( SaveLoadManager.LaodKeyWithString("FirstKeeperSeen") && !disableDayiTutorialForCurrentRun){
						ActivateDayi activateDayi = MonoBehaviour.FindObjectOfType<ActivateDayi>();
						if (activateDayi != null){
						    // The player is given one gem before the tip is shown.
						    MainGameController.Instance.Player.currentGems ++;
							tutorialController.activateTutorial(true, this, activateDayi.gameObject);
							SaveLoadManager.SaveKeyWithString(legendType.ToString(), true);
						}
		
					}else{
						disableDayiTutorialForCurrentRun = true;
					}
				}
			break;
			
		case HelperClasses.Legends.Midfielder:
			// Runs in the Launch state and only from level 4 upward, since the test is
			// currentLevel > 3. It also grants one gem.
			if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Launch)
				&& MainGameController.Instance.Player.currentLevel > 3)
				{
				ActivateHeadStart activateHeadStart = MonoBehaviour.FindObjectOfType<ActivateHeadStart>();
				if (activateHeadStart != null){
						MainGameController.Instance.Player.currentGems ++;
					tutorialController.activateTutorial(true, this, activateHeadStart.gameObject);
						SaveLoadManager.SaveKeyWithString(legendType.ToString(), true);
				}		
			}
			break;
		}
	}
}
