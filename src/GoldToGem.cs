/*
 * Serializable record of one gold-to-gem trade: gold cost, gems given and the sprite to show.
 */
using UnityEngine;
using System;

[Serializable]
public class GoldToGem  
{
	public int goldNeeded;
	public int gemsToGive;
	public string spriteName;
}
