/*
 * Completes when the player stays airborne long enough, measured in seconds if isTimeBased is set,
 * otherwise in run distance. Start messages and "HitGround" record start marks, and OnUpdate
 * compares elapsed time or distance against the target each frame. OnReset zeroes both marks.
 */
using UnityEngine;
using System;

namespace Objectives
{
	[System.Serializable]
	public class StayInAir : Objective
	{
		public float DistanceToStay ;
		public float TimeToStay;
		public bool isTimeBased ;
		
		
		
		/// <summary>
		/// Start marks; a startTime of 0 means no timed attempt has been recorded.
		/// </summary>
		float startTime ;
		float startDistance ;
		
		public StayInAir () : base ()
		{
			
		}
		
		public override void InitializeObjective()
		{
			
			if(isTimeBased)
			{
				Messenger.AddListener("StayInAirTimeStarted" , OnTimeTravel) ;
			}
			else{
				Messenger.AddListener("StayInAir" , OnTravel) ;
			}
			Messenger.AddListener("HitGround" , OnHitGround) ;
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			
			if(isTimeBased)
			{
				Messenger.RemoveListener("StayInAirTimeStarted" , OnTimeTravel) ;
			}
			else{
				Messenger.RemoveListener("StayInAir" , OnTravel) ;
			}
			Messenger.RemoveListener("HitGround" , OnHitGround) ;
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if(isComplete)
			return ;
			
			// Without a recorded start time, elapsed time cannot be measured yet.
			if(isTimeBased && startTime == 0)
				return ;
			
			if(isTimeBased)
			{
				// Started at 10s with TimeToStay 3, the objective completes on the first frame
				// where Time.time is 13 or more.
				if((startTime + TimeToStay) <= Time.time)
				{
					ObjectiveDoneExecute() ;
				}	
			}
			else{
				
				if(player_.CurrentRunDistanceTravelled - startDistance > DistanceToStay)
				{
					ObjectiveDoneExecute() ;
				}
			}

		}
		
		public override void OnReset ()
		{
			base.OnReset ();
			
			startTime = 0 ;
			startDistance = 0 ;
		}
		
		void OnTravel ()
		{
			
			startDistance = player_.CurrentRunDistanceTravelled ; 
		}
		void OnTimeTravel ()
		{
			startTime = Time.time ;
		}
		
		void  OnHitGround()
		{
			// Landing restamps both marks, so measurement restarts from the latest ground contact.
			startTime = Time.time ;
			startDistance = player_.CurrentRunDistanceTravelled ; 
		}
		
		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			
			progress = 0;
		}

	}
}
