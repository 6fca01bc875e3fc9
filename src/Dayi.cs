/*
 * A one-shot brain on BaseBrain's state machine: it waits in Init, plays the shoot animation and
 * broadcasts the Striker legend message on SHOOT_COMMAND, then destroys its own game object on
 * ANIM_END.
 */
using UnityEngine;
using Beldatia;
using Beldatia.AI;

public class Dayi : BaseBrain {

	BallMovement ball;

	// Use this for initialization
	void Start () {
		base.Start();
		ball = GameObject.FindWithTag("Player").GetComponent<BallMovement>();

		State init = new Init();
		init.SetOwner(this);

		State shoot = new Shoot();
		shoot.SetOwner(this);

		State destroy = new Destroy();
		destroy.SetOwner(this);

		init.AddTransition(shoot, "SHOOT_COMMAND");
		shoot.AddTransition(destroy, "ANIM_END");

		m_stateMachine.AddState(init);
		m_stateMachine.AddState(shoot);
		m_stateMachine.AddState(destroy);
		// Starts the machine in init; SHOOT_COMMAND is the only way out of it, and destroy has no
		// outgoing transition.
		m_stateMachine.Init(init);

	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}

	class Init : Initial
	{
		public Init ()
		{
		}

		public override void Enter ()
		{
			mOwner.GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;
		}
	}

	class Shoot : State
	{
		public Shoot ()
		{
		}

		public override void Enter ()
		{
			mOwner.GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;
			mOwner.GetComponentInChildren<Animation>().Play("shoot_copy");
			// DONT_REQUIRE_LISTENER lets the Striker broadcast go out even when nothing has
			// subscribed to it.
			Messenger.Broadcast(HelperClasses.Legends.Striker.ToString(),MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	class Destroy : State
	{
		public Destroy ()
		{
		}
		
		public override void Enter ()
		{
			GameObject.Destroy(mOwner.gameObject);
		}
	}
}
