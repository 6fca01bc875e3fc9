/*
 * Counts hits made with a given special, keyed by the special's enum name plus "Hit". Each message
 * advances progress, and reaching AmountToDo completes the objective and unsubscribes it.
 */
using UnityEngine;

namespace Objectives
{
	[System.Serializable]
	public class HitOjectWithSpecial : Objective
	{
		public int AmountToDo ;
		public bool MustBeConsecutive ;
		public HelperClasses.SpecialTypes specialType;
		
		
		public HitOjectWithSpecial() :base()
		{
			
		}
		
		void OnPerfect ()
		{
			currentAmountDone_++;
			CalculateProgress ();
			
			if (currentAmountDone_ >= AmountToDo) {
				ObjectiveDoneExecute ();
			}
		}
		
		public override void InitializeObjective ()
		{
			base.InitializeObjective ();
			// The "Hit" suffix keeps this key apart from the bare special name that HitSpecial
			// listens on. The same composed key is rebuilt on removal, so specialType must stay
			// fixed while subscribed.
			Messenger.AddListener (specialType.ToString () + "Hit" , OnPerfect);
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener (specialType.ToString () + "Hit" , OnPerfect);	
		}
		
		public override void OnReset ()
		{
			base.OnReset ();
			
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
