using UnityEngine;

/// <summary>
/// Holds a widget reference and has no behaviour of its own.
/// </summary>
public class CheckVisible : MonoBehaviour {

    public UIWidget widget;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
