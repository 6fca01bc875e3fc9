/*
 * Shows the ball's slams as a row of icons, where an icon counts as full once its value reaches 1.
 * InitiateSlamIcons must run first, with ball already set, because it builds the list and
 * subscribes to FILL_SLAMS and SLAM_POTION. Each Update treats the icon after the last full one as
 * charging, empties the icons beyond it and runs the pulse tweens. Filling the charging icon
 * through increaseValue raises ball.currentAvailableSlam, up to the slam-level cap.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SlamUIManager : MonoBehaviour
{
    public GameObject slamObject;
    public UIAtlas blueAtlas;
    [HideInInspector]
    public BallMovement ball;
    List<SlamIconManager> slamIcons;
    /// <summary>
    /// A value of -1 means no icon is charging. Update recomputes this field every frame from the
    /// icons' values.
    /// </summary>
    private int currentFillingSlamIndex = -1;
    float lastSlamTime;
    bool applyTweenEffect;
    bool reverse;
    public bool applyAllSlamTweens;
    public bool reverseAll;
    Vector3 startingScaleAll;
    Vector3 startingScale = new Vector3(1, 1, 1);

    /// <summary>
    /// Targets the last full icon. When no icon is full, the getter gives (1, 1, 1) and the setter
    /// does nothing.
    /// </summary>
    Vector3 slamScale
    {
        get { return lastAvailableIndex()!=-1 ? slamIcons[lastAvailableIndex()].transform.localScale : new Vector3(1,1,1); }
        set 
        {
            if (lastAvailableIndex() != -1)
            {
                slamIcons[lastAvailableIndex()].transform.localScale = value;
            }
        }
    }
    

    Vector3 slamScaleAll
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    public void InitiateSlamIcons()
    {
        slamIcons = new List<SlamIconManager>();
        // The row's length is fixed here by the number of slams the ball has at this moment, and
        // every icon starts full.
        for (int i = 0; i < ball.currentAvailableSlam; i++)
        {
            GameObject slam = Instantiate(slamObject) as GameObject;
            slam.GetComponent<SlamIconManager>().index = i;
            slam.GetComponent<SlamIconManager>().CurrentValue = 1;
            if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
                slam.GetComponentInChildren<UIFilledSprite>().atlas = blueAtlas;
            slam.transform.parent = this.transform;
            slam.transform.localScale = new Vector3(1, 1, 1);
            slamIcons.Add(slam.GetComponent<SlamIconManager>());
        }
        GetComponent<UIGrid>().Reposition();
        Messenger.AddListener("FILL_SLAMS", fillSlams);
        Messenger.AddListener("SLAM_POTION", SlamPotionIsUsed);
        // This is captured after the grid layout and is the base scale the whole-row tween grows
        // from and returns to.
        startingScaleAll = transform.localScale;
    }

    void Update()
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (slamIcons == null)
            return;
        // With three icons at 1, 1 and 0.4, the last full icon is 1, so icon 2 is charging. All
        // full gives -1, and none full gives 0.
        if (lastAvailableIndex() == slamIcons.Count() - 1)
        {
            currentFillingSlamIndex = -1;
        }
        else
        {
            currentFillingSlamIndex = lastAvailableIndex() + 1;
        }
        if (currentFillingSlamIndex > slamIcons.Count - 1)
        {
            currentFillingSlamIndex = slamIcons.Count - 1;
        }
        if (currentFillingSlamIndex != -1)
        {
            // Emptying every icon past the charging one keeps partial charge in a single icon.
            foreach (SlamIconManager item in slamIcons.Where(s => s.index > currentFillingSlamIndex))
            {
                item.CurrentValue = 0;
                item.handicap = 0;
            }
        }
        if (applyTweenEffect)
        {
            slamUITween();
        }
        if (applyAllSlamTweens)
        {
            slamAllUITween();
        }
        // When no tween is running, every frame snaps the row and each icon back to their starting
        // scales.
        if (!applyTweenEffect && !applyAllSlamTweens)
        {
            resetScales();
        }
    }

    void slamUITween()
    {
        if (applyTweenEffect)
        {
            // The icon grows 20 percent of the way to 1.8 times its start each frame until it
            // reaches 1.7 times, then it shrinks and snaps back once within 3. From 1, the scale
            // passes 1.7 on the tenth frame, and the first shrink, to about 1.50, already snaps.
            if (slamScale.x >= startingScale.x * 1.7f)
                reverse = true;
            if (!reverse)
                slamScale = new Vector3(Mathf.Lerp(slamScale.x, startingScale.x * 1.8f, 0.2f), Mathf.Lerp(slamScale.y, startingScale.y * 1.8f, 0.2f), slamScale.z);
            else
            {
                slamScale = new Vector3(Mathf.Lerp(slamScale.x, startingScale.x, 0.3f), Mathf.Lerp(slamScale.y, startingScale.y, 0.3f), slamScale.z);
                if (Mathf.Abs(slamScale.x - startingScale.x) <= 3)
                {
                    slamScale = startingScale;
                    applyTweenEffect = false;
                }
            }
        }
    }

    void slamAllUITween()
    {
        if (applyAllSlamTweens)
        {
            if (slamScaleAll.x >= startingScaleAll.x * 1.7f)
                reverseAll = true;
            if (!reverseAll)
                slamScaleAll = new Vector3(Mathf.Lerp(slamScaleAll.x, startingScaleAll.x * 1.8f, 0.2f), Mathf.Lerp(slamScaleAll.y, startingScaleAll.y * 1.8f, 0.2f), slamScaleAll.z);
            else
            {
                slamScaleAll = new Vector3(Mathf.Lerp(slamScaleAll.x, startingScaleAll.x, 0.3f), Mathf.Lerp(slamScaleAll.y, startingScaleAll.y, 0.3f), slamScaleAll.z);
                if (Mathf.Abs(slamScaleAll.x - startingScaleAll.x) <= 3)
                {
                    slamScaleAll = startingScaleAll;
                    applyAllSlamTweens = false;
                }
            }
        }
    }

    void OnSlamFilled()
    {
        // The cap is slamAmount from the slamUpgrades entry at the player's slamLvl; at the cap,
        // only the pulse plays. With a cap of 3 and two slams, the count becomes 3 and icons 0 to
        // 2 are marked full.
        if (ball.currentAvailableSlam < ball.BallParameters.slamUpgrades[MainGameController.Instance.Player.parameters.ballUpgradeLevels[HelperClasses.BallUpgradeItems.slamLvl]].slamAmount)
        {
            ball.currentAvailableSlam++;
            fillSlamsByIndex(ball.currentAvailableSlam);
            Messenger.Broadcast("SLAM_FILL_TUT", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        lastSlamTime = Time.time;
        if (!applyTweenEffect)
        {
            applyTweenEffect = true;
            reverse = false;
        }
    }

    /// <summary>
    /// Moves the charging icon's partial value down into the last full icon and empties the next
    /// icon, so 1, 1, 0.3 becomes 1, 0.3, 0. When the last icon is full, it is simply emptied. At
    /// least one icon must be full, or the index is -1.
    /// </summary>
    public void updateSlamIcons()
    {
        lastSlamTime = Time.time;
        int lastAvailableIndex = this.lastAvailableIndex();
        if (lastAvailableIndex != slamIcons.Count - 1)
        {
            slamIcons[lastAvailableIndex].CurrentValue = slamIcons[lastAvailableIndex + 1].CurrentValue;
            slamIcons[lastAvailableIndex].handicap = slamIcons[lastAvailableIndex + 1].handicap;
            slamIcons[lastAvailableIndex + 1].CurrentValue = 0;
            slamIcons[lastAvailableIndex + 1].handicap = 0;
        }
        else
        {
            slamIcons[lastAvailableIndex].CurrentValue = 0;
            slamIcons[lastAvailableIndex].handicap = 0;
        }
    }

    private int lastAvailableIndex()
    {
        if (slamIcons.Any(s => s.CurrentValue >= 1))
            return slamIcons.IndexOf(slamIcons.LastOrDefault(s => s.CurrentValue >= 1));
        else
            return -1;
    }

    /// <summary>
    /// Only the charging icon receives charge, and any amount beyond what fills it is not carried
    /// to the next icon.
    /// </summary>
    public void increaseValue(float value)
    {
        if (currentFillingSlamIndex != -1 && currentFillingSlamIndex <= slamIcons.Count() - 1)
        {
            slamIcons[currentFillingSlamIndex].CurrentValue += value;
            if (slamIcons[currentFillingSlamIndex].CurrentValue >= 1)
                OnSlamFilled();
        }
    }

    /// <summary>
    /// Marks every icon full without changing ball.currentAvailableSlam.
    /// </summary>
    public void fillSlams()
    {
        foreach (SlamIconManager item in slamIcons)
        {
            item.CurrentValue = 1;
        }
        if (!applyAllSlamTweens)
        {
            applyAllSlamTweens = true;
            reverseAll = false;
        }
    }

    public void SlamPotionIsUsed()
    {
        fillSlamsByIndex(ball.currentAvailableSlam);
        if (!applyAllSlamTweens)
        {
            applyAllSlamTweens = true;
            reverseAll = false;
        }
    }

    public void fillSlamsByIndex(int index)
    {
        // Icons below index are marked full. With three icons, index 2 sets the charging index to
        // -1 and index 1 sets it to 1, though Update recomputes it on the next frame.
        foreach (SlamIconManager item in slamIcons.Where(s => s.index < index))
        {
            item.CurrentValue = 1;
            item.handicap = 0;
        }
        if (index == slamIcons.Count() - 1)
        {
            currentFillingSlamIndex = -1;
        }
        else
        {
            currentFillingSlamIndex = index;
        }
    }

    public void resetScales()
    {
        slamScaleAll = startingScaleAll;
        foreach (SlamIconManager item in slamIcons)
        {
            item.transform.localScale = startingScale;
        }
    }
}
