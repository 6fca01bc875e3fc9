/*
 * Runs a pickup that, when the ball touches it, plays a three-step timed tap sequence on a UI bar
 * and turns the taps into a speed bonus. SetStatesAndTransitions wires six nested states into the
 * inherited state machine and starts it in Create. String commands sent through PushEvent move it
 * along: Create to Move, Move to Hit or Destroy, Hit to Shot or Destroy, Shot to Destroy, Destroy
 * to Idle and Idle back to Create. Hit builds up m_booghPower on the owner, and Shot, reachable
 * only from Hit, reads it on exit to pay out.
 */
using System.Collections.Generic;
using System.Linq;
using Beldatia.AI;
using UnityEngine;
using System;

public class BooghAli : Special 
{
    /// <summary>
    /// Event names that AddTransition pairs with target states; pushing one follows the matching
    /// transition from the current state.
    /// </summary>
    const string idleCommand = "IDLE_COMMAND";
    const string createCommand = "CREATE_COMMAND";
    const string moveCommand = "MOVE_COMMAND";
    const string hitCommand = "HIT_COMMAND";
    const string destroyCommand = "DESTROY_COMMAND";
    const string shotCommand = "SHOT_COMMAND";

    /// <summary>
    /// Upper bound of the random time added to booghBaseTime for the red and yellow phases of each
    /// tap.
    /// </summary>
    public float booghRandomness;
    /// <summary>
    /// Length of the green (third) phase before it counts as a miss.
    /// </summary>
    public float booghCorrentTime;
    /// <summary>
    /// Pause after each scored tap or miss before the next tap's red phase begins.
    /// </summary>
    public float cooldownBetweenBooghs;
    public float booghBaseTime;
    /// <summary>
    /// x is the horizontal gap kept from the ball during Hit; y lowers the ball below
    /// GroundYPosition when Hit starts.
    /// </summary>
    public Vector3 m_spriteOffset;

    UIManager BooghAliBarManager;

    /// <summary>
    /// Sum of per-tap bonuses; Hit.Enter resets it to 0 and Shot.Exit reads it, treating exactly 1
    /// as perfect.
    /// </summary>
    float m_booghPower;

    /// <summary>
    /// Added to m_booghPower for a tap in the green, yellow and red phases respectively; a missed
    /// green phase also adds the low value.
    /// </summary>
    public float highSpeedBonusPercent;
    public float medSpeedBonusPercent;
    public float lowSpeedBonusPercent;

    public BooghAliAudios booghAudio;
    AudioSource audioSource;
    /// <summary>
    /// Goes to Hit only when no other special is running on the ball and wipe is off; otherwise the
    /// pickup is discarded through Destroy. Move.Enter is where the collider is switched on, and
    /// Move accepts both commands.
    /// </summary>
    public override void OnTriggerEnter(Collider other) 
    {

        if(ball.ActiveSpecial == null && !ball.wipeIsOn)
        {
            PushEvent(hitCommand);
        }
        else
        {
            PushEvent(destroyCommand);
        }
    }

    public override void InitStateMachine()
    {
        base.InitStateMachine();

        SetStatesAndTransitions();
    }

