/*
 * Counts hits on one defender type, listening on the message named by defenderToHit's enum text.
 * Each hit raises progress, and reaching AmountToHit completes the objective and removes the
 * listener.
 */
using UnityEngine;
using System;

namespace Objectives
{
	[System.Serializable]
	public class HitDefender : Objective
	{
		public int AmountToHit ;
		public bool MustBeConsecutive ;
		public HelperClasses.DefenderTypes defenderToHit ;
		
		public HitDefender () : base ()
		{
			
		}
		
		void OnDefenderHit ()
		{
			currentAmountDone_ ++ ;
			CalculateProgress () ;
			
			if (currentAmountDone_ >= AmountToHit) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			// The key is rebuilt from defenderToHit when the listener is removed, so the field
			// must not change between initialization and completion or removal uses a different
			// key.
			Messenger.AddListener (defenderToHit.ToString () , OnDefenderHit) ;
		}
		
		public override void  ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener (defenderToHit.ToString () , OnDefenderHit) ;
		}
		
		public override void  OnReset ()
		{
			base.OnReset ();
			
			if (MustBeConsecutive) {
				currentAmountDone_ = 0 ;
			}
		
		}
		
		public override void  CalculateProgress ()
		{
			base.CalculateProgress ();
			
			progress = (int)(((float)currentAmountDone_ / (float)AmountToHit) * 100) ;
		}
	}

}
