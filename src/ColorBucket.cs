/*
 * A moving defender that, when the ball touches it, changes the ball's speed, plays a hit
 * animation, then makes the player swipe splash images away before it is removed. Its machine
 * starts in Create, which hands straight over to Move. Move slides the bucket along x until the
 * ball is too far off, and Hit waits for ANIM_END before going to ColorWipe, or to Destroy when
 * slamIsUsed is set. ColorWipe pins the bucket to the ball and hides splashes on splashUI as SWIPE
 * events build up. The ball's lockDefenderHit and wipeIsOn flags gate the trigger handlers, and a
 * WIPE_COLOR broadcast pushes the destroy command.
 */
using Beldatia.AI;
using UnityEngine;
using ArabicSupport;

public class ColorBucket : Defender {

    // Command
    const string idleCommand = "IDLE_COMMAND";
    const string createCommand = "CREATE_COMMAND";
    const string moveCommand = "MOVE_COMMAND";
    const string hitCommand = "HIT_COMMAND";
    const string wipeCommand = "WIPE_COMMAND";
    const string destroyCommand = "DESTROY_COMMAND";

    /// <summary>
    /// Start replaces this with the ColorBucketUI found on the UIManager's ColorWipeUI object, so a
    /// value set in the inspector does not survive.
    /// </summary>
    public ColorBucketUI splashUI;
    public ColorBucketSounds bucketAudio;

    public int swipesNeededToAdvance = 3;

    private bool raft = true;
    /// <summary>
    /// Reading Raft flips the field and returns its old value, so reads give true, false, true and
    /// so on, starting with true; ColorWipe uses this to alternate swipe sounds.
    /// </summary>
    private bool Raft {
        get {
            raft = !raft;
            return !raft;
        }
    }
    void Start() {
        base.Start();
        splashUI = GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ColorWipeUI.GetComponent<ColorBucketUI>();
      
        Messenger.AddListener("WIPE_COLOR", wipeColorOut);
    }

    void Update() {
        base.Update();

        // Distance is measured on x only and in either direction: with minOffsetToDeleteX at 10, a
        // bucket 41 units from the ball exceeds 40 and is sent destroyCommand, and the push
        // repeats every frame while it stays that far.
        if (Mathf.Abs(transform.position.x - ball.transform.position.x) > spawner.minOffsetToDeleteX * 4) // destory far away 
        {
            PushEvent(destroyCommand);
        }

    }

    public override void InitStateMachine() {
        base.InitStateMachine();
        SetStatesAndTransitions();
    }

    /// <summary>
    /// Each contact runs two independent checks. While the lock is open and no wipe is on, a hit is
    /// pushed and the lock is closed, except in Slam or Rise, which leave it open for later
    /// contacts. Whenever the ball is SpecialControlled, a hit is pushed whatever the lock, and the
    /// lock is reopened; KakeroYuga also sets slamIsUsed, which later sends Hit to Destroy instead
    /// of ColorWipe. Both blocks can push on the same contact.
    /// </summary>
    public override void OnTriggerEnter(Collider other) {
        if (!ball.lockDefenderHit) {
            if (ball.wipeIsOn) {
                // This return also skips the SpecialControlled block, so with the lock open, a
                // running wipe blocks every hit from this contact.
                return;
            }

            if (!ball.IsActiveState(HelperClasses.BallStates.Slam) && !ball.IsActiveState(HelperClasses.BallStates.Rise))
                ball.lockDefenderHit = true;
            PushEvent(hitCommand);
        }

        if (ball.IsActiveState(HelperClasses.BallStates.SpecialControlled)) {
            if (ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga) {
                slamIsUsed = true;
            }
            ball.lockDefenderHit = false;
            PushEvent(hitCommand);
        }


    }

    /// <summary>
    /// Repeats the OnTriggerEnter checks on every physics step of an overlap, so a ball that was
    /// already overlapping when the lock reopened still produces a hit.
    /// </summary>
    public void OnTriggerStay(Collider other) {
        if (!ball.lockDefenderHit) {
            if (ball.wipeIsOn) {
                return;
            }

            if (!ball.IsActiveState(HelperClasses.BallStates.Slam) && !ball.IsActiveState(HelperClasses.BallStates.Rise))
                ball.lockDefenderHit = true;
            PushEvent(hitCommand);
        }

        if (ball.IsActiveState(HelperClasses.BallStates.SpecialControlled)) {
            if (ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga) {
                slamIsUsed = true;
            }
            ball.lockDefenderHit = false;
            PushEvent(hitCommand);
        }
    }

    public void wipeColorOut() {
        PushEvent(destroyCommand);
    }

