/*
 * Pushes PASS_GEM_USE to the Player-tagged ball on click, and TimeEnded triggers the same push.
 */
using UnityEngine;

public class SkipToEndScreen : MonoBehaviour 
{
	BallMovement ball;
	
	// Use this for initialization
	void Start () {
		ball = GameObject.FindWithTag("Player").GetComponent<BallMovement>();
	}
	
	void OnClick()
	{
		ball.PushEvent("PASS_GEM_USE");
	}

	public void TimeEnded()
	{
		OnClick();
	}
}
