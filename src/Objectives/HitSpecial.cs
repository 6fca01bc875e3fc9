/*
 * Counts hits on one special, subscribed under specialToHit's enum name alone. Every message
 * increments the count and recomputes the truncated percentage, and reaching AmountToHit completes
 * the objective and unsubscribes it. MustBeConsecutive makes OnReset clear the count.
 */
using UnityEngine;
using System;

namespace Objectives
{
	[System.Serializable]
	public class HitSpecial : Objective
	{
		public int AmountToHit ;
		public bool MustBeConsecutive ;
		public HelperClasses.SpecialTypes specialToHit ;
		
		public HitSpecial () : base ()
		{
			
		}
		
		void OnSpecialHit ()
		{
			currentAmountDone_ ++ ;
			CalculateProgress () ;
			
			// Completion fires on the message that brings the count to AmountToHit; with a target
			// of 2, the second hit completes it.
			if (currentAmountDone_ >= AmountToHit) {
				ObjectiveDoneExecute () ;
			}
		}
		
		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener(specialToHit.ToString() , OnSpecialHit) ;
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener (specialToHit.ToString () , OnSpecialHit) ;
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
