/*
 * Spawns pooled defenders and, by chance, a special ahead of the ball. Each call picks one
 * eligible entry by a randomized score and places one or more pooled objects at a random x offset
 * from the ball. It sets their speed and spawner, starts their state machine and records them. The
 * ball field must be set before Spawn runs, because eligibility, position and speed all read it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Spawner 
{
	[HideInInspector] public BallMovement ball;
	public List<DefenderSpawnerData> defenders;
	public List<SpecialSpawnerData> specials;
	public float ySpawnOffset = -12;
	public float minSpawnX;
	public float maxSpawnX;
	public float minOffsetToDeleteX;
	public float maxOffsetToDeleteX;
	public float nextSpawnOffsetIncrease;

	[HideInInspector] public HelperClasses.SpawnerSides spawnerSide;

	//---------------PlayerStuff
	public PlayerAvatar player;
	[HideInInspector] public bool playerIsSpawned = false;
	//---------------

	[HideInInspector] public List<GameObject> spawnedDefs = new List<GameObject>();
	[HideInInspector] public List<GameObject> spawnedSpecs = new List<GameObject>();
	public int lastWordIndex = 8; //goalkeeper index of which the spawner will stop getting difficult!
	[Range(0, 100)] public int specialSpawnChance = 20; 

	public void Spawn(){
		//spawn monster
		if(defenders == null)
			return;
		if(defenders.Count == 0)
			return;
		DefenderSpawnerData sd = chooseDefenderToSpawn();
		if(sd == null)
			return;
		// The int overload excludes its upper bound, so the +1 makes maxSpawnNo inclusive: min 1
		// and max 3 spawn 1 to 3.
		int no = UnityEngine.Random.Range(sd.minSpawnNo, sd.maxSpawnNo + 1);
		for(int i = 0; i < no; i++){
			float yoffset = sd.isAirBorn ? UnityEngine.Random.Range(100 , ball.BallParameters.MaxBallHeight - 30) : 0;
			GameObject monster = PoolManager.Instance.GetObject(sd.prefab.GetComponent<Defender>().poolName);
	 		monster.transform.position = new Vector3(ball.transform.position.x + UnityEngine.Random.Range(minSpawnX, maxSpawnX), ball.BallParameters.GroundYPosition + yoffset + ySpawnOffset, 0); 
 	 		monster.SetActive(true);
		 	monster.GetComponent<Defender>().Speed = chooseSpeed(sd);
		 	monster.GetComponent<Defender>().InitStateMachine();
		 	monster.GetComponent<Defender>().spawner = this;
		 	if(sd.isRival)
		 		monster.GetComponent<Defender>().GetComponentInChildren<SkinnedMeshRenderer>().materials[0].mainTexture = ALternateUVTextures.GetRelatedTexture(monster.GetComponent<Defender>().defenderType);
	 		// CREATE_COMMAND is pushed last, once position, speed, state machine, spawner and
	 		// rival texture are set.
	 		monster.GetComponent<Defender>().PushEvent("CREATE_COMMAND");
		 	spawnedDefs.Add(monster);
		}
		//spawn Special
		if(UnityEngine.Random.Range(0 , specialSpawnChance) >= UnityEngine.Random.Range(0 , 100 - specialSpawnChance))
			SpawnSpecials();
	}
	/// <summary>
	/// Each entry unlocked by the ball's x and allowed in the current world scores its spawnChance
	/// at the player's ball upgrade level plus 0-99, and the highest score wins. Because the bar
	/// starts at 0, the result is null only when no entry qualifies or every score is 0 or less.
	/// </summary>
	DefenderSpawnerData chooseDefenderToSpawn()
	{
		DefenderSpawnerData choosen = null;
		float spawnNumber = 0;
		// The goalkeeper index is clamped to lastWordIndex, so index 11 with the default 8 is
		// looked up as world 8.
		int worldIndex = MainGameController.Instance.Player.currentGoalKeeperIndex <= lastWordIndex ? MainGameController.Instance.Player.currentGoalKeeperIndex : lastWordIndex;
		foreach (DefenderSpawnerData item in defenders.Where(d => d.distanceToUnlock <= ball.transform.position.x && d.AreasToSpawn.Contains(worldIndex)))
		{
			// spawnChance needs an entry for every reachable upgrade level, or the index throws.
			float tempNo = item.spawnChance[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.spawnChance]]
			+ UnityEngine.Random.Range(0, 100);
			if(tempNo > spawnNumber){
			 	spawnNumber = tempNo;
				choosen = item;
			}
		}
		return choosen;
	}

	float chooseSpeed(SpawnerData sd)
	{
		// Float Range includes both ends, so with ball speed 10 and a 2-5 range the dependent
		// result is 12-15.
		return sd.dependantOnBallSpeed ? (ball.Speed + UnityEngine.Random.Range(sd.minSpeed, sd.maxSpeed)) : (UnityEngine.Random.Range(sd.minSpeed, sd.maxSpeed)); 
	}

	void SpawnSpecials()
	{
		//spawn monster
		if(specials == null)
			return;
		if(specials.Count == 0)
			return;
		SpecialSpawnerData sd = chooseSpecialToSpawn();
		if(sd == null)
			return;
		// Spawns at most one special per call, and its air offset starts at 70 rather than the
		// defenders' 100.
		float yoffset = sd.isAirBorn ? UnityEngine.Random.Range(70 , ball.BallParameters.MaxBallHeight - 30) : 0;
		GameObject special = PoolManager.Instance.GetObject(sd.prefab.GetComponent<Special>().poolName);
		special.transform.position = new Vector3(ball.transform.position.x + UnityEngine.Random.Range(minSpawnX, maxSpawnX), ball.BallParameters.GroundYPosition + yoffset + ySpawnOffset, 0); 
 	 	special.SetActive(true);
		special.GetComponent<Special>().Speed = chooseSpeed(sd);
		special.GetComponent<Special>().spawner = this;
		// MotorFan needs at least eight skinned renderers: the first gets the texture found by the
		// type name plus T, the eighth gets the type's own texture.
		if(special.GetComponent<Special>().specialType == HelperClasses.SpecialTypes.MotorFan)
		{
			SkinnedMeshRenderer[] renderers = special.GetComponent<Special>().GetComponentsInChildren<SkinnedMeshRenderer>();
			renderers[0].materials[0].mainTexture = ALternateUVTextures.GetRelatedTexture(special.GetComponent<Special>().specialType.ToString() + "T");
			renderers[7].materials[0].mainTexture = ALternateUVTextures.GetRelatedTexture(special.GetComponent<Special>().specialType);
		}
		else
			special.GetComponent<Special>().GetComponentInChildren<SkinnedMeshRenderer>().materials[0].mainTexture = ALternateUVTextures.GetRelatedTexture(special.GetComponent<Special>().specialType);
		special.GetComponent<Special>().InitStateMachine();
		special.GetComponent<Special>().PushEvent("CREATE_COMMAND");
		spawnedSpecs.Add(special);
	}
	SpecialSpawnerData chooseSpecialToSpawn()
	{
		SpecialSpawnerData choosen = null;
		// Scoring matches defenders, but the bar starts at 100, so an entry with spawnChance 30
		// wins only when its 0-99 draw exceeds 70.
		float spawnNumber = 100;
		int worldIndex = MainGameController.Instance.Player.currentGoalKeeperIndex <= lastWordIndex ? MainGameController.Instance.Player.currentGoalKeeperIndex : lastWordIndex;
		foreach (SpecialSpawnerData item in specials.Where(s => s.distanceToUnlock <= ball.transform.position.x && s.AreasToSpawn.Contains(worldIndex)))
		{
			float tempNo = item.spawnChance[MainGameController.Instance.Player.parameters.specialUpgradeLevels[HelperClasses.FindSpecialUpgradeData(item.specialType)]]
					+ UnityEngine.Random.Range(0, 100);
			if(tempNo > spawnNumber)
			{
			 	spawnNumber = tempNo;
				choosen = item;
			}
		}
		// A winner already at maxNoAtOnce cancels the spawn instead of falling back to the
		// runner-up, and currentAmount is not changed here.
		if(choosen != null)
			if(choosen.currentAmount >= choosen.maxNoAtOnce)
				return null;
		return choosen;
	}
}
[System.Serializable]
public class DefenderSpawnerData : SpawnerData
{
	public bool isRival;
	public int minSpawnNo = 1;
	public int maxSpawnNo = 1;
}
[System.Serializable]
public class SpecialSpawnerData : SpawnerData
{
	public int maxNoAtOnce = 1;
	[HideInInspector] public int currentAmount;
	public HelperClasses.SpecialTypes specialType;
}

[System.Serializable]
public abstract class SpawnerData
{
	/// <summary>
	/// Indexed by upgrade level: defenders use the ball spawnChance upgrade, specials their own
	/// type's upgrade.
	/// </summary>
	public List<float> spawnChance;
	public bool isAirBorn;
	public GameObject prefab;
	public float distanceToUnlock;
	public float minSpeed;
	public float maxSpeed;
	public bool dependantOnBallSpeed; //when true min and max are added to the ball speed 
	public List<int> AreasToSpawn = new List<int>(); //what indices of the goalkeeper worlds stuff can spawn on
}
