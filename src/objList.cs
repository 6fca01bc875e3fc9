using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The objectives as set in the inspector, in packs of three; MainGameController's GameStart turns
/// them into ObjectiveManager's packs.
/// </summary>
public class objList : MonoBehaviour
{
	public List<objectiveTest> objectives = new List<objectiveTest>();
}

/// <summary>
/// One objective of the list: its type says which of the typed fields holds it.
/// </summary>
[System.Serializable]
public class objectiveTest
{
	public enum objType
	{
		colllectable,
		distance,
		useSlam,
		perfectLaunch,
		reachLvl,
		hitDefender,
		hitSpecial,
		upgradeBall,
		upgradeSpecial,
		stayInAir,
		beatGK,
		useLegend,
		useItem,
		hitObjectWithSpecial,
		hitAnySpecials,
		getHighUp
	}

	public objType type;

	public Objectives.CollectItems collectableObj;
	public Objectives.DistanceTravelled distanceObj;
	public Objectives.UseSlam useSlamObj;
	public Objectives.PerfectLaunch perfectLaunchObj;
	public Objectives.ReachLevel reachLvlObj;
	public Objectives.HitDefender hitDefObj;
	public Objectives.HitSpecial hitSpecObj;
	public Objectives.UpgradeBall upgradeBallObj;
	public Objectives.UpgradeSpecial upgradeSpecialObj;
	public Objectives.StayInAir stayInAirObj;
	public Objectives.BeatKeeper beatGKObj;
	public Objectives.UseLegend useLegendObj;
	public Objectives.UseConsumable useItemObj;
	public Objectives.HitOjectWithSpecial hitObjectWithSpecialObj;
	public Objectives.HitSpecialOfAnyType hitSpecOfAllObj;
	public Objectives.GetHighUp getHighObj;
}
