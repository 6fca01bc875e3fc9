/*
 * A pickup that drifts along x until the ball touches it, carries the ball for a fixed time while
 * raising its speed every frame, then hands it back and removes itself. Trigger contacts push
 * events into a state machine that InitStateMachine builds. The machine starts in Create and goes
 * to Move. From there it reaches Destroy either directly (out of range or ball busy) or through
 * HasBall and DurationOver. The spawner's live count for this type goes up in Create and down in
 * Destroy, so every run passes through both.
 */
using UnityEngine;
using System.Linq;

public class MiroslavKlose : Special
{
    /// <summary>
    /// Event names; each string here must match the one given to AddTransition for PushEvent to
    /// take that transition.
    /// </summary>
    private const string idleCommand = "IDLE_COMMAND";
    private const string createCommand = "CREATE_COMMAND";
    private const string moveCommand = "MOVE_COMMAND";
    private const string hasBallCommand = "HASBALL_COMMAND";
    private const string durationOverCommand = "DURATIONOVER_COMMAND";
    private const string destroyCommand = "DESTROY_COMMAND";

    #region StateMachine Functions

    /// <summary>
    /// The base call creates m_stateMachine and finds the ball and controller;
    /// SetStatesAndTransitions then fills that machine, so the order cannot be swapped.
    /// </summary>
    public override void InitStateMachine()
    {
        base.InitStateMachine();
        SetStatesAndTransitions();
    }
    void Start()
    {
        base.Start();
    }
    void Update()
    {
        base.Update();
    }
    public override void OnTriggerEnter(Collider other)
    {
        // Grabs the ball only when no other special holds it and no wipe is running; otherwise
        // this pickup is removed without taking the ball. It keeps its collider while it holds the
        // ball, so its own contact is ignored.
        if (ball.ActiveSpecial == null && !ball.wipeIsOn)
        {
            PushEvent(hasBallCommand);
        }
        else if (ball.ActiveSpecial != this)
        {
            PushEvent(destroyCommand);
        }
    }

    /// <summary>
    /// Each state gets this instance as owner so it can cast mOwner back to MiroslavKlose and reach
    /// the ball, spawner and tuning fields.
    /// </summary>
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
        // The machine begins in Create, not Idle; Idle is reached only after Destroy.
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
            ((MiroslavKlose)mOwner).IncreaseEnemyCount();
            ((MiroslavKlose)mOwner).spawner.specials.FirstOrDefault(s => s.specialType == HelperClasses.SpecialTypes.MiroslavKlose).currentAmount++;
            PushEvent(moveCommand);
        }
    }
    class Move : Beldatia.AI.State
    {
        private MiroslavKlose miro;
        public override void Enter()
        {
            base.Enter();
            miro = (MiroslavKlose)mOwner;
        }
        public override void Update()
        {
            base.Update();
            // Moves right by its own speed times the ball's averaged frame time, so it keeps the
            // same timing base as the ball.
            miro.transform.Translate(new Vector3(1, 0, 0) * miro.ball.AverageDeltaTime() * miro.speed_);
            // Despawns when the ball has passed it by more than minOffsetToDeleteX. Example: x 10,
            // offset 5, ball at 16 gives 15 < 16, so Destroy.
            if (miro.gameObject.transform.position.x + miro.spawner.minOffsetToDeleteX < miro.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
            // Also despawns when it is more than maxOffsetToDeleteX ahead of the ball.
            if (miro.gameObject.transform.position.x - miro.spawner.maxOffsetToDeleteX > miro.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
        }

    }
    class HasBall : Beldatia.AI.State
    {
        private MiroslavKlose miro;
        private float startTime;
        public override void Enter()
        {
            base.Enter();
            miro = (MiroslavKlose)mOwner;
            // Start of the hold, compared against duration in Update.
            startTime = Time.time;
            miro.ball.PushEvent("SPECIAL_COMMAND");
            // Setting ActiveSpecial makes every other pickup's OnTriggerEnter see the ball as
            // busy.
            miro.ball.ActiveSpecial = miro;
            var hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");
            hitSmoke.transform.position = miro.transform.position;
            hitSmoke.SetActive(true);
            hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");

            // Flips child 0, then sets child 1 to the opposite of child 0's new state, swapping
            // which of the two is shown.
            miro.transform.GetChild(0).gameObject.SetActive(!miro.transform.GetChild(0).gameObject.activeInHierarchy);
            miro.transform.GetChild(1).gameObject.SetActive(!miro.transform.GetChild(0).gameObject.activeInHierarchy);

            Messenger.Broadcast("MiroslavKlose", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("JustHit", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        public override void Update()
        {
            base.Update();
            // Moves at the ball's own x speed so it travels with the carried ball.
            miro.transform.Translate(new Vector3(1, 0, 0) * miro.ball.AverageDeltaTime() * miro.ball.XSpeed);
            // Adds maxSpeedBonus every frame, not once: with 0.1 over a 60-frame hold, Speed rises
            // by 6.
            miro.ball.Speed += miro.maxSpeedBonus;
            miro.ball.CalculateNewSpeeds();

            // Ends the hold once duration seconds have passed since Enter.
            if (startTime + miro.duration <= Time.time)
            {
                PushEvent(durationOverCommand);
            }
        }
    }

    class DurationOver : Beldatia.AI.State
    {
        private MiroslavKlose miro;
        public override void Enter()
        {
            base.Enter();
            miro = (MiroslavKlose)mOwner;
            // Hands the ball back, its speed already raised in HasBall, then passes on to Destroy.
            miro.SpecialFinished(0, miro.yOnlySpeedBonus, HelperClasses.FindSpecialUpgradeData(miro.specialType));
            PushEvent(destroyCommand);
        }
        public override void Exit()
        {
            // Plays the hit smoke where it lets go of the ball.
            var hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");
            hitSmoke.transform.position = miro.transform.position;
            hitSmoke.SetActive(true);
            hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
            base.Exit();
        }
    }
    class Destroy : Beldatia.AI.State
    {
        private MiroslavKlose miro;
        public override void Enter()
        {
            base.Enter();
            miro = (MiroslavKlose)mOwner;
            // Deregisters from the spawner and lowers the type count before gold is paid and the
            // object goes back to the controller.
            miro.spawner.spawnedSpecs.Remove(miro.gameObject);
            miro.spawner.specials.FirstOrDefault(s => s.specialType == HelperClasses.SpecialTypes.MiroslavKlose).currentAmount--;
            miro.DropGoldAndDestroy();
            miro.DeleteOffsetPassed();
        }
    }
    #endregion
}
