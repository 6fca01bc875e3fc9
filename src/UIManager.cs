/*
 * Switchboard for the in-game UI: other code calls its Show methods to toggle panels and its
 * setters to drive the gauges. Start caches the gauge markers, the three boogh sprites and the
 * ball, hides the skill bars and applies the team colouring, so the setters need Start to have run
 * first. The kagero and motor gauges map a value from 0 to 1 linearly onto a marker's local x,
 * which runs from minus to plus the bar's half width.
 */
#region

using static HelperClasses;
using UnityEngine;

#endregion

public class UIManager : MonoBehaviour
{
    public GameObject KageroBar;
    public GameObject BooghBar;
    public GameObject MotorBar;
    public GameObject LampardUI;
    public GameObject LaunchBar;
    public GameObject ShopMenu;
    public GameObject SlamBar;
    public GameObject HUD;
    public GameObject PauseMenu;
    public GameObject ReviveMenu;
    public GameObject HeadStartMenu;
    public GameObject ColorWipeUI;
    public GameObject KeeperFaceOffScreen;
    public GameObject MahdavikiaShowOff;
    public GameObject AbedzadehShowOff;
    public GameObject FlashObject;
    public GameObject ObjectiveMenu;
    public GameObject ShopPanel;
    public GameObject LeaderBoardPanel;

    public AudioClip legendStart;

    public UISprite Midfielder;
    public UISprite GK;
    public UISprite GKLeftBanner;
    public UISprite MFLeftBanner;

    public UISprite MFButton, GKButton;
    public UISlicedSprite STButton;
    public UISlicedSprite GKEndBtn;
    public UISlicedSprite GKGemBtn;
	
	public UISlicedSprite PauseContinueBtn;
	public UISlicedSprite PauseMenuBtn;

    public UIAtlas blueAtlas;

    private Transform MotorfanValue;

    private Transform KageroValue;
    private float kageroBarStartXPosition = 160.0f;
    private float motorBarStartXPosition = 180.0f;

    public float KageroBarValue
    {
        // Example: with a half width of 160, a value of 0.25 places the marker at 0.25 * 320 - 160
        // = -80, and the getter maps -80 back to 0.25.
        get { return (KageroValue.localPosition.x + kageroBarStartXPosition) / (kageroBarStartXPosition*2); }
        set
        {
            KageroValue.localPosition = new Vector3(value*(kageroBarStartXPosition*2) - kageroBarStartXPosition, 0, 0);
        }
    }

    public void ShowKageroBar(bool show)
    {
        if (show)
        {
            // Showing the bar resets the marker to +160, which reads back as a value of 1.
            KageroValue.localPosition = new Vector3(kageroBarStartXPosition, 0, 0);
        }
        KageroBar.SetActive(show);
    }

    public float MotorFanValue
    {
        get { return (MotorfanValue.localPosition.x + motorBarStartXPosition) / (motorBarStartXPosition*2); }
        set
        {
            MotorfanValue.localPosition = new Vector3(value*(motorBarStartXPosition*2) - motorBarStartXPosition, 0, 0);
        }
    }

    public void SetMotorBar(float MaxPerfect)
    {
        // Places the Indicator child with the same mapping as MotorFanValue; example: 0.5 gives x
        // = 0.
        MotorBar.transform.FindChild("Indicator").localPosition = new Vector3(
            MaxPerfect*(motorBarStartXPosition*2) - motorBarStartXPosition, 0, 0);
    }

