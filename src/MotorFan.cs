/*
 * A pickup that catches the ball, holds it at ground level and runs a timing mini-game. The player
 * holds the mouse to fill a bar and releases near a randomly chosen target. A release within 0.1
 * of the target starts a new round with a faster fill. Any other release, a full bar or running
 * out of time ends the hold, and the fill level then picks one of four speed bonuses passed to
 * SpecialFinished. The states share the fill level and target through fields on this instance and
 * the bar through the UIManager found in Start. "ANIM_END" events gate both input and the final
 * despawn.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class MotorFanAudios
{
    public AudioClip motroIdle;
    public AudioClip motorRise;
    public AudioClip motorEnd;
    public AudioClip Shoot;
}

[RequireComponent(typeof(AudioSource))]
public class MotorFan : Special
{
    private const string idleCommand = "IDLE_COMMAND";
    private const string createCommand = "CREATE_COMMAND";
    private const string moveCommand = "MOVE_COMMAND";
    private const string hasBallCommand = "HASBALL_COMMAND";
    private const string durationOverCommand = "DURATIONOVER_COMMAND";
    private const string destroyCommand = "DESTROY_COMMAND";
    /// <summary>
    /// Bounds for Random.Range when drawing the target fill level each round.
    /// </summary>
    public float minimumPerfectStart;
    public float maxPerfectStart;
    /// <summary>
    /// Fill added per frame while the mouse is held in the first round; later rounds multiply it by
    /// 1.3 each.
    /// </summary>
    public float increaseRatio;
    public Vector3 m_spriteOffset;
    /// <summary>
    /// Bonuses chosen by calculateSpeed from how close the final fill is to the target.
    /// </summary>
    public float highSpeedBonus;
    public float medSpeedBonus;
    public float lowSpeedBonus;
    public float failSpeedBonus;
    /// <summary>
    /// Fill level on the bar: reset to 0 on catch and on each successful round, and at 1 or more it
    /// ends the hold.
    /// </summary>
    private float currentAmount;
    private float chosenPerfectStart;
    private UIManager motorBarManager;

    public MotorFanAudios motorSounds;

    private AudioSource audioPlayer;

    #region StateMachine Functions

    public override void InitStateMachine()
    {
        base.InitStateMachine();
        SetStatesAndTransitions();
    }
    void Start()
    {
        base.Start();
        // Throws if no object tagged UIMANAGER exists, since GetComponent is called on the result.
        motorBarManager = GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>();
        audioPlayer = GetComponent<AudioSource>();
    }
    void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Unlike MiroslavKlose, any contact while the ball is busy destroys this pickup; HasBall turns
    /// its BoxCollider off while it holds the ball.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if (ball.ActiveSpecial == null && !ball.wipeIsOn)
        {
            PushEvent(hasBallCommand);
        }
        else
        {
            PushEvent(destroyCommand);
        }
    }

    void SetStatesAndTransitions()
    {
        Beldatia.AI.State _idle = new Idle();
        _idle.SetOwner(this);
        Beldatia.AI.State _create = new Create();
        _create.SetOwner(this);
        Beldatia.AI.State _move = new Move();
        _move.SetOwner(this);
        Beldatia.AI.State _hasBall = new HasBall();
        _hasBall.SetOwner(this);
        Beldatia.AI.State _durationOver = new DurationOver();
        _durationOver.SetOwner(this);
        Beldatia.AI.State _destroy = new Destroy();
        _destroy.SetOwner(this);

        _idle.AddTransition(_create, createCommand);
        _create.AddTransition(_move, moveCommand);
        _move.AddTransition(_hasBall, hasBallCommand);
        _move.AddTransition(_destroy, destroyCommand);
        _hasBall.AddTransition(_destroy, destroyCommand);
        _hasBall.AddTransition(_durationOver, durationOverCommand);
        _durationOver.AddTransition(_destroy, destroyCommand);
        _destroy.AddTransition(_idle, idleCommand);

        m_stateMachine.AddState(_idle);
        m_stateMachine.AddState(_create);
        m_stateMachine.AddState(_move);
        m_stateMachine.AddState(_hasBall);
        m_stateMachine.AddState(_durationOver);
        m_stateMachine.AddState(_destroy);
        // Begins in Create so the spawn count is raised first; Idle follows only after Destroy.
        m_stateMachine.Init(_create);
    }

    #endregion

    #region States

    class Idle : Beldatia.AI.Initial
    {
        public override void Enter()
        {
            base.Enter();
        }
    }
    class Create : Beldatia.AI.Initial
    {
        public override void Enter()
        {
            base.Enter();
            ((MotorFan)mOwner).IncreaseEnemyCount();
            ((MotorFan)mOwner).spawner.specials.FirstOrDefault(s => s.specialType == HelperClasses.SpecialTypes.MotorFan).currentAmount++;
            PushEvent(moveCommand);
        }
    }
    class Move : Beldatia.AI.State
    {
        private MotorFan motorFan;
        public override void Enter()
        {
            base.Enter();
            motorFan = (MotorFan)mOwner;
            // Re-enables the collider so the pickup can catch the ball while moving.
            motorFan.GetComponent<BoxCollider>().enabled = true;
            motorFan.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
            motorFan.GetComponentInChildren<Animation>().Play("idle_copy");
        }
        public override void Update()
        {
            base.Update();
            motorFan.transform.Translate(new Vector3(1, 0, 0) * motorFan.ball.AverageDeltaTime() * motorFan.speed_);
            // Despawns once the ball is more than minOffsetToDeleteX past it, or when it is more
            // than maxOffsetToDeleteX ahead.
            if (motorFan.gameObject.transform.position.x + motorFan.spawner.minOffsetToDeleteX < motorFan.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
            if (motorFan.gameObject.transform.position.x - motorFan.spawner.maxOffsetToDeleteX > motorFan.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
        }
    }
    class HasBall : Beldatia.AI.State
    {
        private MotorFan motorFan;
        private float raiseAmount;
        private float startTime;
        private bool mouseIsHeld;
        private bool enableInput;
        public override void Enter()
        {
            base.Enter();
            motorFan = (MotorFan)mOwner;
            // Collider off so the held ball does not trigger this pickup again.
            motorFan.GetComponent<BoxCollider>().enabled = false;
            motorFan.currentAmount = 0;
            // Times this state by timeSinceLevelLoad; each successful round resets it, restarting
            // the full duration.
            startTime = Time.timeSinceLevelLoad;
            raiseAmount = motorFan.increaseRatio;
            motorFan.ball.PushEvent("SPECIAL_COMMAND");
            motorFan.ball.ActiveSpecial = motorFan;
            motorFan.motorBarManager.ShowMotorFanBar(true);
            // Snaps the ball to ground height minus the sprite's y offset, with z forced to 0.
            motorFan.ball.transform.position = new Vector3(motorFan.ball.transform.position.x,
                motorFan.ball.BallParameters.GroundYPosition - motorFan.m_spriteOffset.y, 0);
            motorFan.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;
            motorFan.GetComponentInChildren<Animation>().Play("takCharkh_begin_copy");
            motorFan.audioPlayer.clip = motorFan.motorSounds.motorRise;
            motorFan.audioPlayer.loop = false;
            motorFan.audioPlayer.Play();
            Messenger.Broadcast("MotorFan", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("JustHit", MessengerMode.DONT_REQUIRE_LISTENER);
            // Draws the first target and shows it on the bar; enableInput stays false until the
            // start animation ends.
            motorFan.chosenPerfectStart = Random.Range(motorFan.minimumPerfectStart, motorFan.maxPerfectStart);
            motorFan.motorBarManager.SetMotorBar(motorFan.chosenPerfectStart);
        }
        public override void Update()
        {
            //animate motor
            base.Update();
            // Input stays off until the start animation ends.
            if (m_state_machine.IsEventFired("ANIM_END"))
            {
                motorFan.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
                motorFan.GetComponentInChildren<Animation>().Play("takCharkh_idle_copy");
                motorFan.audioPlayer.clip = motorFan.motorSounds.motroIdle;
                motorFan.audioPlayer.loop = true;
                motorFan.audioPlayer.Play();
                enableInput = true;
            }
            // Keeps the held ball at minSpeed or faster, recomputing its components only when
            // raised.
            if (motorFan.ball.Speed < motorFan.minSpeed)
            {
                motorFan.ball.Speed = motorFan.minSpeed;
                motorFan.ball.CalculateNewSpeeds();
            }
            motorFan.transform.Translate(new Vector3(1, 0, 0) * motorFan.ball.AverageDeltaTime() * motorFan.ball.XSpeed);
            //set pos
            motorFan.transform.position = Vector3.Lerp(motorFan.transform.position, new Vector3(motorFan.ball.transform.position.x + motorFan.m_spriteOffset.x, motorFan.transform.position.y, motorFan.transform.position.z), 0.6f);

            #region Charge Funcs

            // In a tutorial the rest of Update is skipped, so there is no timeout, no input and no
            // bar update from here.
            if (TutorialController.Instance.isActivated)
            {
                return;
            }
            if (startTime + motorFan.duration <= Time.timeSinceLevelLoad)
            {
                PushEvent(durationOverCommand);
            }
            // A press counts only after input is enabled, and only a press seen here arms the
            // release check.
            if (Input.GetKeyDown(KeyCode.Mouse0) && enableInput)
            {
                mouseIsHeld = true;
            }
            if (Input.GetKeyUp(KeyCode.Mouse0) && mouseIsHeld)
            {
                mouseIsHeld = false;

                // Success window of 0.1 either side. Example: target 0.6, release at 0.55 gives
                // 0.05, so a new round starts; release at 0.45 ends the hold.
                if (Mathf.Abs(motorFan.currentAmount - motorFan.chosenPerfectStart) < 0.1f)
                {
                    motorFan.currentAmount = 0;
                    motorFan.motorBarManager.ShowMotorFanBar(true);
                    motorFan.chosenPerfectStart = Random.Range(motorFan.minimumPerfectStart, motorFan.maxPerfectStart);
                    motorFan.motorBarManager.SetMotorBar(motorFan.chosenPerfectStart);
                    mouseIsHeld = false;
                    // Each success fills 30% faster: 0.01, then 0.013, then 0.0169.
                    raiseAmount = raiseAmount * 1.3f;
                    startTime = Time.timeSinceLevelLoad;
                }
                else
                {
                    PushEvent(durationOverCommand);
                }
            }
            if (mouseIsHeld)
            {
                // Fill rises per frame, not per second, while the mouse is held.
                motorFan.currentAmount += raiseAmount;
            }
            // A full bar ends the hold, and calculateSpeed then scores it as a fail when the
            // target is below 1.
            if (motorFan.currentAmount >= 1)
            {
                PushEvent(durationOverCommand);
            }
            #endregion
            motorFan.motorBarManager.MotorFanValue = motorFan.currentAmount;
        }
        public override void Exit()
        {
            motorFan.motorBarManager.ShowMotorFanBar(false);
        }
    }
    class DurationOver : Beldatia.AI.State
    {
        private MotorFan motorFan;
        public override void Enter()
        {
            base.Enter();
            motorFan = (MotorFan)mOwner;
            motorFan.GetComponentInChildren<Animation>().wrapMode = WrapMode.Once;
            motorFan.GetComponentInChildren<Animation>().Play("takCharkh_finish_copy");
            // Fill level is scored on entry, before currentAmount can change; motorFanLvl picks
            // the row of the level boost table.
            motorFan.SpecialFinished(calculateSpeed(), motorFan.yOnlySpeedBonus, HelperClasses.SpecialUpgradeItems.motorFanLvl);
            motorFan.audioPlayer.clip = motorFan.motorSounds.Shoot;
            motorFan.audioPlayer.loop = false;
            motorFan.audioPlayer.Play();
        }

        public override void Update()
        {
            // Waits for the finish animation before despawning.
            if (m_state_machine.IsEventFired("ANIM_END"))
            {
                PushEvent(destroyCommand);
            }
        }
        public override void Exit()
        {
            base.Exit();
            // Hides the bar again here as well as in HasBall.Exit.
            motorFan.motorBarManager.ShowMotorFanBar(false);
            var hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");
            hitSmoke.transform.position = motorFan.transform.position;
            hitSmoke.SetActive(true);
            hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
        }
        private float calculateSpeed()
        {
            // Tiers measured below the target. Example with target 0.7: 0.75 or 0.2 gives fail,
            // 0.4 gives low, 0.55 gives medium, 0.65 gives high.
            if (motorFan.currentAmount > motorFan.chosenPerfectStart || motorFan.currentAmount < motorFan.chosenPerfectStart - 0.42f)
            {
                return motorFan.failSpeedBonus;
            }
            if (motorFan.currentAmount < motorFan.chosenPerfectStart - 0.22f)
            {
                return motorFan.lowSpeedBonus;
            }
            if (motorFan.currentAmount < motorFan.chosenPerfectStart - 0.1f)
            {
                return motorFan.medSpeedBonus;
            }
            return motorFan.highSpeedBonus;
        }
    }
    class Destroy : Beldatia.AI.State
    {
        private MotorFan motorFan;
        public override void Enter()
        {
            base.Enter();
            motorFan = (MotorFan)mOwner;
            // Deregisters and lowers the MotorFan count before gold is paid and the object goes
            // back to the controller.
            motorFan.spawner.spawnedSpecs.Remove(motorFan.gameObject);
            motorFan.spawner.specials.FirstOrDefault(s => s.specialType == HelperClasses.SpecialTypes.MotorFan).currentAmount--;
            motorFan.DropGoldAndDestroy();
            motorFan.DeleteOffsetPassed();
        }
    }
    #endregion
}
