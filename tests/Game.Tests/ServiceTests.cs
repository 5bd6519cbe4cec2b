/*
 * Checks the game's links to Play Games, GameAnalytics, tooltips, the message queue and several
 * visual helpers, driving the host and reading recorder objects. Tests that read achievements or
 * scores assign a new PlayGamesPlatform.Instance before EnterGame, so the game works against that
 * instance. Chips and prizes are put into play through Tray, and waits give the game frames to
 * react before the recorders are inspected.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServiceTests : GameTest
{
	static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	[Fact]
	public void GameServices()
	{
		// The platform is assigned before EnterGame so the game signs in to this instance and not
		// to an earlier one.
		var play = PlayGamesPlatform.Instance = new PlayGamesPlatform();
		EnterGame();
		Assert.True(play.IsAuthenticated());
		// With 99 already collected, the one chip below brings the total to 100; that is the
		// leaderboard score expected and the count that unlocks ID_05.
		UserDataTracker.instance.data.CollectedCoins = 99;
		int coins = Player.instance.data.coins;
		Tray.Chip(CoinType.Normal);
		Run("wait 1");
		Assert.Equal(100, play.scores["YOUR_LEADERBOARD_ID_01"]);
		Assert.True(play.achievements["YOUR_ACHIEVEMENT_ID_05"].IsUnlocked);
		Assert.True(Find<UIManager>().mainAnimator.GetBool("ShowAchievementNotification"));
		Assert.Equal("YOUR_ACHIEVEMENT_ID_05", Named<UnityEngine.UI.Text>("AchievementText").text);
		// The expected coins are the chip's 1 plus 10 more that come with the achievement.
		Assert.Equal(coins + 1 + 10, Player.instance.data.coins);
		// Signing out and then asking for achievements is expected to sign back in; the second
		// ShowAchievements press then logs the unlocked count.
		Run("press GameServicesManager ToggleSignInOut");
		Assert.False(play.IsAuthenticated() || GameServicesManager.instance.signedIn);
		Run("press GameServicesManager ShowAchievements");
		Assert.True(play.IsAuthenticated() && GameServicesManager.instance.signedIn);
		Run("press GameServicesManager ShowAchievements", "press GameServicesManager ShowLeaderboard");
		Assert.Contains("[PlayGames] achievements unlocked: 1", Log);
		Assert.Contains("[PlayGames] leaderboards: [YOUR_LEADERBOARD_ID_01, 100]", Log);
	}

	// Items lost one after another are reported once none is lost for a moment: the 100th unlocks ID_16.
	[Fact]
	public void DestroyedItemsAchievement()
	{
		var play = PlayGamesPlatform.Instance = new PlayGamesPlatform();
		EnterGame();
		// 99 increments plus the chip placed at x = -6 make the 100th destroyed item; the wait
		// gives time for the quiet moment before the report.
		for (int i = 0; i < 99; i++) UserDataTracker.instance.data.DestroyedCoins++;
		Tray.Chip(CoinType.Normal, new Vector3(-6, 1, 0));
		Run("wait 1");
		Assert.True(play.GetAchievement("YOUR_ACHIEVEMENT_ID_16").IsUnlocked);
	}

	// Every collection at tier 1 unlocks ID_40; the Sheriff Badge at tier 3 its own ID_33, while
	// the others stay at tier 1 (no ID_41), then the Diamond at tier 3 its ID_50. Each tier counts as
	// a claimed reward.
	[Fact]
	public void CollectionAchievements()
	{
		var play = PlayGamesPlatform.Instance = new PlayGamesPlatform();
		EnterGame();
		UserData stats = UserDataTracker.instance.data;
		int claimed = stats.CollectionRewardsClaimed;
		var cs = CollectionsManager.instance.Collections;
		foreach (Collection c in cs)
		{
			// Setting every count to 1 completes tier 1 in every collection at once.
			c.collected = Enumerable.Repeat(1, c.collected.Length).ToArray();
			c.CheckIfTierComplete();
		}
		Assert.True(play.GetAchievement("YOUR_ACHIEVEMENT_ID_40").IsUnlocked);
		// With all three counts at 3, the first check is expected to finish only tier 2 and the
		// second tier 3, which is why ID_33 is checked between the two calls.
		cs[0].collected = new[] { 3, 3, 3 };
		cs[0].CheckIfTierComplete();
		Assert.False(play.GetAchievement("YOUR_ACHIEVEMENT_ID_33").IsUnlocked);
		cs[0].CheckIfTierComplete();
		Assert.True(play.GetAchievement("YOUR_ACHIEVEMENT_ID_33").IsUnlocked);
		Assert.False(play.GetAchievement("YOUR_ACHIEVEMENT_ID_41").IsUnlocked);
		Assert.Equal(claimed + 5, stats.CollectionRewardsClaimed);
		cs[2].collected = new[] { 3, 3 }; // the Diamond at tier 3: its own ID, not the Cow Skull's
		// Two checks take the Diamond from tier 1 through tier 2 to tier 3.
		for (int i = 0; i < 2; i++) cs[2].CheckIfTierComplete();
		Assert.True(play.GetAchievement("YOUR_ACHIEVEMENT_ID_50").IsUnlocked);
		Assert.False(play.GetAchievement("YOUR_ACHIEVEMENT_ID_39").IsUnlocked);
		// The wait lets queued notifications play out, so any exception they log is caught by
		// Dispose's check.
		Run("wait 1");
	}

	string[] Tips() => Object.FindObjectsOfType<ToolTip>().Select(t => t.name).ToArray();

	[Fact]
	public void ToolTips()
	{
		EnterGame();
		Assert.Equal(new[] { "MainGameToolTip" }, Tips());
		// One coin, a gold chip, a prize, a tap and ten X keys set up the conditions the expected
		// tooltips answer to.
		Player.instance.data.coins = 1;
		Tray.Chip(CoinType.AlternateCurrency);
		Tray.Prize(0, 0);
		Run("click 540 960", "wait 1");
		Run(Enumerable.Repeat("key X", 10).ToArray());
		var shown = new List<string>();
		while (Tips().Length > 0)
		{
			// Assert.Single requires the tooltips to appear one at a time; hiding each one lets
			// the next appear after the 0.1 s wait.
			Assert.Single(Tips());
			shown.Add(Tips()[0]);
			Run("press " + shown.Last() + " Hide", "wait 0.1");
		}
		// The names are sorted because the test does not fix the order in which the tooltips
		// appear.
		Assert.Equal(new[] { "BoostersToolTip", "CollectionsToolTip", "FreeChipsShopToolTip", "MainGameToolTip", "ShakeToolTip" }, shown.OrderBy(s => s));
		// Once every tooltip has been shown, the same triggers are expected to bring up none.
		Tray.Chip(CoinType.AlternateCurrency);
		Run("key X", "wait 1");
		Assert.Empty(Tips());
	}

	/// <summary>
	/// Only texts starting with MSG are counted, so other messages the game shows do not affect the
	/// checks.
	/// </summary>
	MessageObject[] Shown() => Object.FindObjectsOfType<MessageObject>().Where(m => m.text.text.StartsWith("MSG")).ToArray();

	[Fact]
	public void Messages()
	{
		EnterGame();
		var q = MessageQueue.instance;
		// Five messages meet four spots: four are shown at once and the fifth waits for a spot to
		// free up.
		for (int i = 0; i < 5; i++) q.ShowMessage("MSG" + i, false, "orange");
		Run("wait 0.5");
		Assert.Equal(new[] { "MSG0", "MSG1", "MSG2", "MSG3" }, Shown().Select(m => m.text.text).OrderBy(t => t));
		// Each shown message is matched to its nearest spot; four distinct spots means no two
		// messages share one.
		Assert.Equal(4, Shown().Select(m => q.messageSpots.OrderBy(s => Vector3.Distance(s.transform.localPosition, m.transform.localPosition)).First()).Distinct().Count());
		Assert.All(q.messageSpots, s => Assert.True(s.isOccupied));
		Run("wait 2");
		Assert.Equal(new[] { "MSG4" }, Shown().Select(m => m.text.text));
		Run("wait 2");
		Assert.Empty(Shown());
		Assert.All(q.messageSpots, s => Assert.False(s.isOccupied));
		// Inactive children are counted too, so four objects in total shows the fifth message
		// reused one instead of adding another.
		Assert.Equal(4, q.messageContainer.GetComponentsInChildren<MessageObject>(true).Length);
	}

	[Fact]
	public void VisualHelpers()
	{
		Screen.width = 1440; // a tablet: the upsell buttons move apart by a quarter of the width
		// The finally restores the phone width even if EnterGame fails, so later tests are not
		// affected. 1440 / 4 gives the 360 offset checked below.
		try { EnterGame(); } finally { Screen.width = 1080; }
		Assert.Equal(-360, Named<RectTransform>("UpsellButtonLeft").anchoredPosition.x);
		Assert.Equal(360, Named<RectTransform>("UpsellButtonRight").anchoredPosition.x);

		var cam = Camera.main.transform;
		Vector3 home = cam.position;
		float spin = Named<Transform>("ChipIcon").eulerAngles.y;
		var spot = new Vector3(0, 0, -5); // cleared for a Big chip to land on the board
		// Chips within 1.2 units of the spot are recycled so the Big chip lands on the board
		// itself.
		foreach (var c in Object.FindObjectsOfType<Coin>().Where(c => Vector3.Distance(c.transform.position, spot) < 1.2f)) c.gameObject.Recycle();
		var big = Tray.Chip(CoinType.Big, spot + Vector3.up * 3).GetComponent<Rigidbody>();
		bool shook = false, sparked = false;
		// Over 30 frames of about 16 ms the camera may move only on y; at least one frame must
		// show the shake and sparks near the spot.
		for (int i = 0; i < 30; i++)
		{
			Run("wait 0.016");
			Assert.Equal(home.x, cam.position.x);
			shook |= cam.position.y != home.y;
			sparked |= Object.FindObjectsOfType<ParticleSystem>().Any(p => p.name == "Particles(Clone)" && p.particleCount > 0 && Vector3.Distance(p.transform.position, spot) < 1);
		}
		Assert.True(shook);
		Assert.True(sparked);
		// Across those frames the chip icon is expected to turn by 40 to 50 degrees.
		Assert.InRange(Mathf.DeltaAngle(spin, Named<Transform>("ChipIcon").eulerAngles.y), 40, 50);
		// A sideways speed of 20 is expected to be cut to between 1 and 3 within one frame.
		big.velocity = new Vector3(20, 0, 0);
		Run("wait 0.016");
		Assert.InRange(big.velocity.x, 1, 3);

		Run("press ParticleSystemController SetCurrentSystem Fireworks", "press ParticleSystemController Emit 20");
		Assert.Equal(20, Named<ParticleSystem>("Fireworks").particleCount);

		var icon = Find<UIMesh>();
		icon.transform.position = new Vector3(1, 0, 0);
		Run("wait 0.016");
		Assert.False(icon.meshToDisable.activeSelf);

		var handle = Named<UnityEngine.UI.Image>("CollectionScrollbarHandle");
		// The handle starts hidden, shows on a scroll, and fades back out after a second without
		// one; the second update comes before the wait.
		Assert.Equal(0, handle.color.a);
		Find<SliderScrollRect>().UpdateSliderNormalizedYPos(new Vector2(0, 0.5f));
		Assert.Equal(1, handle.color.a);
		Find<SliderScrollRect>().UpdateSliderNormalizedYPos(new Vector2(0, 0.5f));
		Run("wait 1");
		Assert.Equal(0, handle.color.a);
		Run("press CollectionScrollbar UpdateSliderNormalizedXPos 0.3,0"); // a horizontal list shows it too
		Assert.Equal(1, handle.color.a);

		// The object is created inactive so Iphone is set up before activation; on activation the
		// listed item is lowered by lowerBy, giving -50.
		var phone = new GameObject("Phone");
		phone.SetActive(false);
		var item = phone.AddComponent<RectTransform>();
		phone.AddComponent<Iphone>().test = true;
		phone.GetComponent<Iphone>().phones.Add(new PhoneVariables { lowerBy = 50, lowerItems = { item } });
		phone.SetActive(true);
		Assert.Equal(-50, item.anchoredPosition.y);
	}

	[Fact]
	public void BusinessEvents()
	{
		GA_Wrapper.events.Clear();
		// Events are recorded as pipe-joined strings; the Google Play form adds the receipt, the
		// store name and the signature.
		GA_Business.NewEvent("USD", 99, "chips", "coins1", "shop");
		GA_Business.NewEventGooglePlay("EUR", 199, "gold", "alternate1", "shop", "receipt", "signature");
		Assert.Equal(new[] { "business | USD | 99 | chips | coins1 | shop", "business | EUR | 199 | gold | alternate1 | shop | receipt | google_play | signature" }, GA_Wrapper.events);
	}

	[Fact]
	public void PlayDataCollector()
	{
		EnterGame();
		var dc = Find<DataCollector>();
		dc.active = true;
		dc.loadPrevious = true; // no PlayData resource yet: the copy counts from its own data
		// The copy is made after both flags are set; it is expected to count both collected chips
		// but only the original is checked per chip type.
		var copy = Object.Instantiate(dc.gameObject).GetComponent<DataCollector>();
		Tray.Chip(CoinType.Normal);
		Tray.Chip(CoinType.Big);
		Run("wait 1");
		Assert.Equal((1, 1, 2), (dc.playData.normalCoins, dc.playData.bigCoins, dc.playData.collectedCoins));
		Assert.Equal(2, copy.playData.collectedCoins);
		// On quit the play data is written as JSON to PlayData.bytes in the resource folder; a new
		// instance with loadPrevious set is expected to start from those counts.
		Tray.InAssets(dataPath, res =>
		{
			Run("quit");
			var saved = JsonUtility.FromJson<PlayData>(File.ReadAllText(Path.Combine(res, "PlayData.bytes")));
			Assert.Equal((1, 1, 2), (saved.normalCoins, saved.bigCoins, saved.collectedCoins));
			dc.playData = new PlayData();
			var loaded = Object.Instantiate(dc.gameObject).GetComponent<DataCollector>();
			Assert.Equal((1, 1, 2), (loaded.playData.normalCoins, loaded.playData.bigCoins, loaded.playData.collectedCoins));
		});
	}
}
