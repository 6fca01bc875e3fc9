using UnityEngine;
using System.Collections;

/// <summary>
/// The launch bar: a marker runs back and forth along the gauge, and the tap that shoots the ball
/// takes its position as the launch speed. Inside the perfect zone the launch is perfect.
/// </summary>
public class LaunchGaugeController : MonoBehaviour
{
	public UIFilledSprite gauge;
	public float minLaunchSpeed = 300f;
	public float maxLaunchSpeed = 1000f;
	// Part of the gauge, from 0 to 1, where a launch is perfect.
	public float perfectZoneStart = 0.85f;
	public float perfectZoneEnd = 0.95f;
	public float perfectLaunchBonus = 100f;
	// Sweeps of the whole gauge per second.
	public float gaugeSpeed = 1f;
	// Time from the avatar's kick to the ball leaving.
	public float shootDelay = 0.3f;

	private float position;
	private bool rising = true;
	private bool shot;

	void OnEnable()
	{
		shot = false;
		position = 0;
		rising = true;
	}

	void Update()
	{
		if (shot)
			return;
		position += (rising ? 1 : -1) * gaugeSpeed * Time.deltaTime;
		if (position >= 1) { position = 1; rising = false; }
		if (position <= 0) { position = 0; rising = true; }
		gauge.fillAmount = position;
	}

	/// <summary>
	/// Takes the gauge's position once per launch: the avatar shoots, then the ball is launched
	/// and the controller gets PLAY.
	/// </summary>
	public void BallShot()
	{
		if (shot)
			return;
		shot = true;
		BallMovement ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
		float speed = Mathf.Lerp(minLaunchSpeed, maxLaunchSpeed, position);
		if (position >= perfectZoneStart && position <= perfectZoneEnd)
		{
			ball.hasPerfectLaunched = true;
			speed += perfectLaunchBonus;
			Messenger.Broadcast("PerfectLaunch", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else
		{
			Messenger.Broadcast("PerfectLaunchFailed", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		ball.PlayerAvatar.GetComponent<PlayerAvatar>().PushEvent("SHOOT");
		ball.StartCoroutine(launch(ball, speed));
	}

	IEnumerator launch(BallMovement ball, float speed)
	{
		yield return new WaitForSeconds(shootDelay);
		ball.LaunchBall(speed);
		MainGameController.Instance.PushEvent("PLAY");
	}
}
