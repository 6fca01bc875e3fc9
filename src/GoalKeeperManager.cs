/*
 * Runs one goalkeeper encounter as a state machine whose states are nested classes that share this
 * manager's fields. Start builds the machine, finds the background, ball and UI managers by tag,
 * and pushes the idle command, and Update ticks the machine each frame. From Init a slow ball goes
 * through FaceOff (or through SuperShootActivated) to ShootStart, while a fast ball jumps straight
 * to BallShot; both then pass KeeperJump and Resistance and end in Goal or KeeperSaved. States
 * advance by pushing command strings or by polling events fired elsewhere, such as animation ends.
 * All tuning is read from goalKeepers at the player's current keeper index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beldatia.AI;

[System.Serializable]
public class GKAudios 
{
	public AudioClip spin;
	public AudioClip jump;
	public AudioClip crowd;
	public AudioClip crowdHappy;
	public AudioClip Defeated;
	public AudioClip FaceOff;
	public AudioClip shoot;
	public AudioClip stand;
}

[RequireComponent(typeof(AudioSource))]
[RequireComponent (typeof (AudioSource))]
public class GoalKeeperManager : BaseBrain
{
	#region commands
	/// <summary>
	/// Event names for PushEvent; each one matches a transition registered in
	/// SetStatesAndTransitions.
	/// </summary>
	const string shootStartCommand = "SHOOT_START";
	const string ballShotCommand = "BALL_SHOT";
	const string keeperJumpCommand = "KEEPER_JUMP";
	const string resistanceCommand = "RESISTANCE";
	const string goalCommand = "GOAL";
	const string keeperSavedCommand = "SAVED";
	const string idleCommand = "IDLE";
	const string initCommand = "INIT";
	const string faceoffCommand = "FACEOFF_COMMAND";
	#endregion
	/// <summary>
	/// Read through to the player record on every access, so once Goal rewrites the player's index,
	/// all later lookups into goalKeepers move to the next keeper.
	/// </summary>
	public int currentGoalKeeperIndex {
		get { return MainGameController.Instance.Player.currentGoalKeeperIndex; }
	}

	public List<GoalKeeperParams> goalKeepers;

	/// <summary>
	/// Indexed by the goalkeeper upgrade level, so each speedReduction list needs an entry for
	/// every level the player can reach; at level 2 the third entry is used.
	/// </summary>
	float speedReduction {
		get {
			return goalKeepers [currentGoalKeeperIndex].speedReduction [GkLevel];
		}
	}
	int GkLevel {
		get {
			return MainGameController.Instance.Player.parameters.ballUpgradeLevels [HelperClasses.BallUpgradeItems.goalKeeper];
		}
	}
	/// <summary>
	/// The ball speed at which one tap adds exactly 1/TapsNeededToFill to the Resistance bar.
	/// </summary>
	public float speedToPass {
		get { 
			return goalKeepers [currentGoalKeeperIndex].speedToPass [GkLevel]; 
		}
	}
	/// <summary>
	/// Added to the ball's speed after a goal scored with the super shoot, in place of the usual
	/// speedReduction.
	/// </summary>
	float DayiBoost {
		get {
			return goalKeepers [currentGoalKeeperIndex].DayiSpeedBoost;
		}
	}
	public PlayerAvatar playerAvatar;
	/// <summary>
	/// FaceOff picks one of these four by keeper index modulo 4.
	/// </summary>
	public Texture2D textureGK1;
	public Texture2D textureGK2;
	public Texture2D textureGK3;
	public Texture2D textureGK4;
	public GameObject goalKeeper;
	public GameObject Dayi;
	public GameObject Majidi;
	[HideInInspector]
	public GameObject m_dayi;
	/// <summary>
	/// Offsets relative to the ball: the avatar's spot at the shot, the point the keeper flies to,
	/// and the keeper's starting spot.
	/// </summary>
	public Vector3 playerOffset = new Vector3 (-90, -6, 0);
	public Vector3 goalKeeperOffset = new Vector3 (80, -10, 0);
	public Vector3 GKCameraOffset = new Vector3 (320, -15, 0);
	/// <summary>
	/// Init snaps the ball's height to this value when the encounter begins.
	/// </summary>
	public float GKCameraMoveY = 70;
	[HideInInspector]
	public bool m_SuperShootIsActivated;
	/// <summary>
	/// The background theme saved in Init, which is either restored after a save or advanced after
	/// a goal.
	/// </summary>
	int currentTheme;
	BallMovement ball;
	/// <summary>
	/// Resistance bar fill; reaching 1 scores a goal.
	/// </summary>
	float currentAmount;
	UIBackManager backManager;
	UIManager KeeperBarManager;
	public GKAudios gkSounds;
	AudioSource audioPlayer;
	/// <summary>
	/// The machine must exist before PushEvent is called, and the tagged background, player and UI
	/// objects must already be in the scene because their components are cached here.
	/// </summary>
	void Start ()
	{
		
		m_stateMachine = new StateMachine ();
		SetStatesAndTransitions ();
		backManager = GameObject.FindGameObjectWithTag ("UIBACKGROUND").GetComponent<UIBackManager> ();
		ball = GameObject.FindGameObjectWithTag ("Player").GetComponent<BallMovement> ();
		KeeperBarManager = GameObject.FindGameObjectWithTag ("UIMANAGER").GetComponent<UIManager>();
		PushEvent (idleCommand);
		audioPlayer = goalKeeper.GetComponent<AudioSource>();
	}

	void Update ()
	{
		m_stateMachine.Update ();
	}

	/// <summary>
	/// Creates ten states, gives each one this manager as owner, wires the command-keyed
	/// transitions, and starts the machine in idle; the super-shoot transition is keyed by a
	/// literal string rather than a constant.
	/// </summary>
	void SetStatesAndTransitions ()
	{
		#region intializing states
		State idle = new Idle ();
		idle.SetOwner (this);
		State init = new Init ();
		init.SetOwner (this);
		State faceOff = new FaceOff ();
		faceOff.SetOwner (this);
		State shootStart = new ShootStart ();
		shootStart.SetOwner (this);
		State ballShot = new BallShot ();
		ballShot.SetOwner (this);
		State KeeperJump = new KeeperJump ();
		KeeperJump.SetOwner (this);
		State Resistance = new Resistance ();
		Resistance.SetOwner (this);
		State goal = new Goal ();
		goal.SetOwner (this);
		State KeeperSaved = new KeeperSaved ();
		KeeperSaved.SetOwner (this);
		State SuperShootActivated = new SuperShootActivated ();
		SuperShootActivated.SetOwner (this);
		#endregion
		#region Transitions
		idle.AddTransition (init, initCommand);
		init.AddTransition (faceOff, faceoffCommand);
		init.AddTransition (ballShot, ballShotCommand);

		faceOff.AddTransition (shootStart, shootStartCommand);
		faceOff.AddTransition (SuperShootActivated, "SUPERSHOOT_COMMAND");
		SuperShootActivated.AddTransition (shootStart, shootStartCommand);
		shootStart.AddTransition (ballShot, ballShotCommand);

		ballShot.AddTransition (KeeperJump, keeperJumpCommand);
		KeeperJump.AddTransition (Resistance, resistanceCommand);

		Resistance.AddTransition (goal, goalCommand);
		Resistance.AddTransition (KeeperSaved, keeperSavedCommand);

		goal.AddTransition (idle, idleCommand);
		KeeperSaved.AddTransition (idle, idleCommand);

		#endregion
		#region Add state to FSM
		m_stateMachine.AddState (idle);
		m_stateMachine.AddState (init);
		m_stateMachine.AddState (faceOff);
		m_stateMachine.AddState (shootStart);
		m_stateMachine.AddState (ballShot);
		m_stateMachine.AddState (KeeperJump);
		m_stateMachine.AddState (Resistance);
		m_stateMachine.AddState (goal);
		m_stateMachine.AddState (KeeperSaved);
		m_stateMachine.AddState (SuperShootActivated);
		#endregion
		m_stateMachine.Init (idle);

	}

	public void PushEvent (string _Event)
	{
		m_stateMachine.PushEvent (_Event);
	}

	/// <summary>
	/// Finds the state by the enum member's name, so that name has to match the name the machine
	/// stores for the state.
	/// </summary>
	public bool IsActiveState (HelperClasses.GoalKeeperStates state)
	{
		return m_stateMachine.IsActiveState (m_stateMachine.GetStateByName (state.ToString ()));
	}

	#region States
	/// <summary>
	/// The keeper stays hidden while idle and is shown as soon as the machine leaves for Init.
	/// </summary>
	class Idle:Initial
	{

		GoalKeeperManager gkm;

		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.goalKeeper.SetActive (false);
		}

		public override void Exit ()
		{
			base.Exit ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.goalKeeper.SetActive (true);
		}


	}

	/// <summary>
	/// Starts the encounter: it stops spawning, switches the ball into goalkeeper mode, records the
	/// run distance on this keeper's parameters, saves the theme before switching to theme 0, and
	/// slows the background.
	/// </summary>
	class Init:State
	{

		GoalKeeperManager gkm;

		public override void Enter ()
		{
			
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;

			GameObject.FindWithTag ("SPAWNER").GetComponent<SpawnController> ().DisableSpawner ();
			gkm.ball.PushEvent("GOALKEEPER_COMMAND");
			gkm.goalKeepers [gkm.currentGoalKeeperIndex].playerReachedDistance = MainGameController.Instance.Player.CurrentRunDistanceTravelled;
			gkm.currentTheme = gkm.backManager.activeTheme;
			gkm.backManager.changeTheme (0);
			gkm.backManager.SlowDownBackMovement(0.1f,0.2f);
			gkm.ball.transform.position = new Vector3 (gkm.ball.transform.position.x, gkm.GKCameraMoveY, gkm.ball.transform.position.z);
			// A fast ball skips the face-off and tapping; for example, with minSpeedToAutoPass 400
			// an XSpeed of 450 goes straight to BallShot, and Resistance later scores
			// automatically.
			if (gkm.ball.XSpeed >= gkm.goalKeepers [gkm.currentGoalKeeperIndex].minSpeedToAutoPass) {
				PushEvent (ballShotCommand);
			} else {
				PushEvent (faceoffCommand);
			}
			gkm.ball.audioSource_1.clip = gkm.gkSounds.FaceOff;
			gkm.ball.audioSource_1.loop = false;
			// The overload with a delay argument starts the face-off clip late, while the looping
			// crowd clip starts at once.
			gkm.ball.audioSource_1.Play (12000);
			gkm.ball.audioSource_2.clip = gkm.gkSounds.crowd;
			gkm.ball.audioSource_2.loop = true;
			gkm.ball.audioSource_2.Play();
		}
	}

	/// <summary>
	/// Shows the face-off screen for this keeper and waits for the FACEOFF_ANIM_END event before
	/// moving to the shot.
	/// </summary>
	class FaceOff:State
	{

		GoalKeeperManager gkm;

		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;


			gkm.KeeperBarManager.ShowKeeperFaceOff(true);

			gkm.KeeperBarManager.SetKeeperFaceOffScreen(gkm.currentGoalKeeperIndex);
			// Textures cycle every four keepers; index 5 gives 5 % 4 = 1, so textureGK2.
			switch (gkm.currentGoalKeeperIndex % 4) {
			case 0:
				gkm.goalKeeper.GetComponentInChildren<SkinnedMeshRenderer> ().material.mainTexture = gkm.textureGK1;
				break;
			case 1:
				gkm.goalKeeper.GetComponentInChildren<SkinnedMeshRenderer> ().material.mainTexture = gkm.textureGK2;
				break;
			case 2:
				gkm.goalKeeper.GetComponentInChildren<SkinnedMeshRenderer> ().material.mainTexture = gkm.textureGK3;
				break;
			case 3:
				gkm.goalKeeper.GetComponentInChildren<SkinnedMeshRenderer> ().material.mainTexture = gkm.textureGK4;
				break;
			}
		}

		public override void Update ()
		{
			if (m_state_machine.IsEventFired ("FACEOFF_ANIM_END")) {
				PushEvent (shootStartCommand);
			}
		}

		/// <summary>
		/// Also runs when the face-off is left for SuperShootActivated, so the face-off screen is
		/// hidden and flashed on both paths.
		/// </summary>
		public override void Exit ()
		{
			gkm.KeeperBarManager.ShowKeeperFaceOff(false);
			gkm.KeeperBarManager.ShowFlash(0.05f);
		}


	}

	/// <summary>
	/// Places the avatar at the ball plus playerOffset and triggers the shot animation; with the
	/// super shoot, the spawned helper is placed at a version-specific offset from the avatar and
	/// shoots in place of the hidden avatar.
	/// </summary>
	class ShootStart:State
	{
		GoalKeeperManager gkm;
		GameObject dayi;
		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;

			gkm.playerAvatar.transform.position = gkm.ball.transform.position + gkm.playerOffset;
			if (gkm.m_SuperShootIsActivated) {
				if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
					gkm.m_dayi.transform.position = gkm.playerAvatar.transform.position + new Vector3 (55, 5, 0);
				else
					gkm.m_dayi.transform.position = gkm.playerAvatar.transform.position + new Vector3 (60, -80, 0);
				gkm.playerAvatar.Hide ();
				gkm.playerAvatar.PushEvent ("SHOOT");
				gkm.transform.position = Vector3.zero;
				gkm.m_dayi.GetComponent<Dayi> ().PushEvent ("SHOOT_COMMAND");
			}
			else {
				gkm.playerAvatar.PushEvent ("SHOOT");	

			}
		}

		public override void Update ()
		{

			base.Update ();
			// The ball is handed to BallShot only when the shot animation reports ANIM_BALL_SHOT.
			if (m_state_machine.IsEventFired ("ANIM_BALL_SHOT")) {
				gkm.ball.PlayShootAnimation ();
				PushEvent (ballShotCommand);
			}
		}
	}

	class BallShot:State
	{

		GoalKeeperManager gkm;
		int speed=200;


		/// <summary>
		/// A pass-through state: it speeds the background back up, plays the shoot clip, and moves
		/// on to KeeperJump in the same Enter.
		/// </summary>
		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.backManager.SpeedUpBackMovement (1F, 0.2f);

			gkm.audioPlayer.clip = gkm.gkSounds.shoot;
			gkm.audioPlayer.loop = false;
			gkm.audioPlayer.Play ();
			PushEvent (keeperJumpCommand);
		}
	}

	class KeeperJump:State
	{
		GoalKeeperManager gkm;
		bool resistanceIsNeeded;
		int speed=70;
		int playerSpeed=300;

		/// <summary>
		/// Idles the avatar and slides it left; this also sets the saved flag marking that a keeper
		/// has been seen, and puts the keeper at ball plus GKCameraOffset to start its jump.
		/// </summary>
		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.playerAvatar.PushEvent (idleCommand);
			gkm.playerAvatar.transform.Translate (new Vector3 (-1, 0, 0)*gkm.ball.AverageDeltaTime()*playerSpeed);
			SaveLoadManager.SaveKeyWithString ("FirstKeeperSeen", true);
			gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.ClampForever;
			gkm.goalKeeper.GetComponentInChildren<Animation> () ["jumpIdle_copy"].speed = 1F;
			gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("jumpIdle_copy");
			gkm.ball.audioSource_1.clip = gkm.gkSounds.jump;
			gkm.ball.audioSource_1.loop = false;
			gkm.ball.audioSource_1.Play ();
			gkm.goalKeeper.transform.position = gkm.ball.transform.position + gkm.GKCameraOffset;


			if (gkm.ball.XSpeed >= gkm.goalKeepers [gkm.currentGoalKeeperIndex].minSpeedToAutoPass) {
				resistanceIsNeeded = false;
			} else {
				resistanceIsNeeded = true;
			}
		}

		public override void Update ()
		{
			base.Update ();
			// The avatar, and the helper during a super shoot, drift left each frame at
			// playerSpeed scaled by the ball's average frame time.
			gkm.playerAvatar.transform.Translate (new Vector3 (-1, 0, 0)*gkm.ball.AverageDeltaTime()*playerSpeed);
			if (gkm.m_SuperShootIsActivated) {
				gkm.m_dayi.transform.Translate (new Vector3 (-1, 0, 0)*gkm.ball.AverageDeltaTime()*playerSpeed);
			}

			// Beyond 10 units the keeper steps straight toward its target at speed times frame
			// time; within 10 units it lerps 30% of the gap each frame. With a still ball, a gap
			// of 9 goes 6.3, 4.41, 3.09, 2.16, 1.51, 1.06, 0.74, dropping under 1 on the seventh
			// frame.
			if (Vector3.Distance (gkm.goalKeeper.transform.position, gkm.ball.transform.position + gkm.goalKeeperOffset) < 10) {
				gkm.goalKeeper.transform.position = Vector3.Lerp (gkm.goalKeeper.transform.position, gkm.ball.transform.position + gkm.goalKeeperOffset, 0.3f);
			} else {
				gkm.goalKeeper.transform.Translate ((gkm.ball.transform.position + gkm.goalKeeperOffset - gkm.goalKeeper.transform.position).normalized * speed * gkm.ball.AverageDeltaTime());
			}
			if (Vector3.Distance (gkm.goalKeeper.transform.position, gkm.ball.transform.position + gkm.goalKeeperOffset) < 1) {
				PushEvent (resistanceCommand);
			}
		}


	}

	/// <summary>
	/// Tapping contest: the player fills the bar before the duration runs out to score, and the
	/// keeper saves otherwise.
	/// </summary>
	class Resistance:State
	{

		GoalKeeperManager gkm;
		float tapRaiseAmount;
		float startTime;

		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.backManager.SlowDownBackMovement(0.1f,0.2f);

			gkm.currentAmount = 0;
			startTime = Time.time;
			// Each tap adds XSpeed / (TapsNeededToFill × speedToPass), clamped between
			// 1/maxTapsNeededToFill and 1/minTapsNeededToFill. For example, XSpeed 300,
			// speedToPass 600 and 10 taps give 0.05, which stays inside bounds 5 and 25 (0.04 to
			// 0.2), so 20 taps are needed.
			tapRaiseAmount = gkm.ball.XSpeed * (1f / gkm.goalKeepers [gkm.currentGoalKeeperIndex].TapsNeededToFill) / gkm.speedToPass;
			tapRaiseAmount = Mathf.Min (tapRaiseAmount, 1f / gkm.goalKeepers [gkm.currentGoalKeeperIndex].minTapsNeededToFill);
			tapRaiseAmount = Mathf.Max (tapRaiseAmount, 1f / gkm.goalKeepers [gkm.currentGoalKeeperIndex].maxTapsNeededToFill);
			// The bar is shown only when the player actually has to tap.
			if (!gkm.m_SuperShootIsActivated && gkm.ball.XSpeed < gkm.goalKeepers [gkm.currentGoalKeeperIndex].minSpeedToAutoPass) {
				gkm.KeeperBarManager.ShowKageroBar(true);
			}
			gkm.KeeperBarManager.KageroBarValue = 0;
			gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.Once;
			gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("catchBall_begin_copy");
			gkm.ball.audioSource_1.clip = gkm.gkSounds.spin;
			gkm.ball.audioSource_1.loop = true;
			gkm.ball.audioSource_1.Play ();
		}

		public override void Update ()
		{
			base.Update ();

			// When the catch animation reports pressure, a super shoot or fast ball scores at
			// once; otherwise the keeper loops its holding animation.
			if (m_state_machine.IsEventFired ("ANIMATION_START_PRESSURE")) {
				if (gkm.m_SuperShootIsActivated) {
					PushEvent (goalCommand);
					return;
				}
				else if (gkm.ball.XSpeed >= gkm.goalKeepers [gkm.currentGoalKeeperIndex].minSpeedToAutoPass) {
					PushEvent (goalCommand);
					return;
				} else {
					gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.Loop;
					gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("catchBall_idle_copy");
				}
			}

			if (!gkm.m_SuperShootIsActivated) {

				// Decay is a fixed amount per frame, not time-scaled, and applies only while the
				// bar is positive, so the bar can end up just below zero by less than one step.
				if (gkm.currentAmount > 0) {
					gkm.currentAmount -= gkm.goalKeepers [gkm.currentGoalKeeperIndex].DecreaseRatio;
				}

				// Once duration seconds have passed since entry, the keeper saves.
				if (startTime + gkm.goalKeepers [gkm.currentGoalKeeperIndex].duration <= Time.time) {
					PushEvent (keeperSavedCommand);
				}
				// Each left click or tap raises the bar by the amount fixed in Enter.
				if (Input.GetKeyDown (KeyCode.Mouse0)) {
					gkm.currentAmount += tapRaiseAmount;
				}
				if (gkm.currentAmount >= 1) {
					PushEvent (goalCommand);
				} 
				gkm.KeeperBarManager.KageroBarValue = gkm.currentAmount;
			}
		}

		public override void Exit ()
		{
			base.Exit ();
			gkm.KeeperBarManager.ShowKageroBar(false);
		}
	}

	/// <summary>
	/// The player scored: the background speeds up, the defeat animation and crowd clips play, and
	/// spawning resumes.
	/// </summary>
	class Goal:State
	{

		GoalKeeperManager gkm;
		int speed=120;

		public override void Enter ()
		{
			
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.backManager.SpeedUpBackMovement (1F, 0.2f);

			gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.ClampForever;
			gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("catchBall_fail_copy");
			gkm.ball.audioSource_1.clip = gkm.gkSounds.Defeated;
			gkm.ball.audioSource_1.loop = false;
			gkm.ball.audioSource_1.Play ();
			gkm.ball.audioSource_2.clip = gkm.gkSounds.crowdHappy;
			gkm.ball.audioSource_2.loop = false;
			gkm.ball.audioSource_2.Play ();
			gkm.KeeperBarManager.ShowFlash (0.05f);
			GameObject.FindWithTag ("SPAWNER").GetComponent<SpawnController> ().EnableSpawner ();
		}

		public override void Update ()
		{
			
			base.Update ();

			// The beaten keeper slides down and right each frame until its animation ends.
			gkm.goalKeeper.transform.Translate (new Vector3 (0.5f, -1, 0)*gkm.ball.AverageDeltaTime()*speed);
			if (m_state_machine.IsEventFired ("ANIM_FLASH")) {
				gkm.KeeperBarManager.ShowFlash (0.07f);
			}

			// On the animation end, the ball's speed is adjusted (by the boost after a super
			// shoot, otherwise by the upgrade-level reduction) and recalculated, the theme and
			// keeper index advance, and the machine returns to idle.
			if (m_state_machine.IsEventFired ("KEEPER_ANIM_END")) {
				if (gkm.m_SuperShootIsActivated) {
					gkm.m_SuperShootIsActivated = false;
					Destroy (gkm.m_dayi);
					gkm.playerAvatar.Show ();
					gkm.ball.Speed = gkm.ball.Speed + gkm.DayiBoost;
					gkm.ball.CalculateNewSpeeds ();
				} else {
					gkm.ball.Speed -= gkm.speedReduction;
					gkm.ball.CalculateNewSpeeds ();
				}
				// Moves to the next theme and wraps back to 1 after 8; theme 3 goes to 4 and theme
				// 8 goes to 1, so the keeper's theme 0 is never chosen.
				if (gkm.currentTheme >= 8) {
					gkm.backManager.changeTheme (1);
				} else {
					gkm.backManager.changeTheme (gkm.currentTheme + 1);
				}
				// Built from realCurrentGoalKeeperIndex rather than the read-through index.
				MainGameController.Instance.Player.currentGoalKeeperIndex = MainGameController.Instance.Player.realCurrentGoalKeeperIndex + 1;
				gkm.ball.PushEvent ("BHM_COMMAND");
				Messenger.Broadcast (HelperClasses.GameMessages.BeatKeeper.ToString (), MessengerMode.DONT_REQUIRE_LISTENER);
				PushEvent(idleCommand);
			}
		}

		/// <summary>
		/// Runs after the index has advanced, so it places the avatar for the next keeper. Up to
		/// real index 7 it uses that keeper's distanceToPlace; beyond that it extends by the gap to
		/// the previous entry, so 8000 and 7000 at real index 9 give 8000 + 2 × 1000 = 10000.
		/// </summary>
		public override void Exit ()
		{
			base.Exit ();			
			if (MainGameController.Instance.Player.realCurrentGoalKeeperIndex <= 7) {
				gkm.playerAvatar.transform.position = new Vector3 (gkm.goalKeepers [gkm.currentGoalKeeperIndex].distanceToPlace, -300, 0);
			} else {
				gkm.playerAvatar.transform.position = new Vector3 (gkm.goalKeepers [gkm.currentGoalKeeperIndex].distanceToPlace + (MainGameController.Instance.Player.realCurrentGoalKeeperIndex - 7) * (gkm.goalKeepers [gkm.currentGoalKeeperIndex].distanceToPlace - gkm.goalKeepers [gkm.currentGoalKeeperIndex - 1].distanceToPlace), -300, 0);
			}
			gkm.playerAvatar.GetComponent<PlayerAvatar> ().Speed = 0;
			gkm.playerAvatar.GetComponent<PlayerAvatar> ().PushEvent ("RUN");
		}
	}

	/// <summary>
	/// The keeper won: gem revive is disabled, the delayed stand clip plays, the landing animation
	/// runs and the background stops.
	/// </summary>
	class KeeperSaved:State
	{
		GoalKeeperManager gkm;

		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;

			gkm.ball.audioSource_1.clip = gkm.gkSounds.stand;
			gkm.ball.audioSource_1.loop = false;
			gkm.ball.audioSource_1.Play (20000);
			gkm.ball.CanReviveWithGem = false;

			gkm.goalKeeper.GetComponentInChildren<tk2dSpriteAnimator> ().Stop ();
			gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.ClampForever;
			gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("catchBall_landing_copy");
			gkm.backManager.SlowDownBackMovement (0,0);
		}

		public override void Update ()
		{
			// After landing, the keeper plays a winner gesture and the ball gets control back one
			// second later.
			if (m_state_machine.IsEventFired ("ANIMATION_LAND_END")) {
				gkm.goalKeeper.GetComponentInChildren<Animation> ().wrapMode = WrapMode.ClampForever;
				gkm.goalKeeper.GetComponentInChildren<Animation> ().Play ("catchBall_winnerGesture_copy");
				gkm.StartCoroutine (gkm.returnToNormalFailed (1));
			}
		}

	}

	/// <summary>
	/// Restores the theme saved in Init, then tells the ball the shot has ended; the machine itself
	/// stays in KeeperSaved.
	/// </summary>
	IEnumerator returnToNormalFailed (float time)
	{
		yield return new WaitForSeconds (time);
		backManager.changeTheme (currentTheme);
		ball.KeeperSaved = true;
		ball.PushEvent("SHOTENDED_COMMAND");
	}

	/// <summary>
	/// Sets the super-shoot flag, shows the face-off screen in its helper mode, and spawns the
	/// version-specific helper prefab at the avatar; it moves to the shot once more than one second
	/// has passed since mStartTime.
	/// </summary>
	class SuperShootActivated:State {
		GoalKeeperManager gkm;
		public override void Enter ()
		{
			base.Enter ();
			gkm = (GoalKeeperManager)mOwner;
			gkm.m_SuperShootIsActivated = true;
			gkm.KeeperBarManager.ShowKeeperFaceOff(true);
			gkm.KeeperBarManager.KeeperFaceoffActivateDayi();
			if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
				gkm.m_dayi = (GameObject)Instantiate (gkm.Majidi, gkm.playerAvatar.transform.position, Quaternion.identity);
			else 
				gkm.m_dayi = (GameObject)Instantiate (gkm.Dayi, gkm.playerAvatar.transform.position, Quaternion.identity);
		}

		public override void Update ()
		{
			if (Time.timeSinceLevelLoad - mStartTime > 1) {
				gkm.PushEvent (shootStartCommand);
			}
		}

		public override void Exit ()
		{
			gkm.KeeperBarManager.ShowKeeperFaceOff(false);
		}
	}
	#endregion
}
