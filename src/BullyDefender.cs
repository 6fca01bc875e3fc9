/*
 * Runs a defender through a five-state cycle that Start sets up after base.Start returns: Idle,
 * Create, Move, then Hit or Destroy, with Hit also leading to Destroy and Destroy returning to
 * Idle. Each transition fires on a command string such as MOVE_COMMAND. The nested states add
 * nothing beyond their base constructors, so behavior lies in State, Initial and the inherited
 * state machine.
 */
using UnityEngine;
using Beldatia.AI;

public class BullyDefender : Defender {
    // Command
    const string idleCommand = "IDLE_COMMAND";
    const string createCommand = "CREATE_COMMAND";
    const string moveCommand = "MOVE_COMMAND";
    const string hitCommand = "HIT_COMMAND";
    const string destroyCommand = "DESTROY_COMMAND";

    // Use this for initialization
    void Start() {
        base.Start();
        SetStatesAndTransitions();
    }

    // Update is called once per frame
    void Update() {
        base.Update();
    }


    public override void OnTriggerEnter(Collider other) {
    }

    /// <summary>
    /// Transitions are wired on the state objects before they are added, and Init(Idle) runs after
    /// all five AddState calls. destroyCommand is registered on both Move and Hit, so the same
    /// command ends either state.
    /// </summary>
    private void SetStatesAndTransitions() {
        // Instantiating States 
        State Idle = new Idle(); Idle.SetOwner(this);
        State Create = new Create(); Create.SetOwner(this);
        State Move = new Move(); Move.SetOwner(this);
        State Hit = new Hit(); Hit.SetOwner(this);
        State destroy = new Destroy(); destroy.SetOwner(this);

        // Setting the transitions
        Idle.AddTransition(Create, createCommand);
        Create.AddTransition(Move, moveCommand);
        Move.AddTransition(Hit, hitCommand);
        Move.AddTransition(destroy, destroyCommand);
        Hit.AddTransition(destroy, destroyCommand);
        destroy.AddTransition(Idle, idleCommand);

        // init the state machine
        m_stateMachine.AddState(Idle);
        m_stateMachine.AddState(Create);
        m_stateMachine.AddState(Move);
        m_stateMachine.AddState(Hit);
        m_stateMachine.AddState(destroy);
        m_stateMachine.Init(Idle);
    }

    public class Idle : Initial {
        public Idle()
            : base() { }
    }

    public class Create : State {

        public Create()
            : base() { }
    }

    public class Move : State {
        public Move()
            : base() { }
    }

    public class Hit : State {
        public Hit()
            : base() { }
    }

    public class Destroy : State {
        public Destroy()
            : base() { }

    }

}
