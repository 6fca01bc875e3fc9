/*
 * Counts uses of one legend, keyed by legendToUse's enum name: each message increments the count,
 * recomputes progress, and completes the objective at AmountToUse.
 */
namespace Objectives {
	[System.Serializable]
	public class UseLegend : Objective
	{
		public int AmountToUse ;
		public bool MustBeConsecutive ;
		public HelperClasses.Legends legendToUse ;
		
		public UseLegend () : base () 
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
			Messenger.AddListener (legendToUse.ToString () , OnLegendUse) ;
		}
		
		public override void ObjectiveDoneExecute () {
			base.ObjectiveDoneExecute () ;
			Messenger.RemoveListener (legendToUse.ToString () , OnLegendUse) ;
		}
		
		public override void OnReset () {
			base.OnReset () ;
			
			if (MustBeConsecutive) {
				currentAmountDone_ = 0 ;
			}
		}
		
		public override void CalculateProgress () {
			base.CalculateProgress ();
			
			// Integer percentage after float division: 1 of 4 uses gives 25, and 2 of 3 gives 66.
			progress = (int)(((float) currentAmountDone_/  (float)AmountToUse) * 100) ;
		}
		
	}
}
