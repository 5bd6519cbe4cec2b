using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

// Jobs 12-16: XP and levels, shaking the table, boosters, in-app purchases, free coins; then the
// level table, shake thresholds and free coins timing they rest on.
public class ProgressTests : GameTest
{
	static PlayerData Data => Player.instance.data;
	static Text Label(string name) => GameObject.Find(name).GetComponent<Text>();
	static float Pace() => UnityEngine.Object.FindObjectsOfType<Coin>().Average(c => c.GetComponent<Rigidbody>().velocity.z);
	static int Count<T>(Func<T, bool> match) where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Count(match);

	[Fact]
	public void LevelUpAndReward()
	{
		EnterGame();
		Data.currentXp = 19;
		Player.instance.IncreaseXP(1);
		Assert.Equal(0, Data.currentLevel); // exactly level 1's 20 XP is not past it
		Player.instance.IncreaseXP(1);
		Assert.Equal((1, 0f), (Data.currentLevel, Data.currentXp));
		var bar = Find<PlayerXPBar>().GetComponent<Slider>();
		Assert.Equal(("LEVEL 2", 44f, 4f), (Label("LevelText").text, bar.maxValue, bar.value)); // level 2 needs 40, +10% head start
		Assert.True(UIManager.instance.mainAnimator.GetBool("ShowLevelUp"));
		Assert.Equal("LEVEL <color=#0093D3FF>2</color> REACHED!", Label("LevelUpReachedLabel").text);
		Assert.Equal("XP COIN EARNED!", Label("LevelUpRewardLabel").text);

		int coins = Data.coins, chips = Count<Coin>(c => c.data.type == CoinType.Normal), xp = Count<Coin>(c => c.data.type == CoinType.XP);
		Run("press Player OnContinueLevelUp", "press Player OnContinueLevelUp");
		Assert.Equal(coins + 10, Data.coins); // level 1's reward, claimed once
		Assert.Equal(Data.coins.ToString("n0"), Label("CoinLabel").text);
		Run("wait 0.5");
		Assert.Equal(chips + 3, Count<Coin>(c => c.data.type == CoinType.Normal));
		Assert.Equal(xp + 1, Count<Coin>(c => c.data.type == CoinType.XP)); // level 1's special chip
	}

	[Fact]
	public void ShakeTable()
	{
		EnterGame();
		var meter = Find<ShakeMeter>();
		Run("press MainGameToolTip Hide");
		meter.Progress = 9;
		Vector3 at = meter.transform.position;
		Assert.Null(GameObject.Find("ShakeToolTip"));
		Run("press ShakeMeter ActivateShake");
		Assert.NotEqual(at, meter.transform.position);
		Assert.Equal(9, meter.Progress);
		Run("wait 0.3");
		Assert.NotNull(GameObject.Find("ShakeToolTip"));

		Transform cam = Camera.main.transform;
		Vector3 home = cam.position;
		meter.Progress = 30;
		float pace = Pace();
		Run("press ShakeMeter ActivateShake");
		Assert.NotEqual(home, cam.position);
		Assert.Equal((0f, 0f), (meter.Progress, meter.slider.value));
		Run("wait 0.05");
		Assert.True(Pace() < pace - 1); // chips pushed toward the front
		Run("wait 0.6");
		Assert.Equal(home, cam.position);
	}

	[Fact]
	public void Boosters()
	{
		EnterGame();
		// Specials rained over time skip Big: from a list with Big in it, and from the whole pool
		// asked for more than it holds besides Big.
		int specials = Spawner.instance.specialCoins.Count;
		Spawner.instance.SpawnSpecialCoinsOverTime(1, new Vector3(0, 0, -4), new[] { CoinType.Big, CoinType.XP }, 11f, 0.1f);
		Spawner.instance.SpawnSpecialCoinsOverTime(specials, 1, new Vector3(0, 0, -4), 11f, 0.1f);
		Run("wait 0.3");
		Assert.Equal((specials, 0), (Count<Coin>(c => c.transform.position.y > 5), Count<Coin>(c => c.transform.position.y > 5 && c.data.type == CoinType.Big)));

		// The wall placed off the origin: the pushers still stop at their targets and stay home after.
		var wall = Find<CoinWall>();
		Vector3 home = wall.pusherLeft.transform.position;
		wall.transform.position = new Vector3(1, 0, 0);
		Player.instance.IncreaseReduceAlternateCurrency(ShopManager.instance.boosters.Sum(b => b.alternateCurrencyPrice) - Data.alternateCurrency);
		int prizes = Count<Prize>(p => true);
		Run("press BoosterCoinWall Clicked", "press BoosterCoinRain Clicked", "press BoosterPrizeDrop Clicked",
			"press BoosterFillShakeMeter Clicked", "press BoosterCoinTornado Clicked", "wait 0.6");
		Assert.Equal(0, Data.alternateCurrency);
		Assert.True(Find<CoinWall>().active);
		Assert.True(EnviromentManager.instance.rain.isPlaying);
		Assert.Equal(prizes + 2, Count<Prize>(p => true));
		Assert.True(Find<ShakeMeter>().Progress >= 30);
		Assert.NotNull(GameObject.Find("Tornado"));

		Run("press BoosterCoinWall Clicked", "wait 0.25");
		Assert.Equal(0, Data.alternateCurrency);
		Assert.True(UIManager.instance.mainAnimator.GetBool("ShowShop"));
		Assert.NotEqual(Color.white, Label("GoldLabel").color);
		Assert.True(wall.pusherLeft.transform.position == new Vector3(-4.3f, 0, -5));
		Run("wait 10");
		Assert.False(wall.active);
		Assert.Equal(home, wall.pusherLeft.transform.position);
	}

