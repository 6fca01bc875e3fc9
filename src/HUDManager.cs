/*
 * Keeps the in-run HUD labels up to date and makes three elements pulse by scaling them. Start
 * swaps atlases for one game version, finds the player's BallMovement, subscribes to GOLD_EARNED
 * and SPEED_CHANGED, and records base scales. The messages only set flags, and Update reads those
 * flags: each pulse moves halfway toward double scale until it passes 1.8 times the base, then
 * halfway back, and snaps home when within 5. The gatekeeper indicator keeps pulsing while its
 * value is between 2 and 39 and is reset otherwise.
 */
using UnityEngine;
using ArabicSupport;

/// <summary>
/// Managing the Elements to show on the Main Game HUD
/// </summary>
public class HUDManager : MonoBehaviour 
{
	#region General Variables
	/// <summary>
	/// Gold Label on In-Game which shows the Current Gold the player Coolected
	/// </summary>
	public UILabel GoldLabel;
	/// <summary>
	/// Distance Label which show the Distance which the player currently traveled
	/// </summary>
	public UILabel DistanceLabel;
	/// <summary>
	/// Best Distance Label which shows player's best Distance
	/// </summary>
	public UILabel BestDistanceLabel;
	public UILabel Speed;
	public UILabel GKI;
	private BallMovement ball;
	public UISlicedSprite pause;
	public UISlicedSprite nuclear;
	public UISlicedSprite slamPotion;
	public UISprite GKIND;
	public UISlicedSprite closeOption;
	public UIAtlas blueAtlas;
	#endregion

	private Player player_ {get {return MainGameController.Instance.Player;}}

	#region Gold Effect
	/// <summary>
	/// Scale of the Gold Label
	/// </summary>
	private Vector3 goldScale {get {return GoldLabel.transform.localScale;} set {GoldLabel.transform.localScale = value;}}
	private Vector3 speedScale {get {return Speed.transform.localScale;}set {Speed.transform.localScale = value;}}
	private Vector3 GKScale {get {return GKIND.transform.localScale;}set {GKIND.transform.localScale = value;}}
	/// <summary>
	/// is For Gold's Effect
	/// </summary>
	private bool applyGoldEffect;
	/// <summary>
	/// For the Lerp to scale down the Gold Label
	/// </summary>
	private bool reverse;
	/// <summary>
	/// Starting Scale of Gold Effect
	/// </summary>
	private Vector3 startingScale;
	#endregion

	#region Gatekeeper Indicator Effect
	private bool applyGKEffect;
	private bool reverseGK;
	private Vector3 startingScaleGK;
	#endregion

	#region Speed Effect
	private bool applySpeedEffect;
	private bool reverseSpeed;
	private Vector3 startingScaleSpeed;
	#endregion
	

