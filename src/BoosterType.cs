/// <summary>
/// Booster kinds, numbered from zero in declaration order.
/// </summary>
public enum BoosterType {
	CoinWall,
	CoinRain,
	PrizeDrop,
	FillShakeMeter,
	CoinTornado
}
