/*
 * Drives the menu scenes with the host's commands and checks animator flags, loaded scenes,
 * analytics hits and opened URLs at set times after each press. Each test begins from the fresh
 * host that GameTest's constructor starts, so its waits count from startup. Scenes() and Active
 * read SceneManager directly, which lets the tests follow a scene switch while it is under way.
 * One test also restarts the host on the same data path to check that settings carry over.
 */
using System.IO;
using System.Linq;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Names come in SceneManager's index order, so each assertion checks both which scenes are
	/// loaded and their order.
	/// </summary>
	static string[] Scenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
	static string Active => SceneManager.GetActiveScene().name;

	[Fact]
	public void StartShowsUpsellThenMenu()
	{
		var menu = Find<MainMenuManager>();
		// Half a second in, the upsell loading animation is expected to be up and the main menu
		// not yet; by 3 seconds in total the two have swapped.
		Run("wait 0.5");
		Assert.True(menu.upsellAnimator.GetBool("ShowUpsellLoading"));
		Assert.False(menu.mainMenuAnimator.GetBool("ShowMainMenu"));
		Run("wait 2.5");
		Assert.False(menu.upsellAnimator.GetBool("ShowUpsellLoading"));
		Assert.True(menu.mainMenuAnimator.GetBool("ShowMainMenu"));
		Assert.Equal(new[] { "MainMenu" }, Scenes());
		// Analytics hits are recorded as text, so the screen view is matched on its string form.
		Assert.Contains("screen | MainMenu", GoogleAnalyticsV4.instance.hits);
	}

	// The loading screen covers the switch; MainScene is made active while it is still up.
	[Fact]
	public void PlayLoadsGameBehindLoadingScreen()
	{
		// The waits mark out a timeline: at 0.5 s only LoadingScreen is loaded, at 1.5 s both
		// scenes are, and by 3 s LoadingScreen has been unloaded.
		Run("press MainMenuManager LoadGame", "wait 0.5");
		Assert.Equal(new[] { "LoadingScreen" }, Scenes());
		Run("wait 1");
		Assert.Equal(new[] { "LoadingScreen", "MainScene" }, Scenes());
		Assert.Equal("MainScene", Active);
		Run("wait 1.5");
		Assert.Equal(new[] { "MainScene" }, Scenes());
		Assert.Contains("Finished loading", Log);
	}

	[Fact]
	public void BackToMenuSavesThenQuit()
	{
		EnterGame();
		Run("press UIManager LoadMainMenu", "wait 3");
		// The save file only appears after leaving the game, so its presence shows that going back
		// to the menu wrote the save.
		Assert.True(File.Exists(Path.Combine(dataPath, "SaveData.bytes")));
		Assert.Equal(new[] { "MainMenu" }, Scenes());
		// Find returns null when no Coin exists, which shows the board's chips went with
		// MainScene.
		Assert.Null(Find<Coin>());
		// Execute is expected to return false for this press; the quit request is read from
		// Engine.QuitRequested instead.
		Assert.False(GameHost.Execute("press SceneLoader QuitApplication"));
		Assert.True(Engine.QuitRequested);
	}

	// On the way back in: after the menu was reloaded, LoadGame again makes
	// MainScene active, and the game's singletons are the new scene's.
	[Fact]
	public void PlayAgainFromMenu()
	{
		EnterGame();
		// The final 1.5 s wait matches the point in PlayLoadsGameBehindLoadingScreen where
		// MainScene is active while the loading screen is still up.
		Run("press UIManager LoadMainMenu", "wait 3", "press MainMenuManager LoadGame", "wait 1.5");
		Assert.Equal("MainScene", Active);
		Run("wait 1");
		Assert.Equal(new[] { "MainScene" }, Scenes());
		// Assert.Same checks that the static instances are the reloaded scene's objects, not those
		// left over from the first visit.
		Assert.Same(Find<Player>(), Player.instance);
		Assert.Same(Find<UIManager>(), UIManager.instance);
		Player.instance.data.coins = 1; // the last chip: only the new scene's tooltip manager answers
		Run("click 540 900", "wait 0.5");
		Assert.NotNull(GameObject.Find("FreeChipsShopToolTip"));
	}

	[Fact]
	public void MenusEscapeAndSettings()
	{
		EnterGame();
		var ui = UIManager.instance;
		// Each name drives a matching Show and Hide press and an animator bool "Show" plus the
		// name; names starting with Upsell use upsellAnimator, all others mainAnimator.
		foreach (string m in new[] { "BoosterMenu", "CollectionMenu", "Settings", "Help", "Popup", "LevelUp", "CompletedCollection", "Upsell", "UpsellLoading" })
		{
			var animator = m.StartsWith("Upsell") ? ui.upsellAnimator : ui.mainAnimator;
			Run("press UIManager Show" + m);
			Assert.True(animator.GetBool("Show" + m), m);
			Run("press UIManager Hide" + m);
			Assert.False(animator.GetBool("Show" + m), m);
		}
		// Four panels are opened together so that Escape's order can be seen: the first Escape
		// closes shop, help and upsell but leaves settings, and the second closes settings.
		Run("press UIManager ShowShop true", "press UIManager ShowSettings", "press UIManager ShowHelp", "press UIManager ShowUpsell");
		Assert.True(ui.coinsPanel.activeSelf && !ui.chipsPanel.activeSelf);
		Run("key Escape");
		Assert.False(ui.mainAnimator.GetBool("ShowShop") || ui.mainAnimator.GetBool("ShowHelp") || ui.upsellAnimator.GetBool("ShowUpsell"));
		Assert.True(ui.mainAnimator.GetBool("ShowSettings"));
		Run("key Escape");
		Assert.False(ui.mainAnimator.GetBool("ShowSettings"));
		int coins = Player.instance.data.coins;
		Run("key A", "wait 0.5"); // no achievement pop-up nor its coins outside the editor
		Assert.False(ui.mainAnimator.GetBool("ShowAchievementNotification"));
		Assert.Equal(coins, Player.instance.data.coins);

		// The settings are changed in memory only; the asserts after the restart expect both
		// values to be carried over.
		GameSettings.instance.data.SfxVolume = 30;
		GameSettings.instance.data.Vibration = false;
		GameHost.Start(dataPath);
		Assert.Equal(30, GameSettings.instance.data.SfxVolume);
		Assert.False(GameSettings.instance.data.Vibration);
	}

	[Fact]
	public void ShareRateLikeUpsell()
	{
		// The recorders are cleared so the assertions see only the calls made by this test.
		AndroidJavaObject.Calls.Clear();
		GA_Wrapper.events.Clear();
		var share = Find<ShareManager>();
		Run("press ShareManager Like", "press ShareManager Rate", "press ShareManager ClickedUpsellSingleplayer", "press ShareManager ClickedUpsellMultiplayer", "press ShareManager Share");
		// Four of the five presses are expected to open a URL, in press order; Share builds an
		// Android intent instead.
		Assert.Equal(new[] { share.facebookUrl, share.rateLinkAndroid, share.gop2LinkAndroid, share.gop3LinkAndroid }, Application.OpenedURLs);
		Assert.Contains("design | upsell:click:gop2:android | 1", GA_Wrapper.events);
		Assert.Contains("event | Upsell | GoP3 | clicked | 1", GoogleAnalyticsV4.instance.hits);
		Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, " + share.storeLinkAndroid + ")", AndroidJavaObject.Calls);
		// The intent has to be filled before it is launched, so startActivity is expected as the
		// very last recorded call.
		Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.Calls.Last());
	}

	[Fact]
	public void PlayClipAtSettingsVolume()
	{
		// Each clip plays on an AudioSource whose GameObject carries the clip's name.
		AudioSource Source(string clip) => GameObject.Find(clip).GetComponent<AudioSource>();
		GameSettings.instance.data.SfxVolume = 40;
		SoundManager.instance.PlayClip("PrizeDrop", true);
		Assert.True(Source("PrizeDrop").isPlaying);
		// SfxVolume 40 comes out as a volume of 0.4, compared to three decimal places.
		Assert.Equal(0.4f, Source("PrizeDrop").volume, 3);
		Assert.False(Source("Shake").isPlaying);
		// The loop is expected to still be playing at 1.5 s and to have stopped by 2.5 s, while
		// the one-shot PrizeDrop has already ended by 1.5 s.
		SoundManager.instance.PlayClipLoop("CoinRainActivated", 2);
		Run("wait 1.5");
		Assert.True(Source("CoinRainActivated").isPlaying);
		Assert.False(Source("PrizeDrop").isPlaying);
		Run("wait 1");
		Assert.False(Source("CoinRainActivated").isPlaying);
	}
}
