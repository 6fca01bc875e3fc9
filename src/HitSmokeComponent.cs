/*
 * Returns this smoke effect to the pool under HIT_SMOKE once its tk2d animation completes,
 * replacing any earlier completion handler.
 */
using UnityEngine;

public class HitSmokeComponent : MonoBehaviour
{
    tk2dSpriteAnimator mAnimator;

    void Start()
    {
        mAnimator = GetComponent<tk2dSpriteAnimator>();
        mAnimator.AnimationCompleted = HitCompleteDelegate;
    }

    void HitCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        PoolManager.Instance.ReturnObject("HIT_SMOKE", gameObject);
    }
}
