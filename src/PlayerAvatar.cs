using UnityEngine;
using Beldatia.AI;

/// <summary>
/// The player's footballer (tagged PLAYER_AVATAR). It shoots the ball at launch, then on RUN runs
/// ahead at the keeper's place; when the ball catches it up the goalkeeper challenge starts.
/// </summary>
public class PlayerAvatar : BaseBrain
{
	public float Speed;
	public float runAcceleration = 50f;
	public float maxRunSpeed = 150f;
	public float headStartRunTime = 2f;
	[HideInInspector]
	public GoalKeeperManager goalKeeperManager;

	BallMovement ball;

	void Start()
	{
		base.Start();
		ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();

		State idle = new Idle();
		idle.SetOwner(this);
		State run = new Run();
		run.SetOwner(this);
		State shoot = new Shoot();
		shoot.SetOwner(this);
		State runForHeadStart = new RunForHeadStart();
		runForHeadStart.SetOwner(this);
		State volley = new Volley();
		volley.SetOwner(this);

		idle.AddTransition(run, "RUN");
		idle.AddTransition(shoot, "SHOOT");
		idle.AddTransition(runForHeadStart, "HEADSTART_ACTIVATED");
		run.AddTransition(volley, "VOLLEY");
		run.AddTransition(shoot, "SHOOT");
		run.AddTransition(idle, "IDLE");
		volley.AddTransition(shoot, "SHOOT");
		volley.AddTransition(idle, "IDLE");
		volley.AddTransition(run, "RUN");
		shoot.AddTransition(idle, "IDLE");
		shoot.AddTransition(run, "RUN");
		runForHeadStart.AddTransition(idle, "IDLE");

		m_stateMachine.AddState(idle);
		m_stateMachine.AddState(run);
		m_stateMachine.AddState(shoot);
		m_stateMachine.AddState(runForHeadStart);
		m_stateMachine.AddState(volley);
		m_stateMachine.Init(idle);
	}

	void Update()
	{
		base.Update();
	}

	public bool IsActiveState(HelperClasses.playerAvatarStates state)
	{
		if (m_stateMachine != null)
		{
			return m_stateMachine.IsActiveState(m_stateMachine.GetStateByName(state.ToString()));
		}
		return false;
	}

	public void Hide()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = false;
	}

	public void Show()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = true;
	}

	class Idle : Initial
	{
	}

	/// <summary>
	/// The keeper's challenge waits where the avatar runs: placed at the current keeper's distance
	/// when it is still behind the ball (the first keeper; a goal places it for the next), it runs on
	/// ahead, and the challenge starts when the ball catches it up.
	/// </summary>
	class Run : State
	{
		PlayerAvatar avatar;

		public override void Enter()
		{
			base.Enter();
			avatar = (PlayerAvatar)mOwner;
			if (avatar.transform.position.x < avatar.ball.transform.position.x)
			{
				GoalKeeperParams keeper = avatar.goalKeeperManager.goalKeepers[avatar.goalKeeperManager.currentGoalKeeperIndex];
				avatar.transform.position = new Vector3(keeper.distanceToPlace, avatar.transform.position.y, avatar.transform.position.z);
			}
		}

		public override void Update()
		{
			avatar.Speed = Mathf.Min(avatar.Speed + avatar.runAcceleration * Time.deltaTime, avatar.maxRunSpeed);
			avatar.transform.position += new Vector3(avatar.Speed * Time.deltaTime, 0, 0);
			if (avatar.ball.transform.position.x >= avatar.transform.position.x)
			{
				avatar.goalKeeperManager.PushEvent("INIT");
				PushEvent("VOLLEY");
			}
		}
	}

	class Volley : State
	{
	}

	/// <summary>
	/// The shot's animation; its ANIM_BALL_SHOT event is handed on to the keeper's challenge.
	/// </summary>
	class Shoot : State
	{
		public override void Enter()
		{
			base.Enter();
			((PlayerAvatar)mOwner).Speed = 0;
			mOwner.GetComponentInChildren<Animation>().Play("shoot");
		}

		public override void Update()
		{
			PlayerAvatar avatar = (PlayerAvatar)mOwner;
			if (m_state_machine.IsEventFired("ANIM_BALL_SHOT"))
				avatar.goalKeeperManager.PushEvent("ANIM_BALL_SHOT");
		}
	}

	/// <summary>
	/// The legend's show-off screen during a short run up, then the ball is told to bring the
	/// head-start legend.
	/// </summary>
	class RunForHeadStart : State
	{
		public override void Enter()
		{
			base.Enter();
			GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowMahdavikiaFaceOff(true);
		}

		public override void Update()
		{
			PlayerAvatar avatar = (PlayerAvatar)mOwner;
			if (Time.timeSinceLevelLoad - mStartTime > avatar.headStartRunTime)
			{
				GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowMahdavikiaFaceOff(false);
				avatar.ball.PushEvent("SPAWN_MAHDAVIKIA");
				PushEvent("IDLE");
			}
		}
	}
}
