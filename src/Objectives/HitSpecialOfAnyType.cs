/*
 * Counts hits on specials of any kind through the single "JustHit" message rather than per-type
 * keys, completing and unsubscribing at AmountToHit.
 */
using UnityEngine;
using System;

namespace Objectives
{
	[System.Serializable]
	public class HitSpecialOfAnyType : Objective
	{
		public int AmountToHit ;
		public bool MustBeConsecutive ;
		
		
		public HitSpecialOfAnyType () : base ()
		{
			
		}
		
		void OnSpecialHit ()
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
			Messenger.AddListener ("JustHit" , OnSpecialHit) ;
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ("JustHit" , OnSpecialHit) ;
		}
		
		public override void  OnReset ()
		{
			base.OnReset ();
			
			// With MustBeConsecutive, a reset discards partial progress, so all AmountToHit hits
			// must land between two resets.
			if (MustBeConsecutive) {
				currentAmountDone_ = 0 ;
			}
		
		}
		
		public override void  CalculateProgress ()
		{
			base.CalculateProgress ();
			
			// 2 of 3 hits yields 66, because the cast truncates.
			progress = (int)(((float)currentAmountDone_ / (float)AmountToHit) * 100) ;
		}
	}

}
