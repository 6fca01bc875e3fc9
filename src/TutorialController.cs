using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;

/// <summary>
/// Enum names are PlayerPrefs keys: a tip whose key is saved has been shown.
/// </summary>
public enum TutorialType
{
	MenuButton,
	Special,
	Consumable,
	Legends,
	ItemCategory,
	SlamUse,
	FirstShoot,
	GoalKeerper,
	ShopIntro,
	SlamFill,
	SlamError
}

public enum TutorialArrowPosition
{
	BottomLeft,
	BottomRight,
	TopLeft,
	TopRight,
	Right,
	Left,
	Top,
	Bottom
}

public enum HandState
{
	None,
	Tap,
	Swipe
}

/// <summary>
/// Kept across scenes. Raises tutorialUpdateEvent every frame so each listed tip can check its
/// moment, shows one tip at a time, and on a click takes it off the list so the next can come.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static TutorialController Instance { get { return _instance; } }
	private static TutorialController _instance;

	public List<Tutorial> tutorials = new List<Tutorial>();
	public event Action tutorialUpdateEvent;

	[HideInInspector]
	public bool isActivated;
	[HideInInspector]
	public bool lockTutShow;
	[HideInInspector]
	public List<MenuButtonHandler> menuButtonHandlers = new List<MenuButtonHandler>();
	[HideInInspector]
	public BallMovement ballMovement;
	[HideInInspector]
	public ShopManager shopManager;

	public GameObject tutorialPanel;
	public UISprite tutorialImage;
	public UILabel tutorialDescription;
	public TutorialArrow tutorialArrow;

	private Tutorial currentTutorial;
	private bool pausedGame;

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		tutorials = tutorials.Where(t => !SaveLoadManager.LaodKeyWithString(savedKey(t))).ToList();
		// MBTI counts the menu-button tips already shown; those are not listed again.
		foreach (Tutorial shown in tutorials.Where(t => t.tutorialType == TutorialType.MenuButton).Take(PlayerPrefs.GetInt("MBTI")).ToList())
			tutorials.Remove(shown);
		foreach (Tutorial tutorial in tutorials.ToList())
		{
			tutorial.attachToUpdateEvent(this);
			tutorial.Start();
		}
		showPanel(false);
	}

	// A special's and a legend's tips are saved under their own names.
	private static string savedKey(Tutorial tutorial)
	{
		if (tutorial.tutorialType == TutorialType.Special)
			return tutorial.specialType.ToString();
		if (tutorial.tutorialType == TutorialType.Legends)
			return tutorial.legendType.ToString();
		return tutorial.tutorialType.ToString();
	}

	void Update()
	{
		// The scene's parts are looked up again after every load.
		if (ballMovement == null)
			ballMovement = FindObjectOfType<BallMovement>();
		// The shop is handed on once its Start has made the item tiles.
		if (shopManager == null)
			shopManager = FindObjectsOfType<ShopManager>().FirstOrDefault(s => s.itemObjects != null);
		if (menuButtonHandlers.Count == 0 || menuButtonHandlers[0] == null)
			menuButtonHandlers = FindObjectsOfType<MenuButtonHandler>().ToList();

		// Once a tip shows, no other tip checks its moment in this frame.
		if (tutorialUpdateEvent != null)
			foreach (Action check in tutorialUpdateEvent.GetInvocationList())
			{
				if (isActivated)
					break;
				check();
			}
	}

	/// <summary>
	/// Shows the tip's panel, image and description, and its arrow beside the target when there is
	/// one. The game waits while the tip shows when pauseGame is set.
	/// </summary>
	public void activateTutorial(bool pauseGame, Tutorial tutorial, GameObject target)
	{
		if (isActivated)
			return;
		isActivated = true;
		currentTutorial = tutorial;
		pausedGame = pauseGame;
		if (pauseGame)
			Time.timeScale = 0f;

		showPanel(true);
		tutorialImage.spriteName = tutorial.tutorialImageName;
		tutorialDescription.text = ArabicFixer.Fix(tutorial.tutorialDescription);
		tutorialArrow.gameObject.SetActive(target != null);
		tutorialArrow.target = target;
		tutorialArrow.tutorialArrowPosition = tutorial.arrowPosition;
		if (target != null)
		{
			tutorialArrow.SetPosition();
			tutorialArrow.transform.position = target.transform.position + tutorialArrow.transform.localPosition;
		}
	}

	/// <summary>
	/// A click on the shown tip dismisses it.
	/// </summary>
	void OnClick()
	{
		deactivateTutorial();
	}

	public void deactivateTutorial()
	{
		if (!isActivated)
			return;
		currentTutorial.detachFromUpdateEvent();
		currentTutorial = null;
		isActivated = false;
		if (pausedGame)
			Time.timeScale = 1f;
		pausedGame = false;
		showPanel(false);
	}

	/// <summary>
	/// The ball has moved on to a hit, so a tip still showing is taken down.
	/// </summary>
	public void defenderIsHit(NormalDefender defender)
	{
		deactivateTutorial();
	}

	public void colorBucketIsHit(ColorBucket colorBucket)
	{
		deactivateTutorial();
	}

	private void showPanel(bool show)
	{
		tutorialPanel.SetActive(show);
		if (!show)
			tutorialArrow.gameObject.SetActive(false);
		GetComponent<BoxCollider>().enabled = show;
	}
}
