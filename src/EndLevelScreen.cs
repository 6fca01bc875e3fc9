/*
 * Shows the end-of-run results panel, adds the run's money, gems and XP to the player, and then
 * animates the counters frame by frame. ShowEndLevelResults must be called first. It stores the
 * pre-run money, XP and level in fields, adds the earnings to the player, may replace a finished
 * objective pack, and saves. Update then runs showMoney until the run gold counts down to zero,
 * then showXP. showXP moves the displayed XP toward the new total and raises lvlBeforeEnd each
 * time the bar fills. Setting isShown stops the animation, and OnObjectiveSkipped clears it so the
 * XP step plays again.
 */
using UnityEngine;
using System.Collections;
using ArabicSupport;

public class EndLevelScreen : MonoBehaviour {
	public UILabel money;
	public UILabel distance;
	public UILabel highScore;
	public UILabel currentLevel;
	public ObjectiveHandler objHandler1;
	public ObjectiveHandler objHandler2;
	public ObjectiveHandler objHandler3;
	public UILabel packReward;
	public UIFilledSprite xpBar;
	
	public UILabel xp;
	public GameObject lvlUpMenu;
	public GameObject panel;
	public GameObject objectivePanel;
	public UITexture back;
	
	

	/// <summary>
	/// Lerp fraction used by showXP each frame, so the display closes 5% of the remaining gap. From
	/// 0 toward 1000 it shows 50, then 97, and so on.
	/// </summary>
	private float xpAnimationTimeFactor = .05f;
	/// <summary>
	/// Position along goldAnimationCurve. It goes up by .005 on each showMoney frame and is reset
	/// to 0 when the gold count-down ends.
	/// </summary>
	private float goldAnimationTimeFactor;

	public AnimationCurve goldAnimationCurve;

	public EndLevelAudios endLevelSFXs;
	private AudioSource audioPlayer;
	
	/// <summary>
	/// Displayed XP. It starts at the pre-run total and climbs toward player_.TotalXpEarned.
	/// </summary>
	private int xpBeforeEnd;
	/// <summary>
	/// Displayed level, raised by levelUp. prelvl keeps the pre-run level so showXP can tell
	/// whether a level-up happened.
	/// </summary>
	private int lvlBeforeEnd;
	private int prelvl;
	/// <summary>
	/// The run's gold, which the left-hand counter counts down from.
	/// </summary>
	private int startMoney;
	private bool goldIsDone;
	private bool isShown;
	private bool playFinishSound = true;

	/// <summary>
	/// Player money before this run's earnings were added. It is where the right-hand total counter
	/// starts.
	/// </summary>
	private int moneyTemp;

	/// <summary>
	/// Fetched again on every access, so after UpdateObjectivePack it returns the new pack.
	/// </summary>
	private ObjectivePack pack{get{return ObjectiveManager.Instance.GetCurrentObjectives();}}

	private Player player_ {get {return MainGameController.Instance.Player;}}
	
