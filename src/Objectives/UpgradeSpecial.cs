/*
 * Works like UpgradeBall for specials: specialUpgradeLevels[upgradeType] is compared with
 * AmountToUpgrade at initialization and on each message named after upgradeType. Completion
 * unsubscribes and shows the objectives menu except during EndResults.
 */
namespace Objectives {
	[System.Serializable]
	public class UpgradeSpecial : Objective
	{
		public int AmountToUpgrade;
		
		public HelperClasses.SpecialUpgradeItems upgradeType ;
		
		public UpgradeSpecial():base()
		{
			
		}

		void OnUpgrade () {
			if (player_.parameters.specialUpgradeLevels [upgradeType] >= AmountToUpgrade) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void InitializeObjective () {
			base.InitializeObjective () ;
			Messenger.AddListener (upgradeType.ToString (), OnUpgrade) ;
			
			if (MainGameController.Instance.Player.parameters.specialUpgradeLevels [upgradeType] >= AmountToUpgrade) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void ObjectiveDoneExecute () {
			base.ObjectiveDoneExecute();
			Messenger.RemoveListener (upgradeType.ToString () , OnUpgrade) ;
			
			// Requires an active object tagged "UIMANAGER" that carries a UIManager component
			// whenever this branch runs.
			if (!MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.EndResults))
				UnityEngine.GameObject.FindGameObjectWithTag ("UIMANAGER").GetComponent<UIManager> ().ShowObjectivesMenu (true) ;
		}
		
		public override void CalculateProgress () {
			base.CalculateProgress () ;
			
			progress = 0 ;
		}
		
	}
}
