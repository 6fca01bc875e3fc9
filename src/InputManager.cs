/*
 * Turns the first touch into TAP, HOLD_STARTED, HOLD_FINISHED and SWIPE events for the BaseBrain
 * on the same object. Update adds up the touch's movement and hold time across frames and resets
 * both when no finger is down. Taps are dropped when the touch ray hits an object carrying a
 * UIRoot or when the tutorial is active. While the lock flag is set, Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class InputManager : MonoBehaviour
{
    public Camera NGUI_Camera;
    /// <summary>
    /// This is the swipe threshold in pixels. Under ScreenRatio, Start replaces it with
    /// swipeDeltaWidthRatio times the screen width, so 0.05 on a 1280-pixel screen gives 64.
    /// </summary>
    int swipeDeltaPixel = 10;
    public float swipeDeltaWidthRatio = 0.05f;
    public float gyroMinSense = 0.2f;
    public float gyroSpeedOnPC = 0.5f;
    BaseBrain brain;
    Vector2 touchDelta;
    Touch currentTouch;
    float holdCount;
    bool holdState;
    float mCurrentGyro;
    private bool lockInput;

    private SwipeSenseModel swipeSenseModel = SwipeSenseModel.ScreenRatio;

    private enum SwipeSenseModel
    {
        FixedPixel,
        ScreenRatio
    };

    public float GetCurrentGyro()
    {
        return mCurrentGyro;
    }

    public void LockInputForTime(float time)
    {
        lockInput = true;
        StartCoroutine(unlockInput(time));
    }

    public void LockInputUntillFurtherNotice()
    {
        lockInput = true;
    }

    /// <summary>
    /// Unlock coroutines are never cancelled, so one started earlier still clears the lock when its
    /// delay ends, even after a later lock call.
    /// </summary>
    public void UnlockInput(float time)
    {
        StartCoroutine(unlockInput(time));
    }

    // Use this for initialization
    void Start()
    {
        brain = GetComponent<BaseBrain>();
        holdCount = 0;

        if (swipeSenseModel == SwipeSenseModel.ScreenRatio)
        {
            swipeDeltaPixel = (int)(swipeDeltaWidthRatio * Screen.width);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While input is locked, the accumulated delta and hold time are neither updated nor
        // reset.
        if (lockInput)
            return;

        if (Input.touchCount > 0)
        {
            currentTouch = Input.GetTouch(0);
            touchDelta += currentTouch.deltaPosition;
            holdCount += Time.deltaTime;
            // In Launch, every frame with a touch can send TAP, and holdCount is zeroed so a hold
            // never starts.
            if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Launch))
            {
                if (!checkIfAButtonIsTapped() && !TutorialController.Instance.isActivated)
                {
                    brain.PushEvent("TAP");
                }
                holdCount = 0;
            }

            else if (holdCount > .7f)
            {
                // Outside Launch, a touch held past 0.7 seconds starts a hold, and holdState makes
                // HOLD_STARTED go out only once per hold.
                if (!holdState)
                {
                    brain.PushEvent("HOLD_STARTED");
                    Debug.Log("HOLD_STARTED");
                }
                holdState = true;
            }
            if (currentTouch.phase == TouchPhase.Ended)
            {
                if (holdState)
                {
                    holdState = false;
                    holdCount = 0;
                    brain.PushEvent("HOLD_FINISHED");
                    Debug.Log("HOLD_FINISHED");
                }
                else
                {
                    if (!checkIfAButtonIsTapped() && !TutorialController.Instance.isActivated)
                    {
                        brain.PushEvent("TAP");
                    }
                    holdCount = 0;
                }
            }
            if (currentTouch.phase == TouchPhase.Ended ||
                currentTouch.phase == TouchPhase.Moved)
            {
                // Movement that adds up past the threshold sends SWIPE, on a move or on release,
                // and restarts both counters.
                if (touchDelta.magnitude > swipeDeltaPixel)
                {
                    brain.PushEvent("SWIPE");
                    Debug.Log("SWIPE");
                    touchDelta = Vector2.zero;
                    holdCount = 0;
                }
            }
        }
        else
        {
            // With no finger down everything resets, and a hold that ends this way sends no
            // HOLD_FINISHED.
            touchDelta = Vector2.zero;
            holdCount = 0;
            holdState = false;
        }
    }

    private bool checkIfAButtonIsTapped()
    {
        // Casts through every collider along the ray from the NGUI camera and reports true if any
        // hit object carries a UIRoot.
        Ray ray = NGUI_Camera.ScreenPointToRay(currentTouch.position);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if (hits.Length != 0)
        {
            if (hits.Any(h => h.transform.gameObject.GetComponent<UIRoot>() != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
            return false;
    }

    private bool checkIfAButtonIsTapped(Vector2 position)
    {
        Ray ray = NGUI_Camera.ScreenPointToRay(position);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if (hits.Length != 0)
        {
            if (hits.Any(h => h.transform.gameObject.GetComponent<UIRoot>() != null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
            return false;
    }

    IEnumerator unlockInput(float time)
    {
        yield return new WaitForSeconds(time);
        lockInput = false;
    }
}
