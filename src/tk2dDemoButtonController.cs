using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour 
{
	/// <summary>
	/// Zero until SpinLeft or SpinRight runs, so Update leaves the rotation unchanged.
	/// </summary>
	float spinSpeed = 0.0f;

	// Update is called once per frame
	void Update () 
	{
		// We use RotateAround to get around the problem that RotateY seems to reset the scale (no idea why that happens)
		transform.RotateAround(Vector3.up, spinSpeed * Time.deltaTime);
	}
	
	/// <summary>
	/// Left and right use the same rate of 4 with opposite signs. Update scales it by deltaTime.
	/// </summary>
	void SpinLeft() 
	{
		spinSpeed = 4.0f;
	}
	
	void SpinRight() 
	{
		spinSpeed = -4.0f;
	}
	
	void StopSpinning() 
	{
		spinSpeed = 0.0f;
	}
}
