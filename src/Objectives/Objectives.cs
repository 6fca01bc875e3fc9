/*
 * Two objective kinds driven by messages and per-frame checks. CollectItems listens for
 * CoinCollected and completes when money or gems reach its target, counting only this round's
 * earnings when MustBeConsecutive is set. DistanceTravelled completes when the run's distance
 * exceeds its target, either at any time or, when time based, at the end of a window that starts
 * with TravelTimeStarted, failing otherwise until reset.
 */
using System;
using UnityEngine;

namespace Objectives
{
	[Serializable]
	public class CollectItems : Objective
	{	
		public int AmountToCollect;
		public bool MustBeConsecutive;
		public HelperClasses.MoneyTypes itemTypeToCollect;
		private int currentAmountCollected_;
		
		public int currentAmountCollected
		{
			get{return currentAmountCollected_;}
			set{currentAmountCollected_ =value;}
		}

		public override void InitializeObjective ()
		{
			base.InitializeObjective ();
			// The listener added here is removed on completion, so a finished objective stops
			// reacting to coins.
			Messenger.AddListener ("CoinCollected",OnGetCoin);
		}

		public override void ObjectiveDoneExecute()
		{
			base.ObjectiveDoneExecute ();

			Messenger.RemoveListener("CoinCollected", OnGetCoin);
		}

		public override void OnReset()
		{
			base.OnReset ();
			// Only the consecutive variant clears its collected count when a run is lost.
			if (MustBeConsecutive){
				currentAmountCollected_ = 0;
			}
		}

		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			progress = 0;
		}

		private void OnGetCoin()
		{
			if (itemTypeToCollect == HelperClasses.MoneyTypes.Money) {
				if (!MustBeConsecutive) {
						// Counts stored money plus this round's earnings; e.g. 300 held and 250
						// earned meets a target of 500.
						if ((player_.currentMoney + player_.moneyEarnedThisRound) >= AmountToCollect) 
						{
							ObjectiveDoneExecute ();
						}
				} else {
					// Counts only this round's earnings, which the Shop state sets to 0 on entry.
					if (player_.moneyEarnedThisRound >= AmountToCollect) 
					{
						ObjectiveDoneExecute ();
					}
				}
			} else {
				// Every type other than Money is counted as gems.
				if (!MustBeConsecutive) {
					if ((player_.currentGems + player_.gemsEarnedThisRound) >= AmountToCollect) {
						ObjectiveDoneExecute ();
					}
				} else {
					if (player_.gemsEarnedThisRound >= AmountToCollect) {
						ObjectiveDoneExecute ();
					}
				}
			}

		}
	}
}

namespace Objectives
{
	[Serializable]
	public class DistanceTravelled : Objective 
	{
		public int Distance;
		public float time;
		public bool isTimeBased;
		private float startTime;
		private bool failed;

		public override void InitializeObjective ()
		{
			// Only one message is subscribed, depending on the mode, and ObjectiveDoneExecute
			// removes the same one.
			if (isTimeBased) {
				Messenger.AddListener ("TravelTimeStarted", OnTimeTravel);
			} else {
				Messenger.AddListener ("Travelled", OnTravel);
			}
		}
		
		public override void ObjectiveDoneExecute()
		{
			base.ObjectiveDoneExecute ();
			if (isTimeBased) {
				Messenger.RemoveListener ("TravelTimeStarted", OnTimeTravel);
			} else {
				Messenger.RemoveListener ("Travelled", OnTravel);
			}
		}

		public override void CalculateProgress ()
		{
			base.CalculateProgress ();
			progress = 0;
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			if (failed)
				return;
			if (isComplete)
				return;

			if (isTimeBased) {
				// A start time of 0 means the window has not begun; TravelTimeStarted sets it and
				// OnReset clears it.
				if (startTime == 0f) 
				{
					return;
				}
				// E.g. start 12.0 and time 5: from Time.time 17.0 on, the distance must be
				// strictly greater than Distance, or the objective fails until reset.
				if (startTime + time <= Time.time) {
					if (player_.CurrentRunDistanceTravelled > Distance) {
						ObjectiveDoneExecute ();
					} else {
						failed = true;
					}
				}
			} else {
				// Without a time limit it completes on the first frame the distance strictly
				// exceeds the target.
				if (player_.CurrentRunDistanceTravelled > Distance) {
					ObjectiveDoneExecute ();
				}
			}
		}

		public override void OnReset ()
		{
			base.OnReset ();
			// Clearing both lets the next run start a fresh timed attempt.
			startTime = 0f;
			failed = false;
		}

		private void OnTravel()
		{

		}


		private void OnTimeTravel()
		{
			startTime = Time.time;
		}
	}
}
