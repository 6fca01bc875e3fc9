/*
 * Counts "GetHighUp" messages: each one increments the count and recomputes progress, and reaching
 * AmountToDo completes the objective, which also unsubscribes it.
 */
using UnityEngine;

namespace Objectives
{
	[System.Serializable]
	public class GetHighUp : Objective
	{
		public int AmountToDo ;
		public bool MustBeConsecutive ;
		
		
		public GetHighUp() :base()
		{
			
		}
		
		void OnPerfect ()
		{
			currentAmountDone_ ++;
			CalculateProgress ();
			
			if (currentAmountDone_ >= AmountToDo) {
				ObjectiveDoneExecute ();
			}
		}
		
		public override void InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener ("GetHighUp" , OnPerfect);
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ("GetHighUp" , OnPerfect);	
		}
		
		public override void OnReset ()
		{
			base.OnReset ();
			
			// Only consecutive objectives lose their count when the base reset runs; the others
			// keep accumulating across resets.
			if (MustBeConsecutive) {
				currentAmountDone_ = 0;
			}
		}
		
		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			
			progress = (int)(((float)currentAmountDone_ / (float)AmountToDo) * 100);			
		}
		
		
	}
	

}
