using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The specials that take the ball over, and the in-run consumables.</summary>
	public class SpecialTests
	{
		const string Upgraded = "int\tGV\t0\nint\tMBTI\t1\nint\tkageroYougaLvl\t1\nint\tLampardLvl\t1\nint\tmotorFanLvl\t1\nint\tBooghAliLvl\t1\nint\tkite\t1\n";

		/// <summary>
		/// Two seconds into a shot, the special is placed where the ball is, as the spawner places
		/// it ahead of the ball; no other special is spawned meanwhile.
		/// </summary>
		internal static Special Meet(HostRun run, string name)
		{
			run.Run("wait 1", "click Play", "wait 1", "tap", "wait 2");
			var controller = Object.FindObjectOfType<SpawnController>();
			controller.leftSpawner.specials = new List<SpecialSpawnerData>();
			var spawner = controller.rightSpawner;
			spawner.specials = spawner.specials.Where(s => s.specialType.ToString() == name).ToList();
			spawner.specials[0].spawnChance = new List<float> { 0, 0, 0, 0, 0, 0, 0 };
			var special = PoolManager.Instance.GetObject(name).GetComponent<Special>();
			special.transform.position = GameHost.Find("Ball").transform.position;
			special.gameObject.SetActive(true);
			special.Speed = -50;
			special.spawner = spawner;
			special.InitStateMachine();
			special.PushEvent("CREATE_COMMAND");
			spawner.spawnedSpecs.Add(special.gameObject);
			return special;
		}

		/// <summary>The specials that come in the next fifteen seconds of a shot, in order.</summary>
		internal static string Spawned(HostRun run)
		{
			var spawned = new List<string>();
			for (int i = 0; i < 60; i++)
			{
				run.Run("wait 0.25");
				spawned.AddRange(Runtime.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<Special>() != null).Select(g => g.name).Except(spawned));
			}
			return string.Join(",", spawned);
		}

		[Theory]
		[InlineData("MiroslavKlose", "wait 0.2", null, 2.5f)]
		[InlineData("KakeroYuga", "tap", "UI Root/KageroBar/Value", 8)]
		[InlineData("Lampard", "swipe", null, 8)]
		[InlineData("MotorFan", "hold 0.2", "UI Root/MotorBar/Indicator", 8)]
		[InlineData("BooghAli", "tap", "UI Root/BooghBar/Boogh1", 8)]
		[InlineData("Kite", "tap", null, 8)]
		public void ASpecialTakesTheBallOverAndHandsItBack(string name, string action, string bar, float seconds)
		{
			using (var run = new HostRun(Upgraded))
			{
				var heard = HostRun.Listen(name, "JustHit");
				var special = Meet(run, name);
				var ball = GameHost.Find("Ball");
				int gold = MainGameController.Instance.Player.moneyEarnedThisRound;
				run.Run("wait 0.1");
				var held = run.Host.Run("show");
				Assert.Contains("ball: SpecialControlled", held);
				if (bar != null) Assert.Contains(bar, held);
				Assert.Equal(name, heard.First());
				if (name == "Lampard") Assert.Equal(0.1f, Time.timeScale);
				// The ball touching the special again while it is held does not end the hold.
				special.transform.position = ball.transform.position;
				var collider = ball.GetComponent<BoxCollider>();
				collider.enabled = false;
				run.Run("wait 0.02");
				collider.enabled = true;
				run.Run("wait 0.02");
				Assert.True(special.gameObject.activeSelf);
				Assert.Contains("ball: SpecialControlled", run.Host.Run("show"));
				for (int i = 0; i < 5; i++) run.Run(action);
				// Klose hands the ball back when his time is up, before the keeper would take it.
				run.Run("wait " + seconds);
				Assert.DoesNotContain("ball: SpecialControlled", run.Host.Run("show"));
				Assert.Null(ball.GetComponent<BallMovement>().ActiveSpecial);
				Assert.Equal(1f, Time.timeScale);
				Assert.True(MainGameController.Instance.Player.moneyEarnedThisRound > gold);
				Assert.Equal(name != "Kite", heard.Contains("JustHit"));
			}
		}

		/// <summary>
		/// A second Lampard sent out while the first one shoots plays its own clip: the first one's
		/// shot still ends and the ball is handed back.
		/// </summary>
		[Fact]
		public void ALampardSentOutWhileAnotherShootsLeavesThatShotToEnd()
		{
			using (var run = new HostRun(Upgraded))
			{
				var first = Meet(run, "Lampard");
				run.Run("wait 0.1");
				for (int i = 0; i < 300 && Time.timeScale < 1; i++) run.Run("wait 0.1");
				var second = PoolManager.Instance.GetObject("Lampard").GetComponent<Special>();
				Assert.NotSame(first, second);
				second.gameObject.SetActive(true);
				second.spawner = first.spawner;
				second.InitStateMachine();
				second.PushEvent("CREATE_COMMAND");
				run.Run("wait 2");
				Assert.Null(GameHost.Find("Ball").GetComponent<BallMovement>().ActiveSpecial);
				Assert.DoesNotContain("ball: SpecialControlled", run.Host.Run("show"));
			}
		}

		/// <summary>Level 0 is a kite met before any upgrade: it hands the ball back too.</summary>
		[Fact]
		public void AHigherUpgradeLevelGivesTheBallMoreSpeed()
		{
			var speeds = new List<float>();
			foreach (var level in new[] { 0, 1, 4 })
				using (var run = new HostRun(Upgraded.Replace("kite\t1", "kite\t" + level)))
				{
					Meet(run, "Kite");
					run.Run("wait 3.2");
					var ball = GameHost.Find("Ball").GetComponent<BallMovement>();
					Assert.Null(ball.ActiveSpecial);
					speeds.Add(ball.Speed);
				}
			Assert.True(speeds[1] > speeds[0]);
			Assert.True(speeds[2] > speeds[1]);
		}

		[Fact]
		public void AKiteTheBallLeavesBehindLeavesTheSpawnersList()
		{
			using (var run = new HostRun(Upgraded))
			{
				var kite = Meet(run, "Kite");
				kite.transform.position -= new Vector3(2000, 0, 0);
				run.Run("wait 0.1");
				Assert.False(kite.gameObject.activeSelf);
				Assert.DoesNotContain(kite.gameObject, kite.spawner.spawnedSpecs);
			}
		}

		/// <summary>
		/// A press while the fan's start animation plays is not taken. With its mark at 0.6, a hold
		/// begun 2.55 s into the charge is just under the mark when the time runs out; a hold from
		/// the animation's end runs the bar over.
		/// </summary>
		[Fact]
		public void AMotorFanHeldJustUnderItsMarkGivesMoreSpeedThanOneHeldPastIt()
		{
			float SpeedAfter(string wait)
			{
				using (var run = new HostRun(Upgraded))
				{
					var fan = (MotorFan)Meet(run, "MotorFan");
					fan.minimumPerfectStart = fan.maxPerfectStart = 0.6f;
					var ball = GameHost.Find("Ball").GetComponent<BallMovement>();
					while (ball.ActiveSpecial == null) run.Run("wait 0.017");
					run.Run("hold 0.2");
					Assert.NotNull(ball.ActiveSpecial);
					run.Run(wait, "hold 1");
					Assert.Null(ball.ActiveSpecial);
					return ball.Speed;
				}
			}
			Assert.True(SpeedAfter("wait 2.35") > SpeedAfter("wait 0.35") + 100);
		}

		[Fact]
		public void ASlamPotionRefillsTheSlamsThenCoolsDown()
		{
			using (var run = new HostRun("int\tGV\t0\nint\tMBTI\t1\nint\tslamPotion\t2\n"))
			{
				var heard = HostRun.Listen("slamPotion", "SLAM_POTION");
				var shakes = HostRun.Listen("CAMERA_SHAKE");
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 1.5", "tap", "wait 0.1");
				var ball = GameHost.Find("Ball").GetComponent<BallMovement>();
				Assert.Equal(0, ball.currentAvailableSlam);
				Assert.Equal("", run.Host.Run("click SlamPotion"));
				Assert.Equal(1, ball.currentAvailableSlam);
				Assert.Equal(new[] { "slamPotion", "SLAM_POTION" }, heard);
				Assert.Contains("slamPotion=1", run.Host.Run("prefs"));
				Assert.Equal("SlamPotion has its collider off", run.Host.Run("click SlamPotion"));
				run.Run("wait 3.5");
				Assert.Equal("", run.Host.Run("click SlamPotion"));
				// The slams were full, so this one is not spent.
				Assert.Contains("slamPotion=1", run.Host.Run("prefs"));
				// The slam's landing shook the back camera, which is back in its place.
				Assert.NotEmpty(shakes);
				Assert.True(GameHost.Find("BackCamera").transform.position == Vector3.zero);
			}
		}

		[Fact]
		public void ARocketBoostsTheBallAndNoneLeftDisablesIt()
		{
			using (var run = new HostRun("int\tGV\t0\nint\trocket\t1\n"))
			{
				var heard = HostRun.Listen("rocket");
				run.Run("wait 1", "click Play", "wait 1", "tap", "wait 3");
				var ball = GameHost.Find("Ball").GetComponent<BallMovement>();
				float speed = ball.Speed;
				run.Run("click Rocket");
				Assert.True(ball.Speed > speed);
				Assert.Equal(new[] { "rocket" }, heard);
				Assert.Contains("rocket=0", run.Host.Run("prefs"));
				run.Run("wait 4");
				Assert.Equal("Rocket has its collider off", run.Host.Run("click Rocket"));
			}
		}

		[Fact]
		public void SpecialsComeOnlyOnceUpgradedAndTheSeedDecidesWhich()
		{
			string Specials(string prefs, int seed)
			{
				using (var run = new HostRun(prefs, seed))
				{
					run.Run("wait 1", "click Play", "wait 1", "tap");
					return Spawned(run);
				}
			}
			Assert.Equal("", Specials("int\tGV\t0\n", 0));
			Assert.NotEqual(Specials(Upgraded, 1), Specials(Upgraded, 2));
			Assert.NotEqual("", Specials(Upgraded, 1));
		}
	}
}
