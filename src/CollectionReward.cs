/// <summary>
/// Upgrades a collection can grant; CollectionRewardText and TierTextManager match descriptions to
/// these by value.
/// </summary>
public enum CollectionReward {
	IncreaseDozerSpeed,
	IncreaseCoinDropLimit,
	IncreaseCoinWallDuration,
	IncreaseHighValueCoinValue,
	IncreaseShakeForce,
	IncreaseShakeMeterSpeed,
	IncreasePrizeDropPercentage,
	IncreaseSpecialCoinPercentage,
	IncreaseFreeCoinsSpeed,
	IncreaseFreeCoinsLimit,
	DecreaseBoosterCost,
	IncreaseCoinRainDuration,
	IncreaseCoinRainAmount
}
