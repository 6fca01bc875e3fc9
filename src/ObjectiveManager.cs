/*
 * Tracks the current objective pack, saving its index and state through SaveLoadManager. Each
 * frame the current pack's objectives are updated; UpdateObjectivePack, run at start and after
 * each run, pays a finished pack's rewards and moves on, wrapping to recycableStartIndex and
 * clearing the packs from there after the last one. Objective is the base for the kinds in the
 * Objectives namespace, and ObjectivePack groups three of them with rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectiveManager : MonoBehaviour {

	public static ObjectiveManager Instance{get {return _instance;}}
	
	private static ObjectiveManager _instance;
	
	public List<ObjectivePack> objectivesPacks;

	private int currentObjectivesPackNumber;
	/// <summary>
	/// Index the cycle returns to after the last pack; with 15 packs, finishing pack 14 moves to
	/// pack 10 and clears packs 10 to 14, so it must be less than the pack count.
	/// </summary>
	public int recycableStartIndex = 10;

	void Start()
	{
		_instance = this;

		currentObjectivesPackNumber = SaveLoadManager.LoadObjectives ();
		SaveLoadManager.LoadCurrentObjectives ();
		// The saved index is used directly, so it must be less than the number of packs. A pack
		// saved as done is then moved on from, and the next one is initialized there.
		objectivesPacks [currentObjectivesPackNumber].InitializeObjectivePack ();
		UpdateObjectivePack ();
	}
	
	void Update()
	{
		// Drives per-frame checks of the three current objectives.
		objectivesPacks [currentObjectivesPackNumber].OnUpdate ();
	}

	public ObjectivePack GetCurrentObjectives()
	{
		return objectivesPacks [currentObjectivesPackNumber];
	}

	public void AddObjectivePack(ObjectivePack _objectivePack)
	{
		objectivesPacks.Add (_objectivePack);
	}

	public void ResetObjectives()
	{
		objectivesPacks [currentObjectivesPackNumber].OnReset ();
	}

	public void UpdateObjectivePack()
	{
		if (objectivesPacks [currentObjectivesPackNumber].CheckObjectivePackIsDone ()) 
		{
			// Rewards are paid before the index moves, so they come from the pack just finished.
			objectivesPacks[currentObjectivesPackNumber].ObjectiveDoneExecute();
			// Not the last pack: step to the next one; the last pack: return to
			// recycableStartIndex.
			if(currentObjectivesPackNumber != objectivesPacks.Count -1)
			{
				currentObjectivesPackNumber ++ ;
			}
			else
			{
				currentObjectivesPackNumber = recycableStartIndex;
				resetRecObjs();
			}
			// The new index is saved before the new pack is initialized.
			SaveLoadManager.SaveObjectives (currentObjectivesPackNumber);
			
			objectivesPacks[currentObjectivesPackNumber].InitializeObjectivePack ();

		}
		
		// The current objectives are saved on every call, whether or not the pack advanced.
		SaveLoadManager.SaveCurrentObjectives ();
	}

	public void resetRecObjs()
	{
		// Only the packs from the new index onward start again, with their counts cleared, so
		// packs before it stay complete.
		foreach (ObjectivePack pk in objectivesPacks.Skip(currentObjectivesPackNumber )) 
		{
			pk.isComplete = false;
			foreach(Objective o in pk.objectives)
			{
				o.isComplete = false;
				o.currentAmountDone = 0;
			}
		}
	}

}

/// <summary>
/// Base objective: subclasses hook messages in InitializeObjective and finish through
/// ObjectiveDoneExecute, which grants XP, marks the objective complete, stamps the time and saves.
/// </summary>
[Serializable]
public class Objective
{
	public int XP;
	public int id;
	public string description;
	public string PictureName;
	public int gemToSkip;
	[HideInInspector]
	public int progress; 
	[HideInInspector]
	public bool isComplete;
	[HideInInspector]
	public DateTime CompletionTime; // for future use.
	
	protected int currentAmountDone_;
	


	public virtual void InitializeObjective ()
	{

	}
	
	public virtual void ObjectiveDoneExecute()
	{
		//on objective done give fat reward (XP).
		MainGameController.Instance.Player.AddXP (XP);
		isComplete = true;
		CompletionTime = DateTime.Now;
		Debug.Log ("Done : "+ description);
		SaveLoadManager.SaveCurrentObjectives ();
		
	}
	
	public int currentAmountDone
	{
		get{return currentAmountDone_;}
		set{currentAmountDone_= value;}
	}

	/// <summary>
	/// Reads through MainGameController.Instance, so it is usable only after that controller's
	/// Start.
	/// </summary>
	protected Player player_ {get{return MainGameController.Instance.Player; }}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnReset()
	{
		//call this when lose
	}

	public virtual void CalculateProgress()
	{
		//call this when win
	}
}

[Serializable]
public class ObjectivePack
{
	[HideInInspector]
	public int packId;

	public int Gold;
	public int Xp;
	public int Gem;
	public int Rocket;
	public int SlamPotion;
	public Objective[] objectives;

	[HideInInspector]
	public bool isComplete;
	[HideInInspector]
	public DateTime CompletionTime; // for future use.
	
	
	
	/// <summary>
	/// Expects exactly three objectives; completed ones are not initialized again, so they get no
	/// listeners, but progress is worked out for all three.
	/// </summary>
	public void InitializeObjectivePack()
	{
		for(int i=0;i<3;i++)
		{	
			if(!objectives[i].isComplete)
			{
				objectives[i].InitializeObjective();
			}
			objectives[i].CalculateProgress();
		}

	}
	
	public void OnUpdate()
	{
		for(int i=0;i<3;i++)
		{	
			objectives[i].OnUpdate();
		}
	}

	public void OnReset ()
	{
		for(int i=0;i<3;i++)
		{	
			objectives[i].OnReset();
		}
	}
	
	public void AddObjective(Objective _obj)
	{
		
	}
	
	/// <summary>
	/// True only when all three objectives are complete.
	/// </summary>
	public bool CheckObjectivePackIsDone()
	{
		for(int i=0;i<3;i++)
		{	
			if(!objectives[i].isComplete)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Gold goes through AddGold, while XP, gems and consumables are added to the player's fields
	/// directly, and player data is saved before the pack is marked complete.
	/// </summary>
	public void ObjectiveDoneExecute()
	{
		MainGameController.Instance.Player.AddGold (Gold);
		MainGameController.Instance.Player.TotalXpEarned += Xp;
		MainGameController.Instance.Player.currentGems += Gem;
		MainGameController.Instance.Player.consumablesCurrentlyOwned[HelperClasses.Consumables.rocket] += Rocket;
		MainGameController.Instance.Player.consumablesCurrentlyOwned[HelperClasses.Consumables.slamPotion] += SlamPotion;

		SaveLoadManager.SavePlayerStats ();
		SaveLoadManager.SavePlayerParams ();

		isComplete = true;
		CompletionTime = DateTime.Now;
	}
	
}
