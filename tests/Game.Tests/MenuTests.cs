/*
 * Exercises the menu scenes: choosing a side through its confirmation popup, the name prompt, the
 * buttons that load the play scene, the settings panel's mute, credits and reset, the stats reset
 * button, language and the blue skin, and the demo logo. Steps are HostRun command lines. Results
 * are read from the show and prefs dumps, from objects found by scene path, and from static Unity
 * state such as AudioListener.pause and Application.loadedLevel.
 */
using ArabicSupport;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		const string Blue = "int\tGV\t1\n";

		/// <summary>
		/// activeInHierarchy is false when the object or any parent is off, so a panel counts as
		/// hidden either way.
		/// </summary>
		static bool Active(string path) { return GameHost.Find(path).activeInHierarchy; }

		[Fact]
		public void ChoosingASideAsksForConfirmationThenTheName()
		{
			using (var run = new HostRun())
			{
				// Clicking Red writes GV=0 at once and opens the confirmation; while it is open
				// Red's collider is off, so a second click is refused, and No then writes GV=2 and
				// closes the panel.
				run.Run("wait 1", "click Red");
				Assert.Contains("GV=0", run.Host.Run("prefs"));
				Assert.Contains("ConfirmationPanel/Back: YesNoPopUp_P", run.Host.Run("show"));
				Assert.Equal("Red has its collider off", run.Host.Run("click Red"));
				run.Run("click No");
				Assert.Contains("GV=2", run.Host.Run("prefs"));
				Assert.False(Active("ConfirmationPanel"));

				run.Run("click Blue", "click Yes");
				Assert.True(Active("NameInputPanel"));
				// After Yes, Red's collider is still off while the name is asked.
				Assert.False(GameHost.Find("Red").GetComponent<BoxCollider>().enabled);
				var label = GameHost.Find("NameInputPanel/Label").GetComponent<UILabel>().text;
				// The label holds the Persian prompt in the form ArabicFixer.Fix gives it, so the
				// expected text goes through the same call.
				Assert.Equal(ArabicFixer.Fix("نام خود را وارد کنید\nاین نام در جدول امتیازها دیده می شود\n"), label);
			}
		}

		[Fact]
		public void AnEmptyNameKeepsThePlayerOnTheScreenAndANameLoadsTheSidesMenu()
		{
			using (var run = new HostRun())
			{
				// A name of spaces only is refused: OK keeps scene 1 and writes no PlayerName,
				// while a real name loads scene 3 and is saved.
				run.Run("wait 1", "click Blue", "click Yes", "type Input    ", "click OK", "wait 0.2");
				Assert.Contains("scene: 1", run.Host.Run("show"));
				Assert.DoesNotContain("PlayerName", run.Host.Run("prefs"));
				run.Run("type Input Sara", "click OK", "wait 0.2");
				Assert.Contains("scene: 3", run.Host.Run("show"));
				Assert.Contains("PlayerName=Sara", run.Host.Run("prefs"));
			}
		}

		/// <summary>
		/// Each button reaches loaded level 4 within 0.2 s; only Play turns on the Loading sprite
		/// and only PlayGame sets instantLunch.
		/// </summary>
		[Theory]
		[InlineData("Play")]
		[InlineData("PlayGame")]
		[InlineData("GoToMainMenu")]
		public void MenuButtonsLoadThePlayScene(string button)
		{
			using (var run = new HostRun(Blue))
			{
				run.Run("wait 1");
				var loading = GameHost.Find("Loading").GetComponent<UISprite>();
				run.Run("click " + button);
				Assert.Equal(button == "Play", loading.enabled);
				Assert.Equal(button == "PlayGame", MainGameController.Instance.instantLunch);
				run.Run("wait 0.2");
				Assert.Equal(4, Application.loadedLevel);
			}
		}

		[Fact]
		public void SettingsMuteCreditsAndReset()
		{
			using (var run = new HostRun(Blue + "int\tMID\t42\nint\tCHM\t9\n"))
			{
				// Mute pauses AudioListener and stores mute=True; unmuting removes the key from
				// the prefs rather than writing False, and the icon follows both times.
				run.Run("wait 1", "click Settings", "click Mute");
				Assert.True(AudioListener.pause);
				Assert.Contains("mute=True", run.Host.Run("prefs"));
				Assert.Contains("SettingsPanel/Mute: sound_off", run.Host.Run("show"));
				run.Run("click Mute");
				Assert.False(AudioListener.pause);
				Assert.DoesNotContain("mute=", run.Host.Run("prefs"));
				Assert.Contains("SettingsPanel/Mute: sound_on", run.Host.Run("show"));

				run.Run("click Credits");
				Assert.True(Active("CreditsPanel"));
				run.Run("click CreditsPanel");
				Assert.False(Active("CreditsPanel"));

				// No on the reset popup only closes it; Yes wipes progress and returns to scene 1,
				// where MID 42 is kept, CHM drops from 9 to 0 and GV becomes 2.
				run.Run("click SettingsPanel/Reset", "click ResetPopUpPanel/No");
				Assert.False(Active("ResetPopUpPanel"));
				run.Run("click SettingsPanel/Reset", "click ResetPopUpPanel/Yes", "wait 0.2");
				var prefs = run.Host.Run("prefs");
				Assert.Contains("MID=42", prefs);
				Assert.Contains("GV=2", prefs);
				Assert.Contains("CHM=0", prefs);
				Assert.Contains("scene: 1", run.Host.Run("show"));
			}
		}

		[Fact]
		public void ButtonResetWipesAndLoadsTheStatsBack()
		{
			// CL 5 loads as currentLevel 5; ButtonReset then zeroes the gems and puts the level
			// back to 1 in the same scene.
			using (var run = new HostRun(Blue + "int\tCHM\t9\nint\tCL\t5\n"))
			{
				run.Run("wait 1");
				Assert.Equal(5, MainGameController.Instance.Player.currentLevel);
				run.Run("click ButtonReset");
				Assert.Equal(0, MainGameController.Instance.Player.currentGems);
				Assert.Equal(1, MainGameController.Instance.Player.currentLevel);
			}
		}

		[Fact]
		public void LanguageEscapeAndTheBlueSkin()
		{
			using (var run = new HostRun(Blue))
			{
				run.Run("wait 1");
				// The game starts in Persian, and the select command switches the Language control
				// to English.
				Assert.Equal("Persian", Localization.instance.currentLanguage);
				run.Run("select Language English");
				Assert.Equal("English", Localization.instance.currentLanguage);

				// GV 1 gives the buttons BlueAtlas, and after the switch the popup backgrounds use
				// the _E texture rather than the _P one seen in the first test.
				Assert.Equal("BlueAtlas", GameHost.Find("Settings/Sprite").GetComponent<UISlicedSprite>().atlas.name);
				run.Run("click Settings");
				Assert.Equal("BlueAtlas", GameHost.Find("SettingsPanel/Close").GetComponent<UISlicedSprite>().atlas.name);
				Assert.Equal("YesNoPopUp_E", GameHost.Find("SettingsPanel/Back").GetComponent<UITexture>().mainTexture.name);
				run.Run("click SettingsPanel/Reset");
				Assert.Equal("YesNoPopUp_E", GameHost.Find("ResetPopUpPanel/Back").GetComponent<UITexture>().mainTexture.name);
				run.Run("click ResetPopUpPanel/No");
				// The title still shows the Persian word after the switch.
				Assert.Contains("Menu/Title: " + ArabicFixer.Fix("شوت"), run.Host.Run("show"));

				run.Run("click Help");
				Assert.True(Active("HelpPanel"));
				run.Run("click HelpPanel/Close");
				Assert.False(Active("HelpPanel"));

				// Escape in this scene ends the game, seen through Host.Ended.
				run.Run("key Escape");
				Assert.True(run.Host.Ended);
			}
		}

		[Fact]
		public void DemoButtonsSpinAndReloadTheScene()
		{
			using (var run = new HostRun(Blue))
			{
				// SpinLeft turns the logo by 3 to 5 degrees in a second, and StopSpinning holds
				// that angle to three decimals.
				run.Run("wait 1", "send Logo SpinLeft", "wait 1");
				var logo = GameHost.Find("Logo");
				float angle = logo.transform.eulerAngles.y;
				Assert.InRange(angle, 3f, 5f);
				run.Run("send Logo StopSpinning", "wait 1");
				Assert.Equal(angle, logo.transform.eulerAngles.y, 3);
				run.Run("send Logo Reload", "wait 0.1");
				// Reload destroys the old logo, which Unity's bool conversion then reports as
				// false, and loads scene 3 again with a fresh logo at angle 0.
				Assert.False(logo);
				Assert.Equal(3, Application.loadedLevel);
				Assert.Equal(0f, GameHost.Find("Logo").transform.eulerAngles.y, 3);
			}
		}
	}
}
