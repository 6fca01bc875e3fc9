/*
 * A collectible special that runs toward the ball, catches it, and holds it while the player taps
 * to keep a draining bar above zero, then launches it with a speed bonus. All behaviour runs
 * through a state machine that SetStatesAndTransitions builds and starts at Create. Create counts
 * the special and passes to Move. Move walks and removes itself once it is too far from the ball,
 * and a trigger contact sends it to HasBall or Destroy. HasBall drains currentAmount until it
 * reaches zero, and DurationOver then waits for animation events before it pays out and leads to
 * Destroy. HasBall relies on the UI manager and audio source that Start assigns.
 */
using UnityEngine;
using Beldatia.AI;

using System.Linq;
using static HelperClasses;

public class KakeroYuga : Special {
	
	private const string idleCommand = "IDLE_COMMAND";
	private const string createCommand = "CREATE_COMMAND";
	private const string moveCommand = "MOVE_COMMAND";
	private const string hasBallCommand = "HASBALL_COMMAND";
	private const string durationOverCommand = "DURATIONOVER_COMMAND";
	private const string destroyCommand = "DESTROY_COMMAND";
	
	/// <summary>
	/// Added to currentAmount on each left mouse press in HasBall. The bar is clamped to [-1, 1],
	/// so a value of 1 or more refills it in one tap.
	/// </summary>
	public float  TapsFillAmount;
	/// <summary>
	/// Starting drain per second, copied into HasBall's CurrDecreaseRatio each time the ball is
	/// caught.
	/// </summary>
	public float DecreaseRatio;
	/// <summary>
	/// Per-second growth of the drain, reduced by the upgrade boost for the player's level.
	/// </summary>
	public float DecreaseRatioChangeRate;
	
	/// <summary>
	/// Offset between the ball and this sprite. It is added to the ball when caught and used as the
	/// follow target afterwards.
	/// </summary>
	public Vector3 m_spriteOffset;
	
	/// <summary>
	/// Bar fill, set to 1 on catch, drained each frame, clamped to [-1, 1] and copied to the UI
	/// bar.
	/// </summary>
	private float currentAmount;
	private UIManager KageroBarManager;
	
	public KakeroAudios kakeroSounds;
	
	
	private AudioSource audioPlayer;
	
	
	void Start () {
		base.Start ();

		// Needs an object tagged UIMANAGER that carries a UIManager, otherwise GetComponent is
		// called on null and throws.
		KageroBarManager = GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>();
		
		audioPlayer = GetComponent<AudioSource>();
		
	}
	
	
	void Update () {
		base.Update ();
	}
	
	/// <summary>
	/// SetStatesAndTransitions ends by calling Init with Create, so the special counts itself in as
	/// part of this setup.
	/// </summary>
	public override void InitStateMachine() {
		base.InitStateMachine ();
		
		SetStatesAndTransitions();
	}


	/// <summary>
	/// A free ball with no wipe active is caught; any other contact removes the special. Only Move
	/// has a HASBALL transition, so a catch can only begin while walking.
	/// </summary>
	public override void OnTriggerEnter ( Collider other )
	{
		if (ball.ActiveSpecial == null && !ball.wipeIsOn) {
			PushEvent(hasBallCommand);
		} else {
			PushEvent(destroyCommand);
		}
	}
	

	
	/// <summary>
	/// Each state is bound to this owner, wired by event name and registered. The main path is
	/// Create, Move, HasBall, DurationOver, Destroy. Every state except Destroy can also go to
	/// Destroy, and Destroy leads back to Idle or Create.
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
		
		idle_.AddTransition (destroy_, destroyCommand);

