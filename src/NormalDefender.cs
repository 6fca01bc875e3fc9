/*
 * Pooled ground enemy with a five-state machine. Create hands over to Move on its first tick; Move
 * shows the model, loops the run clip and slides it along x until it drifts too far from the ball.
 * A trigger contact pushes Hit, which reports to the tutorial, plays a random hit sound, adjusts
 * the ball's speed or announces the special's hit, plays a hit clip and drops gold, then waits for
 * an ANIM_END event before pushing Destroy. Destroy pays a nuclear kill that never hit,
 * unregisters from the spawner and returns the object to the pool.
 */
using UnityEngine;

using System.Collections.Generic;


using Beldatia.AI;





public class NormalDefender : Defender
{
    private const string idleCommand = "IDLE_COMMAND";
    private const string createCommand = "CREATE_COMMAND";
    private const string moveCommand = "MOVE_COMMAND";
    private const string hitCommand = "HIT_COMMAND";
    private const string destroyCommand = "DESTROY_COMMAND";



    public int iD = 0;
    public bool isBrankard;



    public override void InitStateMachine()
    {
        base.InitStateMachine();

        // Runs from Defender.Start, so the states are registered into the fresh machine before the
        // first Update ticks it; Init starts it in Create.
        SetStatesAndTransitions();
    }

    // Use this for initialization
    void Start()
    {

		base.Start();

    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        if (transform.position.x + spawner.minOffsetToDeleteX * 1.5f < ball.transform.position.x) //1.5f for not deleting when your on slam mode and a little pause at the screen
        {
            spawner.spawnedDefs.Remove(gameObject); //update count which needed for doing one job at a time
            DeleteOffsetPassed();
        }


    }

    //write hit method for ball and defender interaction
    public override void OnTriggerEnter(Collider other)
    {
        //slam and special hit
        if (!ball.lockDefenderHit)
        {
            // Outside slam, the first contact takes the ball's shared lock, so other enemies
            // register no hit until it is cleared; in slam the lock is left open so each enemy
            // touched is hit.
            if (!ball.IsActiveState(HelperClasses.BallStates.Slam))
            {
                ball.lockDefenderHit = true; //locks current def hit until currentdef gets exit and unlocked
            }

            PushEvent(hitCommand);
        }

        // A controlled special pushes hit even when locked and clears the lock afterwards, so it
        // takes out every enemy on its path.
        if (ball.IsActiveState(HelperClasses.BallStates.SpecialControlled))
        {
            if (ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga)
            {
                slamIsUsed = true;
            }

            ball.lockDefenderHit = false;
            PushEvent(hitCommand);
        }

    }

    public void OnTriggerStay(Collider other)
    {
        // Runs the same checks each physics step of overlap, so an enemy that met a held lock on
        // entry is hit once the lock frees.
        if (!ball.lockDefenderHit)
        {
            if (!ball.IsActiveState(HelperClasses.BallStates.Slam))
            {
                ball.lockDefenderHit = true; //locks current def hit until currentdef gets exit and unlocked
            }

            PushEvent(hitCommand);

        }

        if (ball.IsActiveState(HelperClasses.BallStates.SpecialControlled))
        {
            if (ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga)
            {
                slamIsUsed = true;
            }

            ball.lockDefenderHit = false;
            PushEvent(hitCommand);
        }

    }

    void SetStatesAndTransitions()
    {
        State StateIdle = new Idle();
        StateIdle.SetOwner(this);

        State StateCreate = new Create();
        StateCreate.SetOwner(this);

        State StateMove = new Move();
        StateMove.SetOwner(this);

        State StateHit = new Hit();
        StateHit.SetOwner(this);

        State StateDestroy = new Destroy();
        StateDestroy.SetOwner(this);



        // Transitions: Create to Move, Move to Hit or Destroy, Hit to Destroy, and Destroy to
        // Idle, to Create or to itself.
        StateIdle.AddTransition(StateCreate, createCommand);

        StateCreate.AddTransition(StateMove, moveCommand);

        StateMove.AddTransition(StateHit, hitCommand);

        StateMove.AddTransition(StateDestroy, destroyCommand);

        StateHit.AddTransition(StateDestroy, destroyCommand);



        StateDestroy.AddTransition(StateIdle, idleCommand);

        StateDestroy.AddTransition(StateCreate, createCommand);

        StateDestroy.AddTransition(StateDestroy, destroyCommand);



        m_stateMachine.AddState(StateIdle);

        m_stateMachine.AddState(StateCreate);

        m_stateMachine.AddState(StateMove);

        m_stateMachine.AddState(StateHit);

        m_stateMachine.AddState(StateDestroy);



        m_stateMachine.Init(StateCreate);
    }