	[Fact]
	public void InAppPurchases()
	{
		EnterGame();
		Assert.Equal(("$0.99", "$19.99"), (Label("coins1Price").text, Label("alternate4Price").text));
		int coins = Data.coins, gold = Data.alternateCurrency;
		Run("press coins2 Clicked", "wait 0.1");
		Assert.Contains("[Billing] coins2: FAILED", Log);
		Assert.Null(GameObject.Find("BlockAll"));
		Assert.Equal((coins, gold), (Data.coins, Data.alternateCurrency));
		Assert.False(File.Exists(Path.Combine(dataPath, "SaveData.bytes")));

		Billing.payNextPurchase = true;
		Run("press coins3 Clicked", "wait 0.1");
		Billing.payNextPurchase = true;
		Run("press alternate2 Clicked", "wait 0.1");
		Assert.Equal((coins + 1500, gold + 120), (Data.coins, Data.alternateCurrency));
		Assert.Null(GameObject.Find("BlockAll"));
		PlayerData saved = SaveLoadManager.LoadSaveData().playerData; // the save holds what was bought
		Assert.Equal((Data.coins, Data.alternateCurrency), (saved.coins, saved.alternateCurrency));
	}

	[Fact]
	public void FreeCoins()
	{
		PlayerPrefs.SetString("lastDate", DateTime.Now.AddMinutes(-15).ToString());
		EnterGame();
		var bar = Find<FreeCoinsBar>();
		Assert.Equal("25", bar.label.text); // half of 30 minutes away: half of 50
		float filled = bar.slider.value;
		Run("wait 1");
		Assert.True(bar.slider.value > filled);
		int coins = Data.coins;
		Run("press FreeCoinsBar CashOut");
		Assert.Equal(coins + 25, Data.coins);
		Assert.Equal("0", bar.label.text);
		Assert.True(bar.slider.value < 0.01f);
	}

	[Fact]
	public void LevelTable()
	{
		var m = ScriptableObject.CreateInstance<LevelManager>();
		m.differenceBetweenUnlimitedLevels = 50;
		for (int i = 1; i <= 3; i++) m.levels.Add(new PlayerLevel { levelNumber = i, xpRequired = 100 * i, coinReward = 10 * i });
		Assert.Same(m.levels[1], m.GetLevel(2));
		Assert.Same(m.levels[2], m.GetLevel(3)); // in the table although not below its size
		PlayerLevel p = m.GetLevel(5);
		Assert.Equal((5, 400, 30), (p.levelNumber, p.xpRequired, p.coinReward)); // 300 + 50 * (5 - 3)
		Assert.Same(p, m.GetLevel(5)); // made once: every caller names the same drop chip
		Assert.Same(m.levels[2], m.GetLevel(0)); // no entry below the table size: the last one
	}

	[Fact]
	public void ShakeThresholds()
	{
		EnterGame();
		var m = Find<ShakeMeter>();
		UserData stats = UserDataTracker.instance.data;
		var cases = new[] { (9.9f, m.color0, "000"), (10f, m.color1, "100"), (19.9f, m.color1, "200"),
			(20f, m.color2, "210"), (29.9f, m.color2, "220"), (30f, m.color3, "221") };
		foreach (var (progress, sprite, shakes) in cases)
		{
			m.Progress = progress;
			Assert.Same(sprite, m.sliderImage.sprite);
			Run("press ShakeMeter ActivateShake");
			Assert.Equal(shakes, $"{stats.ActivatedShakesLow}{stats.ActivatedShakesMedium}{stats.ActivatedShakesHigh}");
			Assert.Equal(progress < 10 ? progress : 0, m.Progress);
		}
	}

	[Fact]
	public void FreeCoinsTiming()
	{
		// 20 saved minutes + 15 away = 35 of 30: the bar stops full.
		PlayerPrefs.SetString("freeChipsTimer", TimeSpan.FromMinutes(20).ToString());
		PlayerPrefs.SetString("lastDate", DateTime.Now.AddMinutes(-15).ToString());
		EnterGame();
		var bar = Find<FreeCoinsBar>();
		Assert.Equal(("50", 100f), (bar.label.text, bar.slider.value));
		Run("pause");
		Assert.InRange(TimeSpan.Parse(PlayerPrefs.GetString("freeChipsTimer")).TotalMinutes, 35, 35.5);
		Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("lastDate"))).TotalSeconds, 0, 5);

		// 6 minutes in the background are credited on return; a cash-out is kept when the bar is
		// destroyed on leaving for the menu.
		Run("resume", "press FreeCoinsBar CashOut", "pause");
		PlayerPrefs.SetString("lastDate", DateTime.Now.AddMinutes(-6).ToString());
		Run("resume");
		Assert.Equal("10", bar.label.text);
		Run("press FreeCoinsBar CashOut", "press UIManager LoadMainMenu", "wait 3", "press MainMenuManager LoadGame", "wait 5");
		Assert.Equal("0", Find<FreeCoinsBar>().label.text);
	}
}
