/*
 * Moves a launched ball through a run using a state machine driven by string events. Idle waits
 * for the launch. LaunchBall pushes the first command. ConfigPlayer sets up slams and UI, and
 * BasicHorizontalMovement carries the ball forward. Rise, Fall, HitGround, HitObject, Slam and
 * SpecialControlled handle the bounce cycle linked under BasicHorizontalMovement. Every nested
 * state reads and writes the owning ball's private speeds and flags, so one state often sets a
 * value that a later state consumes, such as hasSlamed, FreeSlam and ySpeedBoost_. Motion is
 * integrated from a 60-frame average of deltaTime. When the ball stops, ShotEnded offers a revive
 * paid in gems through Revive, or ends the run. Start must run first, because it builds all
 * thirteen states, caches three audio sources and records the sprite's starting scale.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Beldatia.AI;

/// <summary>
/// The constants below are the event names the transitions are keyed on. PushEvent and
/// m_stateMachine are used here without being declared in this class.
/// </summary>
public class BallMovement : BaseBrain
{

    /// <summary>
    /// The three public names can be read by other classes. The slam code below also pushes
    /// hitObjectCommand into Defender brains, not just into this machine.
    /// </summary>
    private const string idleCommand = "IDLE_COMMAND";
    private const string basicHorizontalMovementCommand = "BHM_COMMAND";
    private const string riseCommand = "RISE_COMMAND";
    private const string fallCommand = "FALL_COMMAND";
    public const string hitObjectCommand = "HIT_COMMAND";
    private const string shotEndedCommand = "SHOTENDED_COMMAND";
    private const string slamCommand = "SLAM_COMMAND";
    private const string slamRiseCommand = "SLAMRISE_COMMAND";
    public const string specialControlledCommand = "SPECIAL_COMMAND";
    private const string hitGroundCommand = "HITGROUND_COMMAND";
    public const string goalKeeperCommand = "GOALKEEPER_COMMAND";

    /// <summary>
    /// Set once BasicHorizontalMovement sees speed below the upgraded max speed. While it is false
    /// and headStartIsUsed is set, the Speed setter allows HeadStartSpeedCapBoost on top of that
    /// max. Revive resets it to false.
    /// </summary>
    private bool HasComeBelowMaxSpeed = false;
    /// <summary>
    /// Read by ShotEnded: when false, the shot ends without the revive menu and the ending
    /// animation is skipped.
    /// </summary>
    [HideInInspector]
    public bool CanReviveWithGem = true;
    /// <summary>
    /// Gem price of the next revive. Start resets it to 1, and ShotEnded doubles it after each paid
    /// revive, up to 32.
    /// </summary>
    [HideInInspector]
    public int RequiredGems = 1;
    [HideInInspector]
    public bool KeeperSaved = true;
    
    /// <summary>
    /// Cached in Start by the PLAYER_AVATAR tag. ConfigPlayer pushes RUN into its PlayerAvatar
    /// component three seconds after entry.
    /// </summary>
    private UnityEngine.GameObject PlayerAvatar_;
    public GameObject PlayerAvatar
    {
        get { return PlayerAvatar_; }
    }

    /// <summary>
    /// Prefabs instantiated by Revive and HeadStart. Which one of each pair is used depends on
    /// MainGameController's current game version.
    /// </summary>
    public GameObject Abedzadeh, Mahdavikia, Hejazi, Mansuriyan;

    public BallParams BallParameters;

    /// <summary>
    /// speed_ is the overall ball speed, and XSpeed_ and YSpeed_ are its components. LaunchBall
    /// recomputes the components from speed_ at 45 degrees, and CalculateNewSpeeds at RiseAngle.
    /// After that, the movement states change them frame by frame through acceleration and gravity.
    /// </summary>
    private float speed_, XSpeed_, YSpeed_, HorizontalAcceleration_;
    /// <summary>
    /// Set on entering Slam and cleared when HitObject or HitGround exits. While set, the next
    /// contact becomes an area hit on nearby defenders and a landing costs no speed.
    /// </summary>
    private bool hasSlamed = false;
    /// <summary>
    /// Extra upward speed banked by Slam. The next HitGround or HitObject adds it to YSpeed_ once
    /// and then sets it back to zero.
    /// </summary>
    private float ySpeedBoost_;

    private Special activeSpecial_; //The special that is handling ball events at the moment

    [HideInInspector]
    private int currentAvailableSlam_;         // This actually stores the number of avaliable slams for the ball at any given moment

    [HideInInspector]
    public int currentAvailableSlam
    {
        get { return currentAvailableSlam_; }
        set { currentAvailableSlam_ = value; }
    }

    /// <summary>
    /// Gets its ball reference in ConfigPlayer and draws the slam icons. Slam updates the icons,
    /// and SlamCondition triggers its error tweens.
    /// </summary>
    public SlamUIManager slamManager;

    /// <summary>
    /// Cleared when Fall begins and 0.2 seconds after each HitObject entry.
    /// </summary>
    [HideInInspector]
    public bool lockDefenderHit = false;

    [HideInInspector]
    public UnityEngine.AudioSource audioSource_1, audioSource_2, audioSource_3;
    public AudioClip audioPerfectCannon;

    public SlamPotion slamPotionButton;
    public Nuclear nuclearButton;

    /// <summary>
    /// True for a short time after a launch or a slam. While it is set, SlamCondition refuses a tap
    /// and plays the error sound.
    /// </summary>
    private bool slamIsLocked = false;

    private tk2dSpriteAnimator animator;
    public BallAudioClips ballAudios;

    private bool _freeSlam = false;
    /// <summary>
    /// Set by Rise when the ball climbs above YAmountToStopRising. The Slam that follows clears it
    /// instead of spending a slam.
    /// </summary>
    private bool FreeSlam { get { return _freeSlam; } set { _freeSlam = value; } }
    /// <summary>
    /// While on, BasicHorizontalMovement forwards SWIPE events to wipeCharacter, and SlamCondition
    /// refuses every tap.
    /// </summary>
    public bool wipeIsOn = false;
    public BaseBrain wipeCharacter;

    /// <summary>
    /// ConfigPlayer places it at the player's best distance on x. GoalKeeperChallenge hides it.
    /// </summary>
    public GameObject highScoreIndicator;

    /// <summary>
    /// Ring buffer of the last 60 frame times. Update writes the slot at deltaIndex, and
    /// AverageDeltaTime averages all 60 slots.
    /// </summary>
    private float[] deltaTimes;
    private int deltaIndex;

    /// <summary>
    /// When set at launch, LaunchBall also plays the perfect cannon clip, and the Shoot animation
    /// ends in SlamLoop instead of SpinVert. That animation callback clears the flag.
    /// </summary>
    [HideInInspector]
    public bool hasPerfectLaunched;

    /// <summary>
    /// Set when Revive exits. The next BasicHorizontalMovement entry refills the slams and clears
    /// it.
    /// </summary>
    [HideInInspector]
    public bool hasRevived;

    public GoalKeeperManager goalKeeperManager;

    /// <summary>
    /// Set by HeadStart and Revive. Together with HasComeBelowMaxSpeed being false, it lets the
    /// Speed setter use the raised cap.
    /// </summary>
    private bool headStartIsUsed;
    /// <summary>
    /// Counts taps in a row refused for lack of slams. From the third one on, each refusal
    /// broadcasts SLAM_ERROR_TUT, and an allowed slam resets the count to 0.
    /// </summary>
    private int slamErrorCounter;

    public LaunchGaugeController launchGauge;

    /// <summary>
    /// Sprite scale read once in Start. The squash and stretch in Rise, Fall and Slam multiplies
    /// it, and resetBall and ShotEnded restore it.
    /// </summary>
    private Vector3 startingScale;

    #region Getters And Setters

    public float Speed
    { 
        get
        {
            return speed_;
        }

        set
        {
            // The lower bound is 0. The upper bound is the MaxSpeed entry for the player's
            // max-speed upgrade level, raised by HeadStartSpeedCapBoost only while headStartIsUsed
            // is set and the ball has not yet dropped below that max. For example, with MaxSpeed
            // 50 and a boost of 20, setting 65 stores 65 during the head start and 50 otherwise.
            if (!HasComeBelowMaxSpeed && headStartIsUsed)
            {
                speed_ = Mathf.Clamp(value, 0, BallParameters.MaxSpeed[player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.maxSpeedLvl]] + BallParameters.HeadStartSpeedCapBoost);
            }
            else
            {
                speed_ = Mathf.Clamp(value, 0, BallParameters.MaxSpeed[player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.maxSpeedLvl]]);
            }

            // For a positive result this second clamp gives the same value as the first. When the
            // first clamp gave 0, value itself is stored, so a negative value is kept as given.
            if (speed_ > 0)
            {
                speed_ = Mathf.Clamp(value, 0, speed_);
            }
            else
            {
                speed_ = value;
            }
        }
    }
    public float HorizontalAcceleration
    {
        get 
        {
            return HorizontalAcceleration_;
        }

        set
        {
            HorizontalAcceleration_ = value;
        }
    }
    public float VelocityY 
    {
        get
        {
            return YSpeed_;
        }

        set
        {
            YSpeed_ = value;
        }
    }
    /// <summary>
    /// Derived from Speed and RiseAngle, not read from XSpeed_. It can differ from XSpeed once
    /// horizontal acceleration has changed XSpeed_ during the run.
    /// </summary>
    public float VelocityX
    {
        get
        {
            return Speed * Mathf.Abs(Mathf.Cos(BallParameters.RiseAngle * Mathf.Deg2Rad));
        }
    }
    public float XSpeed 
    {
        get
        {
            return XSpeed_;
        }

        set
        {
            XSpeed_ = value;
        }
    }

    public float YSpeedBoost
    {
        get { return ySpeedBoost_; }
        set { ySpeedBoost_ = value; }
    }

    public Special ActiveSpecial
    {
        get { return activeSpecial_; }
        set { activeSpecial_ = value; }
    }

    /// <summary>
    /// Reads and writes the tk2dSprite scale directly, looking the component up on every access.
    /// </summary>
    private Vector3 ballScale
    {
        get { return GetComponent<tk2dSprite>().scale; }
        set { GetComponent<tk2dSprite>().scale = value; }
    }

    #endregion

    #region Recurring Helper Variables
    
    /// <summary>
    /// Shortcut to the shared controller's player. Its upgrade levels index the per-level arrays in
    /// BallParameters throughout this class.
    /// </summary>
    Player player_
    {
        get
        {
            return MainGameController.Instance.Player;
        }
    }

    #endregion
    
    #region Init

    // Use this for initialization
    void Start()
    {
        /// Initializes the deltaTimes array used for calculating the AVERAGE of deltaTimes
        deltaTimes = new float[60];
        RequiredGems = 1;

        // Every slot starts at the current frame's deltaTime, so AverageDeltaTime returns a usable
        // value before 60 real frames have been recorded.
        for (int i = 0; i < 60; i++)
        {
            deltaTimes[i] = Time.deltaTime;
        }

		PlayerAvatar_ = UnityEngine.GameObject.FindWithTag("PLAYER_AVATAR");

        base.Start();

        SetStatesAndTransitions();

        activeSpecial_ = null;
        // Needs at least three AudioSource components on this object; with fewer, these index
        // reads throw.
        audioSource_1 = GetComponents<AudioSource>()[0];
        audioSource_2 = GetComponents<AudioSource>()[1];
        audioSource_3 = GetComponents<AudioSource>()[2];
        animator = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
        // Captured once, so later squash effects and resets scale relative to the authored size
        // rather than to a size already squashed.
        startingScale = ballScale;
        CanReviveWithGem = true;
    }

    /// <summary>
    /// Creates the thirteen states, each owned by this ball, wires their string-event transitions
    /// and starts the machine in Idle. The TAP transitions into Slam carry SlamCondition, and the
    /// FREE_SLAM transition from Rise carries none.
    /// </summary>
    private void SetStatesAndTransitions()
    {
        /// Initialize all states
        State idlePhase = new Idle();
        idlePhase.SetOwner(this);

        State configPlayerPhase = new ConfigPlayer();
        configPlayerPhase.SetOwner(this);

        State basicHorizontalMovementPhase = new BasicHorizontalMovement();
        basicHorizontalMovementPhase.SetOwner(this);

        State risePhase = new Rise();
        risePhase.SetOwner(this);

        State fallPhase = new Fall();
        fallPhase.SetOwner(this);

        State hitObjectPhase = new HitObject();
        hitObjectPhase.SetOwner(this);

        State hitGroundPhase = new HitGround();
        hitGroundPhase.SetOwner(this);

        State shotEndedPhase = new ShotEnded();
        shotEndedPhase.SetOwner(this);

		State revivePhase = new Revive();
		revivePhase.SetOwner(this);

        State slamPhase = new Slam();
        slamPhase.SetOwner(this);

        State headStartPhase = new HeadStart();
        headStartPhase.SetOwner(this);

        State speciallControlledPhase = new SpecialControlled();
        speciallControlledPhase.SetOwner(this);

        State goalKeeperPhase = new GoalKeeperChallenge();
        goalKeeperPhase.SetOwner(this);

        // Rise, Fall, HitObject, HitGround, Slam and SpecialControlled are linked under
        // BasicHorizontalMovement. Among their direct transitions, only Fall leads to ShotEnded;
        // BasicHorizontalMovement declares the ShotEnded and goalkeeper transitions for the group.
        risePhase.SetParent(basicHorizontalMovementPhase);
        fallPhase.SetParent(basicHorizontalMovementPhase);
        hitObjectPhase.SetParent(basicHorizontalMovementPhase);
        hitGroundPhase.SetParent(basicHorizontalMovementPhase);
        slamPhase.SetParent(basicHorizontalMovementPhase);
        speciallControlledPhase.SetParent(basicHorizontalMovementPhase);

        // sample condition to be stored
        Condition slamCondition = new SlamCondition();
        // A single SlamCondition serves both TAP transitions into Slam. It reaches the ball
        // through the Slam phase set as its owner state here.
        slamCondition.SetOwnerState(slamPhase);

        // The launch command moves Idle to ConfigPlayer. ConfigPlayer's Update then pushes the
        // same command again to reach BasicHorizontalMovement, so a launch takes two hops.
        idlePhase.AddTransition(configPlayerPhase, basicHorizontalMovementCommand);
        // HEADSTART_ACTIVATED diverts Idle into HeadStart, which then leaves for ConfigPlayer on
        // the same launch command.
        idlePhase.AddTransition(headStartPhase, "HEADSTART_ACTIVATED");
        headStartPhase.AddTransition(configPlayerPhase, basicHorizontalMovementCommand);

        configPlayerPhase.AddTransition(basicHorizontalMovementPhase, basicHorizontalMovementCommand);

        // Connect states of Ball Movement
        basicHorizontalMovementPhase.AddTransition(shotEndedPhase, shotEndedCommand);
        basicHorizontalMovementPhase.AddTransition(goalKeeperPhase, goalKeeperCommand);

        risePhase.AddTransition(fallPhase, fallCommand);

        risePhase.AddTransition(hitObjectPhase, hitObjectCommand);

        // A tap can slam while the ball is rising or falling. Rise also forces a slam through
        // FREE_SLAM once the ball is too high.
        risePhase.AddTransition(slamPhase, "TAP", slamCondition);

        risePhase.AddTransition(slamPhase, "FREE_SLAM");

        risePhase.AddTransition(speciallControlledPhase, specialControlledCommand);

        fallPhase.AddTransition(hitGroundPhase, hitGroundCommand);

        fallPhase.AddTransition(hitObjectPhase, hitObjectCommand);

        fallPhase.AddTransition(shotEndedPhase, shotEndedCommand);

        fallPhase.AddTransition(slamPhase, "TAP", slamCondition);

        fallPhase.AddTransition(speciallControlledPhase, specialControlledCommand);

        // HitGround and HitObject leave for Rise only through riseCommand. HitGround's
        // shotEndedCommand has no transition on HitGround itself; the transition exists only on
        // BasicHorizontalMovement.
        hitGroundPhase.AddTransition(risePhase, riseCommand);

        hitGroundPhase.AddTransition(speciallControlledPhase, specialControlledCommand);

        hitObjectPhase.AddTransition(risePhase, riseCommand);

        slamPhase.AddTransition(hitGroundPhase, hitGroundCommand);

        slamPhase.AddTransition(hitObjectPhase, hitObjectCommand);

        slamPhase.AddTransition(speciallControlledPhase, specialControlledCommand);

        speciallControlledPhase.AddTransition(hitObjectPhase, hitObjectCommand);
        speciallControlledPhase.AddTransition(risePhase, riseCommand);
        speciallControlledPhase.AddTransition(fallPhase, fallCommand);

        // Goalkeeper to basichorizontal, shotended
        goalKeeperPhase.AddTransition(basicHorizontalMovementPhase, basicHorizontalMovementCommand);
        goalKeeperPhase.AddTransition(shotEndedPhase, shotEndedCommand);

        // Shotended to revive
        shotEndedPhase.AddTransition(revivePhase, "GO_TO_REVIVE");
        // A paid revive goes from ShotEnded to Revive and then to BasicHorizontalMovement,
        // skipping Idle and ConfigPlayer. For that reason the slam count is refilled through the
        // hasRevived flag instead of by ConfigPlayer.
        revivePhase.AddTransition(basicHorizontalMovementPhase, basicHorizontalMovementCommand);

        // Add all states to the state machine
        m_stateMachine.AddState(idlePhase);
        m_stateMachine.AddState(configPlayerPhase);
        m_stateMachine.AddState(headStartPhase);
        m_stateMachine.AddState(basicHorizontalMovementPhase);
        m_stateMachine.AddState(risePhase);
        m_stateMachine.AddState(fallPhase);
        m_stateMachine.AddState(hitGroundPhase);
        m_stateMachine.AddState(hitObjectPhase);
        m_stateMachine.AddState(shotEndedPhase);
        m_stateMachine.AddState(slamPhase);
		m_stateMachine.AddState(revivePhase);
        m_stateMachine.AddState(speciallControlledPhase);
        m_stateMachine.AddState(goalKeeperPhase);

        // Connection state to the state machine
        m_stateMachine.Init(idlePhase);
    }

    #endregion

    #region Update and Helper Functions

    // Update is called once per frame
    void Update()
    {
        base.Update();
        
        // Frame times are recorded only while the game is unpaused and the time scale is exactly
        // 1, so pauses and slow motion leave the stored average at its last normal value.
        if (!MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Paused) && Time.timeScale == 1f)
        {
            deltaTimes[deltaIndex] = Time.deltaTime;
            deltaIndex++;

            // Wraps at 60, so the oldest slot is overwritten next.
            if (deltaIndex >= 60)
            {
                deltaIndex = 0;
            }
        }
    }

    /// <summary>
    /// Looks a state up by the enum member's name, so that name has to match the name the state was
    /// registered under. Returns false before the machine exists.
    /// </summary>
    public bool IsActiveState(HelperClasses.BallStates state)
    {
        if (m_stateMachine != null)
        {
            return m_stateMachine.IsActiveState(m_stateMachine.GetStateByName(state.ToString()));
        }

        return false;
    }
    #endregion

    #region Ball's Events

    /// <summary>
    /// Returns the mean of the 60 recorded frame times, or the raw deltaTime while paused or
    /// running below normal time scale. For example, 59 frames of 0.016 and one spike of 0.1
    /// average to about 0.0174, so a single hitch barely moves the ball. The movement helpers call
    /// this several times per frame, and each call sums the buffer again.
    /// </summary>
    public float AverageDeltaTime()
    {
        float total = 0;

        for (int i = 0; i < 60; i++)
        {
            total += deltaTimes[i];
        }

        total = total / 60;

        return (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Paused) || Time.timeScale < 1f) ? Time.deltaTime : 
               (total);
    }

    /// <summary>
    /// Scales the launch power by the launch-speed upgrade and passes it through the Speed clamp.
    /// It then splits speed_ at a fixed 45 degrees, not at RiseAngle. For example, power 10 with a
    /// boost of 1.5 stores 15 if under the cap, giving X and Y of about 10.61 each. It then plays
    /// the sounds, locks slams and pushes the launch command.
    /// </summary>
    public void LaunchBall(float speed)
    {
        Speed = speed * BallParameters.launchSpeedBoost[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.launchSpeed]];
        YSpeed_ = speed_ * Mathf.Abs(Mathf.Sin(45 * Mathf.Deg2Rad));
        XSpeed_ = speed_ * Mathf.Abs(Mathf.Cos(45 * Mathf.Deg2Rad));
        // The shot clip list must not be empty: Random.Range(0, 0) returns 0, and indexing an
        // empty list throws.
        audioSource_1.clip = ballAudios.shootSFXs[Random.Range(0, ballAudios.shootSFXs.Count)];

        if(hasPerfectLaunched)
        {
            audioSource_2.clip = audioPerfectCannon;
            audioSource_2.Play();
        }

        audioSource_1.Play();
        // For half a second after launch, SlamCondition refuses taps and plays the error sound.
        lockSlam(0.5f);
        PushEvent(basicHorizontalMovementCommand);
    }

    /// <summary>
    /// Splits speed_ into components at RiseAngle. For example, a speed of 20 at 30 degrees gives Y
    /// = 10 and X ≈ 17.32. A negative speed_ gives negative components; X is then raised to 0 while
    /// Y stays negative.
    /// </summary>
    public void CalculateNewSpeeds()
    {
        YSpeed_ = speed_ * Mathf.Abs(Mathf.Sin(BallParameters.RiseAngle * Mathf.Deg2Rad));
        XSpeed_ = speed_ * Mathf.Abs(Mathf.Cos(BallParameters.RiseAngle * Mathf.Deg2Rad));

        if (XSpeed_ < 0)
        {
            XSpeed_ = 0;
        }
        Messenger.Broadcast("SPEED_CHANGED", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void IncreaseSlamValue(float value)
    {
        slamManager.increaseValue(value);
    }

    /// <summary>
    /// Starts a coroutine on this component that clears lockDefenderHit after 0.2 seconds.
    /// </summary>
    private void startDefenderUnlock()
    {
        StartCoroutine(unlockDefenderHit(0.2f));
    }

    IEnumerator unlockDefenderHit(float time)
    {
        yield return new WaitForSeconds(time);
        lockDefenderHit = false;
    }

    /// <summary>
    /// Every call starts its own timer, and whichever timer finishes first clears the flag. For
    /// example, a 0.5 second lock at time 0 followed by a 0.3 second lock at 0.4 unlocks at 0.5,
    /// not at 0.7.
    /// </summary>
    public void lockSlam(float time)
    {
        slamIsLocked = true;
        StartCoroutine(unlockSlam(time));
    }

    IEnumerator unlockSlam(float time)
    {
        yield return new WaitForSeconds(time);
        slamIsLocked = false;
    }

    /// <summary>
    /// Assigning AnimationCompleted replaces whatever completion handler was set before, including
    /// those set by the states.
    /// </summary>
    public void PlayShootAnimation()
    {
        animator.Play("Shoot");
        animator.AnimationCompleted = shootAnimationFinished;
    }

    private void shootAnimationFinished(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        animator.Play("SpinVert");
    }

    /// <summary>
    /// Puts the ball back to its spinning animation, with no rotation and its starting scale.
    /// </summary>
    public void resetBall()
    {
        animator.Play("SpinVert");
        transform.eulerAngles = Vector3.zero;
        ballScale = startingScale;
    }

    /// <summary>
    /// Affects only the root MeshRenderer. ShotEnded and Revive switch the first child's renderer
    /// separately.
    /// </summary>
    public void HideBall()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }

    public void ShowBall()
    {
        GetComponent<MeshRenderer>().enabled = true;
    }

    #endregion
    
    #region Ball's States

    /// <summary>
    /// Entry state. It clears the run's distance, money and defender counts each time it is
    /// entered, and while the main game is in its Launch state it forwards taps to the launch
    /// gauge.
    /// </summary>
    private class Idle : Initial
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            // Every state caches its owner cast to BallMovement in Enter, and its other methods
            // use that field, so they rely on Enter having run first.
            ball = (BallMovement)GetOwner();
            ResetStats();
        }

        public override void Update()
        {
            if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Launch))
            {
                if (ball.m_stateMachine.IsEventFired("TAP"))
                {
                    ball.launchGauge.BallShot();
                }

                // Called on every frame of the Launch state, not just once; Exit hides the menu
                // again on whichever transition leaves Idle.
                GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHeadStartMenu(true);
            }
        }

        public override void Exit()
        {
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHeadStartMenu(false);
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowLaunchBar(false);
        }

        #endregion
        
        /// <summary>
        /// Zeroes the per-run counters that BasicHorizontalMovement and HitObject add to later.
        /// </summary>
        public void ResetStats()
        {
            MainGameController.Instance.Player.CurrentRunDistanceTravelled = 0;
            MainGameController.Instance.Player.moneyEarnedThisRound = 0;
            MainGameController.Instance.Player.currentRunDefendersHitted = 0;
        }
    }

    private class ConfigPlayer : State
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();

            ball = (BallMovement)GetOwner();

            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowSlamBar(true);
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(true);

			// The run starts with no slams when the stored integer under this PlayerPrefs key is 0
			// and the MenuButton tutorial key does not load as true. Otherwise the count comes
			// from the slam upgrade level's slamAmount.
			if(PlayerPrefs.GetInt("MBTI") == 0 && !SaveLoadManager.LaodKeyWithString(TutorialType.MenuButton.ToString()))
            {
                ball.currentAvailableSlam = 0;
            }
            else
            {
                ball.currentAvailableSlam = ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount;
            }

            ball.slamManager.ball = ball;

            // Icons are initiated only while currentGoalKeeperIndex is below 1. ShotEnded sets
            // that index back to 0 when a run ends.
            if (ball.player_.currentGoalKeeperIndex < 1)
            {
                ball.slamManager.InitiateSlamIcons();
            }

            Messenger.Broadcast("TravelTimeStarted", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("StayInAirTimeStarted", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("StayInAir", MessengerMode.DONT_REQUIRE_LISTENER);
            

            // Skipped when the best distance is exactly 0. Otherwise the indicator moves to x
            // equal to the best distance, at a fixed height of 45.
            if(ball.player_.BestDistance != 0f)
            {
                ball.highScoreIndicator.transform.position = new Vector3(ball.player_.BestDistance, 45f, 0f);
            }

			// Runs on the ball's component. After 3 seconds it pushes RUN into the avatar,
			// whatever state the ball is in by then.
			ball.StartCoroutine(placeGK(3f));
        }

        /// <summary>
        /// Pushes the launch command every frame until the machine moves on to
        /// BasicHorizontalMovement.
        /// </summary>
        public override void Update()
        {
			PushEvent(basicHorizontalMovementCommand);
        }
		IEnumerator placeGK(float time)
		{
			yield return new WaitForSeconds(time);
			ball.PlayerAvatar_.GetComponent<PlayerAvatar>().PushEvent("RUN");
		}

        #endregion
    }

    private class BasicHorizontalMovement : State
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();

            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowSlamBar(true);
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(true);

            ball = (BallMovement)GetOwner();
            // ShotEnded turns the collider off, and a revive re-enters this state directly, so it
            // is switched back on here.
            ball.GetComponent<BoxCollider>().enabled = true;

            // Rechecking the slam value can be little usefull
            if (ball.hasRevived)
            {
                ball.currentAvailableSlam = ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount;
                Messenger.Broadcast("FILL_SLAMS", MessengerMode.DONT_REQUIRE_LISTENER);
                ball.hasRevived = false;
            }

            ball.slamPotionButton.reCheckItem();
            ball.nuclearButton.reCheckItem();

            // Every entry replays Shoot. Its completion handler picks SlamLoop after a perfect
            // launch, otherwise SpinVert.
            ball.animator.Play("Shoot");
            ball.animator.AnimationCompleted = shootAnimationFinished;
        }

        public override void Update()
        {
            base.Update();

            // The ball moves by this frame's horizontal step, and the same x change is added to
            // the run distance. The distance therefore equals the total forward travel in world
            // units.
            Vector3 chunk = CalculateDesposition();
            ball.transform.position = ball.transform.position + chunk;
            ball.animator.ClipFps = calculateFPS();
            MainGameController.Instance.Player.CurrentRunDistanceTravelled = MainGameController.Instance.Player.CurrentRunDistanceTravelled + chunk.x;

            // Wipe is on
            if (ball.wipeIsOn && ball.wipeCharacter != null && m_state_machine.IsEventFired("SWIPE"))
            {
                ball.wipeCharacter.PushEvent("SWIPE");
            }

            // Once speed falls under the upgraded max, the flag stays set, ending the Speed
            // setter's head-start allowance until Revive resets it.
            if (!ball.HasComeBelowMaxSpeed && ball.speed_ < ball.BallParameters.MaxSpeed[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.maxSpeedLvl]])
            {
                ball.HasComeBelowMaxSpeed = true;
            }
        }

        /// <summary>
        /// Hides the slam bar and HUD whenever this state exits.
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowSlamBar(false);
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(false);
        }

        /// <summary>
        /// Maps horizontal speed linearly onto the spin animation FPS between the configured min
        /// and max speeds. For example, with speeds 10 to 30 and FPS 5 to 25, an XSpeed of 20
        /// gives 15.
        /// </summary>
        private float calculateFPS()
        {
            if (ball.XSpeed < ball.BallParameters.ballFPS.minValueYSpeed)
            {
                return ball.BallParameters.ballFPS.minValue;
            }
            else if (ball.XSpeed > ball.BallParameters.ballFPS.maxValueYSpeed)
            {
                return ball.BallParameters.ballFPS.maxValue;
            }
            else
            {
                float temp = (ball.XSpeed - ball.BallParameters.ballFPS.minValueYSpeed) * (ball.BallParameters.ballFPS.maxValue - ball.BallParameters.ballFPS.minValue) / (ball.BallParameters.ballFPS.maxValueYSpeed - ball.BallParameters.ballFPS.minValueYSpeed);
                return ball.BallParameters.ballFPS.minValue + temp;
            }
        }

        /// <summary>
        /// Constant-acceleration step using the averaged frame time: 0.5·a·dt² plus the updated
        /// velocity times dt. NewVelocity writes XSpeed, so each call advances the velocity exactly
        /// once. For example, with a = -2, dt = 0.02 and XSpeed 10, XSpeed becomes 9.96 and the
        /// step is -0.0004 + 0.1992 = 0.1988.
        /// </summary>
        private Vector3 CalculateDesposition()
        {
            return new Vector3(0.5f * ball.HorizontalAcceleration_ * ball.AverageDeltaTime() * ball.AverageDeltaTime() + NewVelocity() * ball.AverageDeltaTime(), 0f, 0f);
        }

        private float NewVelocity()
        {
            ball.XSpeed = ball.HorizontalAcceleration_ * ball.AverageDeltaTime() + ball.XSpeed;
            return ball.XSpeed;
        }

        /// <summary>
        /// Completion handler for the Shoot clip played on entry. It consumes the perfect-launch
        /// flag, so only the first Shoot after such a launch ends in SlamLoop.
        /// </summary>
        private void shootAnimationFinished(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
        {
            if(ball.hasPerfectLaunched)
            {
                ball.animator.Play("SlamLoop");
                ball.hasPerfectLaunched = false;
            }
            else
            {
                ball.animator.Play("SpinVert");
            }
        }

        #endregion
    }

    /// <summary>
    /// Upward phase. It integrates gravity into VelocityY, tilts and stretches the sprite along its
    /// path, and hands over to Fall at the apex or to Slam when too high.
    /// </summary>
    private class Rise : Initial
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();
            // Starts the rotation just above 0, on the same side as the positive angles
            // calculateRotation returns while rising.
            ball.transform.eulerAngles = new Vector3(0, 0, 1);
        }

        public override void Update()
        {
            base.Update();
            
            // Above the threshold, FreeSlam is set and FREE_SLAM is pushed, which leads to Slam
            // without SlamCondition and without spending a slam. The movement below still runs on
            // this frame.
            if (ball.transform.position.y > ball.BallParameters.YAmountToStopRising)
            {
                ball.FreeSlam = true;

                PushEvent("FREE_SLAM");

                Messenger.Broadcast("GetHighUp", MessengerMode.DONT_REQUIRE_LISTENER);
            }

            ball.transform.position = ball.transform.position + CalculateDesposition();

            Vector3 rot = calculateRotation();
            // The target angle follows the travel direction, and z is eased 30 percent of the way
            // toward it each frame. For example, Y 10 and X 10 give 45 degrees.
            ball.transform.eulerAngles = new Vector3(rot.x, rot.y, Mathf.Lerp(ball.transform.eulerAngles.z, rot.z, 0.3f));

            // The scale factor stretches x and squashes y by the same amount: a factor of 0.2
            // gives 1.2 and 0.8 times the starting scale, also eased 30 percent per frame.
            var bScale = new Vector3(calculateScale().x * ball.startingScale.x, calculateScale().y * ball.startingScale.y, 1f);
            ball.ballScale = new Vector3(Mathf.Lerp(ball.ballScale.x, bScale.x, 0.3f), Mathf.Lerp(ball.ballScale.y, bScale.y, 0.3f), bScale.z);

            // At or past the apex, once the vertical velocity is no longer positive, Fall takes
            // over.
            if (ball.VelocityY <= 0f)
            {
                PushEvent(fallCommand);
            }
        }

        /// <summary>
        /// If TAP fired on the frame Rise exits, YSpeed_ is negated, for example 8 becomes -8.
        /// </summary>
        public override void Exit()
        {
            if (m_state_machine.IsEventFired("TAP"))
            {
                ball.YSpeed_ = -ball.YSpeed_;
            }
        }

        /// <summary>
        /// Same integration as the horizontal step, with gravity as a fixed downward acceleration
        /// on VelocityY.
        /// </summary>
        private Vector3 CalculateDesposition()
        {
            return new Vector3(0, 0.5f * -ball.BallParameters.Gravity * ball.AverageDeltaTime() * ball.AverageDeltaTime() + NewVelocity() * ball.AverageDeltaTime(), 0);
        }

        private float NewVelocity()
        {
            ball.VelocityY = -ball.BallParameters.Gravity * ball.AverageDeltaTime() + ball.VelocityY;
            return ball.VelocityY;
        }

        private Vector3 calculateScale()
        {
            return new Vector3(1.0f + calculateScaleFactor(), 1.0f - calculateScaleFactor(), 1.0f);
        }

        /// <summary>
        /// Linear squash and stretch from vertical speed, clamped at both ends.
        /// </summary>
        private float calculateScaleFactor()
        {
            if (ball.YSpeed_ < ball.BallParameters.riseScale.minValueYSpeed)
            {
                return ball.BallParameters.riseScale.minValue;
            }
            else if (ball.YSpeed_ > ball.BallParameters.riseScale.maxValueYSpeed)
            {
                return ball.BallParameters.riseScale.maxValue;
            }
            else
            {
                // For example, with a speed range of 0 to 20 and a factor range of 0 to 0.2, a
                // YSpeed_ of 10 gives 0.1, so the sprite is drawn at 1.1 by 0.9.
                float temp = (ball.YSpeed_ - ball.BallParameters.riseScale.minValueYSpeed) * (ball.BallParameters.riseScale.maxValue - ball.BallParameters.riseScale.minValue) / (ball.BallParameters.riseScale.maxValueYSpeed - ball.BallParameters.riseScale.minValueYSpeed);
                return ball.BallParameters.riseScale.minValue + temp;
            }
        }

        private Vector3 calculateRotation()
        {
            return new Vector3(0.0f, 0.0f, Mathf.Atan2(ball.YSpeed_, ball.XSpeed_) * Mathf.Rad2Deg);
        }

        #endregion
    }

    /// <summary>
    /// Downward phase. It integrates gravity, tilts and stretches by the falling speed, and pushes
    /// hitGroundCommand on reaching the ground height.
    /// </summary>
    private class Fall : State
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();
            // Starts the rotation at 359, on the same side as the 360-based angles
            // calculateRotation returns while falling.
            ball.transform.eulerAngles = new Vector3(0.0f, 0.0f, 359.0f);
            ball.lockDefenderHit = false;
        }

        public override void Update()
        {
            base.Update();

            // The ground check uses the position from before this frame's move. The ball can
            // therefore sink below GroundYPosition by one frame's step, and still moves on this
            // frame, before HitGround takes over.
            if (ball.transform.position.y <= ball.BallParameters.GroundYPosition)
            {
                PushEvent(hitGroundCommand);
            }

            ball.transform.position = ball.transform.position + CalculateDesposition();

            Vector3 rot = calculateRotation();
            ball.transform.eulerAngles = new Vector3(rot.x, rot.y, Mathf.Lerp(ball.transform.eulerAngles.z, rot.z, 0.3f));
            
            Vector3 bScale = new Vector3(calculateScale().x * ball.startingScale.x, calculateScale().y * ball.startingScale.y, 1f);
            ball.ballScale = new Vector3(Mathf.Lerp(ball.ballScale.x, bScale.x, 0.3f), Mathf.Lerp(ball.ballScale.y, bScale.y, 0.3f), bScale.z);
        }

        private Vector3 CalculateDesposition()
        {
            return new Vector3(0, 0.5f * -ball.BallParameters.Gravity * ball.AverageDeltaTime() * ball.AverageDeltaTime() + NewVelocity() * ball.AverageDeltaTime(), 0);
        }

        private float NewVelocity()
        {
            ball.VelocityY = -ball.BallParameters.Gravity * ball.AverageDeltaTime() + ball.VelocityY;
            return ball.VelocityY;
        }

        private Vector3 calculateScale()
        {
            return new Vector3(1.0f + calculateScaleFactor(), 1.0f - calculateScaleFactor(), 1.0f);
        }

        /// <summary>
        /// Uses the magnitude of the downward speed.
        /// </summary>
        private float calculateScaleFactor()
        {
            if (-ball.YSpeed_ < ball.BallParameters.fallScale.minValueYSpeed)
            {
                return ball.BallParameters.fallScale.minValue;
            }
            else if (-ball.YSpeed_ > ball.BallParameters.fallScale.maxValueYSpeed)
            {
                return ball.BallParameters.fallScale.maxValue;
            }
            else
            {
                // Uses the downward speed as a positive number. For example, a YSpeed_ of -15 with
                // a range of 10 to 20 and a factor range of 0 to 0.4 gives 0.2.
                float temp = (-ball.YSpeed_ - ball.BallParameters.fallScale.minValueYSpeed) * (ball.BallParameters.fallScale.maxValue - ball.BallParameters.fallScale.minValue) / (ball.BallParameters.fallScale.maxValueYSpeed - ball.BallParameters.fallScale.minValueYSpeed);
                return ball.BallParameters.fallScale.minValue + temp;
            }
        }

        /// <summary>
        /// Mirrors the rising angle below 360. For example, Y -10 and X 10 give 360 - 45 = 315.
        /// </summary>
        private Vector3 calculateRotation()
        {
            return new Vector3(0.0f, 0.0f, 360 - Mathf.Atan2(Mathf.Abs(ball.YSpeed_), ball.XSpeed_) * Mathf.Rad2Deg);
        }

        #endregion
    }

    /// <summary>
    /// Handles contact with an object. It resolves the whole bounce in Enter and leaves for Rise at
    /// once, which is why Update does nothing.
    /// </summary>
    private class HitObject : State
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            // Recomputing from speed_ replaces any downward YSpeed_ with the upward RiseAngle
            // component, and the speed banked by a slam is then added on top.
            ball.CalculateNewSpeeds();
            ball.YSpeed_ += ball.ySpeedBoost_;
            ball.ySpeedBoost_ = 0f;

            ball.startDefenderUnlock();

            // Counted on every entry, whether or not the contact came from a slam.
            MainGameController.Instance.Player.currentRunDefendersHitted++;

            // Slam impact: defenders from both spawners whose x lies within the upgrade's
            // slamRange of the ball are flagged and sent hitObjectCommand. For example, with range
            // 15 and the ball at x 100, defenders at 88 and 115 are hit and one at 120 is not.
            if (ball.hasSlamed)
            {
                SpawnController spawnController_ = GameObject.FindGameObjectWithTag("SPAWNER").GetComponent<SpawnController>();

                List<GameObject> defendersToDestroy = new List<GameObject>();

                defendersToDestroy.AddRange(spawnController_.rightSpawner.spawnedDefs
                                            .Where(d => Mathf.Abs(d.transform.position.x - ball.transform.position.x) <= ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamRange));
                defendersToDestroy.AddRange(spawnController_.leftSpawner.spawnedDefs
                                            .Where(d => Mathf.Abs(d.transform.position.x - ball.transform.position.x) <= ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamRange));

                foreach (var item in defendersToDestroy)
                {
                    item.GetComponent<Defender>().slamIsUsed = true;
                    item.GetComponent<Defender>().youAreBeingDestroyedAsAnSlamEffect = true;
                    item.GetComponent<Defender>().PushEvent(hitObjectCommand);
                }
                Messenger.Broadcast("CAMERA_SHAKE");

                ball.audioSource_1.clip = ball.ballAudios.slamHit;
                ball.audioSource_1.Play();
            }

            if(ball.animator.IsPlaying("SlamLoop"))
            {
                ball.animator.Play("SpinVert");
            }

            // Pushed from Enter, so the state is left without Update doing any work.
            PushEvent(riseCommand);
        }

        public override void Update()
        {

        }

        /// <summary>
        /// Marks each given defender as destroyed by the nuclear item and pushes DESTROY_COMMAND
        /// into its brain.
        /// </summary>
        public void destroyDefs(List<GameObject> objs)
        {
            foreach (GameObject item in objs)
            {
                item.GetComponent<Defender>().nuclearIsUsed = true;
                item.GetComponent<Defender>().PushEvent("DESTROY_COMMAND");
            }
        }


        public override void Exit()
        {
            base.Exit();

            // Clearing hasSlamed here ends the slam's effect, so the next contact is an ordinary
            // one.
            ball.hasSlamed = false;
            if(!ball.animator.IsPlaying("SlamLoop"))
            {
                ball.animator.Play("SpinVert");
            }

        }

        #endregion
    }

    /// <summary>
    /// Ground bounce. It applies the speed penalty, any slam area hit and the bounce boosts in
    /// Enter, then pushes either Rise or the end of the shot.
    /// </summary>
    private class HitGround : State
    {
        private BallMovement ball;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            if(!ball.hasSlamed)
            {
                ball.audioSource_1.clip = ball.ballAudios.hitGroundSFXs[Random.Range(0, ball.ballAudios.hitGroundSFXs.Count)];
            } 
            else
            {
                ball.audioSource_1.clip = ball.ballAudios.slamHit;
            }
            ball.audioSource_1.Play();

            

            // An ordinary landing loses the upgrade's speed penalty directly from speed_, without
            // going through the Speed setter's clamp. A slam landing loses nothing.
            if (!ball.hasSlamed)
            {
                ball.speed_ -= ball.BallParameters.SpeedReductionOnHitGround[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.speedPenaltyLvl]];
                ball.CalculateNewSpeeds();
            }
            if (ball.YSpeed_ < 0f)
            {
                ball.CalculateNewSpeeds();
            }

            Messenger.Broadcast("HitGround", MessengerMode.DONT_REQUIRE_LISTENER);
            // Same area hit as HitObject, centred on the ball's x at landing.
            if (ball.hasSlamed)
            {
                SpawnController spawnController_ = GameObject.FindGameObjectWithTag("SPAWNER").GetComponent<SpawnController>();

                List<GameObject> defendersToDestroy = new List<GameObject>();

                defendersToDestroy.AddRange(spawnController_.rightSpawner.spawnedDefs
                                            .Where(d => Mathf.Abs(d.transform.position.x - ball.transform.position.x) <= ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamRange));
                defendersToDestroy.AddRange(spawnController_.leftSpawner.spawnedDefs
                                            .Where(d => Mathf.Abs(d.transform.position.x - ball.transform.position.x) <= ball.BallParameters.slamUpgrades[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamRange));

                foreach (var item in defendersToDestroy)
                {
                    item.GetComponent<Defender>().slamIsUsed = true;
                    item.GetComponent<Defender>().youAreBeingDestroyedAsAnSlamEffect = true;
                    item.GetComponent<Defender>().PushEvent(hitObjectCommand);
                }
                Messenger.Broadcast("CAMERA_SHAKE");
            }

            // Final upward speed is the RiseAngle component of speed_, plus the bounce-level
            // boost, plus any banked slam boost. For example, speed 9 at 45 degrees gives 6.36;
            // adding a bounce boost of 2 and a slam boost of 5 gives 13.36.
            ball.CalculateNewSpeeds();
            ball.YSpeed_ += ball.BallParameters.YOnlySpeedBoostOnHitGround[ball.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.bounceLvl]];
            ball.YSpeed_ += ball.ySpeedBoost_;
            ball.ySpeedBoost_ = 0f;

            // Only an ordinary landing at or below StopBallSpeed ends the shot; slam landings
            // always bounce. For example, speed 12 minus a penalty of 3 leaves 9, which is above a
            // stop speed of 5, so the ball rises again.
            if (ball.speed_ <= ball.BallParameters.StopBallSpeed && !ball.hasSlamed)
            {
                PushEvent(shotEndedCommand);
            }
            else
            {
                if(ball.animator.IsPlaying("Slam"))
                {
                    ball.animator.Play("SpinVert");
                }
                
                PushEvent(riseCommand);
            }

        }

        public void destroyDefs(List<GameObject> objs)
        {
            foreach (GameObject item in objs)
            {
                item.GetComponent<Defender>().nuclearIsUsed = true;
                item.GetComponent<Defender>().PushEvent("DESTROY_COMMAND");
            }
        }


        public override void Exit()
        {
            base.Exit();

            ball.hasSlamed = false;
            if(!ball.animator.IsPlaying("SpinVert"))
            {
                ball.animator.Play("SpinVert");
            }
        }

        #endregion
    }

    /// <summary>
    /// End of a shot. It stops the ball and then either ends the run or, after an ending animation,
    /// offers a revive paid in gems. itIsAllOver gates Update, and reviveMenuIsShown keeps the menu
    /// from being opened twice.
    /// </summary>
    private class ShotEnded : State
    {
        private BallMovement ball;

        private bool itIsAllOver = false;
        private bool reviveMenuIsShown = false;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();
            // speed_ is written directly and then split, so both components become 0.
            ball.speed_ = 0f;
            ball.CalculateNewSpeeds();

            ball.animator.Stop();
            ball.ballScale = ball.startingScale;
            ball.transform.eulerAngles = Vector3.zero;

            ball.GetComponent<BoxCollider>().enabled = false;

            Messenger.Broadcast("WIPE_COLOR", MessengerMode.DONT_REQUIRE_LISTENER);

            // Without a revive, the child renderer is hidden and the goalkeeper is deactivated at
            // once, and Update ends the run on the next frame. With a revive, the root renderer is
            // hidden and the child's animation plays, and the menu waits for showEndingAnimation.
            if (!ball.CanReviveWithGem)
            {
                // Death
                itIsAllOver = true;
                ball.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
                UnityEngine.GameObject.FindWithTag("SPAWNER").GetComponent<GoalKeeperManager>().goalKeeper.SetActive(false);
            }
            else
            {
                ball.GetComponent<MeshRenderer>().enabled = false;

                // BlackBallStory
                ball.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                ball.transform.GetChild(0).GetComponent<Animation>().Play();
                itIsAllOver = false;
                // if revive menu should be shown
                reviveMenuIsShown = false;
                
                ball.StartCoroutine(showEndingAnimation(1.5f));
            }

        }

        /// <summary>
        /// Rotation is reset every frame. Nothing else runs until itIsAllOver is set, then the menu
        /// is opened once and the USE_GEM and PASS_GEM_USE events are handled.
        /// </summary>
        public override void Update()
        {
            ball.transform.eulerAngles = Vector3.zero;
            if (!itIsAllOver)
            {
                return;
            }

            if (!reviveMenuIsShown)
            {
                showReviveMenu();
            }
            
            if (ball.CanReviveWithGem)
            {
                // A revive needs both the USE_GEM event and enough gems. Without enough gems the
                // event is ignored and the menu stays open.
                if (m_state_machine.IsEventFired("USE_GEM") && MainGameController.Instance.Player.currentGems >= ball.RequiredGems)
                {
                    UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowReviveMenu(false);
                    //Subtract Gems
                    MainGameController.Instance.Player.currentGems -= ball.RequiredGems;
                    SaveLoadManager.SavePlayerStats();
                    
                    // The price doubles after each paid revive and is held between 1 and 32: 1, 2,
                    // 4, 8, 16, 32, 32.
                    ball.RequiredGems = Mathf.Clamp(ball.RequiredGems * 2, 1, 32);
                    //Use Gem
                    PushEvent("GO_TO_REVIVE");
                }
                
                // Declining the revive closes the menu, resets the goalkeeper index and asks the
                // main controller for the end screen.
                if(m_state_machine.IsEventFired("PASS_GEM_USE"))
                {
                    Messenger.Broadcast("CoinCollected", MessengerMode.DONT_REQUIRE_LISTENER);
                    UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowReviveMenu(false);
                    MainGameController.Instance.Player.currentGoalKeeperIndex = 0;
                    MainGameController.Instance.PushEvent("END_SCREEN");
                }
            } 
            else 
            {
                Messenger.Broadcast("CoinCollected", MessengerMode.DONT_REQUIRE_LISTENER);
                UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowReviveMenu(false);
                MainGameController.Instance.Player.currentGoalKeeperIndex = 0;
                MainGameController.Instance.PushEvent("END_SCREEN");
                // Done once: the shot is resolved, so Update waits from here on.
                itIsAllOver = false;
            }
        }

        /// <summary>
        /// With revive disabled it sends the main controller to the end screen directly. Otherwise
        /// it opens the revive menu showing the current gem price.
        /// </summary>
        void showReviveMenu()
        {
            reviveMenuIsShown = true;
            if (!ball.CanReviveWithGem)
            {
                MainGameController.Instance.Player.currentGoalKeeperIndex = 0;
                MainGameController.Instance.PushEvent("END_SCREEN");
            }
            else
            {
                UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowReviveMenu(true);
                UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().SetReviveMenu(ball.RequiredGems);
            }
        }

        /// <summary>
        /// After the delay it stops the child animation, hides the goalkeeper and sets itIsAllOver,
        /// which lets Update show the revive menu.
        /// </summary>
        private IEnumerator showEndingAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            // Stop the animation
            ball.GetComponentInChildren<Animation>().Stop();
            UnityEngine.GameObject.FindWithTag("SPAWNER").GetComponent<GoalKeeperManager>().goalKeeper.SetActive(false);
            itIsAllOver = true;
        }

        public override void Exit()
        {
            base.Exit();
        }

        #endregion
    }

	/// <summary>
	/// Paid revive. It hides the ball, restores the raised speed cap and, two seconds in, spawns a
	/// prefab next to the ball. Exit shows the ball again and flags hasRevived.
	/// </summary>
	private class Revive : State
	{
		private BallMovement ball;

        bool alreadySpawned = false;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            ball.HideBall();
            // Resetting HasComeBelowMaxSpeed and setting headStartIsUsed gives the revived ball
            // the raised speed cap again until it slows below the max.
            ball.HasComeBelowMaxSpeed = false;

            ball.transform.GetComponent<tk2dSpriteAnimator>().Stop();
            ball.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;

            alreadySpawned = false;

            UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowAbedzadehFaceOff(true);

            ball.headStartIsUsed = true;
        }

        public override void Update()
        {
            // Measured from mStartTime. alreadySpawned limits the spawn and the face-off UI change
            // to one time per entry.
            if(Time.timeSinceLevelLoad - mStartTime > 2f && !alreadySpawned)
            {
                alreadySpawned = true;
                UnityEngine.GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowAbedzadehFaceOff(false);

                if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
                {
                    // In this game version the spawn sits 5 units ahead on x; in the other it
                    // appears at the ball's position.
                    Object.Instantiate(((BallMovement)mOwner).Hejazi, ((BallMovement)mOwner).transform.position + new Vector3(5, 0, 0), Quaternion.identity);
                }
                else
                {
                    Object.Instantiate(((BallMovement)mOwner).Abedzadeh, ((BallMovement)mOwner).transform.position, Quaternion.identity);
                }
            }
        }

        public override void Exit()
        {
            ball.ShowBall();
            ball.hasRevived = true;
        }

        #endregion
    }

    /// <summary>
    /// Forced dive. It spends a slam unless it is free, boosts horizontal speed, banks extra upward
    /// speed for the landing and drives the ball down at SlamSpeed in sub-steps until it reaches
    /// ground height.
    /// </summary>
    private class Slam : State
    {
        private BallMovement ball;
        /// <summary>
        /// Number of sub-steps each frame's descent is split into for the ground check.
        /// </summary>
        private int breakFactor = 4;

        #region Private Functions

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            ball.audioSource_1.clip = ball.ballAudios.slamSFX;
            ball.audioSource_1.loop = true;
            ball.audioSource_1.Play();

            // A free slam from Rise costs nothing, and its flag is cleared here so the next slam
            // is paid.
            if (!ball.FreeSlam)
            {
                ball.currentAvailableSlam--;
                ball.slamManager.updateSlamIcons();
                Messenger.Broadcast("Slamed", MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ball.FreeSlam = false;
            }
            
            ball.animator.Play("SlamStart");
            ball.animator.AnimationCompleted = slamStartFinished;
            ball.hasSlamed = true;
            ball.transform.eulerAngles = new Vector3(0.0f, 0.0f, 295.0f);
            // The horizontal boost goes through the Speed setter's clamp before the components are
            // recomputed. The Y-only boost is only banked; HitGround or HitObject applies it
            // later.
            ball.Speed += ball.BallParameters.SlamHorizontalSpeedBoost;
            ball.CalculateNewSpeeds();
            ball.ySpeedBoost_ += ball.BallParameters.SlamYOnlySpeedBoost;
        }

        public override void Update()
        {
            base.Update();

            Vector3 bScale = new Vector3(calculateScale().x * ball.startingScale.x, calculateScale().y * ball.startingScale.y, 1f);
            ball.ballScale = new Vector3(Mathf.Lerp(ball.ballScale.x, bScale.x, 0.3f), Mathf.Lerp(ball.ballScale.y, bScale.y, 0.3f), bScale.z);
            
            ball.transform.eulerAngles = new Vector3(0.0f, 0.0f, 295.0f);

            // The frame's descent is split into breakFactor equal parts, and each part is checked
            // against a floor 20 units above GroundYPosition. For example, a drop of -40 gives
            // parts of -10: from 35 above ground, the first part reaches 25, and the second would
            // reach 15, so the ball snaps to the ground.
            Vector3 bigDespo = CalculateDesposition();
            Vector3 chunk = despositionChunk(bigDespo, breakFactor);

            for (int i = 0; i < breakFactor; i++)
            {
                if(ball.transform.position.y + chunk.y > ball.BallParameters.GroundYPosition + 20)
                {
                    ball.transform.position = ball.transform.position + chunk;
                }
                else
                {
                    // The ball is placed exactly at ground height, and the remaining sub-steps are
                    // skipped.
                    ball.transform.position = new Vector3(ball.transform.position.x, ball.BallParameters.GroundYPosition, ball.transform.position.z);
                    PushEvent(hitGroundCommand);
                    break;
                }
            }
        }
        
        private void slamStartFinished(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
        {
            ball.animator.Play("SlamLoop");
        }

        private Vector3 CalculateDesposition()
        {
            // Vertical only, with x left at 0. It uses the fixed SlamSpeed downward instead of
            // YSpeed_, plus the gravity term.
            return new Vector3(0, 0.5f * -ball.BallParameters.Gravity * ball.AverageDeltaTime() * ball.AverageDeltaTime() + -ball.BallParameters.SlamSpeed * ball.AverageDeltaTime(), 0);
        }

        private Vector3 despositionChunk(Vector3 despostion, int factor)
        {
            return new Vector3(despostion.x / factor, despostion.y / factor, despostion.z / factor);
        }

        private Vector3 calculateScale()
        {
            return new Vector3(1.0f + calculateScaleFactor(), 1.0f - calculateScaleFactor(), 1.0f);
        }

        private float calculateScaleFactor()
        {
            // Driven by the fixed SlamSpeed, so the stretch is the same on every frame of the
            // slam.
            if (ball.BallParameters.SlamSpeed < ball.BallParameters.fallScale.minValueYSpeed)
            {
                return ball.BallParameters.fallScale.minValue;
            }
            else if (ball.BallParameters.SlamSpeed > ball.BallParameters.fallScale.maxValueYSpeed)
            {
                return ball.BallParameters.fallScale.maxValue;
            }
            else
            {
                float temp = (ball.BallParameters.SlamSpeed - ball.BallParameters.fallScale.minValueYSpeed) * (ball.BallParameters.fallScale.maxValue - ball.BallParameters.fallScale.minValue) / (ball.BallParameters.fallScale.maxValueYSpeed - ball.BallParameters.fallScale.minValueYSpeed);
                return ball.BallParameters.fallScale.minValue + temp;
            }
        }

        private Vector3 calculateRotation()
        {
            return new Vector3(0.0f, 0.0f, 360 - Mathf.Atan2(Mathf.Abs(ball.BallParameters.SlamSpeed), ball.XSpeed_) * Mathf.Rad2Deg);
        }

        /// <summary>
        /// A 0.3 second lock follows every slam, and the looping slam sound is stopped and set back
        /// to play once.
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            ball.lockSlam(0.3f);

            ball.audioSource_1.Stop();
            ball.audioSource_1.loop = false;
            
        }

        #endregion
    }

    /// <summary>
    /// Hands the ball's input to the active Special. The ball is hidden and reset on entry, and
    /// ActiveSpecial is cleared on exit.
    /// </summary>
    private class SpecialControlled : State
    {
        private BallMovement ball;

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            ball.GetComponent<MeshRenderer>().enabled = false;

            ball.resetBall();
        }

        public override void Update()
        {
            // Duplicate the actions
            if (m_state_machine.IsEventFired("TAP"))
            {
                // Each fired event dereferences activeSpecial_, so it must be set before this
                // state is entered.
                ball.activeSpecial_.PushEvent("TAP");
            }

            if (m_state_machine.IsEventFired("SWIPE"))
            {
                ball.activeSpecial_.PushEvent("SWIPE");
            }

            if (m_state_machine.IsEventFired("HOLD_STARTED"))
            {
                ball.activeSpecial_.PushEvent("HOLD_STARTED");
            }

            if (m_state_machine.IsEventFired("HOLD_FINISHED"))
            {
                ball.activeSpecial_.PushEvent("HOLD_FINISHED");
            }
        }

        public override void Exit()
        {
            base.Exit();

            ball.GetComponent<MeshRenderer>().enabled = true;
            ball.activeSpecial_ = null;
        }
    }

    /// <summary>
    /// Decides whether a tap may start a slam. Checks run in order: pause, wipe, lock, then slam
    /// count. A refusal in the last two cases plays the error sound.
    /// </summary>
    private class SlamCondition : Condition
    {
        private BallMovement ball;

        /// <summary>
        /// For example, taps with no slams left play the error sound and count up, and from the
        /// third such tap onward SLAM_ERROR_TUT is broadcast each time until a slam is allowed.
        /// Taps refused while locked play the sound but leave the count unchanged.
        /// </summary>
        public override bool checkCondition()
        {
            ball = (BallMovement)GetOwnerState().GetOwner();

            if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Paused))
            {
                return false;
            }

            if (ball.wipeIsOn)
            {
                return false;
            }

            if (!ball.slamIsLocked)
            {
                if (ball.currentAvailableSlam >= 1)
                {
                    ball.slamErrorCounter = 0;
                    return true;
                }
                else
                {
                    //player cant slam error
                    ball.slamManager.applyAllSlamTweens = true;
                    ball.slamManager.reverseAll = false;
                    ball.audioSource_1.clip = ball.ballAudios.slamError;
                    ball.audioSource_1.loop = false;
                    ball.audioSource_1.Play();
                    ball.slamErrorCounter++;

                    if(ball.slamErrorCounter >= 3)
                    {
                        Messenger.Broadcast("SLAM_ERROR_TUT", MessengerMode.DONT_REQUIRE_LISTENER);
                    }

                    return false;
                }
            }
            else
            {
                ball.audioSource_1.clip = ball.ballAudios.slamError;
                ball.audioSource_1.loop = false;
                ball.audioSource_1.Play();
                return false;
            }
        }
    }

    private class GoalKeeperChallenge : State
    {
        private BallMovement ball;

        /// <summary>
        /// Entered from BasicHorizontalMovement on goalKeeperCommand. It hides the ball and the
        /// high-score indicator, and Exit shows both again.
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            Messenger.Broadcast("WIPE_COLOR", MessengerMode.DONT_REQUIRE_LISTENER);
            ball = (BallMovement)GetOwner();
            ball.highScoreIndicator.GetComponent<MeshRenderer>().enabled = false;
            ball.GetComponent<MeshRenderer>().enabled = false;
            ball.resetBall();
        }

        public override void Exit()
        {
            base.Exit();

            ball.highScoreIndicator.GetComponent<MeshRenderer>().enabled = true;
            ball.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Head start before the launch. It hides the ball and, on SPAWN_MAHDAVIKIA, spawns a prefab at
    /// the avatar's position, then tells that prefab's brain to start the head start.
    /// </summary>
    private class HeadStart : State
    {
        private BallMovement ball;
        private PlayerAvatar avatar;
        private Vector3 playerPosition;
        private bool isFirstTime = false;
        private GameObject _shooterLegend;

        public override void Enter()
        {
            base.Enter();
            ball = (BallMovement)GetOwner();

            avatar = UnityEngine.GameObject.FindWithTag("PLAYER_AVATAR").GetComponent<PlayerAvatar>();
            playerPosition = avatar.transform.position;
            avatar.PushEvent("HEADSTART_ACTIVATED");

            ball.GetComponent<MeshRenderer>().enabled = false;
            ball.headStartIsUsed = true;
        }

        public override void Update()
        {
            // The spawned prefab receives START_HEADSTART on the Update after it was instantiated,
            // and only once.
            if(_shooterLegend != null && isFirstTime)
            {
                _shooterLegend.GetComponent<BaseBrain>().PushEvent("START_HEADSTART");
                isFirstTime = false; 
            }

            // Spawns only while nothing has been spawned yet, at the avatar position recorded on
            // entry; the game version chooses the prefab.
            if (m_state_machine.IsEventFired("SPAWN_MAHDAVIKIA") && _shooterLegend == null)
            {
                if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
                {
                    _shooterLegend = (UnityEngine.GameObject)Object.Instantiate(((BallMovement)mOwner).Mansuriyan, playerPosition, Quaternion.identity);
                }
                else
                {
                    _shooterLegend = (UnityEngine.GameObject)Object.Instantiate(((BallMovement)mOwner).Mahdavikia, playerPosition, Quaternion.identity);
                }
                
                isFirstTime = true;
            }
        }

        public override void Exit()
        {
            base.Exit();

            ball.GetComponent<MeshRenderer>().enabled = true;
        }
    }
    #endregion
}
