/*
 * A special that, when touched, slows time to a tenth, lets the player swipe to build shot power
 * and then fires the ball with a bonus scaled by that power. Move walks toward the ball, and
 * contact goes to Hit unless a wipe is on. Hit takes swipes until duration passes in game time and
 * then goes to Shot. Shot waits for the animation's end event, and its Exit pays out. Destroy uses
 * isHit to decide whether slow motion and the UI must be undone.
 */
using UnityEngine;
using Beldatia.AI;

using System.Linq;
using static HelperClasses;

public class Lampard : Special {
	
	private const string idleCommand = "IDLE_COMMAND";
	private const string createCommand = "CREATE_COMMAND";
	private const string moveCommand = "MOVE_COMMAND";
	private const string hitCommand = "HIT_COMMAND";
	private const string destroyCommand = "DESTROY_COMMAND";
	private const string shotCommand = "SHOT_COMMAND";
	
	/// <summary>
	/// Shot power from 0 to 1, reset when Hit begins and capped at 1 after each swipe.
	/// </summary>
	private float m_currentShotPowerPercent;
	public float ShotPowerAddition;
	
	public Vector3 m_spriteOffset;
	
	/// <summary>
	/// Set true in Hit and false in Move, so Destroy knows whether time scale and UI need
	/// restoring.
	/// </summary>
	private bool isHit;
	
	UIManager LampardUIManager;
	
	public LampardAudios lampaurdios;
	
	private AudioSource audioSource;
	
	/// <summary>
	/// Contact here does not check ActiveSpecial; Hit does that and bails out to Destroy.
	/// </summary>
	public override void OnTriggerEnter ( Collider other )
	{
		if (ball.wipeIsOn) {
			PushEvent(destroyCommand);
		} else {
			PushEvent(hitCommand);
		}
	}
	

	
	public override void InitStateMachine() {
		base.InitStateMachine ();
		
		SetStatesAndTransitions();
	}
	
	void Start () {
		
		// The UI manager is looked up before base.Start runs.
		LampardUIManager = GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>();

		base.Start ();
		
		audioSource = GetComponent<AudioSource>();
		
	}
	

	void Update () {
		base.Update ();
	}
	
	
	
	private void SetStatesAndTransitions (  )
	{
		State idle_ = new Idle();
		idle_.SetOwner (this);
		
		State create_ = new Create();
		create_.SetOwner (this);
		
		State move_ = new Move();
		move_.SetOwner (this);
		
		State hit_ = new Hit();
		hit_.SetOwner (this);
		
		State shot_ = new Shot();
		shot_.SetOwner (this);

		State destroy_ = new Destroy();
		destroy_.SetOwner (this);
		
		idle_.AddTransition (create_, createCommand);
		
		create_.AddTransition (move_, moveCommand);
		
		move_.AddTransition(hit_, hitCommand);
		move_.AddTransition(destroy_, destroyCommand);
		
		hit_.AddTransition(shot_, shotCommand);
		hit_.AddTransition(destroy_, destroyCommand);
		
		shot_.AddTransition(destroy_, destroyCommand);
		
		destroy_.AddTransition(idle_, idleCommand);
		
		
		m_stateMachine.AddState(idle_);
		m_stateMachine.AddState(create_);
		m_stateMachine.AddState(move_);
		m_stateMachine.AddState(hit_);
		m_stateMachine.AddState(shot_);
		m_stateMachine.AddState(destroy_);
		
		
		m_stateMachine.Init(create_);
	}



