/*
 * Shared lookup from name strings to textures, plus a list of color-bucket textures; each
 * GetRelatedTexture overload turns its enum value into a name with ToString and indexes the
 * dictionary, so a name that was never loaded throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ALternateUVTextures
{
	public static Dictionary<string,Texture2D> DefTextures = new Dictionary<string,Texture2D>();

    public static List<Texture2D> ColorBucketTextures = new List<Texture2D>();


	
	public static Texture2D GetRelatedTexture(HelperClasses.DefenderTypes def)
	{
		return DefTextures[def.ToString()];
		
	}
	
	public static Texture2D GetRelatedTexture(HelperClasses.SpecialTypes spe)
	{
		return DefTextures[spe.ToString()];
		
	}
	
	public static Texture2D GetRelatedTexture(HelperClasses.BackTypes back)
	{
		return DefTextures[back.ToString()];
		
	}
	public static Texture2D GetRelatedTexture(HelperClasses.Legends leg)
	{
		
		
		return DefTextures[leg.ToString()];
	}
	
	public static Texture2D GetRelatedTexture(string s)
	{
		return DefTextures[s];
	}
	
	
	
}