    /// <summary>
    /// The machine starts in Create, whose Enter pushes moveCommand, so a new bucket moves at once;
    /// Idle is reached only through Destroy's idleCommand. Hit has two exits: wipeCommand to
    /// ColorWipe and destroyCommand to Destroy.
    /// </summary>
    private void SetStatesAndTransitions() {
        // Instantiating States 
        State Idle = new Idle(); Idle.SetOwner(this);
        State Create = new Create(); Create.SetOwner(this);
        State Move = new Move(); Move.SetOwner(this);
        State Hit = new Hit(); Hit.SetOwner(this);
        State ColorWipe = new ColorWipe(); ColorWipe.SetOwner(this);
        State Destroy = new Destroy(); Destroy.SetOwner(this);

        // Setting the transitions
        Idle.AddTransition(Create, createCommand);
        Create.AddTransition(Move, moveCommand);
        Move.AddTransition(Hit, hitCommand);
        Move.AddTransition(Destroy, destroyCommand);
        Hit.AddTransition(ColorWipe, wipeCommand);
        Hit.AddTransition(Destroy, destroyCommand);
        ColorWipe.AddTransition(Destroy, destroyCommand);
        Destroy.AddTransition(Idle, idleCommand);

        // init the state machine
        m_stateMachine.AddState(Idle);
        m_stateMachine.AddState(Create);
        m_stateMachine.AddState(Move);
        m_stateMachine.AddState(Hit);
        m_stateMachine.AddState(ColorWipe);
        m_stateMachine.AddState(Destroy);
        m_stateMachine.Init(Create);
    }

    /// <summary>
    /// Clip and loop are set before the null check, so a null clip stops the source before Play is
    /// called; delay goes to AudioSource.Play(ulong), which counts it in samples.
    /// </summary>
    public void PlaySound(AudioClip audioClip, bool loop, ulong delay) {
        audioSource_1.clip = audioClip;
        audioSource_1.loop = loop;
        if (audioClip == null) {
            audioSource_1.Stop();
        }
        audioSource_1.Play(delay);
    }

    class Idle : Initial {
        public Idle()
            : base() { }

        public override void Enter() {
            base.Enter();
        }
    }

    class Create : Initial {
        public Create()
            : base() { }

        public override void Enter() {
            base.Enter();
            PushEvent(moveCommand);
        }
    }

    class Move : State {

        private ColorBucket def;
        public Move()
            : base() { }

        /// <summary>
        /// Re-enables the renderer and BoxCollider that Hit turns off, and restarts the child
        /// Animation in a loop only if one exists.
        /// </summary>
        public override void Enter() {
            base.Enter();
            def = mOwner as ColorBucket;

            if (def.GetComponentInChildren<Animation>() != null) {
                def.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
                def.GetComponentInChildren<Animation>().Play();
            }
            def.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
            def.GetComponent<BoxCollider>().enabled = true;
        }
        public override void Update() {
            base.Update();
            // Translate moves along local x by AverageDeltaTime times speed_. With the ball at x
            // 100 and minOffsetToDeleteX 20, a bucket at 79 gives 99 < 100 and is destroyed;
            // leading the ball by more than maxOffsetToDeleteX also destroys it.
            def.transform.Translate(new Vector3(1.0f, 0.0f, 0.0f) * def.ball.AverageDeltaTime() * def.speed_);

            if (def.gameObject.transform.position.x + def.spawner.minOffsetToDeleteX < def.ball.gameObject.transform.position.x) {
                PushEvent(destroyCommand);
                return;
            }

            if (def.gameObject.transform.position.x - def.spawner.maxOffsetToDeleteX > def.ball.gameObject.transform.position.x) {
                PushEvent(destroyCommand);
                return;
            }
        }
    }

    class Hit : State {

        private ColorBucket def;
        public Hit()
            : base() { }

        /// <summary>
        /// hasHit tells Destroy not to drop gold a second time, and turning off the BoxCollider
        /// stops further trigger calls on this bucket.
        /// </summary>
        public override void Enter() {
            base.Enter();
            def = mOwner as ColorBucket;

            def.hasHit = true;

            def.GetComponent<BoxCollider>().enabled = false;
            def.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;

            Messenger.Broadcast(typeof(ColorBucket).Name, MessengerMode.DONT_REQUIRE_LISTENER);

            // When the ball is not in Slam and slamIsUsed is false, the full reduction is
            // subtracted unless youAreBeingDestroyedAsAnSlamEffect is set. Otherwise only a
            // negative reduction is subtracted, which raises speed: -2 adds 2, while 3 leaves
            // speed unchanged.
            if (!def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled)) {
                float reduction = getSpeedReduction();
                if (!def.ball.IsActiveState(HelperClasses.BallStates.Slam) && !def.slamIsUsed)
                {
                if (!def.youAreBeingDestroyedAsAnSlamEffect)
                        def.ball.Speed -= reduction;
                } else {
                    if (reduction < 0)
                        def.ball.Speed -= reduction;
                }

                if (!def.youAreBeingDestroyedAsAnSlamEffect)
                    def.ball.YSpeedBoost += def.yOnlySpeedBonus[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.bounceLvl]];
                if (!def.youAreBeingDestroyedAsAnSlamEffect)
                    def.ball.PushEvent(hitCommand);

