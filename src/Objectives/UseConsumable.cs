/*
 * Counts uses of one consumable, subscribed under ConsumablesToUse's enum name. Each message bumps
 * the count and progress, and reaching AmountToUse completes the objective and unsubscribes it.
 */
namespace Objectives {
	[System.Serializable]
	public class UseConsumable : Objective
	{
		public int AmountToUse ;
		public bool MustBeConsecutive ;
		public HelperClasses.Consumables ConsumablesToUse ;
		
		public UseConsumable () : base () 
		{
			
		}

		void OnLegendUse () {
			currentAmountDone_ ++ ;
			CalculateProgress () ;
			
			if (currentAmountDone_ >= AmountToUse) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void InitializeObjective () {
			base.InitializeObjective () ;
			Messenger.AddListener (ConsumablesToUse.ToString () , OnLegendUse) ;
		}
		
		public override void ObjectiveDoneExecute () {
			base.ObjectiveDoneExecute () ;
			Messenger.RemoveListener (ConsumablesToUse.ToString () , OnLegendUse) ;
		}
		
		public override void OnReset () {
			base.OnReset () ;
			
			// With MustBeConsecutive, 2 uses, then a reset, then 1 more use leaves the count at 1.
			if (MustBeConsecutive) {
				currentAmountDone_ = 0 ;
			}
		}
		
		public override void CalculateProgress () {
			base.CalculateProgress ();
			
			progress = (int)(((float) currentAmountDone_/  (float)AmountToUse) * 100) ;
		}
		
	}
}