	void Start()
	{
		// In one game version these sprites use the blue atlas.
		if(MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
		{
			pause.atlas = blueAtlas;
			nuclear.atlas = blueAtlas;
			slamPotion.atlas = blueAtlas;
			closeOption.atlas = blueAtlas;
			GKIND.atlas = blueAtlas;
		}
		// Needs an object tagged "Player" that has a BallMovement. Update reads it every frame.
		ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
		Messenger.AddListener("GOLD_EARNED", goldEarned);
		Messenger.AddListener("SPEED_CHANGED", SpeedChanged);
		// Base scales are stored before any effect runs, and every pulse returns to them.
		startingScale = GoldLabel.transform.localScale;
		startingScaleSpeed = Speed.transform.localScale;
		startingScaleGK = GKIND.transform.localScale;

		BestDistanceLabel.text = ArabicFixer.Fix(((int)(player_.BestDistance / 60.0f)).ToString());
	}
	void Update () 
	{
		if(applyGoldEffect)
		{
			// Worked example with a base of 20: the scale goes 30, 35, 37.5, then reverses to
			// 28.75 and 24.375. That is within 5 of the base, so it snaps back.
			if(goldScale.x>= startingScale.x * 1.8f)
			{
				reverse = true;
			}
			if(!reverse)
			{
				goldScale = new Vector3(Mathf.Lerp(goldScale.x, startingScale.x * 2, 0.5f), Mathf.Lerp(goldScale.y, startingScale.y*2, 0.5f), goldScale.z);
			}
			else
			{
				goldScale = new Vector3(Mathf.Lerp(goldScale.x, startingScale.x, 0.5f), Mathf.Lerp(goldScale.y, startingScale.y, 0.5f), goldScale.z);
				if(Mathf.Abs(goldScale.x - startingScale.x) <= 5)
				{
					goldScale = startingScale;
					applyGoldEffect = false;
				}
			}
		}

		if(applySpeedEffect)
		{
			if(speedScale.x>= startingScaleSpeed.x * 1.8f)
			{
				reverseSpeed = true;
			}
			if(!reverseSpeed)
			{
				speedScale = new Vector3(Mathf.Lerp(speedScale.x, startingScaleSpeed.x * 2, 0.5f), Mathf.Lerp(speedScale.y, startingScaleSpeed.y*2, 0.5f), speedScale.z);
			}
			else
			{
				speedScale = new Vector3(Mathf.Lerp(speedScale.x, startingScaleSpeed.x, 0.5f), Mathf.Lerp(speedScale.y, startingScaleSpeed.y, 0.5f), speedScale.z);
				if(Mathf.Abs(speedScale.x - startingScaleSpeed.x) <= 5)
				{
					speedScale = startingScaleSpeed;
					applySpeedEffect = false;
				}
			}
		}



		// The horizontal gap between the avatar and the ball, divided by 60 and truncated. A
		// negative value shows empty text.
		int gki = (int)((ball.PlayerAvatar.transform.position.x - ball.transform.position.x)/60.0f);
		GKI.text = gki >= 0 ? gki.ToString() : string.Empty;
		// Same pulse with a 3x target, turning at 2.7x, a 0.2 lerp and a tolerance of 7. Clearing
		// reverseGK lets it repeat while the value stays in range.
		if(gki > 1 && gki < 40)
		{
			if(GKScale.x>= startingScaleGK.x * 2.7f)
			{
				reverseGK = true;
			}
			if(!reverseGK)
			{
				GKScale = new Vector3(Mathf.Lerp(GKScale.x, startingScaleGK.x * 3, 0.2f), Mathf.Lerp(GKScale.y, startingScaleGK.y*3, 0.2f), GKScale.z);
			}
			else
			{
				GKScale = new Vector3(Mathf.Lerp(GKScale.x, startingScaleGK.x, 0.2f), Mathf.Lerp(GKScale.y, startingScaleGK.y, 0.2f), GKScale.z);
				if(Mathf.Abs(GKScale.x - startingScaleGK.x) <= 7)
				{
					GKScale = startingScaleGK;
					reverseGK = false;
				}
			}
		}
		else
		{
			GKScale = startingScaleGK;
			reverseGK = false;
		}
	}

	void FixedUpdate () 
	{
		// Speed is shown as XSpeed divided by 10 and truncated.
		DistanceLabel.text = ArabicFixer.Fix(((int)(player_.CurrentRunDistanceTravelled / 60.0f)).ToString());
		Speed.text = ArabicFixer.Fix(((int)(ball.XSpeed/10.0f)).ToString());
	}

	private void goldEarned()
	{
		GoldLabel.text = ArabicFixer.Fix(player_.moneyEarnedThisRound.ToString());
		// The label updates on every event, but a pulse already running is not restarted.
		if(!applyGoldEffect)
		{
			applyGoldEffect = true;
			reverse = false;
		}
	}

	/// <summary>
	/// Starts the speed pulse unless one is already running.
	/// </summary>
	private void SpeedChanged()
	{
		if(!applySpeedEffect)
		{
			applySpeedEffect = true;
			reverseSpeed = false;
		}
	}
}
