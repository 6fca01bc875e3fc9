/*
 * A consumable button that clears defenders and specials near the ball and speeds the ball up, run
 * by a four-state machine built in Start. Empty moves to ReadyToUse when at least one is owned,
 * ReadyToUse enables the button, and OnClick pushes USED. Used finds the ball, spawner and UI by
 * tag, flashes the screen, plays a random clip, sends DESTROY_COMMAND to everything within range
 * on x, spends and saves one item, boosts the ball, then pushes COOLDOWN. CoolDown disables the
 * button and later returns to ReadyToUse, or goes to Empty once none are left.
 */
using Beldatia.AI;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Nuclear : Consumable {

    const string emptyCommand = "EMPTY";
    const string readyCommand = "READY";
    const string usedCommand = "USED";
    const string coolDownCommand = "COOLDOWN";
    /// <summary>
    /// Largest x distance from the ball, inclusive, at which an object is destroyed; with range 15
    /// and the ball at x 50, objects from 35 to 65 are hit.
    /// </summary>
    public float range;

    private AudioSource audioPlayer;

    public Nuclear()
        : base() { }

    /// <summary>
    /// Returns rocket: this key selects the owned count and the saved entry, and Used broadcasts
    /// "rocket" to match.
    /// </summary>
    public override HelperClasses.Consumables consumableType {
        get { return HelperClasses.Consumables.rocket; }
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
    /// Resyncs with the owned count: READY when at least one remains, otherwise EMPTY and a
    /// disabled button.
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
        private Nuclear n;
        public Empty()
            : base() { }

        public override void Enter() {
            base.Enter();
            n = GetOwner() as Nuclear;

            if (n.player_.consumablesCurrentlyOwned[n.consumableType] > 0) {
                PushEvent(readyCommand);
            } else {
                n.enableButton(false);
            }
        }
    }


    class ReadyToUse : State {
        private Nuclear n;

        public ReadyToUse()
            : base() { }

        public override void Enter() {
            base.Enter();
            n = GetOwner() as Nuclear;
            n.enableButton(true);
        }

    }


    class Used : State {
        private Nuclear n;
        public Used()
            : base() { }

        public override void Enter() {
            base.Enter();

            n = GetOwner() as Nuclear;

            BallMovement b = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();

            SpawnController sc = GameObject.FindGameObjectWithTag("SPAWNER").GetComponent<SpawnController>();

            GameObject uiManager = GameObject.FindGameObjectWithTag("UIMANAGER");


            uiManager.GetComponent<UIManager>().ShowFlash(0.5f);

            n.audioPlayer = b.gameObject.GetComponent<AudioSource>();
            n.audioPlayer.clip = n.SFXs.ConsumableUsedSFXs[Random.Range(0, n.SFXs.ConsumableUsedSFXs.Count)];
            n.audioPlayer.loop = false;
            n.audioPlayer.Play();


            // destroy all in range
            List<GameObject> defAll = new List<GameObject>();
            List<GameObject> specAll = new List<GameObject>();

            // Where is run as AddRange copies, so the targets are fixed before any destroy command
            // is sent; ColorBucket's Destroy removes objects from spawnedDefs, which would
            // otherwise change while being looped over.
            defAll.AddRange(sc.rightSpawner.spawnedDefs.Where((d) => Mathf.Abs(d.transform.position.x - b.transform.position.x) <= n.range));
            defAll.AddRange(sc.leftSpawner.spawnedDefs.Where((d) => Mathf.Abs(d.transform.position.x - b.transform.position.x) <= n.range));

            specAll.AddRange(sc.rightSpawner.spawnedSpecs.Where((d) => Mathf.Abs(d.transform.position.x - b.transform.position.x) <= n.range));
            specAll.AddRange(sc.leftSpawner.spawnedSpecs.Where((d) => Mathf.Abs(d.transform.position.x - b.transform.position.x) <= n.range));



            destroyDefs(defAll);
            destroySpecs(specAll);

            // decrement consumables owned
            n.player_.consumablesCurrentlyOwned[n.consumableType]--;
            SaveLoadManager.SavePlayerParam(n.consumableType);

            // Boost ball speed
            b.Speed += n.speedBonus;
            // Speeds are recomputed right after Speed changes, and the Y-only boost is added
            // separately afterwards.
            b.CalculateNewSpeeds();

            b.YSpeedBoost += n.yOnlySpeedBonus;

            Messenger.Broadcast("rocket", MessengerMode.DONT_REQUIRE_LISTENER);
            b.PushEvent("HIT_COMMAND");

            PushEvent(coolDownCommand);
        }

        public void destroyDefs(List<GameObject> objs) {
            foreach (GameObject o in objs) {
                // nuclearIsUsed is set before the destroy command so the defender's Destroy state
                // can read it; ColorBucket uses it to drop gold for buckets that were never hit.
                o.GetComponent<Defender>().nuclearIsUsed = true;
                o.GetComponent<Defender>().PushEvent("DESTROY_COMMAND");
            }
        }


        public void destroySpecs(List<GameObject> objs) {
            foreach (GameObject o in objs) {
                o.GetComponent<Special>().PushEvent("DESTROY_COMMAND");
            }
        }
    }


    class CoolDown : State {
        private Nuclear n;
        float usedTime;
        public CoolDown()
            : base() { }

        public override void Enter() {
            base.Enter();
            n = GetOwner() as Nuclear;

            usedTime = Time.time;

            if (n.player_.consumablesCurrentlyOwned[n.consumableType] == 0) {
                PushEvent(emptyCommand);
            }
            n.enableButton(false);
        }

        public override void Update() {
            base.Update();
            // READY is pushed on the first frame where coolDownDuration has passed since Enter:
            // entered at 12.0 with a duration of 5, it is pushed from time 17.0 on.
            if (usedTime + n.coolDownDuration <= Time.time) {
                PushEvent(readyCommand);
            }
        }
    }

}
