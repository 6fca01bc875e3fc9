/*
 * Pooled flying enemy run by a five-state machine that starts in Create, which hands over to Move
 * on its first tick. Move clears the per-life flags and slides the gem along x until it is too far
 * behind or ahead of the ball. A trigger contact pushes Hit, which plays the ball's hit sounds,
 * awards gems, adjusts the ball's speed, drops gold and pushes Destroy on its next tick. Destroy
 * pays out a nuclear kill that never hit, unregisters the gem from its spawner and returns it to
 * the pool.
 */
using UnityEngine;

using System.Collections.Generic;


using Beldatia.AI;

public class FlyingGem : Defender
{
    private const string idleCommand = "IDLE_COMMAND";
    private const string createCommand = "CREATE_COMMAND";
    private const string moveCommand = "MOVE_COMMAND";
    private const string hitCommand = "HIT_COMMAND";
    private const string destroyCommand = "DESTROY_COMMAND";



    public int iD = 0;
    public bool isBrankard;
	public int GemRewardAmount = 1;

    public override void InitStateMachine()
    {
        // Defender.Start calls this override, so the base creates the machine before the states
        // are registered and Init picks Create.
        base.InitStateMachine();

        SetStatesAndTransitions();
    }

    // Use this for initialization
    void Start()
    {

		base.Start();
		
	
		// The sprite colour follows the game version, with the same Perspolis check as the
		// texture suffix.
		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Perspolis) //he gets red soccerball
		gameObject.GetComponent<tk2dSpriteAnimator>().Play("FlyRed");
		else
		gameObject.GetComponent<tk2dSpriteAnimator>().Play("FlyBlue");

    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        // A wider fallback than Move's check: with minOffsetToDeleteX at 40 and the ball at x 500,
        // the gem is dropped once its x falls below 440 rather than 460.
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
            // Outside slam, the first contact sets the ball's shared lock, so no other enemy
            // counts a hit until something clears it; in slam the lock stays open and every enemy
            // touched is hit.
            if (!ball.IsActiveState(HelperClasses.BallStates.Slam))
            {
                ball.lockDefenderHit = true; //locks current def hit until currentdef gets exit and unlocked
            }

            PushEvent(hitCommand);
        }

        // A controlled special hits whether or not the lock was set and leaves it cleared, so it
        // strikes each enemy it passes; on one contact both blocks can push hitCommand.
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
        // Repeats the enter logic on every physics step of overlap, so a gem blocked by the lock
        // at entry is still hit once the lock is released.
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



        // The start state is Create, not Idle; Hit only leads to Destroy, and Destroy can go to
        // Idle, to Create or back to itself.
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
            // Pushing moveCommand on the first tick makes Create last one frame, so entering Move
            // resets the flags each time the machine cycles through Create.
            base.Enter();
            PushEvent(FlyingGem.moveCommand);
        }
    }



    class Move : State
    {
        FlyingGem def;

        public override void Enter()
        {
            base.Enter();
            def = (mOwner as FlyingGem);
            // Flags are reset on every entry to Move because a pooled gem keeps its field values
            // between uses.
            def.youAreBeingDestroyedAsAnSlamEffect = false;
            def.slamIsUsed = false;
            def.nuclearIsUsed = false;
            def.hasHit = false;
        }



        public override void Update()
        {
            base.Update();

            // Moves along local x by speed times the ball's averaged delta time, so a negative
            // speed_ moves it toward negative x.
            def.transform.Translate((new Vector3(1, 0, 0)) * def.ball.AverageDeltaTime() * def.speed_);

            // Leaves when more than minOffsetToDeleteX behind the ball or more than
            // maxOffsetToDeleteX ahead; e.g. a min of 40 with the ball at x 500 fires once the gem
            // is below 460.
            if (def.gameObject.transform.position.x + def.spawner.minOffsetToDeleteX < def.ball.gameObject.transform.position.x) // var olan offset - top transform = 40 
            {
                PushEvent(FlyingGem.destroyCommand);
            }
            else if (def.gameObject.transform.position.x - def.spawner.maxOffsetToDeleteX > def.ball.gameObject.transform.position.x) // var olan offset - top transform = 40 
            {
                PushEvent(FlyingGem.destroyCommand);
            }
        }
    }



    class Hit : State
    {
        FlyingGem def;

        float randSpeed = 0;

        public override void Enter()
        {
            base.Enter();

            def = (mOwner as FlyingGem);
            def.hasHit = true;
			def.ball.audioSource_2.PlayOneShot(def.audioSource_1.clip);
            def.ball.audioSource_3.PlayOneShot(def.audioSource_2.clip);
			MainGameController.Instance.Player.currentGems += def.GemRewardAmount;
            
            Messenger.Broadcast(def.defenderType.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
			
            if (!def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled))
            {
                float speedRed = this.getSpeedReduction();
                // Speed effects apply only when no special is controlling the ball. Outside slam
                // the ball loses speedRed; in slam, or once slamIsUsed is set, only a negative
                // value is applied, so a speedRed of -2 adds 2 to the ball's speed.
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

            // Marks the gem as taken out by a KakeroYuga special; the gold check below also skips
            // that special.
            if (def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled) && def.ball.ActiveSpecial.specialType == HelperClasses.SpecialTypes.KakeroYuga)
            {
                def.slamIsUsed = true;
                def.youAreBeingDestroyedAsAnSlamEffect = true;
            }


            if (!def.ball.IsActiveState(HelperClasses.BallStates.SpecialControlled) || (def.ball.ActiveSpecial.specialType != HelperClasses.SpecialTypes.KakeroYuga && def.ball.ActiveSpecial.specialType != HelperClasses.SpecialTypes.MotorFan)) //kakero and motor fan doesn get extra gold
            {
                def.DropGoldAndFillSlam();
            }

            //speed and sınırlama
            randSpeed = Random.Range(-3.5f, 2.5f) * def.speed_;

        }

        float getSpeedReduction()
        {
            return def.speedReductionOnHit[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.speedPenaltyLvl]];
        }

        public override void Update()
        {
            // Hit lasts one tick: this Update pushes destroyCommand, and the state leaves through
            // Exit into Destroy.
            randSpeed = 0; //move slow again

            PushEvent(FlyingGem.destroyCommand);


        }

        public override void Exit()
        {
            // The smoke shows where the gem was hit.
            GameObject obj = PoolManager.Instance.GetObject("HIT_SMOKE");
            obj.transform.position = def.transform.position;

            obj.SetActive(true);
            obj.GetComponent<tk2dSpriteAnimator>().Play("Hit1");
        }
    }



    class Destroy : State
    {
        FlyingGem def;

        public override void Enter()
        {
            base.Enter();

            def = mOwner as FlyingGem;
            // A gem cleared by a nuclear without a direct hit is paid here instead, with no slam
            // fill since nuclearIsUsed is set; a gem that was hit was already paid in Hit.Enter.
            if(!def.hasHit && def.nuclearIsUsed)
            {
                def.DropGoldAndFillSlam();
				MainGameController.Instance.Player.currentGems += def.GemRewardAmount;
            }
            
			def.spawner.spawnedDefs.Remove(def.gameObject);
            def.DeleteOffsetPassed();
        }
    }
}
