using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using Object = UnityEngine.Object;

public class SaveLoadTests : GameTest
{
	string SaveFile => Path.Combine(dataPath, "SaveData.bytes");
	static Coin[] Coins => Object.FindObjectsOfType<Coin>();
	static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

	// Menu → MainScene, stopping on the frame the board has loaded (before physics moves a chip);
	// a tap given here is made on each frame while the board loads.
	void Play(string tap = "")
	{
		bool loaded = false;
		EventHandler done = (s, e) => loaded = true;
		Persistence.FinishedLoadingPlayerData += done;
		Run("press MainMenuManager LoadGame");
		for (int i = 0; i < 600 && !loaded; i++) Run(tap, "wait 0");
		Persistence.FinishedLoadingPlayerData -= done;
		Assert.True(loaded);
	}

	[Fact]
	public void LoadStartSetUpThenSavedGame()
	{
		var start = SaveLoadManager.LoadSaveData();
		Play();
		Assert.Equal(start.coins.Select(c => c.type), Coins.Select(c => c.data.type));
		Assert.Equal(start.coinData.Select(d => d.position.Vector3), Coins.Select(c => c.transform.position));
		Assert.Single(Object.FindObjectsOfType<Prize>());
		Assert.Equal("100", Label("CoinLabel"));
		Assert.Equal("LEVEL 1", Label("LevelText"));
		Assert.Equal(5, UIManager.instance.coins.Count(c => c.gameObject.activeSelf));
		Assert.NotNull(GameObject.Find("MainGameToolTip"));

		Player.instance.IncreaseReduceCoins(150);
		Player.instance.IncreaseReduceAlternateCurrency(7);
		Player.instance.data.currentLevel = 2;
		RewardManager.instance.rewardData.extraDropAmount = 2;
		var dozer = Persistence.instance.dozer.transform;
		dozer.position = new Vector3(0, 0.5f, 4);
		Run("pause");
		var saved = SaveLoadManager.LoadSaveData();

		// A tap while the saved game loads drops no chip: the restored chips are the saved ones.
		GameHost.Start(dataPath);
		Play("click 540 900");
		Assert.Equal(saved.coins.Select(c => c.type), Coins.Select(c => c.data.type));
		Assert.Equal(saved.coinData.Select(d => d.position.Vector3), Coins.Select(c => c.transform.position));
		Assert.Equal(saved.prizeData[0].position.Vector3, Find<Prize>().transform.position);
		Assert.Equal(4, Persistence.instance.dozer.transform.position.z);
		Assert.Equal("250", Label("CoinLabel"));
		Assert.Equal("7", Label("GoldLabel"));
		Assert.Equal("LEVEL 3", Label("LevelText"));
		Assert.Equal(7, UIManager.instance.coins.Count(c => c.gameObject.activeSelf));
		Assert.Null(GameObject.Find("MainGameToolTip"));
	}

	[Fact]
	public void SaveWritesBoardDeleteGoesBackToStart()
	{
		int startCoins = SaveLoadManager.LoadSaveData().coins.Length;
		EnterGame();
		var coins = Coins;
		var positions = coins.Select(c => c.transform.position).ToArray();
		var dozer = Persistence.instance.dozer.transform.position;
		int chips = Player.instance.data.coins;
		Run("pause");
		var saved = SaveLoadManager.LoadSaveData();
		Assert.Equal(coins.Select(c => c.data.type), saved.coins.Select(c => c.type));
		Assert.Equal(positions, saved.coinData.Select(d => d.position.Vector3));
		Assert.Equal(dozer, saved.dozerData.curPos.Vector3);
		Assert.Equal(chips, saved.playerData.coins);
		Assert.Equal(RewardManager.instance.rewardData.dozerSpeed, saved.rewardData.dozerSpeed);
		Assert.True(saved.toolTipData.shownMainGame);

		Run("press Persistence DeleteSaveData");
		Assert.False(File.Exists(SaveFile));
		saved = SaveLoadManager.LoadSaveData();
		Assert.Null(saved.playerData);
		Assert.Equal(startCoins, saved.coins.Length);

		// A save file that can't be read starts the game from the start set-up too.
		File.WriteAllBytes(SaveFile, new byte[] { 1, 2, 3 });
		GameHost.Start(dataPath);
		Play();
		Assert.Equal(startCoins, Coins.Length);
	}

	// Round trip rules: no save while the board is still loading, on pause or purchase; prizes flagged
	// ignoreForSave are left out; the statistics (UserDataTracker) are handed to the player data and
	// survive a restart; a saved count array shorter than its collection gets zeros for the rest.
	[Fact]
	public void SaveRoundTripRules()
	{
		Run("press MainMenuManager LoadGame", "wait 1.5", "pause");
		Assert.False(File.Exists(SaveFile));
		Run("resume");
		Billing.payNextPurchase = true;
		Run("press coins1 Clicked");
		Assert.False(File.Exists(SaveFile));
		Run("wait 1");
		var stats = UserDataTracker.instance.data;
		stats.ClaimedFreeCoins = 50;
		stats.CollectionsMaxedOut = 2;
		Find<Prize>().data.ignoreForSave = true;
		Run("pause");
		Assert.All(SaveLoadManager.LoadSaveData().prizes, Assert.Null);

		GameHost.Start(dataPath);
		Play();
		Assert.Equal(50, UserDataTracker.instance.data.ClaimedFreeCoins);
		Assert.Equal(2, UserDataTracker.instance.data.CollectionsMaxedOut);
		Assert.Null(Find<Prize>());

		Player.instance.data.collectionSaveData.Find(d => d.uniqueId == 1001).collected = new[] { 2 };
		CollectionsManager.instance.LoadCollections();
		Assert.Equal(new[] { 2, 0, 0 }, CollectionsManager.instance.Collections[0].collected);
	}
}
