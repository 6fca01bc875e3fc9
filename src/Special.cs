/*
 * Base for ball-catching pickups driven by a per-instance state machine. InitStateMachine creates
 * the machine and finds the ball and spawn controller by tag, subclasses then add their states,
 * and Update advances the machine each frame. The helpers here cover the shared steps: counting a
 * spawn, releasing the ball with a speed boost, paying gold and slam fill, and returning the
 * object to the controller.
 */
using UnityEngine;

public abstract class Special : BaseBrain
{
    #region variables

    public float yOnlySpeedBonus;
    public float maxSpeedBonus;
    public float minSpeedBonus;
    public float perfectExtraBonus;
    public float perfectOffset;
    public float duration;
    /// <summary>
    /// Indexed by the player's upgrade level for the related item, so it needs an entry for each
    /// level that can be reached.
    /// </summary>
    public System.Collections.Generic.List<float> specialLevelSpeedBoost;

    #endregion

    #region protected variables

    protected float id_;
    /// <summary>
    /// Own travel speed, used while the pickup moves toward the ball.
    /// </summary>
    protected float speed_;

    protected tk2dSpriteAnimator m_2dAnimation;
    [HideInInspector]
    public SpawnController controller;

    protected BallMovement ball;

    #endregion


    #region Properties

    public float Speed
    {
        get { return speed_; }
        set { speed_ = value; }
    }
    public float ID
    {
        get { return id_; }
        set { id_ = value; }
    }

    #endregion

    [HideInInspector]
    public Spawner spawner;
    public float minSpeed;
    public int goldToDrop;
    public float SlamFillAmount;
    public HelperClasses.SpecialTypes specialType;
    public string poolName;

    public virtual void InitStateMachine()
    {
        // Must run before the first Update, which calls into this machine.
        m_stateMachine = new Beldatia.AI.StateMachine();

        ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
        controller = GameObject.FindGameObjectWithTag("SPAWNER").GetComponent<SpawnController>();
        m_2dAnimation = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
    }
    public void PushEvent(string _Event)
    {
        m_stateMachine.PushEvent(_Event);
    }
    protected void DeleteOffsetPassed()
    {
        controller.DeleteTarget(gameObject, false);
    }
    protected void IncreaseEnemyCount()
    {
        controller.currentSpecialCount++;
    }
    protected void SpecialFinished(float speedChange, float yOnlyBoost, HelperClasses.SpecialUpgradeItems relatedItem)
    {
        // The boost table is indexed by the upgrade level, 0 to 6, as in KakeroYuga.
        ball.Speed += speedChange + specialLevelSpeedBoost[MainGameController.Instance.Player.parameters.specialUpgradeLevels[relatedItem]];
        // Speed is raised and the x/y split recomputed before the y-only boost is added; slam is
        // then locked for 0.6 and clearing ActiveSpecial lets the next pickup catch the ball.
        ball.CalculateNewSpeeds();
        ball.YSpeedBoost += yOnlyBoost;
        ball.lockSlam(0.6f);
        ball.PushEvent("HIT_COMMAND");
        ball.ActiveSpecial = null;
    }
    protected void DropGoldAndDestroy()
    {
        // Gold is floored after scaling: multiplier 1.5 with goldToDrop 5 adds 7, not 7.5.
        MainGameController.Instance.Player.moneyEarnedThisRound += Mathf.FloorToInt(MainGameController.Instance.goldMultiplier[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.gold]] * goldToDrop);
        ball.IncreaseSlamValue(SlamFillAmount);
        spawner.spawnedSpecs.Remove(gameObject);
    }
    #region MonoFunctions

    protected void Start()
    {

    }
    protected void Update()
    {
        // Runs the current state's Update, which is where the states push their transitions.
        m_stateMachine.Update();
    }

    #endregion

    /// <summary>
    /// Each subclass decides whether a contact catches the ball or destroys the pickup.
    /// </summary>
    public abstract void OnTriggerEnter(Collider other);
}
