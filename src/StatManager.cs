using UnityEngine;

public class StatManager : MonoBehaviour 
{

	
	public static StatManager _instance;
	// Use this for initialization
	void Awake () 
	{
		// The last instance to wake overwrites this reference.
		_instance = this;	
	}
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

}
