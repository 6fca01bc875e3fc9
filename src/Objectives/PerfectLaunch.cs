/*
 * Counts "PerfectLaunch" messages up to AmountToDo. When MustBeConsecutive is set it also listens
 * for "PerfectLaunchFailed", which clears the count, so a failed launch breaks the streak. Both
 * subscriptions are dropped on completion.
 */
using UnityEngine;

namespace Objectives
{
	[System.Serializable]
	public class PerfectLaunch : Objective
	{
		public int AmountToDo ;
		public bool MustBeConsecutive ;
		
		
		public PerfectLaunch() :base()
		{
			
		}

		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener ( "PerfectLaunch" , onPerfectLaunch);
			
			if( MustBeConsecutive )
			{
				Messenger.AddListener ( "PerfectLaunchFailed" , resetCount);
			}
			
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ( "PerfectLaunch" , onPerfectLaunch);	
			// The failure listener exists only if MustBeConsecutive was true at initialization, so
			// the flag must keep its value until completion for add and remove to match.
			if(MustBeConsecutive)
			Messenger.RemoveListener ( "PerfectLaunchFailed" , resetCount);	
		}
		
		void onPerfectLaunch ()
		{
			currentAmountDone_ ++;
			CalculateProgress ();
			
			if( currentAmountDone_ >= AmountToDo )
			{
				ObjectiveDoneExecute ();
			}
		}
		
		void resetCount ()
		{
			OnReset ();
			if( MustBeConsecutive )
			{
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
