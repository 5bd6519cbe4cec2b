/*
 * Holds lifetime gameplay counters, which Unity serializes through the private SerializeField
 * fields. Each per-kind setter also adds one to its group's total on every assignment, whatever
 * the value, so totals count set calls rather than summing the parts. A ++ on a property is one
 * get and one set, so each increment raises both the part and its total by one. ClaimedFreeCoins,
 * CollectionRewardsClaimed and CollectionsMaxedOut belong to no total.
 */
using UnityEngine;

[System.Serializable]
public class UserData {

	[SerializeField] private int collectedCoins;
	[SerializeField] private int collectedSpecialCoins;
	[SerializeField] private int collectedPrizes;
	/// <summary>
	/// Only the three collected-item setters change this, since TotalCollectedItems has no setter.
	/// </summary>
	[SerializeField] private int totalCollectedItems;
	
	[Space(10)]
	
	[SerializeField] private int destroyedCoins;
	[SerializeField] private int destroyedSpecialCoins;
	[SerializeField] private int destroyedPrizes;
	[SerializeField] private int totalDestroyedItems;
	
	[Space(10)]
	
	[SerializeField] private int claimedFreeCoins;

	[Space(10)]
	
	[SerializeField] private int activatedShakesLow;
	[SerializeField] private int activatedShakesMedium;
	[SerializeField] private int activatedShakesHigh;
	/// <summary>
	/// Unlike the other totals, this one also has a public setter that overwrites it.
	/// </summary>
	[SerializeField] private int totalActivatedShakes;
	
	[Space(10)]
	
	[SerializeField] private int activatedCoinWalls;
	[SerializeField] private int activatedCoinRains;
	[SerializeField] private int activatedPrizeDrops;
	[SerializeField] private int totalActivatedBoosters;
	
	[Space(5)]
	
	[SerializeField] private int purchasedCoinWalls;
	[SerializeField] private int purchasedCoinRains;
	[SerializeField] private int purchasedPrizeDrops;
	[SerializeField] private int totalPurchasedBoosters;
	
	[Space(10)]

	[SerializeField] private int collectionRewardsClaimed;
	[SerializeField] private int collectionsMaxedOut;
	
	public int CollectedCoins {
		get {
			return collectedCoins;
		}
		set {
			// Counts the assignment, not the change: setting CollectedCoins from 0 to 10 in one
			// call adds 1 to totalCollectedItems, and assigning the same value again still adds 1.
			totalCollectedItems++;
			collectedCoins = value;
		}
	}
	
	public int CollectedSpecialCoins {
		get {
			return collectedSpecialCoins;
		}
		set {
			totalCollectedItems++;
			collectedSpecialCoins = value;
		}
	}
	
	public int CollectedPrizes {
		get {
			return collectedPrizes;
		}
		set {
			totalCollectedItems++;
			collectedPrizes = value;
		}
	}
	
	public int TotalCollectedItems {
		get {
			return totalCollectedItems;
		}
	}
	
	public int DestroyedCoins {
		get {
			return destroyedCoins;
		}
		set {
			// The destroyed setters mirror the collected ones, each adding one to
			// totalDestroyedItems per assignment.
			totalDestroyedItems++;
			destroyedCoins = value;
		}
	}
	
	public int DestroyedSpecialCoins {
		get {
			return destroyedSpecialCoins;
		}
		set {
			totalDestroyedItems++;
			destroyedSpecialCoins = value;
		}
	}
	
	public int DestroyedPrizes {
		get {
			return destroyedPrizes;
		}
		set {
			totalDestroyedItems++;
			destroyedPrizes = value;
		}
	}
	
	public int TotalDestroyedItems {
		get {
			return totalDestroyedItems;
		}
	}
	
	public int ClaimedFreeCoins {
		get {
			return claimedFreeCoins;
		}
		set {
			claimedFreeCoins = value;
		}
	}
	
	public int ActivatedShakesLow {
		get {
			return activatedShakesLow;
		}
		set {
			totalActivatedShakes++;
			activatedShakesLow = value;
		}
	}
	
	public int ActivatedShakesMedium {
		get {
			return activatedShakesMedium;
		}
		set {
			totalActivatedShakes++;
			activatedShakesMedium = value;
		}
	}
	
	public int ActivatedShakesHigh {
		get {
			return activatedShakesHigh;
		}
		set {
			totalActivatedShakes++;
			activatedShakesHigh = value;
		}
	}
	
	/// <summary>
	/// Assigning here replaces the count kept by the three shake setters, and a later shake setter
	/// call still adds one to the replaced value.
	/// </summary>
	public int TotalActivatedShakes {
		get {
			return totalActivatedShakes;
		}
		set {
			totalActivatedShakes = value;
		}
	}
	
	/// <summary>
	/// Activations and purchases keep separate totals: ActivatedCoinWalls raises
	/// totalActivatedBoosters, while PurchasedCoinWalls raises totalPurchasedBoosters.
	/// </summary>
	public int ActivatedCoinWalls {
		get {
			return activatedCoinWalls;
		}
		set {
			totalActivatedBoosters++;
			activatedCoinWalls = value;
		}
	}
	
	public int ActivatedCoinRains {
		get {
			return activatedCoinRains;
		}
		set {
			totalActivatedBoosters++;
			activatedCoinRains = value;
		}
	}
	
	public int ActivatedPrizeDrops {
		get {
			return activatedPrizeDrops;
		}
		set {
			totalActivatedBoosters++;
			activatedPrizeDrops = value;
		}
	}
	
	public int TotalActivatedBoosters {
		get {
			return totalActivatedBoosters;
		}
	}
	
	public int PurchasedPrizeDrops {
		get {
			return purchasedPrizeDrops;
		}
		set {
			totalPurchasedBoosters++;
			purchasedPrizeDrops = value;
		}
	}
	
	public int PurchasedCoinRains {
		get {
			return purchasedCoinRains;
		}
		set {
			totalPurchasedBoosters++;
			purchasedCoinRains = value;
		}
	}
	
	public int PurchasedCoinWalls {
		get {
			return purchasedCoinWalls;
		}
		set {
			totalPurchasedBoosters++;
			purchasedCoinWalls = value;
		}
	}
	
	public int TotalPurchasedBoosters {
		get {
			return totalPurchasedBoosters;
		}
	}

	/// <summary>
	/// Plain counter with no total, so assigning simply replaces the stored value.
	/// </summary>
	public int CollectionRewardsClaimed {
		get {
			return collectionRewardsClaimed;
		}
		set {
			collectionRewardsClaimed = value;
		}
	}

	public int CollectionsMaxedOut {
		get {
			return collectionsMaxedOut;
		}
		set {
			collectionsMaxedOut = value;
		}
	}
}
