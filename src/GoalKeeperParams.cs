/*
 * Per-keeper tuning edited in the inspector and read by the goalkeeper manager: placement, tapping
 * limits, per-upgrade-level speed lists and post-goal speed changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GoalKeeperParams
{
	public int distanceToPlace;
	[HideInInspector]
	public float playerReachedDistance;
	public List<int> speedToPass;
	public int minSpeedToAutoPass;
	public List<float> speedReduction;
	public int TapsNeededToFill;
	public int  minTapsNeededToFill;
	public int maxTapsNeededToFill;
	public float DecreaseRatio;
	public float duration;
	public float DayiSpeedBoost=50;
}