    public void ShowMotorFanBar(bool show)
    {
        if (show)
        {
            // The reset uses kageroBarStartXPosition, so MotorFanValue then reads (-160 + 180) /
            // 360, about 0.056.
            MotorfanValue.localPosition = new Vector3(-1*kageroBarStartXPosition, 0, 0);
        }
        MotorBar.SetActive(show);
    }
    public void ShowKeeperFaceOff(bool show)
    {
        KeeperFaceOffScreen.SetActive(show);
    }
    public void SetKeeperFaceOffScreen(int keeperIndex)
    {
        KeeperFaceOffScreen.GetComponent<FaceoffComponent>().StartGoalKeeperNumber(keeperIndex);
    }
    public void KeeperFaceoffActivateDayi()
    {
        KeeperFaceOffScreen.GetComponent<FaceoffComponent>().ChangeToDayi();
    }
    public tk2dSpriteAnimator lampardUIAnimator;
    public void SetLampardBallSpeed(float ballSpeed)
    {
        // The input stretches the sprite horizontally and squashes it vertically by a tenth of its
        // value, then is remapped to 5 + 60 * speed for the frame rate. Example: 0.5 gives scale
        // (1.05, 0.95) and 35, so ClipFps is 350 and "fast" does not start.
        LampardUI.transform.localScale = new Vector3(1.0f + ballSpeed / 10.0f, 1.0f - ballSpeed / 10.0f, 1.0f);
        ballSpeed = 5 + ballSpeed * 60;
        lampardUIAnimator.ClipFps = ballSpeed * 10;

        // Switches to the fast clip once the remapped speed passes 35, that is, for input above
        // 0.5; the IsPlaying check stops it from restarting the clip on every call.
        if (ballSpeed > 35 && !lampardUIAnimator.IsPlaying("fast"))
        {
            lampardUIAnimator.Play("fast");
        }
    }
    public void ShowLampardUI(bool show)
    {
        if (show)
        {
            LampardUI.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Each showing restarts at normal scale on the slow clip at 50 fps.
            lampardUIAnimator.Play("slow");
            lampardUIAnimator.ClipFps = 50;
        }
        LampardUI.SetActive(show);
    }

    public void ShowLaunchBar(bool show)
    {
        LaunchBar.SetActive(show);
    }
    public void ShowShopMenu(bool show)
    {
        ShopMenu.SetActive(show);
    }
    public void ShowSlamBar(bool show)
    {
        SlamBar.SetActive(show);
    }
    public void ShowHUD(bool show)
    {
        HUD.SetActive(show);
    }
    public void ShowPauseMenu(bool show)
    {
        PauseMenu.SetActive(show);
    }
    public void ShowReviveMenu(bool show)
    {
        ReviveMenu.SetActive(show);
    }
    public void ShowHeadStartMenu(bool show)
    {
        HeadStartMenu.SetActive(show);
    }
    public void ShowColorWipeUI(bool show)
    {

        ColorWipeUI.SetActive(show);
    }

    /// <summary>
    /// Found by the Player tag in Start; both legend face-offs play their sound on its third audio
    /// source.
    /// </summary>
    BallMovement ball;

    public void ShowMahdavikiaFaceOff(bool show)
    {
        MahdavikiaShowOff.SetActive(show);

        if (show)
        {
            MahdavikiaShowOff.GetComponent<Animation>().Play();
            // Replaces that source's clip with the legend sound, played once without looping.
            ball.audioSource_3.clip = legendStart;
            ball.audioSource_3.loop = false;
            ball.audioSource_3.Play();
        }
    }
    public void ShowAbedzadehFaceOff(bool show)
    {
        AbedzadehShowOff.SetActive(show);

        if (show)
        {
            AbedzadehShowOff.GetComponent<Animation>().Play();
            ball.audioSource_3.clip = legendStart;
            ball.audioSource_3.loop = false;
            ball.audioSource_3.Play();
        }
    }

    public void ShowFlash(float duration)
    {
        FlashObject.SetActive(true);
        // FlashOff hides the object after duration seconds; Invoke finds it by name, so that
        // string must match the method.
        Invoke("FlashOff", duration);
    }
    public void ShowObjectivesMenu(bool show)
    {
        ObjectiveMenu.SetActive(show);

        if (show)
        {
            ObjectiveMenu.GetComponent<PanelObjectiveHandler>().showObjectives();
			// Showing objectives also re-enables the shop's colliders and hides the shop panel.
			ShopMenu.GetComponent<ShopManager>().enableColliders(true);
			ShopPanel.SetActive(false);
        }
    }