	public void ShowEndLevelResults()
	{
		// The audio source is only fetched here, so showMoney and showXP depend on this method
		// having run.
		audioPlayer = GetComponent<AudioSource>();
		back.mainTexture = ALternateUVTextures.GetRelatedTexture(HelperClasses.BackTypes.ShopBack);

		transform.GetChild (0).gameObject.SetActive (true);
		panel.GetComponent<Animation>().Play("ObjectivePanel");

		// Distances are divided by 60 and truncated before display, the same way the HUD does it.
		distance.text = ((int)(player_.CurrentRunDistanceTravelled / 60.0f)).ToString();
		highScore.text = ((int)(player_.BestDistance/60.0f)).ToString();
		currentLevel.text = player_.currentLevel.ToString();

		objHandler1.ShowObjective(pack.objectives[0]);
		objHandler2.ShowObjective(pack.objectives[1]);
		objHandler3.ShowObjective(pack.objectives[2]);

		// The label starts as "run + bank" before the player's total changes. showMoney then moves
		// the amount from left to right.
		money.text = player_.moneyEarnedThisRound.ToString() +" + "+ player_.currentMoney.ToString();
		moneyTemp = player_.currentMoney;
		startMoney = player_.moneyEarnedThisRound;
		// Each call adds the earnings again, so this is meant to run once per run.
		player_.currentMoney = player_.currentMoney + player_.moneyEarnedThisRound;
		player_.currentGems = player_.currentGems + player_.gemsEarnedThisRound;

		// When every objective in the pack is done, the pack is replaced. setPackRewardText below
		// reads the pack straight away, so it already shows the new pack's reward.
		if(ObjectiveManager.Instance.GetCurrentObjectives().CheckObjectivePackIsDone())
		{
			ObjectiveManager.Instance.UpdateObjectivePack();
			updateObectives(true);
		}
		setPackRewardText ();

		if(player_.currentLevel < player_.MaxLevel)
		{
			// handleXP records the pre-run XP and level and then adds the run XP to the player.
			// The label and bar below therefore show the pre-run state that showXP animates from.
			handleXP();
			xp.text = xpBeforeEnd.ToString() +" / "+ MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd].ToString();

			// XPNeedToLevelUp holds cumulative thresholds by level, so the bar shows progress
			// inside the current level. With thresholds of 100 and 300 and 200 XP, the fill is
			// (200-100)/(300-100) = 0.5.
			float currentXP = (float)xpBeforeEnd - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];
			float XPToLvlUp = MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd] - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];
			xpBar.fillAmount = currentXP / XPToLvlUp;
			
			if(xpBar.fillAmount >= 1)
			{
				levelUp();
			}
		}
		SaveLoadManager.SavePlayerStats();
	}

	/// <summary>
	/// True plays the panel animation and refreshes the objectives after 2.2 seconds. False
	/// refreshes them straight away.
	/// </summary>
	public void updateObectives(bool packDone)
	{
		if(packDone)
		{
			objectivePanel.GetComponent<Animation>().Play("Objectives");
			StartCoroutine(OnObjectiveAnimationFinished(2.2f));
		}
		else
		{
			objHandler1.ShowObjective(pack.objectives[0]);
			objHandler2.ShowObjective(pack.objectives[1]);
			objHandler3.ShowObjective(pack.objectives[2]);
			setPackRewardText ();
		}

	}

	/// <summary>
	/// Waits for the given time so the new objectives appear once the animation has played.
	/// </summary>
	IEnumerator OnObjectiveAnimationFinished(float time)
	{
		yield return new WaitForSeconds(time);
		
		objHandler1.ShowObjective(pack.objectives[0]);
		objHandler2.ShowObjective(pack.objectives[1]);
		objHandler3.ShowObjective(pack.objectives[2]);
		setPackRewardText ();
	}

	/// <summary>
	/// Adds each nonzero reward of the current pack in a fixed order: gem, gold, XP, rocket, slam
	/// potion. Each amount goes straight after the previous text with no separator, and the result
	/// passes through ArabicFixer.Fix before it reaches the label.
	/// </summary>
	private void setPackRewardText()
	{
		string rewardValue = "جايزه : ";
		
		if (pack.Gem != 0)
		{
			rewardValue = rewardValue + pack.Gem + " الماس";
		} 
		if (pack.Gold != 0)
		{
			rewardValue = rewardValue + pack.Gold + " طلا";
		}
		if (pack.Xp != 0) 
		{
			rewardValue = rewardValue + pack.Xp + " امتياز تجربه";
		} 
		if (pack.Rocket != 0) 
		{
			rewardValue = rewardValue + pack.Rocket + " بمب";
		}
		if (pack.SlamPotion != 0) 
		{
			rewardValue = rewardValue + pack.SlamPotion + " معجون ضربه چكشي";
		}
		
		packReward.text = ArabicFixer.Fix(rewardValue); 
	}
	
	/// <summary>
	/// The animation runs only in the EndResults state, below max level, and until isShown is set.
	/// At max level the money label keeps the text set in ShowEndLevelResults.
	/// </summary>
	void Update () 
	{
		if(player_.currentLevel == player_.MaxLevel)
		{
			return;
		}
		if(!MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.EndResults))
		{
			return;
		}
		if(isShown)
		{
			return;
		}
		if(!goldIsDone)
		{
			showMoney();
		}
		else
		{
			showXP();
		}
	}

	private void showMoney()
	{
		// The coin loop starts once and loops. The check only starts it again if nothing is
		// playing.
		if(!audioPlayer.isPlaying)
		{
			audioPlayer.clip = endLevelSFXs.coinLoop;
			audioPlayer.loop = true;
			audioPlayer.Play();
		}
		goldAnimationTimeFactor = goldAnimationTimeFactor + .005f;
		float value = goldAnimationCurve.Evaluate(goldAnimationTimeFactor);
		// The run gold falls as the curve value rises, and the total rises by the same proportion.
		// With value 0.25, startMoney 200, moneyTemp 1000 and currentMoney 1200, the label shows
		// 150 + 1050.
		int runGold = (int)((1.0f-value) * startMoney);
		int totalGold = (int)(moneyTemp + (value)*(player_.currentMoney - moneyTemp));
		money.text = runGold.ToString() +" + "+ totalGold.ToString();

		// Once past .92 the end clip replaces the loop, and playFinishSound stays false so this
		// happens only once.
		if(goldAnimationTimeFactor > .92 && playFinishSound)
		{
			playFinishSound = false;
			audioPlayer.clip = endLevelSFXs.coinEnd;
			audioPlayer.loop = false;
			audioPlayer.Play();
		}

		// Ends when the truncated run gold reaches zero. With startMoney 0 it ends on the first
		// frame and the XP step follows.
		if(runGold <= 0)
		{
			goldAnimationTimeFactor = 0;
			startMoney = 0;
			money.text = player_.currentMoney.ToString();
			goldIsDone = true;
		}
	}

	private void showXP()
	{
		// Past max level it shows the capped threshold and a full bar, then stops.
		if(player_.currentLevel >= player_.MaxLevel)
		{
			xp.text = MainGameController.Instance.XPNeedToLevelUp[player_.MaxLevel - 1].ToString();
			xpBar.fillAmount = 1;
			isShown = true;
			return;
		}

		xp.text = xpBeforeEnd.ToString() +" / "+ MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd].ToString();

		float localXP = (float)xpBeforeEnd - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];
		float localXPMax = MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd] - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];

		xpBar.fillAmount = localXP / localXPMax;
		
		// The displayed XP is truncated to an int after each lerp step.
		xpBeforeEnd = (int)Mathf.Lerp(xpBeforeEnd, player_.TotalXpEarned, xpAnimationTimeFactor);

		if(xpBar.fillAmount >= 1)
		{
			levelUp();
		}
		// Once within 100 of the target, it snaps to the final total and finishes by setting
		// isShown.
		if(Mathf.Abs(xpBeforeEnd - player_.TotalXpEarned) < 100)
		{
			if(!audioPlayer.isPlaying)
			{
				audioPlayer.loop = false;
				audioPlayer.Stop();
			}
			xpBeforeEnd = player_.TotalXpEarned;
			isShown = true;

			// After the snap, the display can still pass the next threshold. That counts as a
			// level only when no level-up has been shown yet.
			if(xpBeforeEnd > MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd] && lvlBeforeEnd <= prelvl)
			{
				levelUp();
			}
			// A level gained during the animation opens the popup, updates the level label and
			// plays the level-up clip.
			if(lvlBeforeEnd > prelvl)
			{
				showLvlPopUp();
				currentLevel.text = lvlBeforeEnd.ToString();
				audioPlayer.clip = endLevelSFXs.lvlUp;
				audioPlayer.loop = false;
				audioPlayer.Play();
			}

			else
			{
				audioPlayer.loop = false;
				audioPlayer.Stop();
			}

			// Redraws the label and bar using the final XP and level.
			xp.text = xpBeforeEnd.ToString() +" / "+ MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd].ToString();
			
			localXP = (float)xpBeforeEnd - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];
			localXPMax = MainGameController.Instance.XPNeedToLevelUp[lvlBeforeEnd] - MainGameController.Instance.XPNeedToLevelUp[(lvlBeforeEnd-1)];
			
			xpBar.fillAmount = localXP / localXPMax;
		}
	}

	/// <summary>
	/// Only the displayed level moves here. The player's level was already set in handleXP.
	/// </summary>
	private void levelUp()
	{
		lvlBeforeEnd++;
	}

	private void showLvlPopUp()
	{
		lvlUpMenu.SetActive(true);
		lvlUpMenu.GetComponent<LevelUpPopUpManager>().showLevelUpPanel();
	}

	/// <summary>
	/// Adds the run XP and raises currentLevel while the total is strictly above the current
	/// level's threshold, broadcasting "LevelUp" each time. With thresholds of 100 at level 1 and
	/// 300 at level 2, a total of 90 plus 250 = 340 goes to level 3. On reaching MaxLevel the total
	/// is capped at the last threshold.
	/// </summary>
	private void handleXP()
	{
		xpBeforeEnd = player_.TotalXpEarned;
		lvlBeforeEnd = prelvl = player_.currentLevel;

		if(player_.currentLevel < player_.MaxLevel)
		{
			//Total XP and Current XP
			player_.TotalXpEarned += player_.CurrentRunXpEarned;
			while(player_.TotalXpEarned > MainGameController.Instance.XPNeedToLevelUp[player_.currentLevel])
			{
				player_.currentLevel++;
				Messenger.Broadcast("LevelUp", MessengerMode.DONT_REQUIRE_LISTENER);
				if(player_.currentLevel == player_.MaxLevel)
				{
					player_.TotalXpEarned = MainGameController.Instance.XPNeedToLevelUp[player_.MaxLevel - 1];
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clearing isShown makes Update run showXP again, and prelvl becomes the current level for the
	/// level-up comparison.
	/// </summary>
	public void OnObjectiveSkipped()
	{
		isShown = false;
		prelvl = player_.currentLevel;
	}
}
	
/// <summary>
/// Groups the end screen's audio clips into one inspector field.
/// </summary>
[System.Serializable]
public class EndLevelAudios 
{
	public AudioClip coinLoop;
	public AudioClip coinEnd;
	public AudioClip xpLoop;
	public AudioClip lvlUp;
}
