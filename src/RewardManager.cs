/*
 * Turns completed collection tiers into gameplay bonuses. Tier holds a required amount, a
 * completion flag and a reward type, and RewardEventArgs carries it with the tier-completed event.
 * RewardManager keeps a single instance. It switches on the reward type and writes a value, scaled
 * by the collection's current tier, into rewardData. For most rewards it also raises a matching
 * static event so listeners can re-read the values; the others are only stored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized through private backing fields: Unity serialization and the inspector use
/// requiredAmount, completed and collectionReward, while code uses the properties.
/// </summary>
[System.Serializable]
public class Tier
{
    [SerializeField]
    private int requiredAmount;
    [SerializeField]
    private bool completed;
    [SerializeField]
    private CollectionReward collectionReward;

    public int RequiredAmount
    {
        get
        {
            return requiredAmount;
        }

        set
        {
            requiredAmount = value;
        }
    }

    public bool Completed
    {
        get
        {
            return completed;
        }

        set
        {
            completed = value;
        }
    }

    public CollectionReward CollectionReward
    {
        get
        {
            return collectionReward;
        }

        set
        {
            collectionReward = value;
        }
    }
}

public class RewardEventArgs : System.EventArgs
{
    public Tier reward;

    public RewardEventArgs(Tier r)
    {
        reward = r;
    }
}

[System.Serializable]
public class RewardManagerData
{
    public float dozerSpeed;
    public int extraDropAmount;
    public float extraCoinWallDuration;
    public int extraCoinsForCoinRain;
    public int addedHighValueCoinsValue;
    public int extraFreeCoins;
    public float fasterPrizeDropPercentage = 1f;
    public float fasterSpecialCoinDropPercentage = 1f;
    public float shakeForceMultiplier = 1f;
    public float shakeMeterAdjustment = 1f;
    public float increaseCoinRainDurationFactor = 1f;
    public float reduceFreeCoinMeterTime = 1f;
}

public class RewardManager : MonoBehaviour {

    public static RewardManager instance;
    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public static event System.EventHandler IncreasedDropAmount = (a, b) => { };
    public static event System.EventHandler IncreasedCoinWallDuration = (a, b) => { };
    public static event System.EventHandler IncreasedShakeMeterSpeed = (a, b) => { };
    public static event System.EventHandler IncreasedFreeCoinsSpeed = (a, b) => { };
    public static event System.EventHandler IncreasedFreeCoinsLimit = (a, b) => { };
    public static event System.EventHandler IncreasedPrizeDrop = (a, b) => { };
    public static event System.EventHandler IncreasedSpecialCoinsDrop = (a, b) => { };
    public static event System.EventHandler DecreasedBoosterCost = (a, b) => { };
    public static event System.EventHandler IncreasedCoinRainDuration = (a, b) => { };

    public RewardManagerData rewardData;

    public List<CollectionRewardText> collectionRewardText;
    public int TestTier;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, and not before the frame ends. The
            // subscription below is still made on the duplicate, and OnDestroy removes it.
            Destroy(this);
        }

        Collection.TierCompleted += OnTierComplete;
    }

    private void OnDestroy()
    {
        Collection.TierCompleted -= OnTierComplete;
    }

    private void Update()
    {
        // Pressing 7 applies TestTier as the extra drop amount and raises the same event as the
        // reward does.
        if(Input.GetKeyDown(KeyCode.Alpha7))
        {
            rewardData.extraDropAmount = TestTier;
            IncreasedDropAmount(this, null);
        }
    }

    private void OnTierComplete(object sender, RewardEventArgs e)
    {
        Tier reward = e.reward;
        // The sending collection's currentTier scales every reward below. Each case assigns rather
        // than adds, so a later tier replaces an earlier value of the same reward.
        int currentTier = (sender as Collection).currentTier;

        switch (reward.CollectionReward)
        {
            case CollectionReward.IncreaseDozerSpeed:
                // Tier 2 gives 0.6. No event is raised, so readers take the value from rewardData.
                rewardData.dozerSpeed = 0.3f * currentTier;
                break;
            case CollectionReward.IncreaseCoinDropLimit:
                rewardData.extraDropAmount = currentTier;
                IncreasedDropAmount(this, null);
                break;
            case CollectionReward.IncreaseCoinWallDuration:
                rewardData.extraCoinWallDuration = currentTier;
                IncreasedCoinWallDuration(this, null);
                break;
            case CollectionReward.IncreaseHighValueCoinValue:
                rewardData.addedHighValueCoinsValue = currentTier;
                break;
            case CollectionReward.IncreaseShakeForce:
                // Tier 2 gives 1.2.
                rewardData.shakeForceMultiplier = 1f + (.1f * currentTier);
                break;
            case CollectionReward.IncreaseShakeMeterSpeed:
                // Tier 3 gives 0.7; factors of the form 1 minus 0.1 per tier reach 0 at tier 10.
                rewardData.shakeMeterAdjustment = 1 - (.1f * currentTier);
                IncreasedShakeMeterSpeed(this, null);
                break;
            case CollectionReward.IncreasePrizeDropPercentage:
                // Tier 3 gives 0.7, so a threshold of 70 becomes 49.
                rewardData.fasterPrizeDropPercentage = 1f - (.1f * currentTier);
                IncreasedPrizeDrop(this, null);
                break;
            case CollectionReward.IncreaseSpecialCoinPercentage:
                rewardData.fasterSpecialCoinDropPercentage = 1f - (.1f * currentTier);
                IncreasedSpecialCoinsDrop(this, null);
                break;
            case CollectionReward.IncreaseFreeCoinsSpeed:
                rewardData.reduceFreeCoinMeterTime = 1 - (.1f * currentTier);
                IncreasedFreeCoinsSpeed(this, null);
                break;
            case CollectionReward.IncreaseFreeCoinsLimit:
                // Tier 3 gives 6 extra free coins.
                rewardData.extraFreeCoins = 2 * currentTier;
                IncreasedFreeCoinsLimit(this, null);
                break;
            case CollectionReward.DecreaseBoosterCost:
                // This reward stores no value; only the event is raised.
                DecreasedBoosterCost(this, null);
                break;
            case CollectionReward.IncreaseCoinRainDuration:
                // These reward values are stored, but no event is raised for them: the coin rain
                // reads them when it starts.
                rewardData.increaseCoinRainDurationFactor = 1 + (.1f * currentTier);
                break;
            case CollectionReward.IncreaseCoinRainAmount:
                rewardData.extraCoinsForCoinRain = 2 * currentTier;
                break;
        }

        Debug.Log("Tier with reward " + reward.CollectionReward + " succesfully completed");
    }
}
