/*
 * Spends one gem on click to send SUPERSHOOT_COMMAND to the GoalKeeperManager under the SPAWNER
 * tag, or shows the not-enough label with no gems.
 */
using UnityEngine;

public class ActivateDayi : MonoBehaviour {

	GoalKeeperManager goalKeeperManager;
	public GameObject labelNotEnough;

	void OnClick()
	{
		if(MainGameController.Instance.Player.currentGems >= 1)
		{
			MainGameController.Instance.Player.currentGems--;
			goalKeeperManager = GameObject.FindWithTag("SPAWNER").GetComponent<GoalKeeperManager>();
			goalKeeperManager.PushEvent("SUPERSHOOT_COMMAND");
		}
		else
		{
			labelNotEnough.gameObject.SetActive(true);
		}
    }
}
