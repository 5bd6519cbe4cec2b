/*
 * Holds the saved player state and applies changes to chips, gold currency, XP, level and the drop
 * allowance, raising a static event after each change. Drops refill one at a time every
 * dropRefreshTime seconds. Refilling starts only after Persistence reports that loading is
 * complete, which also fills the allowance to the limit. Level thresholds and rewards come from
 * LevelManager, and reward bonuses come from RewardManager.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class PlayerData
{
	public int coins = 100;
	
	public int alternateCurrency;
	
	public float currentXp;
	
	public int currentLevel;
	
	public int canDrop;
	
	public System.Collections.Generic.List<CollectionData> collectionSaveData;
	
	public UserData userDataTracker;
}

[Serializable]
public class CollectionData
{
	public int uniqueId;
	
	public int[] collected;
}

public class Player : MonoBehaviour 
{
	public static event EventHandler XPGained = delegate {};
	public static event EventHandler LevelUp = delegate {};
	public static event EventHandler UpdatedCoins = delegate {};
	public static event EventHandler UpdatedDropAmount = delegate {};
	public static event EventHandler UpdatedAlternateCurrency = delegate {};
	
	public static Player instance;
	
	public PlayerData data;
	
	public int dropLimit;
	public float dropRefreshTime;
	private float dropTimer;
	private bool loaded;

	public bool lvlUpRewardClaimed;
	
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{	
			Destroy(this);
		}
		
		Persistence.FinishedLoadingPlayerData += OnLoadingComplete;
		RewardManager.IncreasedDropAmount += OnCoinDropAmountIncreased;
	}
	
	void OnDestroy()
	{
		Persistence.FinishedLoadingPlayerData -= OnLoadingComplete;
		RewardManager.IncreasedDropAmount -= OnCoinDropAmountIncreased;
	}
	
	void OnLoadingComplete(object sender, EventArgs e)
	{
		// The extra drops earned through rewards are added to the limit before the allowance is
		// filled to it.
		dropLimit += RewardManager.instance.rewardData.extraDropAmount;
		
		data.canDrop = dropLimit;
		dropTimer = dropRefreshTime;
		loaded = true;
	}
	
	void Update()
	{
		// Once loaded, the timer only runs while the allowance is below the limit; on expiry one
		// drop is restored and the timer starts again.
		if(loaded && data.canDrop + RewardManager.instance.rewardData.extraDropAmount  < dropLimit)
		{
			dropTimer -= Time.deltaTime * 1;
			
			if(dropTimer <= 0)
			{
				AddDropAmount(1);
				dropTimer = dropRefreshTime;
			}
		}
	}
	
	public void AddDropAmount(int amount)
	{
		// Amounts that would pass the limit are not added at all rather than capped: with canDrop
		// 4 and dropLimit 5, adding 2 leaves 4. The event still fires.
		if(data.canDrop + amount <= dropLimit)
		{
			data.canDrop += amount;
		}

		UpdatedDropAmount(this, null);
	}
	
	public void IncreaseReduceAlternateCurrency(int amount)
	{
		data.alternateCurrency += amount;
		
		UpdatedAlternateCurrency(amount, null);
	}
	
	/// <summary>
	/// Checks the alternate currency, not chips.
	/// </summary>
	public bool CanAfford(int amount)
	{
		if(data.alternateCurrency >= amount)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void IncreaseXP(float xp)
	{
		data.currentXp += xp;
		
		XPGained(this, null);
		
		// XP must exceed the next level's xpRequired, not just reach it. Leftover XP is discarded,
		// so one call raises at most one level. Example: 98 of 100 plus 3 gives 101, and XP then
		// becomes 0.
		if(data.currentXp > LevelManager.instance.GetLevel(data.currentLevel + 1).xpRequired)
		{
			data.currentXp = 0;
			
			data.currentLevel ++;
			
			LevelUp(this, null);
		}
	}

	IEnumerator RewardClaimedReset()
	{
		yield return new WaitForSeconds(2);

		lvlUpRewardClaimed = false;
		yield return null;
	}
	
	public void OnContinueLevelUp()
	{
		// Repeat calls within two seconds of a claim are ignored until RewardClaimedReset clears
		// the flag.
		if(lvlUpRewardClaimed == true)
		{
			return;
		}

		lvlUpRewardClaimed = true;
		
		IncreaseReduceCoins(LevelManager.instance.GetLevel(data.currentLevel).coinReward);

		// Coins spawned: 3 up to level 5, 4 for levels 6 to 10, and 5 above 10.
		int coins = 3;

		if(data.currentLevel > 10)
		{
			coins = 5;
		}
		else if(data.currentLevel > 5)
		{
			coins = 4;
		}

		Spawner.instance.SpawnCoinsAtRandomPosition(coins, 2, null);

		Spawner.instance.SpawnSpecialCoins(1, 0, LevelManager.instance.GetLevel(data.currentLevel).coinDropReward);

		StartCoroutine(RewardClaimedReset());
	}
	
	public void IncreaseReduceCoins(int coins)
	{
		// Spending, or a zero change, restarts the drop refill timer.
		if(coins < 1)
		{
			dropTimer = dropRefreshTime;
		}

		data.coins += coins;
		
		UpdatedCoins(coins, null);
	}
	
	public void SetData(PlayerData playerData)
	{
		data = playerData;
	}
	
	public void SaveCollections(System.Collections.Generic.List<CollectionData> saveData)
	{
		data.collectionSaveData = saveData;
		
		Debug.Log("Saved collectionData.");
	}
	
	void OnCoinDropAmountIncreased(object sender, EventArgs e)
	{
		// The limit is rebuilt from a base of 5 plus the current reward bonus, replacing any
		// earlier value.
		dropLimit = 5 + RewardManager.instance.rewardData.extraDropAmount; 
	
		UpdatedDropAmount(this, null);
	}
}
