/*
 * A consumable button that refills the ball's slam charges, using the same Empty, ReadyToUse, Used
 * and CoolDown cycle as Nuclear, built in Start. Clicking pushes USED. Used adds three charges,
 * capped at the amount for the player's slam level, then spends and saves one potion and
 * broadcasts two messages. When charges are already at the cap, nothing is spent, though CoolDown
 * still starts and disables the button.
 */
using Beldatia.AI;
using UnityEngine;

public class SlamPotion : Consumable {

    const string emptyCommand = "EMPTY";

    const string readyCommand = "READY";

    const string usedCommand = "USED";

    const string coolDownCommand = "COOLDOWN";

    private AudioSource audioPlayer;

    public SlamPotion()
        : base() { }

    public override HelperClasses.Consumables consumableType {
        get { return HelperClasses.Consumables.slamPotion; }
    }

    void Start() {
        m_stateMachine = new StateMachine();
        setStatesAndTransitions();
    }

    void Update() {
        m_stateMachine.Update();

    }

    void setStatesAndTransitions() {
        State empty = new Empty(); empty.SetOwner(this);
        State readyToUse = new ReadyToUse(); readyToUse.SetOwner(this);
        State used = new Used(); used.SetOwner(this);
        State coolDown = new CoolDown(); coolDown.SetOwner(this);

        empty.AddTransition(readyToUse, readyCommand);
        readyToUse.AddTransition(used, usedCommand);
        used.AddTransition(coolDown, coolDownCommand);
        coolDown.AddTransition(readyToUse, readyCommand);
        coolDown.AddTransition(empty, emptyCommand);

        m_stateMachine.AddState(empty);
        m_stateMachine.AddState(readyToUse);
        m_stateMachine.AddState(used);
        m_stateMachine.AddState(coolDown);
        m_stateMachine.Init(empty);
    }

    public override void OnClick() {
        PushEvent(usedCommand);
    }

    /// <summary>
    /// Resyncs with the owned count: READY if any potion remains, otherwise EMPTY with the button
    /// disabled.
    /// </summary>
    public override void reCheckItem() {
        if (player_.consumablesCurrentlyOwned[consumableType] > 0) {
            PushEvent(readyCommand);
        } else {
            PushEvent(emptyCommand);
            enableButton(false);
        }
    }


    class Empty : Initial {
        private SlamPotion sp;
        public Empty()
            : base() { }

        /// <summary>
        /// READY is pushed at once on entry when potions are owned, so Empty is left right away in
        /// that case.
        /// </summary>
        public override void Enter() {
            base.Enter();
            sp = GetOwner() as SlamPotion;

            if (sp.player_.consumablesCurrentlyOwned[sp.consumableType] > 0) {
                PushEvent(readyCommand);
            } else {
                sp.enableButton(false);
            }
        }
    }


    class ReadyToUse : State {
        private SlamPotion sp;

        public ReadyToUse()
            : base() { }

        public override void Enter() {
            base.Enter();
            sp = GetOwner() as SlamPotion;
            sp.enableButton(true);
        }

    }


    class Used : State {
        private SlamPotion sp;


        public Used()
            : base() { }

        public override void Enter() {
            base.Enter();

            sp = GetOwner() as SlamPotion;

            BallMovement b = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();

            // The cap is slamAmount from slamUpgrades at the player's slamLvl; a full ball skips
            // the sound, refill and decrement, but COOLDOWN is still pushed.
            if (b.currentAvailableSlam >= b.BallParameters.slamUpgrades[sp.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount) {
                PushEvent(coolDownCommand);
                return;
            }


            sp.audioPlayer = b.gameObject.GetComponent<AudioSource>();
            sp.audioPlayer.clip = sp.SFXs.ConsumableUsedSFXs[Random.Range(0, sp.SFXs.ConsumableUsedSFXs.Count)];
            sp.audioPlayer.loop = false;
            sp.audioPlayer.Play();


            // Adds three, then clamps: with a cap of 5, four charges become 7 and are cut to 5, so
            // part of a potion can go unused.
            b.currentAvailableSlam += 3;
            if (b.currentAvailableSlam > b.BallParameters.slamUpgrades[sp.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount) {
                b.currentAvailableSlam = b.BallParameters.slamUpgrades[sp.player_.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount;
            }
            // The owned count drops only on an actual refill, and the change is saved at once.
            sp.player_.consumablesCurrentlyOwned[sp.consumableType]--;
            SaveLoadManager.SavePlayerParam(sp.consumableType);

            Messenger.Broadcast("slamPotion", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("SLAM_POTION", MessengerMode.DONT_REQUIRE_LISTENER);
           
            PushEvent(coolDownCommand);
        }
    }



    class CoolDown : State {
        private SlamPotion sp;
        float usedTime;
        public CoolDown()
            : base() { }

        /// <summary>
        /// The start time is taken on entry. If no potions remain, EMPTY is pushed; either way the
        /// button stays disabled until ReadyToUse enables it again.
        /// </summary>
        public override void Enter() {
            base.Enter();
            sp = GetOwner() as SlamPotion;

            usedTime = Time.time;

            if (sp.player_.consumablesCurrentlyOwned[sp.consumableType] == 0) {
                PushEvent(emptyCommand);
            }

            sp.enableButton(false);
        }

        public override void Update() {
            base.Update();
            // Entered at 30.0 with coolDownDuration 10, READY is pushed on the first frame at or
            // after 40.0.
            if (usedTime + sp.coolDownDuration <= Time.time) {
                PushEvent(readyCommand);
            }
        }
    }
}