		create_.AddTransition (move_, moveCommand);
		create_.AddTransition (destroy_, destroyCommand);

		
		move_.AddTransition(hasBall_, hasBallCommand);
		move_.AddTransition(destroy_, destroyCommand);

		
		hasBall_.AddTransition(destroy_, destroyCommand);
		hasBall_.AddTransition(durationOver_, durationOverCommand);

		
		durationOver_.AddTransition(destroy_, destroyCommand);

		
		destroy_.AddTransition(idle_, idleCommand);
		destroy_.AddTransition(create_, createCommand);
		
		
		m_stateMachine.AddState(idle_);
		m_stateMachine.AddState(create_);
		m_stateMachine.AddState(move_);
		m_stateMachine.AddState(hasBall_);
		m_stateMachine.AddState(durationOver_);
		m_stateMachine.AddState(destroy_);
		
		
		m_stateMachine.Init(create_);
	}

	 
	
	/// <summary>
	/// Resting state with no behaviour of its own, entered from Destroy on IDLE_COMMAND.
	/// </summary>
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
	/// Calls IncreaseEnemyCount and raises the spawner's live count for this type, which Destroy
	/// lowers again. FirstOrDefault gives null when no entry matches, so the spawner's list needs a
	/// KakeroYuga entry.
	/// </summary>
	private class Create : Initial {
		
		
		public Create () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();

			(this.mOwner as KakeroYuga).IncreaseEnemyCount();

			(this.mOwner as KakeroYuga).spawner.specials.FirstOrDefault (s => s.specialType == SpecialTypes.KakeroYuga).currentAmount++;

			// Leaves for Move straight from Enter.
			PushEvent(moveCommand);
		}
		
		
		
	}
	
	
	
	/// <summary>
	/// Walks along local x at speed_ times the ball's averaged frame time. Enabling the collider in
	/// Enter is what lets a catch trigger.
	/// </summary>
	private class Move : State {
		
		private KakeroYuga kagero;

		
		public Move () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			kagero = (this.mOwner as KakeroYuga);

			kagero.GetComponent<BoxCollider>().enabled = true;			
			
			kagero.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
			kagero.GetComponentInChildren<Animation>().Play("runSlow_copy");
		}
		
		
		public override void Update ()
		{
			base.Update ();
			
			kagero.transform.Translate( new Vector3(1,0,0) * kagero.ball.AverageDeltaTime() * kagero.speed_ );
		
			// Example with the ball at x=100: minOffsetToDeleteX=20 removes a special at x=79
			// (79+20<100), and maxOffsetToDeleteX=50 removes one at x=151 (151-50>100).
			if (kagero.gameObject.transform.position.x + kagero.spawner.minOffsetToDeleteX < kagero.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
			}
			else if (kagero.gameObject.transform.position.x - kagero.spawner.maxOffsetToDeleteX > kagero.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
			}
		}
		
		
		
	}
	
	
	
	private class HasBall : State {
		
		private KakeroYuga kagero;

		private float tapRaiseAmount;
		
		/// <summary>
		/// Player's upgrade level, read on Enter and used as the index into specialLevelSpeedBoost.
		/// </summary>
		private int kageroLvl;

		/// <summary>
		/// Live drain per second, reset to DecreaseRatio on each Enter and changed every frame in
		/// Update.
		/// </summary>
		private float CurrDecreaseRatio;
		
		public HasBall () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();

			kagero = (this.mOwner as KakeroYuga);
			
			// Turning the collider off keeps the held ball from firing OnTriggerEnter again.
			kagero.GetComponent<BoxCollider>().enabled = false;
			kagero.currentAmount = 1f;
			
			kagero.ball.PushEvent("SPECIAL_COMMAND");
			// With ActiveSpecial set, other specials that touch the ball take their destroy branch
			// in OnTriggerEnter.
			kagero.ball.ActiveSpecial = kagero;
			
			kagero.KageroBarManager.ShowKageroBar(true);
			
			// Snaps the ball to ground height, shifted by the sprite offset.
			kagero.ball.transform.position = new Vector3(kagero.ball.transform.position.x + kagero.m_spriteOffset.x , kagero.ball.BallParameters.GroundYPosition + kagero.m_spriteOffset.y, 0);
			
			
			kagero.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
			kagero.GetComponentInChildren<Animation>().CrossFade("runFast_copy" , 0.5f);
			
			Messenger.Broadcast("KakeroYuga" , MessengerMode.DONT_REQUIRE_LISTENER);
			
			Messenger.Broadcast("JustHit" , MessengerMode.DONT_REQUIRE_LISTENER);
			
	
		
			kagero.audioPlayer.clip = kagero.kakeroSounds.run;
			kagero.audioPlayer.loop = true;
			kagero.audioPlayer.Play();
			
			
			kageroLvl = MainGameController.Instance.Player.parameters.specialUpgradeLevels[SpecialUpgradeItems.kageroYougaLvl];



			CurrDecreaseRatio = kagero.DecreaseRatio;

		}
		
		
		public override void Update ()
		{
			base.Update ();

			
			// Example: a rate of 0.5 with a boost of 0.2 adds 0.3 per second, so a drain starting
			// at 0.4 reaches 0.7 after one second. A boost larger than the rate makes the drain
			// shrink.
			CurrDecreaseRatio += ( kagero.DecreaseRatioChangeRate -
			                    kagero.specialLevelSpeedBoost[kageroLvl]) * Time.deltaTime;
			
			// Holds the ball at minSpeed or faster, recomputing its speed components after raising
			// it.
			if ( kagero.ball.Speed < kagero.minSpeed ){
				kagero.ball.Speed = kagero.minSpeed;
				kagero.ball.CalculateNewSpeeds();
			}
			
			kagero.transform.Translate( new Vector3(1,0,0) * kagero.ball.AverageDeltaTime() * kagero.ball.XSpeed  );
			// After moving at the ball's x speed, the sprite closes 60% of the gap to ball plus
			// offset each frame.
			kagero.transform.position = Vector3.Lerp(kagero.transform.position, kagero.ball.transform.position + kagero.m_spriteOffset , 0.6f);
			
			kagero.currentAmount -= CurrDecreaseRatio * Time.deltaTime;

			
			// The tap is added after the drain and before the zero check, so a tap in the same
			// frame can keep the bar alive.
			if (Input.GetKeyDown(KeyCode.Mouse0))
				kagero.currentAmount += kagero.TapsFillAmount ;

			
			// Pushes DURATIONOVER on every frame the bar is at or below zero, until the state
			// changes.
			if ( kagero.currentAmount <= 0 ){
				this.PushEvent(durationOverCommand);
			}
			
			
			// Clamping comes after the check, so the UI can show values down to -1.
			kagero.currentAmount = Mathf.Clamp(kagero.currentAmount , -1 , 1 );
			kagero.KageroBarManager.KageroBarValue = kagero.currentAmount;
			
		}


		/// <summary>
		/// Runs on both ways out of HasBall, to DurationOver or Destroy, hiding the bar and
		/// stopping the looping run sound.
		/// </summary>
		public override void Exit ()
		{
			
			kagero.KageroBarManager.ShowKageroBar(false);
			kagero.audioPlayer.loop = false;
			kagero.audioPlayer.Stop();
		}
		
	}
	
	
	
	private class DurationOver : State {
		
		private KakeroYuga kagero;

		/// <summary>
		/// True while the sprite should keep following the ball; cleared once the shot has fired.
		/// </summary>
		private bool end;
		
		public DurationOver () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			kagero = (this.mOwner as KakeroYuga);
			kagero.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;
			kagero.GetComponentInChildren<Animation>().Play("shoot_copy");
			end = true;
			
						
		}
		
		
		public override void Update ()
		{
			
			if ( end ){
				kagero.transform.Translate( new Vector3(1,0,0) * kagero.ball.AverageDeltaTime() * kagero.ball.XSpeed  );
				kagero.transform.position = Vector3.Lerp(kagero.transform.position, kagero.ball.transform.position + kagero.m_spriteOffset , 0.6f);
				
			}
			
			// The animation sends ANIM_SHOOT. The payout, the hidden bar and the shoot clip on the
			// ball's third audio source happen here, and following stops.
			if ( m_state_machine.IsEventFired( "ANIM_SHOOT" )){
				kagero.SpecialFinished( calculateSpeed() , kagero.yOnlySpeedBonus , SpecialUpgradeItems.kageroYougaLvl );
				kagero.KageroBarManager.ShowKageroBar(false);
				kagero.ball.audioSource_3.clip = kagero.kakeroSounds.shoot;
				kagero.ball.audioSource_3.loop = false;
				kagero.ball.audioSource_3.Play();
				end = false;
				
			}
			
			// ANIM_END leads to Destroy, whose Enter runs after this state's Exit.
			if ( m_state_machine.IsEventFired( "ANIM_END" ) ){
				this.PushEvent(destroyCommand);
				
			}

		}


		/// <summary>
		/// Spawns pooled smoke at the sprite's position and then calls DropGoldAndDestroy.
		/// </summary>
		public override void Exit ()
		{
			base.Exit ();
			
			GameObject hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");

			
			hitSmoke.transform.position = kagero.transform.position;
			hitSmoke.SetActive(true);
			hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
			kagero.DropGoldAndDestroy();


		}


		/// <summary>
		/// This special always grants maxSpeedBonus, whatever the bar held.
		/// </summary>
		private float calculateSpeed (  )
		{
			return kagero.maxSpeedBonus;
		}
		
	}
	
	
	/// <summary>
	/// Undoes Create's bookkeeping: removes the object from spawnedSpecs, lowers the type count and
	/// calls DeleteOffsetPassed.
	/// </summary>
	private class Destroy : State {
		
		private KakeroYuga kagero;

		
		public Destroy () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			kagero = (this.mOwner as KakeroYuga);
			
			kagero.spawner.spawnedSpecs.Remove(kagero.gameObject);
			kagero.spawner.specials.FirstOrDefault (s => s.specialType == SpecialTypes.KakeroYuga).currentAmount--;
			kagero.DeleteOffsetPassed();
		}
		
		
	}
	
}

/// <summary>
/// Serializable so the clips can be assigned in the inspector. The run clip loops during HasBall,
/// and the shoot clip plays on the ball when the shot fires.
/// </summary>
[System.Serializable]
public class KakeroAudios {
	public AudioClip run;
	public AudioClip shoot;
}
