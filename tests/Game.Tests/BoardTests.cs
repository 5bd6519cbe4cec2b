/*
 * Drives the loaded game scene through scripted clicks and timed waits, and checks how chips are
 * dropped, pushed, collected or lost, and how drop counters and triggers react. Most tests start
 * from StillBoard, which enters the game and freezes the dozer so only the chips a test spawns
 * move. Each test then compares player data, stats or UI before and after. Wait both advances time
 * and records every pop-up text into the shared shown set, so Until and later assertions can check
 * messages that have already faded. The last two tests work on DropTriggerData and
 * DropChanceManager directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// Jobs 6-11 on the pusher table (drop, dozer, collect, combos, lose, drop triggers) and their rules.
public class BoardTests : GameTest
{
	/// <summary>
	/// Collects message texts for the whole test and is never cleared, so a message seen in an
	/// earlier loop pass still counts later.
	/// </summary>
	readonly HashSet<string> shown = new HashSet<string>();

	// Waits in steps of 0.1 s, noting every pop-up message on screen.
	void Wait(float seconds)
	{
		// The loop stops once under 0.05 s remain, so float drift from subtracting 0.1 adds no
		// extra step: Wait(0.3f) runs three steps and Wait(0.1f) runs one.
		for (; seconds > 0.05f; seconds -= 0.1f)
		{
			Run("wait 0.1");
			// Messages are sampled only after each step, so a pop-up that appears and vanishes
			// within one 0.1 s step is missed.
			foreach (MessageObject m in UnityEngine.Object.FindObjectsOfType<MessageObject>()) shown.Add(m.text.text);
		}
	}

	/// <summary>
	/// Polls done every 0.1 s for at most the given seconds, then asserts it once more, so a
	/// condition that turns true on the final step still passes.
	/// </summary>
	void Until(Func<bool> done, float seconds = 8)
	{
		for (; seconds > 0 && !done(); seconds -= 0.1f) Wait(0.1f);
		Assert.True(done());
	}

	// A chip of the game's own prefab, left to fall from 1 unit up (x = 0, z = -11 is over the tray;
	// x = -6 or 6 over a side destroyer).
	static Coin Drop(CoinType type, float x, float z) =>
		Prefabs.Chips[type].GetComponent<Coin>().Spawn(Spawner.instance.container, new Vector3(x, 1, z), Quaternion.identity);

	/// <summary>
	/// Counts every Coin in the scene that matches, including chips the board placed itself, so
	/// tests compare counts before and after rather than absolute numbers.
	/// </summary>
	static int Count(Func<Coin, bool> match) => UnityEngine.Object.FindObjectsOfType<Coin>().Count(match);

	// The board loaded and the dozer held still, so no chip falls but the test's own.
	PlayerData StillBoard()
	{
		EnterGame();
		// Only the dozer stops; the drop refresh keeps running, as DropRefused relies on.
		Find<Dozer>().move = false;
		return Player.instance.data;
	}

	[Fact]
	public void DropChip()
	{
		PlayerData p = StillBoard();
		UIManager ui = UIManager.instance;
		int coins = p.coins, drops = p.canDrop;
		// The click drops a chip where the ray through screen point (540, 900) hits; the raycast
		// on layer mask 1 repeats that ray to find the expected spot.
		Run("click 540 900");
		Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(540, 900)), out RaycastHit hit, 200, 1);
		Vector3 d = Spawner.instance.spawnedCoins.Last().transform.position - hit.point;
		// The new chip must lie within 0.25 units of the hit point in x and z, and 2 units above
		// it.
		Assert.True(Mathf.Abs(d.x) <= 0.25f && Mathf.Abs(d.z) <= 0.25f && Mathf.Abs(d.y - 2) < 0.01f, d.ToString());
		Assert.Equal(coins - 1, p.coins);
		Assert.Equal(drops - 1, p.canDrop);
		// The drop meter lights one icon with coinOn per remaining drop, so drops - 1 icons stay
		// lit.
		Assert.Equal(drops - 1, ui.coins.Count(i => i.sprite == ui.coinOn));
		Assert.Equal("" + (coins - 1), ui.coinLabels[0].text);
		Run("wait 0.6");
		// After 0.6 s the tap-here hint must have faded to zero alpha, to two decimal places.
		Assert.Equal(0, ui.tapHereImage.color.a, 2);
	}

	[Fact]
	public void DropRefused()
	{
		PlayerData p = StillBoard();
		UIManager ui = UIManager.instance;
		int coins = p.coins;
		// With no drops left, the click only shakes the drop meter through iTween and costs no
		// chip.
		p.canDrop = 0;
		Run("click 540 900");
		Assert.True(iTween.Count(ui.dropMeter) > 0);
		Assert.Equal(coins, p.coins);
		Run("wait 5.1"); // the refresh time (5 s) restores one drop though the dozer stands still
		Assert.Equal(1, p.canDrop);

		p.canDrop = 5;
		// With drops left but only one chip, the drop spends the last chip, and the free-chips
		// shop tip is marked as shown.
		p.coins = 1;
		Run("click 540 900");
		Assert.Equal(0, p.coins);
		Assert.True(ToolTipManager.instance.toolTipData.shownFreeChipsShop);
		// The second click, with zero chips, drops nothing, so canDrop stays at 4; it opens the
		// shop on the chips panel while the coin label pulses.
		Run("click 540 900", "wait 0.25");
		Assert.Equal(4, p.canDrop);
		Assert.True(ui.mainAnimator.GetBool("ShowShop") && ui.chipsPanel.activeSelf);
		Assert.True(ui.coinLabels[0].color.g < 0.8f, "label pulses red");
	}

	[Fact]
	public void Dozer()
	{
		EnterGame();
		Transform dozer = Find<Dozer>().transform;
		PlayerData p = Player.instance.data;
		// Waits until the dozer is at its back end (z above 4.8) before placing a chip at z = -0.5
		// in its path.
		Until(() => dozer.position.z > 4.8f);
		Coin chip = Drop(CoinType.Normal, 0, -0.5f);
		// Zeroing canDrop lets the final check show that one full stroke refills drops to 5.
		p.canDrop = 0;
		Until(() => dozer.position.z < 1.2f);
		Wait(0.2f);
		// When the dozer has come forward past z = 1.2, plus a further 0.2 s, the chip must have
		// been pushed beyond z = -2.4.
		Assert.True(chip.transform.position.z < -2.4f, "pushed to " + chip.transform.position);
		Until(() => dozer.position.z > 4.8f);
		Assert.Equal(5, p.canDrop);
	}

	[Fact]
	public void CollectChip()
	{
		PlayerData p = StillBoard();
		UserData stats = UserDataTracker.instance.data;
		p.currentXp = 0;
		int coins = p.coins, normal = stats.CollectedCoins, special = stats.CollectedSpecialCoins;
		// The chip falls straight into the tray, giving +1 chip and +1 XP from zero, a light
		// burst, a Poof effect and the collect sound, and raising only the normal collected
		// counter.
		Drop(CoinType.Normal, 0, -11);
		Wait(0.3f);
		Assert.Equal(coins + 1, p.coins);
		Assert.Equal(1, p.currentXp);
		Assert.True(GameManager.instance.holyLight.GetComponent<ParticleSystem>().particleCount > 0);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), s => s.name == "Poof(Clone)");
		Assert.True(SoundManager.instance.soundEffects.Select(s => s.GetComponent<AudioSource>()).First(s => s.clip.name == "CoinCollect").isPlaying);
		Assert.Equal(normal + 1, stats.CollectedCoins);
		Assert.Equal(special, stats.CollectedSpecialCoins);
	}

	// Each special chip in the tray: its effect (probe rises by delta) and its message.
	[Fact]
	public void SpecialChips()
	{
		PlayerData p = StillBoard();
		UserData stats = UserDataTracker.instance.data;
		p.currentXp = 0;
		int added = RewardManager.instance.rewardData.addedHighValueCoinsValue;
		Func<int> coins = () => p.coins;
		// Each row holds a chip type, its expected pop-up text, a probe for the affected value,
		// and how much that probe must rise. Gold is folded into 100 x gold + chips, so one gold
		// coin reads as +100. HighValue rows add the reward manager's bonus, and the XP row
		// expects one more than its message says.
		var table = new (CoinType type, string message, Func<int> probe, int delta)[] {
			(CoinType.XP, "+15\nEXP!", () => (int)p.currentXp, 16),
			(CoinType.AlternateCurrency, "GOLD\nCOIN!", () => 100 * p.alternateCurrency + p.coins, 100),
			(CoinType.Big, "+5\nCHIPS!", coins, 5),
			(CoinType.HighValue, "+2\nCHIPS!", coins, 2 + added),
			(CoinType.HighValue5, "+5\nCHIPS!", coins, 5 + added),
			(CoinType.HighValue10, "+10\nCHIPS!", coins, 10 + added),
			(CoinType.BigCoinDropper, "BIG\nCHIP!", () => Count(c => c.data.type == CoinType.Big), 1),
			(CoinType.HighValueCoinDropper, "SPECIAL\nCHIPS!", () => Count(c => c.data.type >= CoinType.HighValue && c.data.type <= CoinType.HighValue10), 3),
			(CoinType.PrizeDrop, "TREASURE\nDROP!", () => UnityEngine.Object.FindObjectsOfType<Prize>().Length, 1),
			(CoinType.CoinRain, "CHIP\nRAIN!", () => EnviromentManager.instance.rain.isPlaying ? 1 : 0, 1),
			(CoinType.CoinWallActivator, "CHIP\nWALLS!", () => stats.ActivatedCoinWalls, 1),
			(CoinType.Tornado, "CHIP\nTORNADO!", () => EnviromentManager.instance.tornado.activeSelf ? 1 : 0, 1),
		};
		foreach (var t in table)
		{
			// before is read just ahead of each drop, so effects left over from earlier rows do
			// not count.
			int before = t.probe(), special = stats.CollectedSpecialCoins;
			Drop(t.type, 0, -11);
			Wait(0.6f); // what the chip drops is still in the air
			Assert.True(before + t.delta == t.probe(), t.type + ": " + before + " -> " + t.probe());
			Assert.True(stats.CollectedSpecialCoins > special);
		}
		// The twelve messages may arrive late or overlap, so they are awaited together for up to
		// 12 s after the loop.
		Until(() => table.All(t => shown.Contains(t.message)), 12);
	}

	[Fact]
	public void Combo()
	{
		StillBoard();
		DropTriggerData triggers = Triggers();
		triggers.CounterCollected = 0;
		// A fresh platform instance is authenticated so that the achievement unlocked by the combo
		// can be read back.
		PlayGamesPlatform.Instance = new PlayGamesPlatform();
		PlayGamesPlatform.Instance.Authenticate(ok => { });
		for (int i = 0; i < 10; i++)
		{
			// Ten chips fall into the tray 0.8 units apart, from x = -3.6 to x = 3.6, with 0.1 s
			// between them.
			Drop(CoinType.Normal, -3.6f + 0.8f * i, -11);
			Wait(0.1f);
		}
		Until(() => shown.Contains("COMBO\nX10!"), 3);
		Assert.Equal(20, triggers.CounterCollected);
		Assert.True(PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_43").IsUnlocked);
	}

	[Fact]
	public void LoseChips()
	{
		StillBoard();
		UserData stats = UserDataTracker.instance.data;
		ShakeMeter meter = Find<ShakeMeter>();
		DropTriggerData triggers = Triggers();
		triggers.CounterDestroyed = 0;
		float progress = meter.Progress;
		int normal = stats.DestroyedCoins, special = stats.DestroyedSpecialCoins, prizes = stats.DestroyedPrizes;
		// x = -6 and x = 6 lie over the side destroyers, so the normal chip, the XP chip and the
		// prize are all lost.
		Drop(CoinType.Normal, -6, 0);
		Drop(CoinType.XP, 6, 0);
		Prize prize = Spawner.instance.emptyPrizePrefab.Spawn(Spawner.instance.container, new Vector3(-6, 1, 4), Quaternion.identity);
		prize.SetPrize(CollectionsManager.instance.GetCollectible(), true);
		Wait(0.5f);
		// The shake meter gains 1 for the normal chip, 2 for the XP chip and the prize's
		// dropOffValue; the destroyed counter counts all three.
		Assert.Equal(progress + 1 + 2 + prize.data.dropOffValue, meter.Progress);
		Assert.Equal(normal + 1, stats.DestroyedCoins);
		Assert.Equal(special + 1, stats.DestroyedSpecialCoins);
		Assert.Equal(prizes + 1, stats.DestroyedPrizes);
		Assert.Equal(3, triggers.CounterDestroyed);
	}

	[Fact]
	public void DropTriggers()
	{
		StillBoard();
		DropTriggerData triggers = Triggers();
		// Both counters start at their thresholds, so one chip collected and one destroyed push
		// them past; one morphed chip and one extra prize are then expected.
		triggers.CounterCollected = triggers.collectTriggerAmount;
		triggers.CounterDestroyed = triggers.destroyTriggerAmount;
		int prizes = UnityEngine.Object.FindObjectsOfType<Prize>().Length;
		Drop(CoinType.Normal, 0, -11);
		Drop(CoinType.Normal, -6, 0);
		// A morphed chip keeps the plain Chip prefab name but has a non-normal type, which
		// separates it from special chips spawned from their own prefabs.
		Func<Coin, bool> special = c => c.name == "Chip(Clone)" && c.data.type != CoinType.Normal;
		Until(() => Count(special) == 1);
		triggers.CounterSpawned = triggers.spawnTriggerAmount + 1; // a second morph while the first chip still scales
		Wait(1.5f);
		Coin[] morphed = UnityEngine.Object.FindObjectsOfType<Coin>().Where(special).ToArray();
		Assert.Equal(2, morphed.Length);
		// Each morphed chip must show the material named after its new type and must have logged
		// that type.
		Assert.All(morphed, m => Assert.Equal(m.data.type + "Chip", m.GetComponent<MeshRenderer>().sharedMaterial.name));
		Assert.All(morphed, m => Assert.Contains("Returning CoinType: " + m.data.type, Log));
		Assert.Equal(prizes + 1, UnityEngine.Object.FindObjectsOfType<Prize>().Length);

		// No tracked chip inside the morph area: the morph finds none and changes nothing.
		Coin outside = Drop(CoinType.Normal, 0, -11);
		Spawner.instance.spawnedCoins = new List<Coin> { outside };
		triggers.CounterSpawned = triggers.spawnTriggerAmount + 1;
		Assert.Equal(CoinType.Normal, outside.data.type);
	}

	[Fact]
	public void TriggerThresholds()
	{
		// Reaching a threshold exactly fires nothing. Going one past fires each counter's event
		// once and resets that counter to zero, giving 3 events and a zero sum.
		var d = new DropTriggerData { collectTriggerAmount = 3, destroyTriggerAmount = 3, spawnTriggerAmount = 3 };
		int fired = 0;
		EventHandler count = (s, e) => fired++;
		DropTriggerData.CollectedDropTrigger += count;
		DropTriggerData.DestroyedDropTrigger += count;
		DropTriggerData.SpawnedDropTrigger += count;
		d.CounterCollected = d.CounterDestroyed = d.CounterSpawned = 3;
		Assert.Equal(0, fired);
		d.CounterCollected = d.CounterDestroyed = d.CounterSpawned = 4;
		// The events are static, so handlers are removed before the asserts and a failure cannot
		// leave them attached.
		DropTriggerData.CollectedDropTrigger -= count;
		DropTriggerData.DestroyedDropTrigger -= count;
		DropTriggerData.SpawnedDropTrigger -= count;
		Assert.Equal(3, fired);
		Assert.Equal(0, d.CounterCollected + d.CounterDestroyed + d.CounterSpawned);

		// Reward multipliers scale the scene's thresholds from their base, however often applied.
		EnterGame();
		DropTriggerData triggers = Triggers();
		RewardManagerData reward = RewardManager.instance.rewardData;
		// Each 0.5 multiplier is applied twice through the reward manager's private static events,
		// found by reflection. From a base of 70, the thresholds stay at 35 rather than halving
		// again.
		reward.fasterPrizeDropPercentage = reward.fasterSpecialCoinDropPercentage = 0.5f;
		for (int i = 0; i < 2; i++)
			foreach (string e in new[] { "IncreasedPrizeDrop", "IncreasedSpecialCoinsDrop" })
				((EventHandler)typeof(RewardManager).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))(null, null);
		Assert.Equal(35, triggers.destroyTriggerAmount);
		Assert.Equal(35, triggers.collectTriggerAmount);
	}

	[Fact]
	public void DropChancePick()
	{
		var m = ScriptableObject.CreateInstance<DropChanceManager>();
		m.coins = new List<CoinDropChance> {
			new CoinDropChance { coinType = CoinType.Big, dropChance = 1 },
			new CoinDropChance { coinType = CoinType.XP, dropChance = 1 },
			new CoinDropChance { coinType = CoinType.Tornado, dropChance = 2 } };
		// Chances 1, 1 and 2 out of a total of 4 become 25, 25 and 50 percent.
		m.CalculateDropChances();
		Assert.Equal(new[] { 25f, 25f, 50f }, m.percentages);
		var picked = new HashSet<CoinType>();
		// Reseeding before each pick draws the same number in [0, 100) that the picker uses. It
		// must land in the cumulative bands: under 25 gives Big, under 50 gives XP, otherwise
		// Tornado.
		for (int seed = 0; seed < 20; seed++)
		{
			UnityEngine.Random.InitState(seed);
			float r = UnityEngine.Random.Range(0f, 100f);
			UnityEngine.Random.InitState(seed);
			CoinType t = m.GetRandomCoinType();
			Assert.Equal(r < 25 ? CoinType.Big : r < 50 ? CoinType.XP : CoinType.Tornado, t);
			picked.Add(t);
		}
		// Twenty seeds must reach all three types.
		Assert.Equal(3, picked.Count);
		m.percentages.Clear();
		// With no percentages, the picker falls back to Normal.
		Assert.Equal(CoinType.Normal, m.GetRandomCoinType());
	}
}
