/*
 * Holds the serializable tuning values for the ball and its slams, with defaults for the sprite
 * names, the rise-stop height and four speed-based ranges. slamUpgrade pairs a slam count with a
 * range. RangedScaleSpeed pairs an output range with a vertical speed range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BallParams
{
    public string BallSpriteName = "ball";
    public string SlamSpriteName = "BallRed";
    public List<int> MaxSpeed;
    public int RiseAngle;
    public float Gravity;
    public float SlamSpeed;
    public float SlamYOnlySpeedBoost;
    public float SlamHorizontalSpeedBoost;
    public float GroundYPosition;
    /// <summary>
    /// CameraMovement uses this as the top of the ball's travel when it caps the camera's height.
    /// </summary>
    public float MaxBallHeight;
    public List<float> SpeedReductionOnHitGround;
    public List<float> YOnlySpeedBoostOnHitGround;
    public List<float> launchSpeedBoost;
    public float StopBallSpeed;
    /// <summary>
    /// This list is indexed by the player's slamLvl upgrade level. SlamUIManager reads slamAmount
    /// from that entry to cap how many slams the ball can hold.
    /// </summary>
    public List<slamUpgrade> slamUpgrades;
    public float slamRegenerationMaxTime;
    public float YAmountToStopRising = 800f;
    public RangedScaleSpeed riseScale = new RangedScaleSpeed
    {
        maxValue = 0.4f,
        minValue = 0.1f,
        minValueYSpeed = 100,
        maxValueYSpeed = 600,
    };

    public RangedScaleSpeed fallScale = new RangedScaleSpeed
    {
        maxValue = 0.4f,
        minValue = 0.1f,
        minValueYSpeed = 100,
        maxValueYSpeed = 600
    };

    public RangedScaleSpeed hitScale = new RangedScaleSpeed
    {
        maxValue = 0.6f,
        minValue = 0.4f,
        minValueYSpeed = 100,
        maxValueYSpeed = 600
    };

    public RangedScaleSpeed ballFPS = new RangedScaleSpeed
    {
        maxValue = 60,
        minValue = 20,
        minValueYSpeed = 100,
        maxValueYSpeed = 700
    };

    public float HeadStartSpeedCapBoost = 50;
}

[Serializable]
public class slamUpgrade
{
    public int slamAmount;
    public float slamRange;
}

[Serializable]
public class RangedScaleSpeed
{
    public float minValue;
    public float maxValue;

    public float minValueYSpeed;
    public float maxValueYSpeed;
}
