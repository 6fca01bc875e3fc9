using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The moving background behind the play scene's UI (tagged UIBACKGROUND): one theme object shows
/// at a time, and the scroll speed eases to a new value.
/// </summary>
public class UIBackManager : MonoBehaviour
{
	public List<GameObject> themes = new List<GameObject>();
	public float movementSpeed = 1f;
	[HideInInspector]
	public int activeTheme;

	private float targetSpeed = 1f;
	private float easing = 1f;

	public void Show()
	{
		gameObject.SetActive(true);
		changeTheme(activeTheme);
	}

	public void changeTheme(int theme)
	{
		activeTheme = theme;
		for (int i = 0; i < themes.Count; i++)
		{
			themes[i].SetActive(i == activeTheme);
		}
	}

	/// <summary>
	/// Eases the scroll down to the given speed, by the given share each frame.
	/// </summary>
	public void SlowDownBackMovement(float speed, float rate)
	{
		targetSpeed = speed;
		easing = rate;
	}

	public void SpeedUpBackMovement(float speed, float rate)
	{
		targetSpeed = speed;
		easing = rate;
	}

	void Update()
	{
		movementSpeed = Mathf.Lerp(movementSpeed, targetSpeed, easing);
	}
}
