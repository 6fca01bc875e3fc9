/*
 * On click, sends USE_GEM to the ball when the player holds at least its RequiredGems, otherwise
 * shows the not-enough label; no gems are deducted here.
 */
using UnityEngine;

public class UseGemForAbedzadeh : MonoBehaviour {

	BallMovement ball;

	public GameObject notEnoughLabel;

	// Use this for initialization
	void Start () {
		ball = GameObject.FindWithTag("Player").GetComponent<BallMovement>();
	}

	void OnClick()
	{
		if(MainGameController.Instance.Player.currentGems >= ball.RequiredGems)
        {
            ball.PushEvent("USE_GEM");
        }
        else
        {
            notEnoughLabel.SetActive(true);
        }
	}
}
