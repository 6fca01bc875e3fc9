/*
 * A kite special that walks toward the ball, catches it on contact, carries it for a fixed
 * duration and then releases it with a speed bonus. The flow matches the other specials: Create
 * counts it, Move walks and removes it when out of range, and HasBall holds the ball. HasBall ends
 * when duration passes or when currentAmount reaches 1. DurationOver pays out in its Enter and
 * destroys at once. Here the state graph is built in Start rather than in InitStateMachine.
 */
using UnityEngine;
using Beldatia.AI;

using System.Linq;
using static HelperClasses;

public class Kite : Special {
	
	private const string idleCommand = "IDLE_COMMAND";
	private const string createCommand = "CREATE_COMMAND";
	private const string moveCommand = "MOVE_COMMAND";
	private const string hasBallCommand = "HASBALL_COMMAND";
	private const string durationOverCommand = "DURATIONOVER_COMMAND";
	private const string destroyCommand = "DESTROY_COMMAND";
	
	public float  changeRatio;
	
	/// <summary>
	/// Reset to 0 on catch. It scales the payout in calculateSpeed and ends HasBall once it reaches
	/// 1.
	/// </summary>
	private float currentAmount;

	
	void Start () {
		base.Start ();
		
		// Builds and starts the state graph right after the base setup.
		SetStatesAndTransitions();
	}

	void Update () {
		base.Update ();
	}
	
	
	public override void OnTriggerEnter ( Collider other )
	{
		// Unlike KakeroYuga, this check ignores wipeIsOn. The kite keeps its collider while it holds
		// the ball, so its own contact is ignored.
		if (ball.ActiveSpecial == null ) {
			PushEvent(hasBallCommand);
		} else if (ball.ActiveSpecial != this) {
			PushEvent(destroyCommand);
		}
	}
	



	
	/// <summary>
	/// Differs from KakeroYuga's graph: Idle and Create have no DESTROY transition, and Destroy
	/// only leads back to Idle.
	/// </summary>
	private void SetStatesAndTransitions (  )
	{
		State idle_ = new Idle();
		idle_.SetOwner (this);
		
		State create_ = new Create();
		create_.SetOwner (this);
		
		State move_ = new Move();
		move_.SetOwner (this);
		
		State hasBall_ = new HasBall();
		hasBall_.SetOwner (this);
		
		State durationOver_ = new DurationOver();
		durationOver_.SetOwner (this);
		
		State destroy_ = new Destroy();
		destroy_.SetOwner (this);
		
		idle_.AddTransition (create_, createCommand);
		
		create_.AddTransition (move_, moveCommand);
		
		move_.AddTransition(hasBall_, hasBallCommand);
		move_.AddTransition(destroy_, destroyCommand);
		
		hasBall_.AddTransition(destroy_, destroyCommand);
		hasBall_.AddTransition(durationOver_, durationOverCommand);
		
		durationOver_.AddTransition(destroy_, destroyCommand);
		
		destroy_.AddTransition(idle_, idleCommand);
		
		
		m_stateMachine.AddState(idle_);
		m_stateMachine.AddState(create_);
		m_stateMachine.AddState(move_);
		m_stateMachine.AddState(hasBall_);
		m_stateMachine.AddState(durationOver_);
		m_stateMachine.AddState(destroy_);
		
		
		m_stateMachine.Init(create_);
	}
	
	private class Idle : Initial {

