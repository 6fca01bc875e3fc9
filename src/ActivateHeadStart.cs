/*
 * On click, spends one gem and pushes HEADSTART_ACTIVATED to the ball cached in Start from the
 * Player tag, or shows the not-enough label with no gems.
 */
using UnityEngine;

public class ActivateHeadStart : MonoBehaviour {

	BallMovement ball;
	public GameObject labelNotEnough;
	
	// Use this for initialization
	void Start () {
		ball = GameObject.FindWithTag("Player").GetComponent<BallMovement>();
	}

	void OnClick()
	{
		if(MainGameController.Instance.Player.currentGems >= 1)
		{
			MainGameController.Instance.Player.currentGems--;
			ball.PushEvent("HEADSTART_ACTIVATED");
		}
		else
		{
			labelNotEnough.SetActive(true);
		}
    }

}
