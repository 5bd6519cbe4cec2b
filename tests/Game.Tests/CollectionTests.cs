/*
 * Checks prize collections from end to end. Prizes dropped into the tray fill collectibles and
 * complete tiers, and tier rewards change board and reward values that survive a reload. The
 * collections manager creates, removes, renumbers and weighs collections. Tray spawns prizes and
 * chips over the tray, and can point Application.dataPath at a temporary Assets folder so saved
 * set-up files land there. Private fields are read through reflection, and the static events
 * Collection.TierCompleted and RewardManager.DecreasedBoosterCost are subscribed only for the
 * length of a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Drops things just in front of the board's front edge, over the tray, as if pushed off.
static class Tray
{
	/// <summary>
	/// One unit above x = 0, z = -11 is over the tray, so spawned things fall straight in.
	/// </summary>
	static readonly Vector3 over = new Vector3(0, 1, -11);

	public static Prize Prize(int collection, int index)
	{
		var p = Spawner.instance.emptyPrizePrefab.Spawn(Spawner.instance.container, over, Quaternion.identity);
		// Collectible takes the index first and the collection id second, so Prize(1, 0) is item 0
		// of collection 1.
		p.SetPrize(new Collectible(index, collection), true);
		return p;
	}

	/// <summary>
	/// at replaces the tray spot when given.
	/// </summary>
	public static GameObject Chip(CoinType type, Vector3? at = null) => Prefabs.Chips[type].Spawn(Spawner.instance.container, at ?? over, Quaternion.identity);

	// Application.dataPath (the folder holding Resources/) moved to a temp folder while `test` runs.
	public static void InAssets(string root, Action<string> test)
	{
		string home = Application.dataPath, dir = Path.Combine(root, "Assets");
		Directory.CreateDirectory(Path.Combine(dir, "Resources", "LevelData"));
		Application.dataPath = dir;
		// dataPath is restored in finally, so a failing test cannot leave it pointing at the
		// temporary folder.
		try { test(Path.Combine(dir, "Resources")); } finally { Application.dataPath = home; }
	}
}

public class CollectionTests : GameTest
{
	/// <summary>
	/// Single fails if no panel, or more than one, carries that title.
	/// </summary>
	static CollectionUI Panel(string name) => Object.FindObjectsOfType<CollectionUI>().Single(p => p.collectionName.text == name);

	// Two prizes fall in: a horseshoe (no tier done) and the badge that completes tier 1. The
	// celebration waits for the first presentation; the second prize waits for Continue.
	[Fact]
	public void PrizeCompletesTier()
	{
		EnterGame();
		var badge = CollectionsManager.instance.Collections[0];
		// Collection 0 lacks only item 2, so prize (0, 2) completes tier 1, whose reward lifts the
		// drop limit by 1 to 6. Prize (1, 0) only adds a horseshoe item.
		badge.collected = new[] { 1, 1, 0 };
		var prizes = new[] { Tray.Prize(1, 0), Tray.Prize(0, 2) };
		var ui = Find<UIManager>().mainAnimator;
		var present = Find<PresentPrizeEffect>();
		Run("wait 1");
		Assert.Equal(new[] { 1, 1, 1 }, badge.collected);
		Assert.Equal(1, RewardManager.instance.rewardData.extraDropAmount);
		Assert.Equal(6, Player.instance.dropLimit);
		Assert.Equal("TIER 1", Panel("SHERIFF BADGE").currentTier.text);
		Assert.Equal("DROP LIMIT +1", Panel("SHERIFF BADGE").currentReward.text);
		Assert.All(Panel("SHERIFF BADGE").GetComponentsInChildren<CollectibleUI>(), c => Assert.Equal("1/2", c.Counter.text));
		Assert.Equal(new[] { "1/1", "0/1", "0/1" }, Panel("HORSESHOE").GetComponentsInChildren<CollectibleUI>().Select(c => c.Counter.text));
		Run("wait 3.5");
		// After 4.5 s in all, the presented prize has moved to the collections button, within one
		// unit.
		Assert.Equal(present.collectionsButton.position.x, present.prizeContainer.localPosition.x, 1);
		Assert.Equal(present.collectionsButton.position.y, present.prizeContainer.localPosition.y, 1);
		Assert.False(ui.GetBool("ShowCompletedCollection"));
		Run("wait 1.5");
		// By 6 s one prize is done and hidden and the completed-collection screen shows, while the
		// other prize waits.
		Assert.Single(prizes, p => !p.gameObject.activeSelf);
		Assert.True(ui.GetBool("ShowCompletedCollection"));
		Assert.Equal("COMPLETED SHERIFF BADGE", GameObject.Find("CollectionCompletedText").GetComponent<UnityEngine.UI.Text>().text);
		// Continue closes the screen and lets the second prize finish, so 5 s later both are
		// hidden.
		Run("press CollectionCompletedUI Continue");
		Assert.False(ui.GetBool("ShowCompletedCollection"));
		Run("wait 5");
		Assert.All(prizes, p => Assert.False(p.gameObject.activeSelf));
	}

	[Fact]
	public void CollectionCreator()
	{
		var cm = CollectionsManager.instance;
		// The test holds the live private list, so it sees every change the manager makes to it.
		var used = (List<int>)typeof(CollectionsManager).GetField("usedUniqueIds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cm);
		var added = new Collection { collectibles = new[] { new Collectible(0, 3) } };
		cm.AddCollection(added);
		// With ids 1001 to 1003 taken, the new collection gets a fresh id from 1004 to 10998,
		// appended to the list.
		Assert.InRange(added.UniqueId, 1004, 10998);
		Assert.Equal(new[] { 1001, 1002, 1003, added.UniqueId }, used);
		// Removing the second collection frees its id and renumbers the rest, so collection ids
		// run 0, 1, 2 again.
		cm.RemoveCollection(cm.Collections[1]);
		Assert.Equal(new[] { 1001, 1003, added.UniqueId }, used);
		Assert.Equal(new[] { 0, 1, 2 }, cm.Collections.Select(c => c.Collectibles[0].collectionID));
		used.Add(1002);
		// The stray id added by hand is dropped when ids are rebuilt from the collections.
		cm.RefreshUniqueIds();
		Assert.Equal(cm.Collections.Select(c => c.UniqueId), used);
		cm.Collections[0].collected = new[] { 4, 0, 2 };
		cm.ResetCollected();
		// Every count becomes zero and each array keeps its length.
		Assert.All(cm.Collections, c => Assert.Equal(new int[c.Collectibles.Length], c.collected));
		cm.ClearCollections();
		Assert.Empty(cm.Collections);
		Assert.Empty(used);
	}

	[Fact]
	public void LevelSetUp()
	{
		var chip = Object.Instantiate(Prefabs.Chips[CoinType.XP], new Vector3(1, 0.1f, 2), Quaternion.identity).GetComponent<Coin>();
		var prize = Object.Instantiate(Prefabs.Prize, new Vector3(-2, 0.5f, 3), Quaternion.identity).GetComponent<Prize>();
		prize.SetPrize(new Collectible(1, 2), true);
		Tray.InAssets(dataPath, res =>
		{
			// Saving writes under the temporary Resources folder; loading reads back each chip's
			// type and position and each prize's collectible and position.
			SaveLoadManager.SaveStartSetUp(new[] { chip }, new[] { prize });
			var d = SaveLoadManager.LoadSaveData();
			Assert.Equal(CoinType.XP, d.coins.Single().type);
			Assert.Equal(new Vector3(1, 0.1f, 2), d.coinData[0].position.Vector3);
			Assert.Equal((1, 2), (d.prizes[0].collectible.index, d.prizes[0].collectible.collectionID));
			Assert.Equal(new Vector3(-2, 0.5f, 3), d.prizeData[0].position.Vector3);
		});
		var drops = ScriptableObject.CreateInstance<DropChanceManager>();
		drops.coins = new List<CoinDropChance> { new CoinDropChance { coinType = CoinType.XP, dropChance = 3 }, new CoinDropChance { coinType = CoinType.Big, dropChance = 1 } };
		drops.CalculateDropChances();
		Assert.Equal(new[] { 75f, 25f }, drops.percentages);
		// Each entry's name becomes its type, padded, with its percentage to two decimals.
		Assert.Equal("Big   (25.00%)", drops.coins[1].name);
	}

	// Collections with fewer tiers done and fewer collected weigh more; within one, each collectible
	// already held n times weighs 1/(2n) of a missing one (collectibleReduceFactor 2).
	[Fact]
	public void CollectibleWeighting()
	{
		var cs = CollectionsManager.instance.Collections;
		cs[0].collected = new[] { 0, 1, 4 };
		cs[1].collected = new[] { 2, 2, 2 };
		cs[1].currentTier = 2;
		cs[2].collected = new[] { 3, 3 };
		cs[2].currentTier = 3;
		var byCollection = new float[3];
		var inFirst = new float[3];
		// Each draw adds 1/4000 to byCollection, so the shares sum to 1, while inFirst counts raw
		// item picks in collection 0.
		for (int i = 0; i < 4000; i++)
		{
			var c = CollectionsManager.instance.GetCollectible();
			byCollection[c.collectionID] += 1 / 4000f;
			if (c.collectionID == 0) inFirst[c.index]++;
		}
		// weights 33.3 + 3 tiers x 10 + 33.3 x 3/5, 33.3 + 10 + 33.3 x 3/6 / 3, 33.3 (maxed out)
		Assert.All(new[] { 0.503f, 0.295f, 0.201f }.Zip(byCollection), p => Assert.InRange(p.Second, p.First - 0.03f, p.First + 0.03f));
		float n = inFirst.Sum();
		// Items held 0, 1 and 4 times weigh 1, 1/2 and 1/8, summing to 1.625; the shares are 1 /
		// 1.625 = 0.615, 0.5 / 1.625 = 0.308 and 0.125 / 1.625 = 0.077.
		Assert.All(new[] { 0.615f, 0.308f, 0.077f }.Zip(inFirst), p => Assert.InRange(p.Second / n, p.First - 0.04f, p.First + 0.04f));
	}

	/// <summary>
	/// Builds a collection whose tier r needs r of each item, every tier rewarding dozer speed.
	/// </summary>
	static Collection Make(int tiers, params int[] collected) => new Collection
	{
		collected = collected,
		tiers = Enumerable.Range(1, tiers).Select(r => new Tier { RequiredAmount = r, CollectionReward = CollectionReward.IncreaseDozerSpeed }).ToArray()
	};

	[Fact]
	public void TierCompletion()
	{
		var done = new List<Tier>();
		EventHandler<RewardEventArgs> record = (s, e) => done.Add(e.reward);
		Collection.TierCompleted += record;
		try
		{
			var c = Make(3, 2, 2, 0);
			// Counts 2, 2, 0 complete no tier, because one item is missing.
			c.CheckIfTierComplete();
			Assert.Equal(0, c.currentTier);
			Assert.False(c.CheckIfTierComplete(new Tier { RequiredAmount = 2 }));
			c.collected = new[] { 3, 3, 3 };
			Assert.True(c.CheckIfTierComplete(new Tier { RequiredAmount = 3 }));
			// Each call completes at most one tier, so four calls end at tier 3 and the fourth
			// changes nothing. The event fires once per tier, in order.
			for (int i = 1; i <= 4; i++)
			{
				c.CheckIfTierComplete();
				Assert.Equal(Math.Min(i, 3), c.currentTier);
			}
			Assert.Equal(c.tiers, done);
			Assert.All(c.tiers, t => Assert.True(t.Completed));
		}
		finally { Collection.TierCompleted -= record; }
	}

	// Every tier of every collection completed: the rewards take effect at once and again after a
	// load (back to the menu and in again). Tier 3 drop factors 0.7 (70 gives 49), the shake meter
	// at 0.7 with its bar and labels, rain 1.1 times as long, the coin wall 2 s longer, the free
	// coins bar filling in 0.8 of the time, boosters 1 gold cheaper.
	[Fact]
	public void RewardsTakeEffectAndLastAfterLoad()
	{
		EnterGame();
		var cs = CollectionsManager.instance.Collections;
		// Rewards are rewritten before completion so that the checked rewards are among those
		// granted.
		cs[0].tiers[0].CollectionReward = CollectionReward.IncreaseCoinRainDuration;
		cs[0].tiers[1].CollectionReward = CollectionReward.IncreaseFreeCoinsSpeed;
		cs[0].tiers[2].CollectionReward = CollectionReward.IncreasePrizeDropPercentage;
		cs[1].tiers[2].CollectionReward = CollectionReward.IncreaseSpecialCoinPercentage;
		int[] prices = ShopManager.instance.boosters.Select(b => b.alternateCurrencyPrice).ToArray();
		Find<ShakeMeter>().Progress = 22;
		foreach (Collection c in cs)
		{
			c.collected = Enumerable.Repeat(3, c.collected.Length).ToArray();
			// Three calls per collection complete tiers 1 to 3, one tier per call.
			for (int i = 0; i < 3; i++) c.CheckIfTierComplete();
		}
		Check();
		// Going to the menu and back reloads the scene, so the second Check reads values restored
		// from saved state.
		Run("press UIManager LoadMainMenu", "wait 3", "press MainMenuManager LoadGame", "wait 5");
		Check();

		void Check()
		{
			var meter = Find<ShakeMeter>();
			Assert.Equal(21, meter.slider.maxValue, 3);
			Assert.Equal(7, meter.lowShakeThreshold, 3);
			Assert.Equal(Color.white, meter.highLabel.color);
			Assert.Equal(4.4f, EnviromentManager.instance.rainDuration, 3);
			Assert.Equal(12, Find<CoinWall>().duration);
			// timeToFill is private; 24 minutes is 0.8 of 30.
			Assert.Equal(TimeSpan.FromMinutes(24), typeof(FreeCoinsBar).GetField("timeToFill", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<FreeCoinsBar>()));
			DropTriggerData d = Triggers();
			Assert.Equal((49, 49), (d.destroyTriggerAmount, d.collectTriggerAmount));
			Assert.Equal(prices.Select(p => p - 1), ShopManager.instance.boosters.Select(b => b.alternateCurrencyPrice));
		}
	}

	// Each reward is set from the collection's tier number (here 6), not added on.
	[Fact]
	public void RewardValues()
	{
		// A new reward manager whose data is replaced before each row, so no value carries over.
		var rm = new GameObject("RewardManager").AddComponent<RewardManager>();
		var expected = new (CollectionReward r, Func<RewardManagerData, float> value, float v)[]
		{
			(CollectionReward.IncreaseDozerSpeed, d => d.dozerSpeed, 1.8f),
			(CollectionReward.IncreaseCoinDropLimit, d => d.extraDropAmount, 6),
			(CollectionReward.IncreaseCoinWallDuration, d => d.extraCoinWallDuration, 6),
			(CollectionReward.IncreaseHighValueCoinValue, d => d.addedHighValueCoinsValue, 6),
			(CollectionReward.IncreaseShakeForce, d => d.shakeForceMultiplier, 1.6f),
			(CollectionReward.IncreaseShakeMeterSpeed, d => d.shakeMeterAdjustment, 0.4f),
			(CollectionReward.IncreasePrizeDropPercentage, d => d.fasterPrizeDropPercentage, 0.4f),
			(CollectionReward.IncreaseSpecialCoinPercentage, d => d.fasterSpecialCoinDropPercentage, 0.4f),
			(CollectionReward.IncreaseFreeCoinsSpeed, d => d.reduceFreeCoinMeterTime, 0.4f),
			(CollectionReward.IncreaseFreeCoinsLimit, d => d.extraFreeCoins, 12),
			(CollectionReward.IncreaseCoinRainDuration, d => d.increaseCoinRainDurationFactor, 1.6f),
			(CollectionReward.IncreaseCoinRainAmount, d => d.extraCoinsForCoinRain, 12),
		};
		foreach (var (r, value, v) in expected)
		{
			rm.rewardData = new RewardManagerData();
			// Six tiers and one item held 6 times; with currentTier 5, the check completes only
			// tier 6, so each reward is read at tier number 6.
			var c = Make(6, 6);
			c.currentTier = 5;
			c.tiers[5].CollectionReward = r;
			c.CheckIfTierComplete();
			Assert.Equal(v, value(rm.rewardData), 3);
		}
		int cheaper = 0;
		EventHandler count = (s, e) => cheaper++;
		RewardManager.DecreasedBoosterCost += count;
		// A single tier with DecreaseBoosterCost must raise the static event exactly once.
		var last = Make(1, 1);
		last.tiers[0].CollectionReward = CollectionReward.DecreaseBoosterCost;
		last.CheckIfTierComplete();
		RewardManager.DecreasedBoosterCost -= count;
		Assert.Equal(1, cheaper);
	}
}
