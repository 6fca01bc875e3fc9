/*
 * Counts "Slamed" messages toward AmountToDo, raising progress on each and completing, with
 * unsubscription, once the count reaches it. MustBeConsecutive clears the count on reset.
 */
using UnityEngine;
namespace Objectives
{
	[System.Serializable]
	public class UseSlam : Objective
	{
		public int AmountToDo ;
		public bool MustBeConsecutive ;
		
		
		public UseSlam() :base()
		{
			
		}
		
	
		
		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener ( "Slamed" , onSlamed);
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ( "Slamed" , onSlamed);	
		}
		
		void onSlamed ()
		{
			currentAmountDone_ ++;
			CalculateProgress ();
			
			// The check runs after progress is updated, so the final slam reports 100 before
			// completion runs.
			if( currentAmountDone_ >= AmountToDo )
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
			
			progress = (int)(((float)currentAmountDone_ / (float)AmountToDo) * 100);			
		}
		
		
	}


}
