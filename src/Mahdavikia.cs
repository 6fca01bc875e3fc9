/*
 * Head-start brain on BaseBrain's state machine: START_HEADSTART moves Init to Shoot, which plays
 * the shoot animation, broadcasts the Midfielder message and, on SHOOT_ANIM_END, launches the
 * ball; ANIM_END then destroys the object.
 */
using UnityEngine;
using Beldatia;
using Beldatia.AI;

public class Mahdavikia : BaseBrain {

	BallMovement ball;
	public float AbedzadehLaunchBonusMultiplier;
	public float maxLaunchSpeed;
	public float PerfectLaunchBonus;
	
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
		
		init.AddTransition(shoot, "START_HEADSTART");
		shoot.AddTransition(destroy, "ANIM_END");
		
		m_stateMachine.AddState(init);
		m_stateMachine.AddState(shoot);
		m_stateMachine.AddState(destroy);
		m_stateMachine.Init(init);
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}

	float calculateLaunchSpeed()
	{
		// The perfect bonus is added before scaling: with max 20, bonus 5 and multiplier 1.5 the
		// speed is (20 + 5) * 1.5 = 37.5.
		return (maxLaunchSpeed + PerfectLaunchBonus)*AbedzadehLaunchBonusMultiplier;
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
			Messenger.Broadcast(HelperClasses.Legends.Midfielder.ToString(),MessengerMode.DONT_REQUIRE_LISTENER);
		}

		public override void Update ()
		{
			// Polled each frame while in Shoot, so the ball is not launched until the animation
			// signals its end; it is flagged as perfect, launched at the computed speed, and PLAY
			// is pushed to the game controller.
			if (m_state_machine.IsEventFired("SHOOT_ANIM_END"))
			{
				((Mahdavikia)mOwner).ball.hasPerfectLaunched = true;
				((Mahdavikia)mOwner).ball.LaunchBall(((Mahdavikia)mOwner).calculateLaunchSpeed());
				MainGameController.Instance.PushEvent("PLAY");
			}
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