    class Idle : Initial
    {
        public override void Enter()
        {
            base.Enter();
        }
    }



    class Create : Initial
    {
        public override void Update()
        {
            base.Enter();
            // Pushing moveCommand on the first tick makes Create last one frame.
            PushEvent(NormalDefender.moveCommand);
        }
    }



    class Move : State
    {
        NormalDefender def;

        public override void Enter()
        {
            base.Enter();
            def = (mOwner as NormalDefender);
			// The model is re-shown on each Move entry because Hit hides it for Brancard and
			// Kafash and the pooled object is reused.
			def.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
            def.youAreBeingDestroyedAsAnSlamEffect = false;
            def.slamIsUsed = false;
            def.nuclearIsUsed = false;
            def.hasHit = false;
			
			if(def.GetComponentInChildren<Animation>()!=null)
			{
				def.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
				def.GetComponentInChildren<Animation>().Play("run_copy");
			}
        }



        public override void Update()
        {
            base.Update();

            def.transform.Translate((new Vector3(1,0,0))  * def.ball.AverageDeltaTime() * def.speed_);

            // Leaves when more than minOffsetToDeleteX behind the ball or more than
            // maxOffsetToDeleteX ahead; e.g. a max of 600 with the ball at 500 fires once the
            // enemy's x passes 1100.
            if (def.gameObject.transform.position.x + def.spawner.minOffsetToDeleteX < def.ball.gameObject.transform.position.x) // var olan offset - top transform = 40 
            {
                PushEvent(NormalDefender.destroyCommand);
            }
            else if(def.gameObject.transform.position.x - def.spawner.maxOffsetToDeleteX > def.ball.gameObject.transform.position.x) // var olan offset - top transform = 40 
            {
                PushEvent(NormalDefender.destroyCommand);
            }
        }
    }



    class Hit : State
    {
        NormalDefender def;

        float randSpeed = 0;

        public override void Enter()
        {
            base.Enter();

            def = (mOwner as NormalDefender);
			TutorialController.Instance.defenderIsHit(def);
            
            def.hasHit = true;

            // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
            // be chosen; an empty hitSFXs list makes the index fail.
            def.audioSource_1.clip = def.hitSFXs[Random.Range(0, def.hitSFXs.Count)];


            def.audioSource_1.Play();
            def.audioSource_2.Play();

            Messenger.Broadcast(def.defenderType.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
			
			if(def.defenderType == HelperClasses.DefenderTypes.Brancard || def.defenderType == HelperClasses.DefenderTypes.Kafash)
			{
				def.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			}
				
			

            // Speed effects apply only when no special is in control. Outside slam the ball loses
            // speedRed; in slam, or once slamIsUsed is set, only a negative value counts, so -2
            // adds 2 to the ball's speed.
            if (!def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled))
            {
                float speedRed = this.getSpeedReduction();
                if (!def.ball.IsActiveState(HelperClasses.BallStates.Slam) && !def.slamIsUsed)
                {
                    if (!def.youAreBeingDestroyedAsAnSlamEffect)
                    {
                        def.ball.Speed -= speedRed;
                    }
                }
                else
                {
                    if (speedRed < 0)
                    {
                        def.ball.Speed -= speedRed;
                        //if slam and level > 1 it acts as boost on slam
                    }
                }
                
                if (!def.youAreBeingDestroyedAsAnSlamEffect)
                {
                    def.ball.YSpeedBoost += def.yOnlySpeedBonus[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.bounceLvl]]; //y/2 doesn't change
                }



                if (!def.youAreBeingDestroyedAsAnSlamEffect)
                {
                    def.ball.PushEvent(hitCommand);
                }
            }
            else
            {
                // The message name is the special type plus Hit, e.g. MotorFanHit, sent without
                // requiring a listener.
                Messenger.Broadcast(def.ball.ActiveSpecial.specialType + "Hit", MessengerMode.DONT_REQUIRE_LISTENER);
            }

