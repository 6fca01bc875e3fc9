using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Objectives;

namespace Host
{
	/// <summary>
	/// One builder a scene, making just the objects, tags, components and inspector values that the
	/// scripts look up. The art and tuning are not here: plain values stand in for them.
	/// </summary>
	public static class Scenes
	{
		public static void Register(GameHost host)
		{
			Runtime.Scenes[0] = Boot;
			Runtime.Scenes[1] = Camera;
			Runtime.Scenes[2] = Camera;
			Runtime.Scenes[3] = Camera;
			Runtime.Scenes[4] = Camera;
		}

		public static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
		{
			var go = new GameObject(name);
			if (tag != null) go.tag = tag;
			if (parent != null) go.transform.parent = parent;
			if (!active) go.SetActive(false);
			return go;
		}

		static AudioClip Clip(string name) { return new AudioClip { name = name }; }

		/// <summary>The camera whose AudioSource plays the music.</summary>
		static void Camera()
		{
			var camera = Make("Main Camera", tag: "MainCamera");
			camera.AddComponent<UnityEngine.Camera>();
			camera.AddComponent<AudioSource>();
		}

		/// <summary>Scene 0: the kept MainGameController with the components it looks up on itself.</summary>
		static void Boot()
		{
			Camera();
			var root = Make("MainGameController");
			var mgc = root.AddComponent<MainGameController>();
			mgc.SideChooseSceneNo = 1;
			mgc.MainMenuSceneNoPerspolis = 2;
			mgc.MainMenuSceneNoEsteghlal = 3;
			mgc.PlaySceneNo = 4;
			mgc.xpMultiplier = Enumerable.Range(0, 12).Select(i => 1f + 0.1f * i).ToArray();
			mgc.goldMultiplier = Enumerable.Range(0, 12).Select(i => 1f + 0.1f * i).ToArray();
			mgc.XPNeedToLevelUp = Enumerable.Range(0, 31).Select(i => 100 * i * (i + 1) / 2).ToArray();
			mgc.ShopMusic = Clip("ShopMusic");
			root.AddComponent<objList>().objectives = ObjectiveList();
			var manager = root.AddComponent<ObjectiveManager>();
			manager.objectivesPacks = Enumerable.Range(0, 6).Select(i => new ObjectivePack
				{ Gold = 100 * (i + 1), Xp = 50 * (i + 1), Gem = 1 + i / 2, Rocket = i % 2, SlamPotion = 1 - i % 2 }).ToList();
			manager.recycableStartIndex = 3;
			root.AddComponent<DefenderTextureManager>();
		}

		static T Obj<T>(T o, int id, string description, int xp = 20, int gemToSkip = 2) where T : Objective
		{
			o.id = id;
			o.description = description;
			o.XP = xp;
			o.gemToSkip = gemToSkip;
			return o;
		}

		/// <summary>One objective of each type, in packs of three.</summary>
		public static List<objectiveTest> ObjectiveList()
		{
			return new List<objectiveTest>
			{
				new objectiveTest { type = objectiveTest.objType.colllectable, collectableObj = Obj(new CollectItems { AmountToCollect = 50, itemTypeToCollect = HelperClasses.MoneyTypes.Money }, 0, "سکه جمع کن ") },
				new objectiveTest { type = objectiveTest.objType.distance, distanceObj = Obj(new DistanceTravelled { Distance = 3000 }, 1, "مسافت طی کن ") },
				new objectiveTest { type = objectiveTest.objType.perfectLaunch, perfectLaunchObj = Obj(new PerfectLaunch { AmountToDo = 1 }, 2, "شوت کامل بزن ") },
				new objectiveTest { type = objectiveTest.objType.useSlam, useSlamObj = Obj(new UseSlam { AmountToDo = 3 }, 3, "اسلم بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitDefender, hitDefObj = Obj(new HitDefender { AmountToHit = 5, defenderToHit = HelperClasses.DefenderTypes.Normal }, 4, "به مدافع بزن ") },
				new objectiveTest { type = objectiveTest.objType.reachLvl, reachLvlObj = Obj(new ReachLevel { lvlToReach = 2 }, 5, "به سطح برس ") },
				new objectiveTest { type = objectiveTest.objType.hitSpecial, hitSpecObj = Obj(new HitSpecial { AmountToHit = 1, specialToHit = HelperClasses.SpecialTypes.Kite }, 6, "به بادبادک بزن ") },
				new objectiveTest { type = objectiveTest.objType.upgradeBall, upgradeBallObj = Obj(new UpgradeBall { AmountToUpgrade = 1, upgradeType = HelperClasses.BallUpgradeItems.bounceLvl }, 7, "توپ را ارتقا بده ") },
				new objectiveTest { type = objectiveTest.objType.stayInAir, stayInAirObj = Obj(new StayInAir { TimeToStay = 5, isTimeBased = true }, 8, "در هوا بمان ") },
				new objectiveTest { type = objectiveTest.objType.upgradeSpecial, upgradeSpecialObj = Obj(new UpgradeSpecial { AmountToUpgrade = 1, upgradeType = HelperClasses.SpecialUpgradeItems.kite }, 9, "ویژه را ارتقا بده ") },
				new objectiveTest { type = objectiveTest.objType.beatGK, beatGKObj = Obj(new BeatKeeper { AmountToBeat = 1 }, 10, "از دروازه بان بگذر ") },
				new objectiveTest { type = objectiveTest.objType.useLegend, useLegendObj = Obj(new UseLegend { AmountToUse = 1, legendToUse = HelperClasses.Legends.Midfielder }, 11, "از اسطوره کمک بگیر ") },
				new objectiveTest { type = objectiveTest.objType.useItem, useItemObj = Obj(new UseConsumable { AmountToUse = 1, ConsumablesToUse = HelperClasses.Consumables.rocket }, 12, "موشک بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitObjectWithSpecial, hitObjectWithSpecialObj = Obj(new HitOjectWithSpecial { AmountToDo = 1, specialType = HelperClasses.SpecialTypes.MotorFan }, 13, "با پنکه بزن ") },
				new objectiveTest { type = objectiveTest.objType.hitAnySpecials, hitSpecOfAllObj = Obj(new HitSpecialOfAnyType { AmountToHit = 2 }, 14, "به ویژه ها بزن ") },
				new objectiveTest { type = objectiveTest.objType.getHighUp, getHighObj = Obj(new GetHighUp { AmountToDo = 1 }, 15, "بالا برو ") },
				new objectiveTest { type = objectiveTest.objType.colllectable, collectableObj = Obj(new CollectItems { AmountToCollect = 3, itemTypeToCollect = HelperClasses.MoneyTypes.HardMoney }, 16, "الماس جمع کن ") },
				new objectiveTest { type = objectiveTest.objType.distance, distanceObj = Obj(new DistanceTravelled { Distance = 6000 }, 17, "مسافت طی کن ") },
			};
		}
	}
}
