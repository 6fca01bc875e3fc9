/*
 * Counts "BeatKeeper" messages toward AmountToBeat, updating a 0–100 progress value on each and
 * completing once the count is reached. InitializeObjective subscribes and ObjectiveDoneExecute
 * unsubscribes. With MustBeConsecutive set, OnReset drops the count back to zero.
 */
using UnityEngine;

namespace Objectives
{
	[System.Serializable]
	public class BeatKeeper : Objective
	{
		public int AmountToBeat ;
		public bool MustBeConsecutive ;
		
		
		public BeatKeeper() :base()
		{
			
		}
		
		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener ( "BeatKeeper" , onBeatKeeper);
			
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ( "BeatKeeper" , onBeatKeeper);	
		}
		
		void onBeatKeeper ()
		{
			currentAmountDone_ ++;
			CalculateProgress ();
			
			if( currentAmountDone_ >= AmountToBeat )
			{
				ObjectiveDoneExecute ();
			}
		}
		
		public override void OnReset ()
		{
			base.OnReset ();
			
			if( MustBeConsecutive )
			{
				currentAmountDone_ = 0;
			}
		}
		
		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			
			// Truncated percentage: 3 of 4 gives 75, and 1 of 3 gives 33.
			progress = (int)(((float)currentAmountDone_ / (float)AmountToBeat) * 100);			
		}
		
		
	}
	

}
