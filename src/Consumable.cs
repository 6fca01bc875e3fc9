/*
 * Base for usable items that are driven by a StateMachine. Subclasses supply the type, the click
 * handler and a re-check, and they call initConsumable to create the machine and find the Player
 * ball and the child animator. After that, Update runs the machine each frame and PushEvent
 * forwards events to it.
 */
using UnityEngine;
using Beldatia.AI;
using System.Collections.Generic;

[System.Serializable]
public class ConsumableAudios
{
    public List<AudioClip> ConsumableUsedSFXs;
}

public abstract class Consumable : MonoBehaviour
{
    protected StateMachine m_stateMachine;

    public abstract HelperClasses.Consumables consumableType
    {
        get;
    }

    public float yOnlySpeedBonus;//slam
    public float speedBonus;//rocket
    public float minSpeed;//rocket
    public float duration;//rocket
    public float coolDownDuration;

    protected tk2dSpriteAnimator m_2dAnimation;
    protected Player player_ { get { return MainGameController.Instance.Player; } }
    protected BallMovement ball;

    public ConsumableAudios SFXs;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Start does nothing, so initConsumable must have run before the first Update, or this
        // line dereferences null.
        m_stateMachine.Update();
    }

    public abstract void OnClick();

    public void PushEvent(string _Event)
    {
        m_stateMachine.PushEvent(_Event);
    }

    protected void enableButton(bool enable)
    {
        // Any exception here, such as one from a missing BoxCollider, is swallowed, so a failure
        // only skips the rest of the change.
        try
        {
            if (gameObject.activeInHierarchy && GetComponent<UIButton>() != null)
            {
                GetComponent<UIButton>().UpdateColor(enable, true);
                GetComponent<BoxCollider>().enabled = enable;
            }
        }
        catch { }
        
    }

    public abstract void reCheckItem();

    protected void initConsumable()
    {
        m_stateMachine = new StateMachine();
        ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
        m_2dAnimation = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
    }
}
