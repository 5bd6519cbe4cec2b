/*
 * Keeps one scene-wide instance that turns gameplay events into lifetime counts on data. Awake
 * subscribes its handlers to static events from the collection tray, destroyer, free-coins bar,
 * shake meter, booster manager and collection, and OnDestroy removes them. Each handler maps one
 * event to one UserData property, so the matching total in UserData moves with it.
 */
using System;
using UnityEngine;

public class UserDataTracker : MonoBehaviour {

	public static UserDataTracker instance;
	
	/// <summary>
	/// Handlers write only through its properties, never its fields, so every increment also
	/// reaches the total kept beside it.
	/// </summary>
	public UserData data;
	
	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			Destroy(this);
		}
		// The events are static and would keep this component reachable, so each += here has a
		// matching -= in OnDestroy.
		CollectionTray.CollectedCoin += OnCollectedCoin;
		CollectionTray.CollectedPrize += OnCollectedPrize;
		Destroyer.DestroyedCoin += OnDestroyedCoin;
		Destroyer.DestroyedPrize += OnDestroyedPrize;
		FreeCoinsBar.CashedOut += OnFreeCoinsCashedOut;
		ShakeMeter.ShakeActivated += OnShakeActivated;
		BoosterManager.CoinWallActivated += OnCoinWallActivated;
		BoosterManager.CoinRainActivated += OnCoinRainActivated;
		BoosterManager.PrizeDropActivated += OnPrizeDropActivated;
		BoosterManager.CoinWallPurchased += OnCoinWallPurchased;
		BoosterManager.CoinRainPurchased += OnCoinRainPurchased;
		BoosterManager.PrizeDropPurchased += OnPrizeDropPurchased;
		Collection.TierCompleted += OnRewardClaimed;
		Collection.CollectionMaxedOut += OnCollectionMaxedOut;
	}
	
	void OnDestroy () {
		CollectionTray.CollectedCoin -= OnCollectedCoin;
		CollectionTray.CollectedPrize -= OnCollectedPrize;
		Destroyer.DestroyedCoin -= OnDestroyedCoin;
		Destroyer.DestroyedPrize -= OnDestroyedPrize;
		FreeCoinsBar.CashedOut -= OnFreeCoinsCashedOut;
		ShakeMeter.ShakeActivated -= OnShakeActivated;
		BoosterManager.CoinWallActivated -= OnCoinWallActivated;
		BoosterManager.CoinRainActivated -= OnCoinRainActivated;
		BoosterManager.PrizeDropActivated -= OnPrizeDropActivated;
		BoosterManager.CoinWallPurchased -= OnCoinWallPurchased;
		BoosterManager.CoinRainPurchased -= OnCoinRainPurchased;
		BoosterManager.PrizeDropPurchased -= OnPrizeDropPurchased;
		Collection.TierCompleted -= OnRewardClaimed;
		Collection.CollectionMaxedOut -= OnCollectionMaxedOut;
	}

	/// <summary>
	/// Every coin type other than Normal counts as a special coin, for collected and destroyed
	/// coins alike.
	/// </summary>
	private void OnCollectedCoin (object sender, CoinEventArgs e) {
		// e.coin and its data are read without a null check.
		Coin c = e.coin;
		if (c.data.type == CoinType.Normal) {
			data.CollectedCoins++;
		} else {
			data.CollectedSpecialCoins++;
		}
	}
	
	private void OnCollectedPrize (object sender, PrizeEventArgs e) {
		// Prizes have no normal and special split, so every collected prize goes to
		// CollectedPrizes.
		data.CollectedPrizes++;
	}
	
	private void OnDestroyedCoin (object sender, CoinEventArgs e) {
		Coin c = e.coin;
		if (c.data.type == CoinType.Normal) {
			data.DestroyedCoins++;
		} else {
			data.DestroyedSpecialCoins++;
		}
	}
	
	private void OnDestroyedPrize (object sender, PrizeEventArgs e) {
		data.DestroyedPrizes++;
	}
	
	private void OnFreeCoinsCashedOut (object sender, EventArgs e) {
		// Sender must be a boxed int or the cast throws. The amount is added rather than one: a
		// cash-out sent with 250 raises ClaimedFreeCoins by 250.
		data.ClaimedFreeCoins += (int)sender;
	}
	
	private void OnShakeActivated (object sender, ShakeEventArgs e) {
		ShakeType s = e.type;
		// A ShakeType other than Low, Medium or High changes no counter.
		if (s == ShakeType.Low) {
			data.ActivatedShakesLow++;
		} else if (s == ShakeType.Medium) {
			data.ActivatedShakesMedium++;
		} else if (s == ShakeType.High) {
			data.ActivatedShakesHigh++;
		}
	}
	
	private void OnCoinWallActivated (object sender, EventArgs e) {
		data.ActivatedCoinWalls++;
	}
	
	private void OnCoinRainActivated (object sender, EventArgs e) {
		data.ActivatedCoinRains++;
	}
	
	private void OnPrizeDropActivated (object sender, EventArgs e) {
		data.ActivatedPrizeDrops++;
	}
	
	private void OnCoinWallPurchased (object sender, EventArgs e) {
		data.PurchasedCoinWalls++;
	}
	
	private void OnCoinRainPurchased (object sender, EventArgs e) {
		data.PurchasedCoinRains++;
	}
	
	private void OnPrizeDropPurchased (object sender, EventArgs e) {
		data.PurchasedPrizeDrops++;
	}

	/// <summary>
	/// Each completed tier counts as one claimed reward, and the RewardEventArgs contents are not
	/// read.
	/// </summary>
	private void OnRewardClaimed (object sender, RewardEventArgs e) {
		data.CollectionRewardsClaimed++;
	}

	private void OnCollectionMaxedOut (object sender, EventArgs e) {
		data.CollectionsMaxedOut++;
	}
	
}
