/*
 * Completes once the player's currentLevel reaches lvlToReach. It checks at initialization and
 * again on every "LevelUp" message; progress stays 0.
 */
using UnityEngine;
using System;

namespace Objectives
{
	[System.Serializable]
	public class ReachLevel : Objective
	{
		public int lvlToReach ;
		
		
		public ReachLevel() :base()
		{
			
		}

		public override void  InitializeObjective ()
		{
			base.InitializeObjective ();
			Messenger.AddListener ( "LevelUp" , onLevelUp);
			
			// Subscribing before this check means a goal that is already met completes at once and
			// unsubscribes in the same call.
			if( MainGameController.Instance.Player.currentLevel >= lvlToReach ) {
				ObjectiveDoneExecute();
			}
		}
		
		public override void ObjectiveDoneExecute ()
		{
			base.ObjectiveDoneExecute ();
			Messenger.RemoveListener ( "LevelUp" , onLevelUp);	
		}
		
		void onLevelUp ()
		{
			if(player_.currentLevel >= lvlToReach){
				ObjectiveDoneExecute ();
			}
		}
		
		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			
			
			progress = 0;			
		}
		

		
		
	}
	

}
