/*
 * On click, unless the tutorial is active, broadcasts PlayButtonClicked and pushes LAUNCH.
 */
using UnityEngine;

public class PlayButtonHandler : MonoBehaviour {
	private void OnClick(){
		if (!TutorialController.Instance.isActivated) {
			Messenger.Broadcast ("PlayButtonClicked",MessengerMode.DONT_REQUIRE_LISTENER);
			MainGameController.Instance.PushEvent("LAUNCH");
		}
	}
}
