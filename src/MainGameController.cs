/*
 * Runs the game's top-level flow as a persistent state machine whose nested states are wired in
 * Start. GameStart rebuilds the objective packs and picks a scene, Loading loads levelToLoad and
 * then moves to Play or Launch, and Play, Shop, Launch, Paused and EndResults drive UI, music and
 * time scale. Scene changes go through LoadScene, LoadPlayScene or LoadMainMenu, which set
 * levelToLoad before pushing the loading command, so the level is chosen before Loading enters.
 * States reach the controller through the static Instance or their owner, and the controller also
 * owns the Player, music on the main camera's AudioSource, and a slow-motion effect run by
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beldatia.AI;

public class MainGameController : BaseBrain
{
	/// <summary>
	/// Event names used both as transition keys in Start and in PushEvent calls, so a name here and
	/// the one a state pushes must stay identical.
	/// </summary>
	public const string loadingCommand	= "START_GAME";
	public const string playCommand		= "PLAY";
	public const string pauseCommand	= "PAUSE";
	public const string shopCommand		= "SHOP";
    public const string launchCommand   = "LAUNCH";
	public const string endScreenCommand = "END_SCREEN";


	/// <summary>
	/// Only assigned in Start, so it is null while other scripts run their Awake methods.
	/// </summary>
	public static MainGameController Instance{get {return _instance;}}
	/// <summary>
	/// Build index of the side selection scene, loaded by GameStart when no game version has been
	/// saved yet.
	/// </summary>
	public int SideChooseSceneNo;
	public int MainMenuSceneNoPerspolis;
	public int MainMenuSceneNoEsteghlal;

	/// <summary>
	/// Compared with Application.loadedLevel in Play to tell the game scene from menu scenes, and
	/// loaded by LoadPlayScene.
	/// </summary>
	public int PlaySceneNo;

	/// <summary>
	/// Read once by Loading when it enters; the Load methods set it right before pushing the
	/// loading command.
	/// </summary>
	private int levelToLoad;

	/*The variables below are for calculation of starts we earn based on our Speed and Distance and what not.*/
	public float[] xpMultiplier;
	public float[] goldMultiplier;
	public int[] XPNeedToLevelUp; 
	public float DistanceXpMultiplier = 0.1f;
	public float DefenderXpMultiplier = 10f;

	/// <summary>
	/// Created and loaded in Awake, which runs before Start, so it is ready for every state entered
	/// afterwards.
	/// </summary>
	private Player player_;
	/// <summary>
    /// Gets the player.
    /// </summary>
    /// <value>The player.</value>
	public Player Player { get { return player_; } }

	/// <summary>
    /// Gets or sets the current game version.
    /// </summary>
    /// <value>The current game version.</value>
	public HelperClasses.GameVersions currentGameVersion {
		get {
			// The game version is stored as an int under the key "GV".
			if(PlayerPrefs.HasKey("GV"))
			{
				return (HelperClasses.GameVersions)PlayerPrefs.GetInt("GV");
			}
			else
			{
				// A missing key is written as NotSet so later reads find it; NotSet makes
				// GameStart open the side selection scene.
				SaveLoadManager.SaveGameVersion(HelperClasses.GameVersions.NotSet);
				return HelperClasses.GameVersions.NotSet;
			}
		}
		// Nothing is cached here; each set is saved at once and each get reads saved data again.
		set{SaveLoadManager.SaveGameVersion(value);}
	}

	private static MainGameController _instance;

	//slow the activeitem timescale for n amount of time //
	private bool slowTimeCalled = false;
	/// <summary>
	/// Pending slow-motion values copied by slowTime and read by slowTimeDown; slowTimeDuration is
	/// used as the Lerp factor per frame, not as a time in seconds.
	/// </summary>
	private float slowTimeDuration;
	private float slowTimeAmount;

	public AudioClip ShopMusic;

	//for speedy load
	[HideInInspector]
    public bool instantLunch;

	/// <summary>
	/// Loaded in Start from the saved key "jumpToShop"; while false, the first entry into the play
	/// scene goes to Launch, after which it is set true and saved.
	/// </summary>
	[HideInInspector]
	public bool jumpToShop;

	/// <summary>
	/// Keeps the controller across scene loads and prepares the Player before Start builds the
	/// state machine.
	/// </summary>
	void Awake()
	{
		//donno what "targetFrameRate" is. but it makes the game smooth on devices
		Application.targetFrameRate = 60;
		// The controller loads the scenes it lives in; without this the state machine would go
		// away with the first scene it replaces.
		DontDestroyOnLoad(this.gameObject);

		player_ = new Player ();
		player_.LoadPlayer ();
	}

	void Start()
	{
		// Set here rather than in Awake, so other scripts can only use Instance from their Start
		// onward.
		_instance = this;

		// Saved keys are checked and player data is loaded before any state is created, so the
		// first state already sees stored values.
		SaveLoadManager.CheckKeys ();

		SaveLoadManager.LoadPlayerStats ();
		SaveLoadManager.LoadPlayerParams ();

		// Read before the states are built because Play reads it on its first entry.
		jumpToShop = SaveLoadManager.LaodKeyWithString ("jumpToShop");

		// The base class's Start runs before any state is registered with m_stateMachine.
		base.Start ();

		//states in the game
		var startState = new GameStart ();
		// Every state gets this controller as owner; Play, Shop, Launch and EndResults cast mOwner
		// back to MainGameController.
		startState.SetOwner (this);

		var pauseState = new Paused();
		pauseState.SetOwner(this);

		var loadingState = new Loading();
		loadingState.SetOwner(this);

		var playState = new Play();
		playState.SetOwner(this);

		var shopState = new Shop ();
		shopState.SetOwner (this);

        var launchState = new Launch();
        launchState.SetOwner(this);

		var endResultsState = new EndResults ();
		endResultsState.SetOwner (this);

		//transitions for the states.
		startState.AddTransition (loadingState, loadingCommand);
		// These transitions decide which command moves on from which state: from Loading only PLAY
		// or LAUNCH, from Shop only LAUNCH, and from Paused only PLAY or START_GAME, so for
		// example no PAUSE transition is listed for Shop.
		loadingState.AddTransition (playState, playCommand);
		loadingState.AddTransition (launchState, launchCommand);
		playState.AddTransition (pauseState, pauseCommand);
		playState.AddTransition (loadingState, loadingCommand);
		playState.AddTransition (shopState, shopCommand);
        playState.AddTransition(launchState, launchCommand);
		playState.AddTransition (endResultsState, endScreenCommand);
		pauseState.AddTransition (playState, playCommand);
		pauseState.AddTransition (loadingState, loadingCommand);
		shopState.AddTransition (launchState, launchCommand);
		endResultsState.AddTransition (loadingState, loadingCommand);
		endResultsState.AddTransition (playState, playCommand);
        launchState.AddTransition(playState, playCommand);
		//adding states
		m_stateMachine.AddState (startState);
		m_stateMachine.AddState (loadingState);
		m_stateMachine.AddState (playState);
		m_stateMachine.AddState (pauseState);
		m_stateMachine.AddState (shopState);
        m_stateMachine.AddState(launchState);
		m_stateMachine.AddState (endResultsState);

		// the scene whenever we press play
		m_stateMachine.Init (startState);
    }

	/// <summary>
	/// Initial state: Enter rebuilds the ObjectiveManager's packs from the objList component, and
	/// the first Update chooses the menu scene for the saved game version and asks for loading.
	/// </summary>
	private class GameStart : Initial
	{
		objList holder;
		ObjectiveManager manager;
		List<ObjectivePack> packTemps;
		public override void Enter()
		{
			// Both components must sit on the controller's own game object.
			holder = _instance.GetComponent<objList> ();
			manager = _instance.gameObject.GetComponent<ObjectiveManager> ();

			// Objectives are grouped in threes; a count not divisible by three only logs, and the
			// integer division in setObjectives drops the leftover, e.g. 7 objectives give 2 packs
			// and the 7th is unused.
			if (holder.objectives.Count % 3 != 0) {
				Debug.LogError ("objectives can not be divided by three");
			}

			setObjectives ();

		}


		public override void Update()
		{
			// Perspolis and Esteghlal open their own menus; NotSet or any other value opens the
			// side selection scene.
			switch (Instance.currentGameVersion) {
			case HelperClasses.GameVersions.Perspolis:
				Instance.LoadScene (Instance.MainMenuSceneNoPerspolis);
				break;
			case HelperClasses.GameVersions.Esteghlal:
				Instance.LoadScene (Instance.MainMenuSceneNoEsteghlal);
				break;
			default:
				Instance.LoadScene (Instance.SideChooseSceneNo);
				break;
			}
			PushEvent(loadingCommand);
		}

		private void setObjectives()
		{
			// The packs set in the inspector are kept only to copy their rewards; the objectives
			// themselves come from holder.
			packTemps = manager.objectivesPacks;
			manager.objectivesPacks = new List<ObjectivePack>();

			// Pack j takes entries 3j to 3j+2; e.g. 9 objectives give 3 packs, the last built from
			// entries 6, 7 and 8.
			for(var j = 0; j < holder.objectives.Count / 3; j++)
			{
				var pack = new ObjectivePack();
				addObj(pack, holder.objectives.Skip (j * 3).Take (3).ToList ());
				manager.objectivesPacks.Add (pack);
			}
			for(var i = 0; i < packTemps.Count; i++)
			{
				// Rewards are copied by position: with 5 old packs and 3 new ones only 3 are
				// copied, and with fewer old packs the extra new packs keep zero rewards.
				if(i >= manager.objectivesPacks.Count) break;
				manager.objectivesPacks[i].Gem = packTemps[i].Gem;
				manager.objectivesPacks[i].Gold = packTemps[i].Gold;
				manager.objectivesPacks[i].Xp = packTemps[i].Xp;
				manager.objectivesPacks[i].Rocket = packTemps[i].Rocket;
				manager.objectivesPacks[i].SlamPotion = packTemps[i].SlamPotion; 
			}
		}

		/// <summary>
		/// Fills the pack's three slots from the three entries, using each entry's type to choose
		/// which of its serialized objective fields goes into the slot; an unlisted type leaves the
		/// slot null.
		/// </summary>
		private void addObj(ObjectivePack pack, List<objectiveTest> objTests)
		{
			pack.objectives = new Objective[3];
			for (int i = 0; i < 3 ; i++) {
				switch (objTests [i].type) {
				case objectiveTest.objType.colllectable:
					pack.objectives [i] = new Objectives.CollectItems ();
					pack.objectives [i] = objTests [i].collectableObj;
					break;
				case objectiveTest.objType.distance :
					pack.objectives [i] = new Objectives.DistanceTravelled ();
					pack.objectives [i]= objTests [i].distanceObj;
					break;
				case objectiveTest.objType.useSlam :
					pack.objectives [i]  = new Objectives.UseSlam();
					pack.objectives [i] = objTests [i].useSlamObj;
					break;
				case objectiveTest.objType.perfectLaunch :
					pack.objectives [i] =new Objectives.PerfectLaunch ();
					pack.objectives [i] = objTests [i].perfectLaunchObj;
					break;
				case objectiveTest.objType.reachLvl :
					pack.objectives [i] = new Objectives.ReachLevel ();
					pack.objectives [i] = objTests [i].reachLvlObj;
					break;
				case objectiveTest.objType.hitDefender :
					pack.objectives [i] = new Objectives.HitDefender ();
					pack.objectives [i] = objTests [i].hitDefObj;
					break;
				case objectiveTest.objType.hitSpecial :
					pack.objectives [i] = new Objectives.HitSpecial ();
					pack.objectives [i] = objTests [i].hitSpecObj;
					break;
				case objectiveTest.objType.upgradeBall :
					pack.objectives [i] =new Objectives.UpgradeBall ();
					pack.objectives [i] = objTests [i].upgradeBallObj;
					break;
				case objectiveTest.objType.upgradeSpecial :
					pack.objectives [i] =new Objectives.UpgradeSpecial ();
					pack.objectives [i] = objTests [i].upgradeSpecialObj;
					break;
				case objectiveTest.objType.stayInAir :
					pack.objectives [i] = new Objectives.StayInAir ();
					pack.objectives [i] = objTests [i].stayInAirObj;
					break;
				case objectiveTest.objType.beatGK :
					pack.objectives [i] = new Objectives.BeatKeeper ();
					pack.objectives [i] = objTests [i].beatGKObj;
					break;
				case objectiveTest.objType.useLegend :
					pack.objectives [i] = new Objectives.UseLegend ();
					pack.objectives [i] = objTests [i].useLegendObj;
					break;
				case objectiveTest.objType.useItem :
					pack.objectives [i] = new Objectives.UseConsumable ();
					pack.objectives [i] = objTests [i].useItemObj;
					break;
				case objectiveTest.objType.hitObjectWithSpecial :
					pack.objectives [i] = new Objectives.HitOjectWithSpecial ();
					pack.objectives [i] = objTests [i].hitObjectWithSpecialObj;
					break;
				case objectiveTest.objType.hitAnySpecials :
					pack.objectives [i] = new Objectives.HitSpecialOfAnyType ();
					pack.objectives [i] = objTests [i].hitSpecOfAllObj;
					break;
				case objectiveTest.objType.getHighUp :
					pack.objectives [i] = new Objectives.GetHighUp ();
					pack.objectives [i] = objTests [i].getHighObj;
					break;
				default:
					break;
				}
			}
		}
	}

	//returns true if a given game state is currently active
	public bool IsActiveState(HelperClasses.MainGameManagerStates state)
	{
		//in the game view you can view the current active state //
		if(m_stateMachine!=null)
		{
			// The state is found by the enum value's name, so each MainGameManagerStates name must
			// match the name of a registered state.
			return (m_stateMachine.IsActiveState(m_stateMachine.GetStateByName(state.ToString())));
		}
		// False before the state machine exists.
		return false;
	}
	private class Paused : State
	{
		public override void Enter()
		{
			// A time scale of 0 freezes time-based gameplay until Exit sets it back to 1.
			Time.timeScale = 0.0f;
			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowPauseMenu(true);
		}

		public override void Exit()
		{
			//unpause them other stuff
			Time.timeScale = 1.0f;
			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowPauseMenu(false);
		}
	}
	private class Loading : State
	{
		public override void Enter()
		{
			// levelToLoad must be set before entering, since it is read only here.
			Application.LoadLevel (_instance.levelToLoad);
		}

		/// <summary>
		/// Polls each frame until the load ends, then goes to Launch when instantLunch is set,
		/// clearing it so it applies to one load only, and to Play otherwise.
		/// </summary>
		public override void Update()
		{
			//wait for loading to finish.
			if (Application.isLoadingLevel == false) 
			{
                if (!_instance.instantLunch)
                {
                    PushEvent(playCommand);
                }
                else
                {
                    PushEvent(launchCommand);
                    _instance.instantLunch = false;
                }
			}
		}
	}
	private class Play : State
	{
		MainGameController mgc;
		public override void Enter()
		{
			base.Enter ();
			mgc = (MainGameController)mOwner;
			//reset time sacle set in the launch mode and wherever else we paused the game.
			Time.timeScale = 1.0f;

			//Game lvl
			if (Application.loadedLevel == mgc.PlaySceneNo) 
			{
				//if this is the first time, do sth
				if(!mgc.jumpToShop)
				{
					// The first entry into the play scene goes to Launch and saves the flag, and
					// the return skips the shop and music steps below.
					PushEvent (launchCommand);
					mgc.jumpToShop = true;
					SaveLoadManager.SaveKeyWithString ("jumpToShop", mgc.jumpToShop);
					return;
				}
				
				//if we have not launched yet
				if(GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>().IsActiveState(HelperClasses.BallStates.Idle)
				   )
				{
					// A ball still Idle means no launch has happened yet, so the shop is shown;
					// otherwise the run goes on with the active theme's music.
					PushEvent (shopCommand);
				}
				else
				{
					var _background = GameObject.FindGameObjectWithTag ("BACKGROUND_ANCHOR").GetComponent<EnvironmentBackgroundManager> ();
					var m = _background.themeMusics [_background.GetActiveThemeNumber ()];

					// Music restarts only when the clip differs or has stopped, so coming back
					// from Paused does not restart the track.
					if (m != mgc.GetAudioClip () || !mgc.MusicIsPlaying ())
						mgc.PlayMusic (m);
				}

			}
		}
	}
	private class EndResults : State
	{
		MainGameController mgc;
		public override void Enter ()
		{
			base.Enter ();
			mgc = (MainGameController)mOwner;
			// Only a strictly longer distance counts as a new best; it is stored, sent to the
			// leaderboard and flagged in saved data.
			if(mgc.player_.BestDistance < mgc.player_.CurrentRunDistanceTravelled)
			{
				mgc.player_.BestDistance = mgc.player_.CurrentRunDistanceTravelled;
				GameObject.FindWithTag("UIMANAGER").GetComponent<UIManager>().LeaderBoardPanel.GetComponent<RankingView>().SubmitScoreInGame();
				SaveLoadManager.SaveKeyWithString (RankingView.KEY_NEW_HIGH_SCORE, true);
			}
			GameObject.FindWithTag("ENDGAMESCREEN").GetComponent<EndLevelScreen> ().enabled = true;
			GameObject.FindWithTag("ENDGAMESCREEN").GetComponent<EndLevelScreen> ().ShowEndLevelResults();
			
			// Objectives are reset for the finished run first, then UpdateObjectivePack advances
			// the pack if all three are complete.
			ObjectiveManager.Instance.ResetObjectives ();
			ObjectiveManager.Instance.UpdateObjectivePack ();
		}
	}

    private class Launch : State
    {
        MainGameController mgc;
        public override void Enter()
        {
            base.Enter();
            //show the launch menu and progress bar. 
            //also do what ever has to be done on launch state
            mgc = (MainGameController)mOwner;
            // The goal keeper index starts again from 0 on every launch.
            mgc.player_.currentGoalKeeperIndex = 0;
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowLaunchBar(true);

            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(false);
			GameObject.FindGameObjectWithTag("UIBACKGROUND").GetComponent<UIBackManager>().Show();
			TutorialController.Instance.lockTutShow = false;

			// Clips are compared by name, and shop music is started only if another clip is set or
			// the current one has stopped.
			if (mgc.GetAudioClip ().name != mgc.ShopMusic.name || !mgc.MusicIsPlaying ())
				mgc.PlayMusic (mgc.ShopMusic);
        }
    }
	private class Shop : State
	{
		MainGameController mgc;
		public override void Enter()
		{
			base.Enter ();

			mgc = (MainGameController)mOwner;

			// Round earnings are cleared on entering the shop; consecutive CollectItems objectives
			// count only these values.
			mgc.player_.moneyEarnedThisRound = 0;
			mgc.player_.gemsEarnedThisRound = 0;

			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowShopMenu(true);
			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(false);
			MainGameController.Instance.PlayMusic (mgc.ShopMusic);
		}
		
		public override void Update()
		{
			//leave shop
			base.Update ();
			// Escape destroys the persistent controller, the tutorial controller and the billing
			// manager component, then loads scene 0, so none of them carries over into it.
			if (Input.GetKeyDown (KeyCode.Escape)) 
			{
				if(MainGameController.Instance != null)
				{
					Destroy(MainGameController.Instance.gameObject);
				}
				if(TutorialController.Instance != null)
				{
					Destroy(TutorialController.Instance.gameObject);
				}
				Bazaar_IABAndroidManager iabA = FindObjectOfType<Bazaar_IABAndroidManager>();
				if(iabA != null)
				{
					// Only the component is destroyed, not its game object.
					Destroy(iabA);
				}
				Application.LoadLevel (0);
			}

		}
		public override void Exit()
		{
			base.Exit ();
			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowShopMenu(false);
		}
	}

	/// <summary>
	/// The main camera is looked up on each call, so a scene needs a MainCamera-tagged object with
	/// an AudioSource.
	/// </summary>
	public bool MusicIsPlaying()
	{
		var audioComponent = GameObject.FindGameObjectWithTag ("MainCamera")
				.GetComponent<AudioSource> ();

		return audioComponent.isPlaying;
	}

	/// <summary>
	/// A null clip stops and clears the source; any other clip is set to loop and started from the
	/// beginning, even if it was already playing.
	/// </summary>
	public void PlayMusic(AudioClip music)
	{
		var audioComponent = GameObject.FindGameObjectWithTag ("MainCamera")
				.GetComponent<AudioSource> ();
		
		if(music == null)
		{
			audioComponent.Stop ();
			audioComponent.clip = null;
			return;
		}
		audioComponent.clip = music;
		audioComponent.loop = true;
		audioComponent.Play ();
	}

	public void LoadMainMenu()
	{
		// The menu scene of the game version.
		levelToLoad = currentGameVersion == HelperClasses.GameVersions.Esteghlal ? MainMenuSceneNoEsteghlal : MainMenuSceneNoPerspolis;
		PushEvent (loadingCommand);
	}
	
	public void LoadPlayScene()
	{
		levelToLoad = PlaySceneNo;
		PushEvent (loadingCommand);
	}

	public void LoadScene(int _sceneNo)
	{
		levelToLoad = _sceneNo;
		PushEvent (loadingCommand);
	}

	public AudioClip GetAudioClip()
	{
		return GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<AudioSource> ().clip;
	}

	/// <summary>
	/// Only records a request, which Update starts on the next frame; later calls are ignored until
	/// then, but a slowdown already running does not block a new one.
	/// </summary>
	public void slowTime(float duration, float amount)
	{
		if (!slowTimeCalled) 
		{
			slowTimeCalled = true;
			slowTimeAmount = amount;
			slowTimeDuration = duration;
		}
	}
	IEnumerator slowTimeDown()
	{
		Debug.Log (slowTimeAmount);
		// Moves the scale toward slowTimeAmount by the factor slowTimeDuration each frame; e.g.
		// from 1 toward 0 with 0.5 it goes 0.5, 0.25, 0.125, 0.0625, 0.03125 and then stops.
		while(Time.timeScale - slowTimeAmount > 0.05f)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale,slowTimeAmount,slowTimeDuration);
			yield return null;
		}

		// The speed-up starts only after the slowdown loop ends.
		yield return StartCoroutine (fastenTimeUp ());
	}
	IEnumerator fastenTimeUp()
	{
		// This eases back with 20% of the gap each frame until within 0.05, then snaps to exactly
		// 1. While the game is paused it waits; resuming sets the scale back to 1.
		while(1f - Time.timeScale > 0.05f)
		{
			if (!IsActiveState (HelperClasses.MainGameManagerStates.Paused))
				Time.timeScale = Mathf.Lerp (Time.timeScale, 1f, 0.2f );
			yield return null;
		}
		Time.timeScale = 1f;
	}

	void Update()
	{
		base.Update ();
		// The flag is cleared before the coroutine starts, so each request starts one slowdown.
		if (slowTimeCalled) 
		{
			slowTimeCalled = false;
			StartCoroutine (slowTimeDown ());
		}
	}
}
