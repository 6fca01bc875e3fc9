/*
 * Completes when ballUpgradeLevels[upgradeType] on the player reaches AmountToUpgrade, checked at
 * initialization and on each message named after upgradeType. On completion it unsubscribes and,
 * outside the EndResults state, opens the objectives menu through the object tagged "UIMANAGER".
 */
namespace Objectives {
	[System.Serializable]
	public class UpgradeBall : Objective
	{
		public int AmountToUpgrade;
		
		public HelperClasses.BallUpgradeItems upgradeType ;
		
		public UpgradeBall():base()
		{
			
		}
		
		void OnUpgrade () {
			if (player_.parameters.ballUpgradeLevels [upgradeType] >= AmountToUpgrade) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void InitializeObjective () {
			base.InitializeObjective () ;
			Messenger.AddListener (upgradeType.ToString (), OnUpgrade) ;
			
			if (MainGameController.Instance.Player.parameters.ballUpgradeLevels [upgradeType] >= AmountToUpgrade) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void ObjectiveDoneExecute () {
			base.ObjectiveDoneExecute () ;
			Messenger.RemoveListener (upgradeType.ToString () , OnUpgrade) ;
			
			if (!MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.EndResults))
				UnityEngine.GameObject.FindGameObjectWithTag ("UIMANAGER").GetComponent<UIManager> ().ShowObjectivesMenu (true) ;
		}
		
		public override void CalculateProgress () {
			base.CalculateProgress () ;
			
			progress = 0 ;
		}
		
	}
}
