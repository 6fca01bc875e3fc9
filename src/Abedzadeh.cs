/*
 * Drives a one-off character through a three-state machine. It plays the pick_partab_copy clip and
 * keeps the ball on the character's Sprite/BallSprite child while the clip runs. It launches the
 * ball when SHOOT_BALL_ANIM fires and destroys its own GameObject after REVIVE_ANIM_END. Start
 * finds the ball by the Player tag and wires Init, Revive and Destroy before initialising the
 * machine with Init. The nested states reach that ball and the launch settings through mOwner cast
 * back to Abedzadeh.
 */
using UnityEngine;
using Beldatia.AI;
using static HelperClasses;

public class Abedzadeh : BaseBrain
{
	#region Define States
    private class Init : Initial
    {
        public override void Enter ()
        {
            // Pushed on entry so the machine leaves Init for Revive through the GO_TO_REVIVE
            // transition built in Start.
            PushEvent("GO_TO_REVIVE");
        }

     
    }
    private class Revive : State
    {

        /// <summary>
        /// While true, Update moves the ball onto the BallSprite child every frame; once cleared it
        /// stays cleared for the rest of this state.
        /// </summary>
        bool ballsync;
        /// <summary>
        /// Matters only while ballsync holds: true copies the full BallSprite position, false
        /// copies only its y and keeps the ball's own x and z.
        /// </summary>
        bool ballsyncFootFix;
        public override void Enter()
        {
            // ClampForever holds the clip's last frame instead of looping or rewinding.
            mOwner.GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;
            mOwner.GetComponentInChildren<Animation>().Play("pick_partab_copy");
            Messenger.Broadcast(Legends.GK.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            ballsync = true;
            ballsyncFootFix = true;
        }
        public override void Update()
        {
            if (m_state_machine.IsEventFired("SHOOT_BALL_ANIM"))
            {
                (mOwner as Abedzadeh).ball.LaunchBall((mOwner as Abedzadeh).calculateLaunchSpeed());
                // Launch and the PLAY event happen together, once per SHOOT_BALL_ANIM event seen.
                MainGameController.Instance.PushEvent("PLAY");
            }

            if(m_state_machine.IsEventFired("ANIMATION_SYNC_END"))
            {
                (mOwner as Abedzadeh).ball.transform.position = new Vector3((mOwner as Abedzadeh).ball.transform.position.x, (mOwner as Abedzadeh).ball.transform.position.y, 0);
                ballsync = false;
            }
            if(m_state_machine.IsEventFired("ANIMATION_FIXFOOT_STOPSYNC_END"))
            {
                ballsyncFootFix = true;
            }
            if(m_state_machine.IsEventFired("ANIMATION_FIXFOOT_STOPSYNC_START"))
            {
                ballsyncFootFix = false;
            }

            if(ballsync && ballsyncFootFix)
            {
                (mOwner as Abedzadeh).ball.transform.position = (mOwner as Abedzadeh).transform.FindChild ("Sprite/BallSprite").position;
            }
            else if(ballsync && !ballsyncFootFix)
            {
                (mOwner as Abedzadeh).ball.transform.position = new Vector3((mOwner as Abedzadeh).ball.transform.position.x, (mOwner as Abedzadeh).transform.FindChild ("Sprite/BallSprite").position.y, (mOwner as Abedzadeh).ball.transform.position.z);
            }
        }
    }
    private class Destroy : State
    {
        public override void Enter()
        {

            GameObject.Destroy(mOwner.gameObject);
            
        }
    }
    #endregion
    
    BallMovement ball;

    public float AbedzadehLaunchBonusMultiplier;

	public float maxLaunchSpeed;
	public float PerfectLaunchBonus;
    

    float calculateLaunchSpeed()
    {
        // Example: maxLaunchSpeed 10, PerfectLaunchBonus 2 and multiplier 1.5 give (10 + 2) * 1.5
        // = 18.
        return (this.maxLaunchSpeed + this.PerfectLaunchBonus) * this.AbedzadehLaunchBonusMultiplier;
    }

	#region Core
	void Start()
    {
        base.Start();
        ball = GameObject.FindWithTag("Player").GetComponent<BallMovement>();
        
        State init = new Init();
        init.SetOwner(this);

        State revive = new Revive();
        revive.SetOwner(this);

        State destroy = new Destroy();
        destroy.SetOwner(this);



        // Revive is entered only by GO_TO_REVIVE and left only by REVIVE_ANIM_END.
        init.AddTransition(revive, "GO_TO_REVIVE");
        revive.AddTransition(destroy, "REVIVE_ANIM_END");

        m_stateMachine.AddState(init);
        m_stateMachine.AddState(revive);
        m_stateMachine.AddState(destroy);


        m_stateMachine.Init(init);

		

		
	}
	void  Update()
    {
        base.Update();

    }
	#endregion
}
