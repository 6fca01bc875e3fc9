/*
 * Keeps enemies topped up while the ball is in basic horizontal movement. Start hands the ball to
 * both spawners and sets their sides. Each Update, while the count across both spawners' defender
 * and special lists is below totalDefenderCount, one Spawn is made on a side picked by weighted
 * random rolls. DeleteTarget returns an enemy to the pool named by its own component, and
 * DisableSpawner stops spawning, pushes DESTROY_COMMAND to spawned enemies, empties the pool and
 * gives the spawners fresh lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour
{
    BallMovement ball;

    public int totalDefenderCount;

    int currentSpecialCount_;

    public int currentSpecialCount { get { return currentSpecialCount_; } set { currentSpecialCount_ = value; } }

    GoalKeeperManager goalKeeperManager;

    public Spawner rightSpawner;
    public Spawner leftSpawner;

    public int rightSpawnerChance = 80;
    public int leftSpawnerChance = 20;

    public int currentEnemyCount
    {
        get
        {
            return rightSpawner.spawnedDefs.Count + leftSpawner.spawnedDefs.Count +
                   leftSpawner.spawnedSpecs.Count + rightSpawner.spawnedSpecs.Count;
        }
    }

    // Use this for initialization
    void Start()
    {

        ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();

        rightSpawner.ball = ball;
        rightSpawner.spawnerSide = HelperClasses.SpawnerSides.Right;

        leftSpawner.ball = ball;
        leftSpawner.spawnerSide = HelperClasses.SpawnerSides.Left;

        goalKeeperManager = gameObject.GetComponent<GoalKeeperManager>();

        ball.goalKeeperManager = goalKeeperManager;

        ball.goalKeeperManager.playerAvatar.goalKeeperManager = goalKeeperManager;

    }

    // Update is called once per frame
    void Update()
    {
        if (!ball.IsActiveState(HelperClasses.BallStates.BasicHorizontalMovement))
            return;

        if (currentEnemyCount < totalDefenderCount)
        {
            chooseSpawnerAndSpawn();
        }


    }

    void chooseSpawnerAndSpawn()
    {

        // leftVal carries rightSpawnerChance and winning it spawns on the right; with 80 and 20
        // and rolls of 0 to 99, the right loses only when the second roll beats the first by more
        // than 60, 780 of 10000 pairs, so about 92 percent of spawns are on the right.
        int leftVal = rightSpawnerChance + Random.Range(0, 100);
        int rightVal = leftSpawnerChance + Random.Range(0, 100);

        if (leftVal >= rightVal)
        {
            rightSpawner.Spawn();
        }
        else
        {
            leftSpawner.Spawn();
        }

    }

    public void DeleteTarget(GameObject objectToDelete, bool isDefender)
    {
        if (isDefender)
        {
            // Each object's own component names its pool, so the caller only says whether it is a
            // defender or a special.
            PoolManager.Instance.ReturnObject(objectToDelete.GetComponent<Defender>().poolName, objectToDelete);
        }
        else
        {
            PoolManager.Instance.ReturnObject(objectToDelete.GetComponent<Special>().poolName, objectToDelete);
        }
    }
    public void DisableSpawner()
    {
        // With the component disabled, Unity stops calling Update, so no spawns happen until
        // EnableSpawner.
        enabled = false;

        // Counting down keeps the indices valid if a push removes the entry, as the defenders'
        // Destroy.Enter does.
        for (int i = leftSpawner.spawnedDefs.Count - 1; i >= 0; i--)
        {
            leftSpawner.spawnedDefs[i].GetComponent<Defender>().PushEvent("DESTROY_COMMAND");
        }
        for (int i = rightSpawner.spawnedDefs.Count - 1; i >= 0; i--)
        {
            rightSpawner.spawnedDefs[i].GetComponent<Defender>().PushEvent("DESTROY_COMMAND");
        }

        for (int i = leftSpawner.spawnedSpecs.Count - 1; i >= 0; i--)
        {
            leftSpawner.spawnedSpecs[0].GetComponent<Special>().PushEvent("DESTROY_COMMAND");
        }
        for (int i = rightSpawner.spawnedSpecs.Count - 1; i >= 0; i--)
        {
            rightSpawner.spawnedSpecs[0].GetComponent<Special>().PushEvent("DESTROY_COMMAND");
        }

        PoolManager.Instance.EmptyPool();

        leftSpawner.spawnedDefs = new List<GameObject>();
        leftSpawner.spawnedSpecs = new List<GameObject>();
        rightSpawner.spawnedDefs = new List<GameObject>();
        rightSpawner.spawnedSpecs = new List<GameObject>();

    }
    public void EnableSpawner()
    {
        enabled = true;
    }
}