                def.GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;
                def.GetComponentInChildren<Animation>().Play("hit2_copy");
            } else {
                // A special-controlled ball skips the speed changes and animation; the broadcast
                // name joins the special type with Hit, and the bucket goes to Destroy instead of
                // a wipe.
                Messenger.Broadcast(def.ball.ActiveSpecial.specialType + "Hit", MessengerMode.DONT_REQUIRE_LISTENER);
                PushEvent(destroyCommand);
            }

            if (def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled) && (def.ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga         // keep this typecasting because maybe there will be a new ability
                                                                                       || def.ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.MotorFan)) // that destroys a hit
            {
                // do nothing. coins are not droped and slam will not get cranged
            }
            else {
                def.DropGoldAndFillSlam();
            }

        }

        public override void Update() {
            // following the animation event
            if (m_state_machine.IsEventFired("ANIM_END")) {
                // A KakeroYuga contact sets slamIsUsed, which sends the bucket to Destroy and
                // skips the wipe.
                if (!def.slamIsUsed) {
                    PushEvent(wipeCommand);
                } else {
                    PushEvent(destroyCommand);
                }
            }

        }

        private float getSpeedReduction() {
            return def.speedReductionOnHit[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.speedPenaltyLvl]];
        }

        public override void Exit() {
            // Exit runs on both ways out of Hit, so the pooled HIT_SMOKE effect appears at the
            // first child's position whether the bucket is wiped or destroyed.
            GameObject hitSmoke = PoolManager.Instance.GetObject("HIT_SMOKE");
            hitSmoke.transform.position = def.transform.GetChild(0).position;
            hitSmoke.SetActive(true);
            hitSmoke.GetComponent<tk2dSpriteAnimator>().Play("Hit1");
        }
    }

    class ColorWipe : State {

        private ColorBucket def;

        private int currentSwipes;
        private int currentIndex;


        public ColorWipe()
            : base() { }

        public override void Enter() {
            base.Enter();

            def = mOwner as ColorBucket;
            // Counters reset on every entry, and showAll re-enables every splash texture, so each
            // wipe starts with all splashes visible.
            currentIndex = 0;
            currentSwipes = 0;

            TutorialController.Instance.colorBucketIsHit(def);
            def.PlaySound(def.bucketAudio.shelep, false, 0);

            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowColorWipeUI(true);

            def.splashUI.showAll();

            def.ball.wipeIsOn = true;
            def.ball.wipeCharacter = def;
        }

        public override void Update() {
            base.Update();
            def.transform.position = def.ball.transform.position;

            if (m_state_machine.IsEventFired("SWIPE")) {
                currentSwipes++;

                if (def.Raft) {
                   def.PlaySound(def.bucketAudio.swipeRaft, false, 0);
                } else {
                    // RoundToInt of Random.value times Length-1 can reach every index, but the two
                    // end indices get half the weight of the inner ones: with three clips, values
                    // under 0.25 give 0, values from 0.25 to 0.75 give 1, and higher values give
                    // 2.
                    def.PlaySound(def.bucketAudio.swipeBargasht[Mathf.RoundToInt(Random.value * (def.bucketAudio.swipeBargasht.Length -1))], false, 0);
                }
            }

            // With swipesNeededToAdvance 3 and splashTexturesCount 4, every third swipe raises
            // currentIndex. Indices 1 to 3 each hide one splash, and the fourth group, at index 4,
            // pushes destroyCommand, so twelve swipes end the wipe.
            if (currentSwipes >= def.swipesNeededToAdvance) {
                currentIndex++;

                if (currentIndex > def.splashUI.splashTexturesCount - 1)
                {
                    PushEvent(destroyCommand);
                }
                else
                {
                    def.splashUI.hideOne();
                    currentSwipes = 0;
                }
            }
        }

        public override void Exit() {
            base.Exit();
            GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowColorWipeUI(false);
            def.ball.wipeIsOn = false;
            def.ball.wipeCharacter = null;
            def.ball.lockSlam(0.5f);
        }
    }

    class Destroy : State {
        private ColorBucket def;

        public Destroy() {
        }

        public override void Enter() {
            base.Enter();
            def = (ColorBucket)mOwner;

            // nuclearIsUsed is set by Nuclear; such a bucket drops gold here only if Hit never
            // ran, because Hit calls DropGoldAndFillSlam on its own path.
            if (!def.hasHit && def.nuclearIsUsed) {
                def.DropGoldAndFillSlam();
            }

            // Removing the object from spawnedDefs keeps later range scans, such as Nuclear's,
            // from sending it commands again.
            if(def != null && def.gameObject != null)
                def.spawner.spawnedDefs.Remove(def.gameObject);

            def.DeleteOffsetPassed();
        }
    }
}

[System.Serializable]
public class ColorBucketSounds {
   
    public AudioClip shelep;
    public AudioClip swipeRaft;
    public AudioClip[] swipeBargasht;
}
