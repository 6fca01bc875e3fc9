/*
 * Fills the shared texture lookup when the object wakes. SetTextures picks one suffix for the
 * current game version and clears the dictionary. It then loads from Resources a texture named
 * after each value of the defender, special, background and legend enums, plus fixed player,
 * Stadium and MotorFan variant entries, each with that suffix appended. Finally it rebuilds the
 * five color-bucket textures the same way.
 */
using UnityEngine;

public class DefenderTextureManager : MonoBehaviour {
	
	
	// Use this for initialization
	void Awake () {
		SetTextures();
	}
	
	public void SetTextures()
	{
		// Perspolis loads the "_P" variants and any other version loads "_E".
		string version = (GetComponent<MainGameController>().currentGameVersion == HelperClasses.GameVersions.Perspolis ? "_P": "_E");
		
		// Clearing lets SetTextures be rerun for another version; the ContainsKey guards then skip
		// only names repeated across enums, where the first one loaded wins instead of Add
		// throwing.
		ALternateUVTextures.DefTextures.Clear();
		foreach(HelperClasses.DefenderTypes type in System.Enum.GetValues(typeof(HelperClasses.DefenderTypes)))
		{
			if(!ALternateUVTextures.DefTextures.ContainsKey(type.ToString()))
			{
				
			 // Resources.Load returns null for a missing asset, so an absent file stores a null
			 // texture rather than failing here.
			 ALternateUVTextures.DefTextures.Add(type.ToString(),Resources.Load(type.ToString() + version, typeof(Texture2D)) as Texture2D);	
			}
		}
		
		foreach(HelperClasses.SpecialTypes type in System.Enum.GetValues(typeof(HelperClasses.SpecialTypes)))
		{
			if(!ALternateUVTextures.DefTextures.ContainsKey(type.ToString()))
			{
				
			 ALternateUVTextures.DefTextures.Add(type.ToString(),Resources.Load(type.ToString() + version, typeof(Texture2D)) as Texture2D);	
			}
			
			// e.g. with suffix _E, the key MotorFanT is loaded from the asset MotorFanT_E.
			if(type == HelperClasses.SpecialTypes.MotorFan && !ALternateUVTextures.DefTextures.ContainsKey(type.ToString() + "T"))
			{
				ALternateUVTextures.DefTextures.Add(type.ToString() + "T", Resources.Load(type.ToString() + "T" + version, typeof(Texture2D)) as Texture2D);
			}
			
		}
		
		
		
			if(!ALternateUVTextures.DefTextures.ContainsKey("player"))
			{
				
			 ALternateUVTextures.DefTextures.Add("player", Resources.Load("player" + version, typeof(Texture2D)) as Texture2D);	
			}
			if(!ALternateUVTextures.DefTextures.ContainsKey("Stadium"))
			{
				
			 ALternateUVTextures.DefTextures.Add("Stadium", Resources.Load("Stadium" + version, typeof(Texture2D)) as Texture2D);	
			}
		
		foreach(HelperClasses.BackTypes type in System.Enum.GetValues(typeof(HelperClasses.BackTypes)))
		{
			if(!ALternateUVTextures.DefTextures.ContainsKey(type.ToString()))
			{
				
			 ALternateUVTextures.DefTextures.Add(type.ToString(),Resources.Load(type.ToString() + version, typeof(Texture2D)) as Texture2D);	
			}
		}
		
		foreach(HelperClasses.Legends type in System.Enum.GetValues(typeof(HelperClasses.Legends)))
		{
			if(!ALternateUVTextures.DefTextures.ContainsKey(type.ToString()))
			{
				
			 ALternateUVTextures.DefTextures.Add(type.ToString(),Resources.Load(type.ToString() + version, typeof(Texture2D)) as Texture2D);	
			}
		}
		
        // Loads five textures, numbered 1 to 5, in place of the previous version's.
        ALternateUVTextures.ColorBucketTextures.Clear();
        for (int i = 1; i < 6; i++ )
        {
            // i runs from 1 to 5, giving rang-01 to rang-05 plus the suffix at list indices 0 to
            // 4.
            ALternateUVTextures.ColorBucketTextures.Add(Resources.Load("rang-0" + i.ToString() + version, typeof(Texture2D)) as Texture2D);
        }
        
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