    private void FlashOff()
    {
        FlashObject.SetActive(false);
    }


    public void SetReviveMenu(int requiredGems)
    {
        // Writes the gem cost into the label of the ButtonUseGem child.
        ReviveMenu.transform.FindChild("ButtonUseGem/TextLabel").GetComponent<UILabel>().text = requiredGems.ToString();
    }

    private UISprite boogh1, boogh2, boogh3, booghGlow;

    // Use this for initialization
    void Start()
    {
        // The tagged ball and the named children must exist, since later calls use these cached
        // references without checks.
        ball = GameObject.FindGameObjectWithTag("Player").GetComponent<BallMovement>();
        MotorfanValue = MotorBar.transform.FindChild("Value");
        KageroValue = KageroBar.transform.FindChild("Value");
        booghGlow = BooghBar.transform.FindChild("BooghGlow").GetComponent<UISprite>();
        boogh1 = BooghBar.transform.FindChild("Boogh1").GetComponent<UISprite>();
        boogh2 = BooghBar.transform.FindChild("Boogh2").GetComponent<UISprite>();
        boogh3 = BooghBar.transform.FindChild("Boogh3").GetComponent<UISprite>();

        // Hiding the kagero and motor bars leaves their markers where they are; only showing them
        // resets the markers.
        ShowKageroBar(false);
        ShowMotorFanBar(false);
        ShowLaunchBar(false);
        BooghBar.SetActive(false);
        ShowColorWipeUI(false);
        // The Esteghlal version gets the blue sprite names and the blue atlas on the buttons; the
        // other version only gets the red sprite names and keeps the buttons' existing atlases.
        if (MainGameController.Instance.currentGameVersion == GameVersions.Esteghlal)
        {
            Midfielder.spriteName = "VSMFB";
            GK.spriteName = "VSGKB";
            GKLeftBanner.spriteName = "VSLeftB";
            MFLeftBanner.spriteName = "VSLeftB";

            MFButton.atlas = blueAtlas;
            GKButton.atlas = blueAtlas;
            STButton.atlas = blueAtlas;
            GKEndBtn.atlas = blueAtlas;
            GKGemBtn.atlas = blueAtlas;
			PauseContinueBtn.atlas = blueAtlas;
			PauseMenuBtn.atlas = blueAtlas;
        }
        else
        {
            Midfielder.spriteName = "VSMFR";
            GK.spriteName = "VSGKR";
            GKLeftBanner.spriteName = "VSLeftR";
            MFLeftBanner.spriteName = "VSLeftR";
        }
    }

    public void SetBoogh(int booghNo, string color)
    {
        // Segments 1 to 3 move the glow onto that segment and set its sprite to Boogh{n}_{color},
        // for example (2, "b") gives "Boogh2_b"; other numbers do nothing.
        switch (booghNo)
        {
            case 1:
                booghGlow.transform.position = boogh1.transform.position;
                boogh1.spriteName = "Boogh1_" + color;
                break;
            case 2:
                booghGlow.transform.position = boogh2.transform.position;
                boogh2.spriteName = "Boogh2_" + color;
                break;
            case 3:
                booghGlow.transform.position = boogh3.transform.position;
                boogh3.spriteName = "Boogh3_" + color;
                break;
        }
    }

    public void EnableBooghGlow(bool _state)
    {
        booghGlow.enabled = _state;
    }

    public void Boogh_ShowBar(bool _show)
    {
        // Showing the bar resets all three segments to their "_b" sprites and puts the glow on the
        // first one.
        if (_show)
        {
            booghGlow.transform.position = boogh1.transform.position;
            boogh1.spriteName = "Boogh1_b";
            boogh2.spriteName = "Boogh2_b";
            boogh3.spriteName = "Boogh3_b";
        }
        BooghBar.SetActive(_show);
    }
}
