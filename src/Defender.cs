/*
 * Base class for pooled enemies driven by a state machine. Start calls the overridable
 * InitStateMachine, finds the ball and spawn controller by tag and takes two audio sources. Update
 * ticks the machine, then keeps every dropped coin pinned just above the ball until its animation
 * finishes and the coin goes back to the pool. DropGoldAndFillSlam is the shared reward step that
 * the subclasses' states call on a hit or a kill.
 */
using UnityEngine;
using System.Collections.Generic;
using Beldatia.AI;

public abstract class Defender : BaseBrain
{

	public enum Genders
	{
		Male,
		Female

	}

	public HelperClasses.DefenderTypes defenderType;
   
	
	public List<float> speedReductionOnHit;
	public List<float> yOnlySpeedBonus;
	
	
	protected float id_;
	public float ID { get { return id_; } set { id_ = value; } }
	
	protected float speed_;
	public float Speed { get { return speed_; } set { speed_ = value; } }
	
	public int goldToDrop;
	public float SlamFillAmount;
	
	private SpawnController controller;
	protected BallMovement ball;
	
	[HideInInspector]
	public Spawner spawner = null;
	
	private List<GameObject> coinsDropped = new List<GameObject>();
	
	public List<AudioClip> hitSFXs;
	protected AudioSource audioSource_1;
	protected AudioSource audioSource_2;
	protected bool hasHit;
	
	[HideInInspector]
	public bool nuclearIsUsed;
	[HideInInspector]
	public bool slamIsUsed;
	[HideInInspector]
	public bool youAreBeingDestroyedAsAnSlamEffect;

	public string poolName;
	
	
	// Use this for initialization
	public virtual void InitStateMachine ()
	{
		m_stateMachine = new StateMachine();
	}

	/// <summary>
	/// The this != null test uses Unity's object equality, so a destroyed object skips the return
	/// to the pool.
	/// </summary>
	protected void DeleteOffsetPassed()
	{
		if(this != null)
		{
			controller.DeleteTarget(this.gameObject, true);
		}

	}
	
	protected void DropGoldAndFillSlam()
	{
		GameObject obj = PoolManager.Instance.GetObject("COIN");
		
		obj.transform.position = transform.position + new Vector3(20,50,0);
		
		obj.SetActive(true);
		obj.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = coinAnimationFinished;
		
		obj.GetComponent<tk2dSpriteAnimator>().Play("CoinDrop" + Random.Range(1,5));
		
		coinsDropped.Add(obj);
		
		// The multiplier is chosen by the gold upgrade level and the product is floored; e.g. 1.5
		// times a goldToDrop of 3 gives 4.5, credited as 4.
		MainGameController.Instance.Player.moneyEarnedThisRound += Mathf.FloorToInt(MainGameController.Instance.goldMultiplier[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.gold]] * goldToDrop);
		
		// A nuclear kill still pays gold but adds nothing to the slam meter.
		if(!nuclearIsUsed)
		{
			ball.IncreaseSlamValue(SlamFillAmount);
		}
		
		
		Messenger.Broadcast("GOLD_EARNED", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void coinAnimationFinished(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		coinReachedBall(coinsDropped[0]);
	}
	
	private void coinReachedBall(GameObject coin)
	{
		coinsDropped.Remove(coin);
		coin.SetActive(false);
		PoolManager.Instance.ReturnObject("COIN",coin);
	}
	
	// Use this for initialization
	protected void Start ()
	{
		InitStateMachine();
		
		ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
		controller = GameObject.FindGameObjectWithTag("SPAWNER").GetComponent<SpawnController>();
		
		// Start needs at least two AudioSource components on the object, or this indexing throws.
		audioSource_1 = GetComponents<AudioSource>()[0];
		audioSource_2 = GetComponents<AudioSource>()[1];
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		m_stateMachine.Update();
		
		for(int i = 0; i < coinsDropped.Count;i++)
		{
			coinsDropped[i].transform.position = new Vector3(ball.transform.position.x, ball.transform.position.y + 8, ball.transform.position.z );
		}
	}
	

	public abstract void OnTriggerEnter(Collider other);
	
}