		public Idle () : base()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
		}
		
	}
	

	/// <summary>
	/// Raises the spawner's count for the Kite type, which Destroy lowers again, then moves
	/// straight on to Move.
	/// </summary>
	private class Create : Initial {
		
		
		public Create () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			(this.mOwner as Kite).IncreaseEnemyCount();
			(this.mOwner as Kite).spawner.specials.FirstOrDefault (s => s.specialType == SpecialTypes.Kite).currentAmount++;

			PushEvent(moveCommand);
		}
		
		
		
	}
	
	
	/// <summary>
	/// Walks along local x and removes itself when out of range, as in KakeroYuga. The collider is
	/// not toggled here.
	/// </summary>
	private class Move : State {
		
		private Kite kite;

		
		public Move () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			kite = (this.mOwner as Kite);

			kite.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
			kite.GetComponentInChildren<Animation>().Play("runSlow_copy");
		}
		
		
		public override void Update ()
		{
			base.Update ();
			
			kite.transform.Translate( new Vector3(1,0,0) * kite.ball.AverageDeltaTime() * kite.speed_ );
		
			if (kite.gameObject.transform.position.x + kite.spawner.minOffsetToDeleteX < kite.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
			}
			
			if (kite.gameObject.transform.position.x - kite.spawner.maxOffsetToDeleteX > kite.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
			}
		}
		
		
		
	}
	
	
	
	private class HasBall : State {
		
		private Kite kite;

		/// <summary>
		/// Time.time at the catch. Example: with duration 3 and a catch at t=10, DURATIONOVER is
		/// pushed from t=13 onward.
		/// </summary>
		private float startTime; 
		
		public HasBall () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();

			kite = (this.mOwner as Kite);
			
			kite.currentAmount = 0;
			
			startTime = Time.time;
			
			kite.ball.PushEvent("SPECIAL_COMMAND");
			kite.ball.ActiveSpecial = kite;
			
			
			// Snaps the ball to ground height without a sprite offset.
			kite.ball.transform.position = new Vector3(kite.ball.transform.position.x , kite.ball.BallParameters.GroundYPosition , 0);
			
			kite.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
			kite.GetComponentInChildren<Animation>().CrossFade("runFast_copy" , 0.5f);
			
			Messenger.Broadcast("Kite" , MessengerMode.DONT_REQUIRE_LISTENER);
			

		}
		
		
		public override void Update ()
		{
			base.Update ();
			


			
			// Keeps the carried ball at minSpeed or faster.
			if ( kite.ball.Speed < kite.minSpeed ){
				kite.ball.Speed = kite.minSpeed;
				kite.ball.CalculateNewSpeeds();
			}
			
			kite.transform.Translate( new Vector3(1,0,0) * kite.ball.AverageDeltaTime() * kite.ball.XSpeed  );
			
			if (startTime + kite.duration <= Time.time){
				this.PushEvent(durationOverCommand);
			}
			
			if ( m_state_machine.IsEventFired( "TAP" ) ){
			}
			

			// Second way out: a full amount ends the carry before the timer does.
			if ( kite.currentAmount >= 1 ){
				this.PushEvent(durationOverCommand);
			}
			

		}
		
		
	}
	
	
	
	/// <summary>
	/// Pays out on entry and pushes DESTROY straight away without waiting for an animation, so
	/// Exit's smoke and gold drop follow directly.
	/// </summary>
	private class DurationOver : State {
		
		private Kite kite;

		
		public DurationOver () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			kite = (this.mOwner as Kite);
			
			kite.SpecialFinished( calculateSpeed() , kite.yOnlySpeedBonus , SpecialUpgradeItems.kite );
			
			this.PushEvent(destroyCommand);
		}
		
		
		
		public override void Exit ()
		{
			base.Exit ();
			
			GameObject hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");

			
			hitSmoke.transform.position = kite.transform.position;
			hitSmoke.SetActive(true);
			hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
			kite.DropGoldAndDestroy();


		}


		/// <summary>
		/// Example with minSpeedBonus 2, maxSpeedBonus 10 and perfectOffset 0.1: an amount of 0.95
		/// reaches 1.05, which is at least 1, so the bonus is 10 plus perfectExtraBonus. An amount
		/// of 0.5 gives 2 + 0.5*10 = 7, and 0 gives just 2.
		/// </summary>
		private float calculateSpeed (  )
		{
			return kite.currentAmount + kite.perfectOffset >= 1 ? 
									  kite.maxSpeedBonus + kite.perfectExtraBonus : 
									  kite.minSpeedBonus + kite.currentAmount * kite.maxSpeedBonus;
		}
		
	}
	
	
	private class Destroy : State {
		
		private Kite kite;

		
		public Destroy () : base ()
		{
		}
		
		/// <summary>
		/// Runs after DurationOver's Exit or straight from Move or HasBall, and calls
		/// DeleteOffsetPassed last.
		/// </summary>
		public override void Enter ()
		{
			base.Enter();
			
			kite = (this.mOwner as Kite);
			
			// Matches the increment in Create; the object leaves spawnedSpecs, as in the other
			// specials.
			kite.spawner.spawnedSpecs.Remove(kite.gameObject);
			kite.spawner.specials.FirstOrDefault (s => s.specialType == SpecialTypes.Kite).currentAmount--;
			kite.DeleteOffsetPassed();
		}
		
		
	}
	
}