	/// <summary>
	/// The delay goes to AudioSource.Play(ulong), which counts audio samples, so 1000 is about 23
	/// ms at 44.1 kHz.
	/// </summary>
	public void PlaySound(AudioClip audioClip, bool loop, ulong delay)
	{
		audioSource.clip = audioClip;
		audioSource.loop = loop;
		
		if (audioClip == null)
		{
			audioSource.Stop();
		}
		
		audioSource.Play(delay);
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
	/// Counts the special in with IncreaseEnemyCount, then moves straight on to Move.
	/// </summary>
	private class Create : Initial {
		
		public Create () : base ()
		{
			
		}
		
		public override void Enter ()
		{
			base.Enter();
			Lampard frank = (this.mOwner as Lampard);
			frank.IncreaseEnemyCount();
			
			PushEvent(moveCommand);
		}
		
		
		
	}
	
	
	
	private class Move : Beldatia.AI.State {
		
		private Lampard frank;

		public Move () : base ()
		{
			
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			frank = (this.mOwner as Lampard);
			frank.GetComponent<BoxCollider>().enabled = true;
			
			frank.isHit = false;
			
			frank.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;
			// The finish clip plays once at a tenth of normal speed while walking.
			frank.GetComponentInChildren<Animation>()["stopSine_finish_copy"].speed = 0.1f;
			frank.GetComponentInChildren<Animation>().Play("stopSine_finish_copy");

		}
		
		
		public override void Update ()
		{
			base.Update ();
			
			frank.transform.Translate( new Vector3(1,0,0) * frank.ball.AverageDeltaTime() * frank.speed_);
			
			// Same out-of-range removal as the other specials, returning after the first push.
			if (frank.gameObject.transform.position.x + frank.spawner.minOffsetToDeleteX < frank.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
				return;
			}
			
			if (frank.gameObject.transform.position.x - frank.spawner.maxOffsetToDeleteX > frank.ball.gameObject.transform.position.x) {
				this.PushEvent(destroyCommand);
				return;
			}
			
		}
		
		
		
	}
	
	private class Hit : Beldatia.AI.State {
		
		private Lampard frank;

		private GameObject player;
		
		public Hit () : base ()
		{
			
		}
		
		/// <summary>
		/// Takes control of the ball, starts slow motion and shows the power UI.
		/// </summary>
		public override void Enter ()
		{
			base.Enter();
			
			frank = (this.mOwner as Lampard);
			frank.GetComponent<BoxCollider>().enabled = false;
			frank.isHit = true;
			
			// If another special already controls the ball, this one leaves through Destroy. isHit
			// is already true, so Destroy resets time scale and hides the UI.
			if ( frank.ball.ActiveSpecial != null && frank.ball.IsActiveState(BallStates.SpecialControlled) ){
				frank.PushEvent(destroyCommand);
				return;
			}

			frank.PlaySound(frank.lampaurdios.stopSine, false, 1000);
			
			
			frank.ball.ActiveSpecial = frank;
			frank.ball.PushEvent("SPECIAL_COMMAND");
			
			frank.m_currentShotPowerPercent = 0;
			
			// Yeni animasyonlar burdan
			
			frank.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;
			
			frank.GetComponentInChildren<Animation>()["stopSine_stop_copy"].speed = 1;
			frank.GetComponentInChildren<Animation>().Play("stopSine_stop_copy");
			
			
			// The scale is set both before and after the broadcasts, so it ends at 0.1 whatever
			// their listeners do.
			Time.timeScale = 0.1f;
			
			frank.LampardUIManager.ShowLampardUI(true);
			
			Messenger.Broadcast("Lampard" , MessengerMode.DONT_REQUIRE_LISTENER);
			
			Messenger.Broadcast("JustHit" , MessengerMode.DONT_REQUIRE_LISTENER);
			
			Time.timeScale = 0.1f;
			
		}
		
		
		public override void Update ()
		{
			base.Update ();
			
			
			// Holds slow motion each frame in case something raised the scale.
			if (Time.timeScale > 0.1f)
				Time.timeScale = 0.1f;
			
			// Example with ShotPowerAddition 0.2: one swipe gives 0.2 and plays swipes[0], two
			// give 0.4 and play swipes[1], three give 0.6 and play swipes[2]. A new clip starts
			// only when nothing is playing, and the swipes array needs three entries.
			if ( m_state_machine.IsEventFired( "SWIPE" ) ){
				frank.m_currentShotPowerPercent += frank.ShotPowerAddition;
				
				if ( frank.m_currentShotPowerPercent > 1 )
					frank.m_currentShotPowerPercent = 1;
				

				if (frank.audioSource.isPlaying == false){
					
					if ( frank.m_currentShotPowerPercent > 0.53)
						frank.PlaySound( frank.lampaurdios.swipes[2] , false , 0);
					else if (frank.m_currentShotPowerPercent > 0.33)
						frank.PlaySound( frank.lampaurdios.swipes[1] , false , 0);
					else
						frank.PlaySound( frank.lampaurdios.swipes[0] , false , 0);
					
				}
				
			}

			
			frank.LampardUIManager.SetLampardBallSpeed(frank.m_currentShotPowerPercent);

			// Compared in game time, so at scale 0.1 a duration of 1 lasts about ten real seconds.
			if ( Time.timeSinceLevelLoad - mStartTime > frank.duration ){
				this.PushEvent(shotCommand);
			}

				

			// Keeps the sprite on the ball while the shot is charged.
			frank.transform.position = frank.ball.transform.position;

		}
		
		
	}
	
	
	
	private class Shot : Beldatia.AI.State {
		
		private Lampard frank;

		public Shot () : base ()
		{
		}
		
		/// <summary>
		/// Restores normal time, hides the UI and tells the Player-tagged BallMovement it is
		/// specially controlled. The return animation crossfades in, and the shoot clip starts
		/// about 0.8 s later, since 35000 samples at 44.1 kHz is roughly 0.8 s.
		/// </summary>
		public override void Enter ()
		{
			base.Enter();
			
			Time.timeScale = 1;
			
			frank = (this.mOwner as Lampard);

			frank.LampardUIManager.ShowLampardUI(false);
			
			GameObject.FindWithTag("Player").GetComponent<BallMovement>().PushEvent("SPECIALLY_CONTROLLED");
			
			
			frank.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;

			// animation hizi 1
			frank.GetComponentInChildren<Animation>()["stopSine_bargardun_copy"].speed = 1;
			
			frank.GetComponentInChildren<Animation>().CrossFade("stopSine_bargardun_copy" , 0.2f);
			
			
			frank.ball.audioSource_3.clip = frank.lampaurdios.bargardunShoot;
			frank.ball.audioSource_3.loop = false;

			frank.ball.audioSource_3.Play(35000);
			
		}
		
		
		
		public override void Update ()
		{
			base.Update ();
			
			// The animation's SHOOT_ANIMATION_END event moves the special to Destroy.
			if ( m_state_machine.IsEventFired( "SHOOT_ANIMATION_END" ) )
				PushEvent( destroyCommand);
			
			frank.transform.position = frank.ball.transform.position;
			
		}
		
		
		/// <summary>
		/// Runs on the way to Destroy. Example with minSpeedBonus 2 and maxSpeedBonus 10: a power
		/// of 0.5 gives 2 + 8*0.5 = 6. A power of exactly 1, reachable through the cap, gives 10
		/// plus perfectExtraBonus.
		/// </summary>
		public override void Exit ()
		{
			float speed = 0;
			
			if (frank.m_currentShotPowerPercent == 1){
				speed = frank.maxSpeedBonus + frank.perfectExtraBonus;
			}else{
				speed = frank.minSpeedBonus + (frank.maxSpeedBonus - frank.minSpeedBonus) * frank.m_currentShotPowerPercent;
			}
			
			frank.SpecialFinished(speed , frank.yOnlySpeedBonus, SpecialUpgradeItems.LampardLvl);
			frank.DropGoldAndDestroy();
			GameObject hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");
			
			hitSmoke.transform.position = frank.transform.position;
			hitSmoke.SetActive(true);
			hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
		}
		
		
	}
	
	/// <summary>
	/// Removes the object from spawnedSpecs, lowers the Lampard count and calls DeleteOffsetPassed.
	/// </summary>
	private class Destroy : State {
		
		private Lampard frank;


		
		public Destroy () : base ()
		{
		}
		
		public override void Enter ()
		{
			base.Enter();
			
			frank = (this.mOwner as Lampard);
			
			// Covers leaving Hit early or after Shot, where time might otherwise stay slowed.
			if (frank.isHit){
				Time.timeScale = 1;
				
				frank.LampardUIManager.ShowLampardUI(false);
			}
			
			
			frank.spawner.spawnedSpecs.Remove(frank.gameObject);
			frank.spawner.specials.FirstOrDefault (s => s.specialType == SpecialTypes.Lampard).currentAmount--;
			frank.DeleteOffsetPassed();
		}
		
		
	}
	
}

/// <summary>
/// Serializable clip set for the inspector. stopSine plays on the hit, swipes is indexed 0 to 2 by
/// power, and bargardunShoot plays on the ball when the shot fires.
/// </summary>
[System.Serializable]
public class LampardAudios {
	
	public AudioClip stopSine;
	public AudioClip bargardunShoot;
	public AudioClip[] swipes;
	
}
