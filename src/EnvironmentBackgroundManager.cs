using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The play scene's backgrounds (tagged BACKGROUND_ANCHOR): the theme in front of the ball and its
/// music.
/// </summary>
public class EnvironmentBackgroundManager : MonoBehaviour
{
	public List<AudioClip> themeMusics = new List<AudioClip>();
	// Where each theme starts, in distance along the run.
	public List<float> themeStartDistances = new List<float>();

	public int GetActiveThemeNumber()
	{
		float x = GameObject.FindGameObjectWithTag("Player").transform.position.x;
		int theme = 0;
		for (int i = 0; i < themeStartDistances.Count && i < themeMusics.Count; i++)
		{
			if (x >= themeStartDistances[i])
				theme = i;
		}
		return theme;
	}
}
