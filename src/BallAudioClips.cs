/*
 * Groups the clips played for shots, for ground bounces, and for a slam, its hit and its error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BallAudioClips
{
    public List<AudioClip> shootSFXs;
    public List<AudioClip> hitGroundSFXs;
    public AudioClip slamSFX;
    public AudioClip slamHit;
    public AudioClip slamError;
}