    void Start()
    {
        base.Start();

        // Needs an object tagged UIMANAGER that carries a UIManager; Hit and Shot drive the tap
        // bar through it.
        BooghAliBarManager = GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Each state gets this object as its owner so it can reach these fields through mOwner.
    /// </summary>
    void SetStatesAndTransitions()
    {
        BooghAli.Idle idleState = new BooghAli.Idle();
        idleState.SetOwner(this);

        BooghAli.Create createState = new BooghAli.Create();
        createState.SetOwner(this);

        BooghAli.Move moveState = new BooghAli.Move();
        moveState.SetOwner(this);

        BooghAli.Hit hitState = new BooghAli.Hit();
        hitState.SetOwner(this);

        BooghAli.Shot shotState = new BooghAli.Shot();
        shotState.SetOwner(this);

        BooghAli.Destroy destroyState = new BooghAli.Destroy();
        destroyState.SetOwner(this);

        //FSM logic
        idleState.AddTransition(createState, createCommand);
        createState.AddTransition(moveState, moveCommand);

        moveState.AddTransition(hitState, hitCommand);
        moveState.AddTransition(destroyState,destroyCommand);
        
        hitState.AddTransition(shotState, shotCommand);
        hitState.AddTransition(destroyState, destroyCommand);

        shotState.AddTransition(destroyState, destroyCommand);

        // Destroy leads only to Idle, and Idle's only transition goes back to Create.
        destroyState.AddTransition(idleState,idleCommand);
        m_stateMachine.AddState(idleState);
        m_stateMachine.AddState(createState);
        m_stateMachine.AddState(moveState);
        m_stateMachine.AddState(hitState);
        m_stateMachine.AddState(shotState);
        m_stateMachine.AddState(destroyState);
        
        //what state do we start with?
        m_stateMachine.Init(createState);
    }

    /// <summary>
    /// Sets the clip and loop flag on this object's AudioSource and plays it after delay. Every
    /// caller here passes loop false and 0ul, so each call restarts the source with the new clip.
    /// </summary>
    public void PlaySound(AudioClip audioClip, bool loop, ulong delay)
    {
        audioSource.clip = audioClip;
        audioSource.loop = loop;
        if(audioClip == null)
        {
            audioSource.Stop();
        }
        audioSource.Play(delay);
    }

    private class Idle : Initial
    {
        public Idle()
        {
        }

        public override void Enter()
        {
            base.Enter();
        }
    }

    private class Create : Initial
    {
        public Create()
        {
        }

        /// <summary>
        /// Counts the enemy and pushes moveCommand straight away, so after Init the pickup starts
        /// moving without outside input.
        /// </summary>
        public override void Enter()
        {
            base.Enter();
            
            (mOwner as BooghAli).IncreaseEnemyCount();

            PushEvent(moveCommand);
        }
    }
    
    /// <summary>
    /// Drifts along x at speed_ and discards itself once it is too far behind or ahead of the ball.
    /// </summary>
    private class Move : State
    {
        BooghAli ali;

        public Move()
        {
        }

        public override void Enter()
        {
            base.Enter();
            ali = (mOwner as BooghAli);
            ali.GetComponent<BoxCollider>().enabled = true;
        }

        public override void Update()
        {
            base.Update();

            ali.transform.Translate(new Vector3(1,0,0) * ali.ball.AverageDeltaTime() * ali.speed_);

            // Left behind: for example, pickup x 10, minOffsetToDeleteX 5 and ball x 16 give 15 <
            // 16, so it is destroyed.
            if(ali.gameObject.transform.position.x + ali.spawner.minOffsetToDeleteX < ali.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
            // Too far ahead: more than maxOffsetToDeleteX to the right of the ball.
            if(ali.gameObject.transform.position.x - ali.spawner.maxOffsetToDeleteX > ali.ball.gameObject.transform.position.x)
            {
                PushEvent(destroyCommand);
            }
        }
    }
    
    /// <summary>
    /// Runs up to three taps. Each tap has a cooldown, then red and yellow phases that each last
    /// booghBaseTime plus up to booghRandomness, then a green phase of booghCorrentTime. A TAP adds
    /// the low, medium or high bonus for the current phase, and a green phase that runs out adds
    /// the low bonus. After the third tap or miss, booghNo is 4 and the next frame pushes
    /// shotCommand.
    /// </summary>
    private class Hit : State
    {
        BooghAli ali;
        GameObject player;
        float changeStateTime;
        float startTime;
        int booghNo;
        bool booghCooldown;
        float booghCooldownEndTime;
        float rBooghTime;
        float yBooghTime;
        /// <summary>
        /// 1, 2 and 3 stand for the red, yellow and green phases, matching the letters passed to
        /// SetBoogh.
        /// </summary>
        int CurrentBooghState;

        public Hit()
        {
        }

        public override void Enter()
        {
            base.Enter();
            ali = (mOwner as BooghAli);
            // With the collider off, no further trigger re-enters Hit; setting ActiveSpecial sends
            // the ball's other special contacts down the destroy path.
            ali.GetComponent<BoxCollider>().enabled = false;
            ali.ball.ActiveSpecial = ali;
            ali.ball.PushEvent("SPECIAL_COMMAND");
            ali.BooghAliBarManager.Boogh_ShowBar(true);
            startTime = Time.timeSinceLevelLoad;
            // The first tap opens one second after contact, not after cooldownBetweenBooghs.
            booghCooldownEndTime = Time.timeSinceLevelLoad + 1.0f;
            ali.m_booghPower = 0f;
            booghNo = 1;
            booghCooldown = true;


            // The ball mesh stays hidden until Shot.Enter shows it again.
            ali.ball.GetComponent<MeshRenderer>().enabled = false;
            ali.ball.transform.position = new Vector3(ali.ball.transform.position.x, ali.ball.BallParameters.GroundYPosition - ali.m_spriteOffset.y, 0);

            Messenger.Broadcast("BooghAli", MessengerMode.DONT_REQUIRE_LISTENER);

            Messenger.Broadcast("JustHit", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        public override void Update()
        {

            base.Update();

            // Moves at the ball's XSpeed, then closes 60% of the remaining gap to the ball's x
            // plus m_spriteOffset.x each frame; a gap of 10 becomes 4.
            ali.transform.Translate(new Vector3(1,0,0) * ali.ball.AverageDeltaTime() * ali.ball.XSpeed);
            ali.transform.position = Vector3.Lerp(ali.transform.position, new Vector3(ali.ball.transform.position.x + ali.m_spriteOffset.x, ali.transform.position.y, ali.transform.position.z), 0.6f);

            if(booghCooldown)
            {
                // booghNo passes 3 only after the third tap or miss has been scored.
                if(booghNo > 3)
                {
                    ali.BooghAliBarManager.EnableBooghGlow(false);
                    ali.BooghAliBarManager.EnableBooghGlow(false);
                    PushEvent(shotCommand);
                    return;
                }

                // Cooldown over: shows the red phase for tap booghNo and times when it ends.
                if(Time.timeSinceLevelLoad > booghCooldownEndTime)
                {
                    booghCooldown = false;
                    ali.BooghAliBarManager.EnableBooghGlow(true);
                    ali.BooghAliBarManager.SetBoogh(booghNo, "r");
                    CurrentBooghState = 1;
                    changeStateTime = Time.timeSinceLevelLoad + ali.booghBaseTime + UnityEngine.Random.Range (0, ali.booghRandomness);
                    startTime = Time.timeSinceLevelLoad;
                    return;
                }
                else
                {
                    ali.BooghAliBarManager.EnableBooghGlow(false);
                }
                
            }
            else
            {
                // Taps are read only outside the cooldown.
                if(m_state_machine.IsEventFired("TAP"))
                {
                    if(CurrentBooghState == 1)
                    {
                        // booghNo is 1 to 3 here, so boogh_1, boogh_2 and boogh_3 each need at
                        // least three clips; the third tap plays on the ball's audioSource_3
                        // rather than through PlaySound.
                        if(booghNo == 3)
                        {
                            ali.ball.audioSource_3.clip = ali.booghAudio.boogh_1[booghNo - 1];
                            ali.ball.audioSource_3.loop = false;
                            ali.ball.audioSource_3.Play();
                        }
                        else
                        {
                            ali.PlaySound(ali.booghAudio.boogh_1[booghNo - 1], false, 0ul);
                        }
                        ali.m_booghPower += ali.lowSpeedBonusPercent;
                    }
                    else if(CurrentBooghState == 2)
                    {
                        if(booghNo == 3)
                        {
                            ali.ball.audioSource_3.clip = ali.booghAudio.boogh_2[booghNo - 1];
                            ali.ball.audioSource_3.loop = false;
                            ali.ball.audioSource_3.Play();
                        }
                        else
                        {
                            ali.PlaySound(ali.booghAudio.boogh_2[booghNo - 1], false, 0ul);
                        }
                        ali.m_booghPower += ali.medSpeedBonusPercent;
                    }
                    else if(CurrentBooghState == 3)
                    {
                        if(booghNo == 3)
                        {
                            ali.ball.audioSource_3.clip = ali.booghAudio.boogh_3[booghNo - 1];
                            ali.ball.audioSource_3.loop = false;
                            ali.ball.audioSource_3.Play();
                        }
                        else
                        {
                            ali.PlaySound(ali.booghAudio.boogh_3[booghNo - 1], false, 0ul);
                        }
                        ali.m_booghPower += ali.highSpeedBonusPercent;
                    }
                    // A tap in any phase ends the current tap: the cooldown starts and the counter
                    // moves on.
                    booghCooldown = true;
                    booghCooldownEndTime = Time.timeSinceLevelLoad + ali.cooldownBetweenBooghs;
                    booghNo++;
                    return;
                }
                else
                {
                    // No tap this frame, so the phase advances once its time runs out.
                    if(Time.timeSinceLevelLoad > changeStateTime)
                    {
                        if(CurrentBooghState == 1)
                        {
                            ali.PlaySound(ali.booghAudio.bc_1, false, 0ul);
                            ali.BooghAliBarManager.SetBoogh(booghNo,"y");
                            changeStateTime = Time.timeSinceLevelLoad + ali.booghBaseTime + UnityEngine.Random.Range(0,ali.booghRandomness);
                            CurrentBooghState++;
                            return;
                        }
                        else if(CurrentBooghState == 2)
                        {
                            ali.PlaySound(ali.booghAudio.bc_2, false, 0ul);
                            ali.BooghAliBarManager.SetBoogh(booghNo,"g");
                            changeStateTime = Time.timeSinceLevelLoad + ali.booghCorrentTime;
                            CurrentBooghState++;
                            return;
                        }
                        else if(CurrentBooghState == 3)
                        {
                            // Green expired without a tap: scored with the low bonus, the same as
                            // a tap in red.
                            ali.PlaySound(ali.booghAudio.bc_1, false, 0ul);
                            ali.BooghAliBarManager.SetBoogh(booghNo,"r");
                            booghCooldown = true;
                            ali.m_booghPower += ali.lowSpeedBonusPercent;
                            booghCooldownEndTime = Time.timeSinceLevelLoad + ali.cooldownBetweenBooghs;
                            booghNo++;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the bar however Hit is left, including through destroyCommand.
        /// </summary>
        public override void Exit()
        {
            ali.BooghAliBarManager.Boogh_ShowBar(false);
        }
    }
    
    /// <summary>
    /// Shows the ball again, leaves on its first Update, and pays out in Exit as the machine moves
    /// to Destroy.
    /// </summary>
    private class Shot: State
    {
        BooghAli ali;

        public Shot()
        {

        }

        public override void Enter()
        {
            base.Enter();
            ali = (mOwner as BooghAli);
            ali.ball.GetComponent<MeshRenderer>().enabled = true;
        }

        public override void Update()
        {
            base.Update();
            PushEvent(destroyCommand);
        }

        public override void Exit()
        {
            // Power of exactly 1 gives maxSpeedBonus plus perfectExtraBonus. Otherwise the bonus
            // is interpolated: min 2, max 10 and power 0.5 give 2 + 8 × 0.5 = 6.
            float speedBonus = 0;
            if(ali.m_booghPower == 1)
            {
                speedBonus = ali.maxSpeedBonus + ali.perfectExtraBonus;
            }
            else
            {
                speedBonus = ali.minSpeedBonus + (ali.maxSpeedBonus - ali.minSpeedBonus)*ali.m_booghPower;
            }
            ali.BooghAliBarManager.Boogh_ShowBar(false);

            ali.SpecialFinished(speedBonus, ali.yOnlySpeedBonus, HelperClasses.SpecialUpgradeItems.BooghAliLvl);
            ali.DropGoldAndDestroy();

            // Takes a smoke object from the pool, places it at the pickup and plays Hit2 on it.
            GameObject SmokeObj = PoolManager.Instance.GetObject("HIT_SMOKE");
            SmokeObj.transform.position = ali.transform.position;
            SmokeObj.SetActive(true);
            SmokeObj.GetComponent<tk2dSpriteAnimator>().Play("Hit2");
        }
    }
    
    /// <summary>
    /// Unregisters from the spawner by removing this object from spawnedSpecs and lowering
    /// currentAmount of the BooghAli entry, which must exist in specials.
    /// </summary>
    private class Destroy : State
    {
        BooghAli ali;

        public Destroy()
        {
        }

        public override void Enter()
        {
            base.Enter();
            ali = (mOwner as BooghAli);
            ali.spawner.spawnedSpecs.Remove(ali.gameObject);
            ali.spawner.specials.FirstOrDefault(s => s.specialType == HelperClasses.SpecialTypes.BooghAli).currentAmount--;

            ali.DeleteOffsetPassed();
        }
    }
}
