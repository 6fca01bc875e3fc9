/*
 * A serializable set of BooghAli clips: tap sounds for each phase, indexed by tap number, plus
 * phase-change cues.
 */
using UnityEngine;
[System.Serializable]
public class BooghAliAudios{
public AudioClip[] boogh_1;
public AudioClip[] boogh_2;
public AudioClip[] boogh_3;
	
public AudioClip bc_1;
public AudioClip bc_2;
}
