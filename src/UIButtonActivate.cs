using UnityEngine;

/// <summary>
/// Simple script that activates the target game object when the button is pressed.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		// Sets target to state on every click. A null target does nothing.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