            // Not every prefab has an Animation component, as in Move; one without plays no hit clip.
            if (def.GetComponentInChildren<Animation>() != null)
            {
                def.GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;

                // KakeroYuga starts hit2_copy at normal speed from a random point 0.1 to 0.3
                // seconds in and marks the enemy as a slam casualty; without that clip nothing is
                // played or flagged.
                if (def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled) && def.ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga)
                {

					if(def.GetComponentInChildren<Animation>()["hit2_copy"]!=null)
					{	
                    def.GetComponentInChildren<Animation>()["hit2_copy"].normalizedSpeed = 1;
                    def.GetComponentInChildren<Animation>().Play("hit2_copy");
                    def.GetComponentInChildren<Animation>()["hit2_copy"].time = Random.Range(0.1f, 0.3f);

                    def.slamIsUsed = true;
                    def.youAreBeingDestroyedAsAnSlamEffect = true;
					}
                }
                else if (def.slamIsUsed && def.GetComponentInChildren<Animation>()["hit2_copy"]!=null) {

                    def.GetComponentInChildren<Animation>().Play("hit2_copy");
                    def.GetComponentInChildren<Animation>()["hit2_copy"].time = Random.Range(0.1f, 0.3f);
                }
                else if(def.GetComponentInChildren<Animation>()["hit_copy"]!=null)
                {
                    def.GetComponentInChildren<Animation>().Play("hit_copy"); //hit_copy -special anim referance yüzünden slam hata alıyor
                }
            }

            // Gold is skipped only for a controlled KakeroYuga or MotorFan; short-circuiting keeps
            // ActiveSpecial unread when no special is in control.
            if (!def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled) || (def.ball.ActiveSpecial.specialType != HelperClasses.SpecialTypes.KakeroYuga && def.ball.ActiveSpecial.specialType != HelperClasses.SpecialTypes.MotorFan)) //kakero and motor fan doesn get extra gold
            {
                def.DropGoldAndFillSlam();
            }

            //speed and sınırlama
            randSpeed = Random.Range(-3.5f, 2.5f) * def.speed_;

            if (def.isBrankard)
            {
                def.GetComponentInChildren<tk2dSprite>().SetSprite("face2");
            }

        }

        float getSpeedReduction()
        {
            return def.speedReductionOnHit[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.speedPenaltyLvl]];
        }

        public override void Update()
        {
            // randSpeed is zeroed once the STOP_THROW_ANIM push returns true, which ends the slide
            // below.
            if (m_state_machine.PushEvent("STOP_THROW_ANIM"))
            {
                randSpeed = 0; //move slow again
            }


            // After a slam hit the enemy slides by averaged delta time times randSpeed, which
            // Enter drew as speed_ times a value from -3.5 to 2.5, clamped to between 0 and half
            // the ball's XSpeed; e.g. speed 10, factor 2 and delta 0.02 give 0.4, and a negative
            // draw gives 0.
            if (def.slamIsUsed && def.GetComponentInChildren<Animation>() != null && def.GetComponentInChildren<Animation>()["hit2_copy"]!=null && def.speed_ < def.ball.XSpeed / 2) //end it soon for fast slam, limit them
            {
                def.transform.Translate((new Vector3(1, 0, 0)) * Mathf.Clamp(def.ball.AverageDeltaTime()*randSpeed,0,def.ball.XSpeed / 2));
            }

            // Destroy waits for ANIM_END, so an enemy whose clip never raises that event stays in
            // Hit.
            if (m_state_machine.IsEventFired("ANIM_END"))
            {
                PushEvent(NormalDefender.destroyCommand);
            }


        }

        public override void Exit()
        {
            GameObject obj = PoolManager.Instance.GetObject("HIT_SMOKE");


            // The smoke goes to the first child's position, so the prefab needs at least one
            // child.
            obj.transform.position = def.transform.GetChild(0).position;
			
            obj.SetActive(true);
            obj.GetComponent<tk2dSpriteAnimator>().Play("Hit1");
        }
    }



    class Destroy : State
    {
        NormalDefender def;

        public override void Enter()
        {
            base.Enter();

            def = mOwner as NormalDefender;
            // A nuclear kill without a hit still pays gold here, though nuclearIsUsed blocks the
            // slam fill; unlike the flying gem, no gems are awarded.
            if(!def.hasHit && def.nuclearIsUsed)
            {
                def.DropGoldAndFillSlam();
            }
            
			def.spawner.spawnedDefs.Remove(def.gameObject);
            def.DeleteOffsetPassed();
        }
    }
}
