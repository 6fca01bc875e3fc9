using UnityEngine;

public class NotEnoughLabelFade : MonoBehaviour {

	private float timeStart;

	void OnEnable()
	{
		// Reset on every activation, so the label hides 2 seconds after each showing.
		timeStart = Time.timeSinceLevelLoad;
	}

	// Use this for initialization
	void Start () {
		timeStart = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {

		if(Time.timeSinceLevelLoad - timeStart > 2f)
		{
			gameObject.SetActive(false);
		}

	}
}
